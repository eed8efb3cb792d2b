/*
 * Wraps a VectorDraw attribute on top of the text wrapper, passing through its visibility,
 * constant flag, tag and value.
 */
using VectorDraw.Professional.vdFigures;

namespace DALSARIO.VectorDrawUtilities.Entity
{
    public sealed class VAttrib : VText
    {
        public new vdAttrib Me => primary as vdAttrib;
        public VAttrib(vdAttrib m) : base(m) { }
        public bool InVisibleMode
        {
            get => Me.InVisibleMode;
            set => Me.InVisibleMode = value;
        }
        public bool IsConstant
        {
            get => Me.IsConstant;
            set => Me.IsConstant = value;
        }
        /// <summary>
        /// This is read-only: the shown text is computed by the attribute's own GetDisplayString on
        /// each read.
        /// </summary>
        public string DisplayString => Me.GetDisplayString();
        public string TagString
        {
            get => Me.TagString;
            set => Me.TagString = value;
        }
        public string ValueString
        {
            get => Me.ValueString;
            set => Me.ValueString = value;
        }
    }
}
