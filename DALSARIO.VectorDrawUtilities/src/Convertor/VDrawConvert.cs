/*
 * Wraps a VectorDraw figure in the matching Entity.VGeometry subclass. The wrapper is chosen by
 * the figure's _TypeName string, and the figure is cast to the type that this name selects.
 */
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdPrimaries;

namespace DALSARIO.VectorDrawUtilities.Convertor
{
	public static class VDrawConvert
	{
		/// <summary>
		/// Returns null for a null figure and also for any _TypeName that is not listed, so the
		/// result cannot tell these two cases apart. For example, a figure named vdLine gives a
		/// VLine, and an unlisted name gives null.
		/// </summary>
		public static Entity.VGeometry FromVdFigure(vdFigure vdfig)
		{
			if( vdfig == null ) return null;

			Entity.VGeometry ret = null;

			// C# matches string cases exactly and with case sensitivity, so a name that differs
			// from every case, even by letter case alone, leaves ret null.
			switch( vdfig._TypeName )
			{
				case "vd3DFace":
					ret = new Entity.V3DFace((vd3DFace)vdfig);
					break;
				case "vdArc":
					ret = new Entity.VArc((vdArc)vdfig);
					break;
				case "vdAttrib":
					ret = new Entity.VAttrib((vdAttrib)vdfig);
					break;
				case "vdCircle":
					ret = new Entity.VCircle((vdCircle)vdfig);
					break;
				case "vdDimension":
					ret = new Entity.VDimension((vdDimension)vdfig);
					break;
				case "vdEllipse":
					ret = new Entity.VEllipse((vdEllipse)vdfig);
					break;
				case "vdImage":
					ret = new Entity.VImage((vdImage)vdfig);
					break;
				case "vdLine":
					ret = new Entity.VLine((vdLine)vdfig);
					break;
				case "vdPoint":
					ret = new Entity.VPoint((vdPoint)vdfig);
					break;
				case "vdPolyhatch":
					ret = new Entity.VPolyhatch((vdPolyhatch)vdfig);
					break;
				case "vdPolyface":
					ret = new Entity.VPolyface((vdPolyface)vdfig);
					break;
				case "vdPolyline":
					ret = new Entity.VPolyline((vdPolyline)vdfig);
					break;
				case "vdRect":
					ret = new Entity.VRectangle((vdRect)vdfig);
					break;
				case "vdText":
					ret = new Entity.VText((vdText)vdfig);
					break;
				case "vdMText":
					ret = new Entity.VMText((vdMText)vdfig);
					break;
				case "vdInsert":
					ret = new Entity.VInsert((vdInsert)vdfig);
					break;
				case "vdViewport":
					ret = new Entity.VViewport((vdViewport)vdfig);
					break;
			}

			return ret;
		}
	}
}
