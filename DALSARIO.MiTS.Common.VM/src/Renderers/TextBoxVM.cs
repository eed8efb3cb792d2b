/*
 * Holds observable state for a floating text box. DoShow places it and fills in starting text
 * before making it visible. DoHide only clears visibility and leaves position and text as they
 * were.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.Geometry;

namespace DALSARIO.MiTS.Common.VM.Renderers
{
    public class TextBoxVM
        : ObservableObject, IDocumentVMExtension
    {
        public PointD Position { get => Get<PointD>(); private set => Set(value); }

        public bool Show { get => Get<bool>(); private set => Set(value); }

        public string Text { get => Get<string>(); set => Set(value); }

        public void DoShow(PointD position, string initialText)
        {
            Position = position;
            Text = initialText;
            // Show is set last, so the box appears with its new position and text already in
            // place.
            Show = true;
        }

        public void DoHide()
        {
            Show = false;
        }

        /// <summary>
        /// Every instance of the same runtime type is equal and shares one hash code, so
        /// collections treat them as a single extension.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj != null
                   && obj.GetType() == GetType();
        }

        public override int GetHashCode()
        {
            return GetType().GetHashCode();
        }
    }
}
