using DALSARIO.Geometry;
using DALSARIO.VectorDrawUtilities.Convertor;
using DALSARIO.VectorDrawUtilities.Entity;
using System.Collections.Generic;
using System.Linq;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;

namespace DALSARIO.VectorDrawUtilities.WinForm
{
    // Open polylines through given points, as the report views of DALSARIO.OutputBase draw them.
    public partial class VDraw
    {
        /// <summary>
        /// An open polyline through the points, with hatch properties, not placed in any layout.
        /// </summary>
        public VPolyline CreatePolyline(List<PointD> pt_list)
        {
            VPolyline poly = CreatePolylineWithoutHatch(pt_list);
            poly.Me.HatchProperties = new vdHatchProperties();
            return poly;
        }

        /// <summary>
        /// An open polyline through the points with no hatch properties, not placed in any layout.
        /// </summary>
        public VPolyline CreatePolylineWithoutHatch(List<PointD> pt_list)
        {
            var vPoly = new vdPolyline();
            vPoly.SetUnRegisterDocument(Doc);
            vPoly.setDocumentDefaults();
            foreach (var item in pt_list)
            {
                vPoly.VertexList.Add(GeometryConvert.ToGPoint(item));
            }
            return new VPolyline(vPoly);
        }

        /// <summary>
        /// An open polyline through the points, added to the current block when one is set, else
        /// to the active layout.
        /// </summary>
        public VPolyline AddPolyline(params PointD[] pt_list)
        {
            if (currentBlock != null)
            {
                return currentBlock.AddPolyline(pt_list.ToList());
            }

            VPolyline poly = CreatePolyline(pt_list.ToList());
            this.Doc.ActiveLayOut.Entities.AddItem(poly.Me);
            return poly;
        }
    }
}
