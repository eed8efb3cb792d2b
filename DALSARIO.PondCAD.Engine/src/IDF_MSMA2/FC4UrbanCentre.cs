/*
 * Holds one shared table of rainfall coefficient records, one per state and location, parsed from
 * an XML resource when the instance is first created. LoadLocationNew turns each FCDetail element
 * into an FCDetail with its latitude, its longitude and a dictionary of coefficients keyed by ARI.
 * Load swaps in a table read from a file, and Save writes the current table back in the same
 * element layout. Lookups go by state and location name or by position, and callers store those
 * positions as location indices.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Globalization;
using System.IO;
using DALSARIO.PondCAD.Engine.Converter;

namespace DALSARIO.PondCAD.Engine.IDF_MSMA2
{
	public sealed class FC4UrbanCentre
	{
		#region Private Methods
		/// <summary>
		/// Stays an empty list if the embedded resource fails to parse, so lookups then find
		/// nothing; Load and LoadDefault replace the whole list rather than merging into it.
		/// </summary>
		private List<FCDetail> _table = new List<FCDetail>();
		#endregion

		#region Constructor
		/// <summary>
		/// Private, so Instance is the only copy; a failure to load the default table is logged
		/// here, not thrown.
		/// </summary>
		FC4UrbanCentre()
		{
			LoadDefault();
		}
		#endregion

		#region Public Properties
		public IList<FCDetail> List { get { return _table; } }
		#endregion

		#region Public Methods


		public void Save(string filepath)
		{
			// The list from buildXMLListNew is taken as content, so each record becomes a child of
			// the FCDetails root.
			var doc = new XDocument(
				new XElement("FCDetails",
					  buildXMLListNew())
				);
			doc.Save(filepath);
		}

		/// <summary>
		/// Writes λ, K, θ and ƞ under the element names a, b, c and d, the same names
		/// LoadLocationNew reads back into those fields, so a saved file can be loaded again.
		/// </summary>
		private object buildXMLListNew()
		{
			List<XElement> xmllist = new List<XElement>();
			foreach (var item in _table)
			{
				// Get XML Attribute list
				var attSt = new XAttribute("State", item.State);
				var attLoc = new XAttribute("Location", item.Location);
				var attSide = new XAttribute("Side", item.Side);
				var root = new XElement("FCDetail", attSt, attLoc, attSide);

				var coefficientElement = new XElement("Coefficient");
				foreach (var coefitem in item.coef)
				{
					var xmlAri = new XElement("ARI");
					xmlAri.Add(new XAttribute("Year", coefitem.Key));
					xmlAri.Add(new XElement("a", coefitem.Value.λ));
					xmlAri.Add(new XElement("b", coefitem.Value.K));
					xmlAri.Add(new XElement("c", coefitem.Value.θ));
					xmlAri.Add(new XElement("d", coefitem.Value.ƞ));
					xmlAri.Add(new XElement("CCF", coefitem.Value.CCF));

					coefficientElement.Add(xmlAri);
				}
				root.Add(coefficientElement);

				// Only these four stored numbers are written; rad is kept as is and is the value
				// GpsLocation later uses.
				var xmlLatitude = new XElement("latitude", new XElement("deg", item.latitude.deg),
					new XElement("min", item.latitude.min), new XElement("sec", item.latitude.sec), new XElement("rad", item.latitude.rad));
				var xmlLongitude = new XElement("longitude", new XElement("deg", item.longitude.deg),
					new XElement("min", item.longitude.min), new XElement("sec", item.longitude.sec), new XElement("rad", item.longitude.rad));

				root.Add(xmlLatitude);
				root.Add(xmlLongitude);

				xmllist.Add(root);
			}
			return xmllist;
		}
        
		/// <summary>
		/// Returns false without touching the current table when the file is missing or any record
		/// fails to parse, because the new list is assigned only after every record has been read.
		/// </summary>
		public bool Load(string filepath)
		{
			if (File.Exists(filepath) == false)
				return false;
            
			try
			{
				var xdoc = XDocument.Load(filepath);
				_table = LoadLocationNew(xdoc);
			}
			catch (Exception)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Any parse failure is logged with the exception text and reported as false, and the
		/// previous table stays in place.
		/// </summary>
		public bool LoadDefault()
		{
			try
			{
				var xdoc = XDocument.Parse(Properties.Resources.urbanlocationMSMA2);
				_table = LoadLocationNew(xdoc);
			}
			catch (Exception e)
			{
				new Utilities.Logs.ErrorLogger("Fail to load XML resource. Reason: " + e.ToString(), shouldPrint: true);
				return false;
			}
			return true;
		}
		
		static List<FCDetail> LoadLocationNew(XDocument xdoc)
		{
			// A fixed '.' decimal separator makes parsing independent of the current culture, so
			// "1.5" reads as 1.5 even where the culture uses a comma.
			var numformat = new NumberFormatInfo();
			numformat.NumberDecimalSeparator = ".";
			numformat.NumberGroupSeparator = ",";
			numformat.NumberGroupSizes = new int[] { 3 };

			var listOfFCDetail = new List<FCDetail>();

			// Load all entries
			var fcDetails = xdoc.Root.Elements("FCDetail");
			foreach (var item in fcDetails)
			{
				// A missing State, Location or Side attribute, or a missing latitude or longitude
				// child, throws here and aborts the whole load.
				var fcDetail = new FCDetail()
				{
					State = item.Attribute("State").Value,
					Location = item.Attribute("Location").Value,
					Side = toLocationSide(item.Attribute("Side").Value),
					latValue2 = new FCDetail.LatitudeItem(Convert.ToDouble(item.Element("latitude").Element("deg").Value, numformat), Convert.ToDouble(item.Element("latitude").Element("min").Value, numformat), Convert.ToDouble(item.Element("latitude").Element("sec").Value, numformat), Convert.ToDouble(item.Element("latitude").Element("rad").Value, numformat)),
					longValue2 = new FCDetail.LongitubeItem(Convert.ToDouble(item.Element("longitude").Element("deg").Value, numformat), Convert.ToDouble(item.Element("longitude").Element("min").Value, numformat), Convert.ToDouble(item.Element("longitude").Element("sec").Value, numformat), Convert.ToDouble(item.Element("longitude").Element("rad").Value, numformat)),
				};
				var coefItem = item.Element("Coefficient");
				foreach (var ari in coefItem.Elements())
				{
					// Year must name an ARIValues member and is matched case-sensitively; a
					// repeated Year in one record makes the dictionary Add throw, which also
					// aborts the load.
					var enumYear = (ARIValues)Enum.Parse(typeof(ARIValues), (String)ari.Attribute("Year"));
					var E = Convert.ToDouble(ari.Element("a").Value, numformat);
					var F = Convert.ToDouble(ari.Element("b").Value, numformat);
					var G = Convert.ToDouble(ari.Element("c").Value, numformat);
					var H = Convert.ToDouble(ari.Element("d").Value, numformat);

					var CCF = Convert.ToDouble(ari.Element("CCF").Value, numformat);

					fcDetail.coef.Add(enumYear, new FCDetail.CoefficientItem(E, F, G, H, CCF));
				}
				listOfFCDetail.Add(fcDetail);
			}
			return listOfFCDetail;
		}

		/// <summary>
		/// An empty Side string maps to Undetermined; otherwise the name is parsed ignoring case,
		/// and an unknown name throws.
		/// </summary>
		private static LocationSide toLocationSide(string s)
		{
			if (string.IsNullOrEmpty(s))
				return LocationSide.Undetermined;
			return (LocationSide)Enum.Parse(typeof(LocationSide), s, true);
		}

		/// <summary>
		/// Applies StationCorrection.CorrectionToLocation to the given name before comparing.
		/// Single throws when no record or more than one record matches, unlike FindIndex, which
		/// compares the name unchanged and returns -1.
		/// </summary>
		public FCDetail Find(string state, string location)
		{
			return (from c in _table
					where
					c.State == state
					&& c.Location == StationCorrection.CorrectionToLocation(location)
					select c).Single();
		}

		public int FindIndex(string state, string location)
		{
			return _table.FindIndex(fc => fc.State == state && fc.Location == location);
		}

		/// <summary>
		/// FCDetail does not override Equals, so this finds the given instance itself; the result
		/// is -1 for a record that is not in the current table, such as one kept from before a
		/// Load.
		/// </summary>
		public int GetIndex(FCDetail fcd)
		{
			return _table.IndexOf(fcd);
		}
		#endregion

		#region Public Static Propeties
		/// <summary>
		/// Built once on first use of the class, and that runs LoadDefault.
		/// </summary>
		public static FC4UrbanCentre Instance { get; } = new FC4UrbanCentre();
		#endregion
	}
}
