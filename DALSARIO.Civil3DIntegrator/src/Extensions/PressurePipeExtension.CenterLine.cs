using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;

namespace DALSARIO.Civil3DIntegrator.Extensions
{
    public static partial class PressurePipeExtension
    {
        /// <summary>
        /// The invert at the pipe start: the start point (on the centre line) lowered by half
        /// the pipe height.
        /// </summary>
        public static Point3d StartPoint_IL(this PressurePipe pipe, Transaction ts, CivilDocument civilDocument)
        {
            return ExtMethods.ILFuncGetter(pipe.StartPoint, (t, doc) => pipe.GetPipeHeightMM(t, doc), ts, civilDocument);
        }

        public static Point3d EndPoint_IL(this PressurePipe pipe, Transaction ts, CivilDocument civilDocument)
        {
            return ExtMethods.ILFuncGetter(pipe.EndPoint, (t, doc) => pipe.GetPipeHeightMM(t, doc), ts, civilDocument);
        }

        /// <summary>
        /// The centre-line point above an invert point: raised by half the pipe height.
        /// </summary>
        public static Point3d GetCenterLinePt(this PressurePipe pipe, Transaction ts, CivilDocument civilDocument, Point3d invertLevel)
        {
            return ExtMethods.GetCenterLinePt((t, doc) => pipe.GetPipeHeightMM(t, doc), ts, invertLevel, civilDocument);
        }
    }
}
