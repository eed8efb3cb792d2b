/*
 * Extends the base drawing context with the road string, chainage, kerb and drain catalogues,
 * layer choices and slope settings read by the road drawers. When AutoDatum is on and the chainage
 * lies within the road, the constructor can only lower Datum, to 5000 below the lowest Y of the
 * dimension ranges at that chainage. GetKerb and GetDrain return the catalogue entry named by the
 * layer info's type.
 */
using DALSARIO.EW3D.EWReport.View.CutSectionView2;
using DALSARIO.RenviTra.Engine;
using DALSARIO.Parameters.EW3D;
using DALSARIO.Parameters.Road;
using DALSARIO.Parameters.Road.Drain;
using DALSARIO.Parameters.Road.Kerb;
using DrainType = DALSARIO.Parameters.Road.Drain.DrainType;
using System;
using System.Linq;

namespace DALSARIO.RenviTra.Report.CutSection
{
	public class RoadDrawingContext : DrawingContext
	{
		public bool WarningMessage { get; set; }
		public IRoadString RoadString { get; }
		public double Chainage { get; }
		protected DrainTypes Drains { get; }
		protected KerbTypes Kerbs { get; }
		public IKerbDrainCrossSectionLayers KerbDrainLayerInfo { get; }

		public GradientTypes GradientType { get; }

		public RoadDrawingContext(DrawingContext basic, IRoadString rs,
									double chainage, DrainTypes drains,
									KerbTypes kerbs, IKerbDrainCrossSectionLayers kerbDrainLayerInfo, bool autoslope, TypicalSlope typicalSlope,
									GradientTypes gradientType)
			: base(basic)
		{
			RoadString = rs;
			Chainage = chainage;
			
			// The chainage test allows the road's exact length, whereas the drawers skip that
			// chainage.
			if (DetailLayers.AutoDatum && Chainage <= RoadString.Length)
			{
				var dims = RoadString.GetDimensions(Chainage).SelectMany(d => new[] { d.From.Y, d.To.Y });
				if (dims.Count() != 0)
				{
					// Lowest Y 12000 with Datum 10000 gives 7000, which becomes the new Datum; a
					// Datum of 5000 would stay.
					var min = dims.Min() - 5000;
					Datum = Math.Min(Datum, min);
				}	    
			}

			Drains = drains;
			Kerbs = kerbs;
			KerbDrainLayerInfo = kerbDrainLayerInfo;

			Autoslope = autoslope;
			EW3DTypicalSlope = typicalSlope;
			GradientType = gradientType;
		}

		/// <summary>
		/// The result depends only on the layer info's kerb type, so both sides get the same kerb;
		/// any other type throws NotSupportedException.
		/// </summary>
		public virtual IKerbDimension GetKerb(bool leftSide)
		{
			switch (KerbDrainLayerInfo.KerbType)
			{
				case KerbType.TypeA:
					return Kerbs.TypeA; //kerb A 
				case KerbType.TypeB:
					return Kerbs.TypeB; //kerb B
				default:
					throw new NotSupportedException();
			}
		}

		/// <summary>
		/// Like GetKerb, the side flag does not affect the result, and unlisted drain types throw
		/// NotSupportedException.
		/// </summary>
		public virtual IDrainDimension GetDrain(bool leftSide)
		{
			switch (KerbDrainLayerInfo.DrainType)
			{
				case DrainType.Block:
					return Drains.Block;
				case DrainType.Box:
					return Drains.Box;
				case DrainType.HalfRound:
					return Drains.HalfRound;
				case DrainType.Trapezoid:
					return Drains.Trapezoid;
				case DrainType.VShape:
					return Drains.VShape;
				default:
					throw new NotSupportedException();
			}
		}
		public bool Autoslope { get; }
		
		public TypicalSlope EW3DTypicalSlope { get; }
	}
}
