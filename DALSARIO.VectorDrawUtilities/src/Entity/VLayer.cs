/*
 * Wraps a vdLayer held by the VPrimary base and forwards each property to it, converting line
 * weight and pen style between this project's constants and the library's, and pen colour to and
 * from System.Drawing.Color.
 */
using System.Drawing;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;
using DALSARIO.VectorDrawUtilities.Convertor;

namespace DALSARIO.VectorDrawUtilities.Entity
{
    public sealed class VLayer : VPrimary
    {
        public vdLayer Me => primary as vdLayer;
        public VLayer(vdLayer m) : base(m) { }
        public string Name { get => Me.Name; set => Me.Name = value; }
        public bool Frozen { get => Me.Frozen; set => Me.Frozen = value; }
        public bool On { get => Me.On; set => Me.On = value; }
        public bool Lock { get => Me.Lock; set => Me.Lock = value; }
        public Constants.LineWeightConstant LineWeight { get => (Constants.LineWeightConstant)Me.LineWeight; set => Me.LineWeight = (VectorDraw.Professional.Constants.VdConstLineWeight)value; }
        public Color PenSystemColor { get => PenColor.SystemColor; set => PenColor.FromSystemColor(value); }
        vdColor PenColor { get => Me.PenColor; set => Me.PenColor = value; }
        /// <summary>
        /// The setter dereferences Me.Document, so the layer must already belong to a document; the
        /// style is turned into a line-type name and looked up in that document's LineTypes.
        /// </summary>
        public Constants.PenStyleConstant PenStyle { get => VDHelper.GetPenStyle(Me.LineType); set => Me.LineType = Me.Document.LineTypes.FindName(VDHelper.GetPenStyleName(value)); }
    }
}
