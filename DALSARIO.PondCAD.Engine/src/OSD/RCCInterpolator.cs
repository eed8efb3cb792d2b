/*
 * Holds one spline per soil-condition and land-type graph, keyed by enum member name, and
 * evaluates it at x. The shared Instance builds its curves from the embedded RCC XML at
 * construction, and Load can rebuild them from a file. Each graph's XML element supplies points
 * from its children's X and Value attributes, plus an optional Max cap.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Xml.Linq;
using System.Globalization;
using DALSARIO.Geometry;
using DALSARIO.Geometry.Interpolation;

namespace DALSARIO.PondCAD.Engine.OSD
{
	public sealed class RCCInterpolator
	{
		/// <summary>
		/// Holds a curve per enum member name; createInterpolators gives every member an entry,
		/// using a fallback curve when that member's XML is missing or bad.
		/// </summary>
		Dictionary<string, Interpolator> funcMap = new Dictionary<string, Interpolator>();
		Dictionary<string, double> funcMapMaxValue = new Dictionary<string, double>();

		public static RCCInterpolator Instance { get; } = new RCCInterpolator();

		RCCInterpolator()
		{
			this.LoadDefault();
		}
		public double SoilCondition(SoilConditionGraphType type, double x)
		{
			var key = type.ToString();
			Interpolator spline;
			this.funcMap.TryGetValue(key, out spline);

			if (spline != null)
			{
				return this.Calculate(x, spline, key);
			}

			// NaN comes back when the key has no curve, for example for an out-of-range enum value
			// or after the default resource failed to parse.
			return double.NaN;
		}

		public double TypeOfLand(TypeOfLandGraphType type, double x)
		{
			var key = type.ToString();
			Interpolator spline;
			this.funcMap.TryGetValue(key, out spline);

			if (spline != null)
			{
				return this.Calculate(x, spline, key);
			}

			return double.NaN;
		}

		double Calculate(double x, Interpolator spline, string key)
		{

			var lowestpoint = spline.DefinedPoints.First();
			if (lowestpoint.X > x)
			{
				return lowestpoint.Y;
			}
			var lastpoint = spline.DefinedPoints.Last();
			if (lastpoint.X < x)
			{
				// approximate extrapolation towards 0.9
				var b = lastpoint.Y;
				// Draws a straight line from the last point that reaches 0.9 at twice that point's
				// X: a last point of (100, 0.6) and x 150 give 0.6 + 0.5 × 0.3 = 0.75. Max is not
				// applied here, and any x beyond twice the last X goes past 0.9.
				return b + (x - lastpoint.X) / lastpoint.X * (0.9 - b);
			}
			var value = spline.Value(x);
			// because curvature oscillates near the end, we need to limit it by the max value
			if (funcMapMaxValue.ContainsKey(key) && value > funcMapMaxValue[key])
			{
				return funcMapMaxValue[key];
			}
			return value;
		}

		/// <summary>
		/// A file that fails to parse leaves the current curves untouched, because clearing happens
		/// only after parsing succeeds. Returns false for a missing file or for any exception.
		/// </summary>
		public bool Load(string filepath)
		{
			if(File.Exists(filepath))
			{
				try
				{
					var xdoc = XDocument.Load(filepath);
					this.createInterpolators(xdoc);
				}
				catch(Exception)
				{
					return false;
				}
				
				return true;
			}
			return false;
		}

		public bool LoadDefault()
		{                              
			try
			{
				var stirng = DALSARIO.PondCAD.Engine.Properties.Resources.RCC;
				var xdoc = XDocument.Parse(stirng);
				this.createInterpolators(xdoc);
			}
			catch(Exception)
			{
				return false;
			}
			return true;
		}

		void createInterpolators(XDocument xdoc)
		{
			if (xdoc == null)
			{
				throw new ArgumentNullException("xdoc");
			}
			this.funcMap.Clear();
			this.funcMapMaxValue.Clear();
			foreach(var type in Enum.GetValues(typeof(SoilConditionGraphType)))
			{
				var name = type.ToString();
				try
				{
					var data = xdoc.Root.Element(name);
					if(data.HasAttributes)
					{
						var attrib = data.Attribute("Max");
						if(attrib != null)
						{
							double maxvalue;
							// TryParse leaves 0 when Max can't be read, and a cap of 0 limits
							// every positive spline value to 0.
							double.TryParse(attrib.Value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out maxvalue);
							this.funcMapMaxValue.Add(name, maxvalue);
						}
					}
					var xpoints = data
						.Elements()
						.Select(m => new PointD(Convert.ToDouble(m.Attribute("X").Value, CultureInfo.InvariantCulture), Convert.ToDouble(m.Attribute("Value").Value, CultureInfo.InvariantCulture)));

					this.funcMap.Add(name, new SplineInterpolator(xpoints.ToList()));
				}
				catch(Exception)
				{
					// Any failure for this graph, including a missing element, substitutes a curve
					// through (0, 0) and (400, 0.9), so lookups still return a value.
					this.funcMap.Add(name, new SplineInterpolator(new List<PointD>() { new PointD(0, 0), new PointD(400, 0.9) }));
				}
			}
			foreach(var type in Enum.GetValues(typeof(TypeOfLandGraphType)))
			{
				var name = type.ToString();
				try
				{
					var data = xdoc.Root.Element(name);
					if(data.HasAttributes)
					{
						var attrib = data.Attribute("Max");
						if(attrib != null)
						{
							double maxvalue;
							double.TryParse(attrib.Value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out maxvalue);
							this.funcMapMaxValue.Add(name, maxvalue);
						}
					}
					var xpoints = data
						.Elements()
						.Select(m => new PointD(Convert.ToDouble(m.Attribute("X").Value, CultureInfo.InvariantCulture), Convert.ToDouble(m.Attribute("Value").Value, CultureInfo.InvariantCulture)));

					this.funcMap.Add(name, new SplineInterpolator(xpoints.ToList()));
				}
				catch
				{
					this.funcMap.Add(name, new SplineInterpolator(new List<PointD>() { new PointD(0, 0), new PointD(400, 0.9) }));
				}

			}
		}
	}
}
