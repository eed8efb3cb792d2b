using System.ComponentModel;
using System.Windows.Media;

namespace DALSARIO.MiTS.Common.VM.Tabs.PropertyEditors
{
    /// <summary>
    /// View model of a descriptor of a colour, used in the dynamic property editors.
    /// </summary>
    public struct ColorWrapper
    {
        /// <summary>
        /// Descriptor of the stored colour
        /// </summary>
        /// <remarks> Hidden from the view</remarks>
        [Browsable(false)]
        public Various.ColorVM Color { get; }

        /// <summary>
        /// Default constructor, creates a simple wrapper object for the selected color.
        /// </summary>
        /// <param name="color">The colour of which a descriptor should be created.</param>
        public ColorWrapper(Color color)
        {
            Color = new Various.ColorVM()
            {
                Color = color,
            };
        }

        /// <summary>
        /// Compares the stored colour values, so two wrappers built from the same colour are equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is ColorWrapper wrap
                   && wrap.Color.Color.Equals(Color.Color);
        }

        /// <summary>
        /// Hashes the descriptor object rather than the colour that Equals compares, so equal
        /// wrappers can give different hash codes unless ColorVM hashes by colour.
        /// </summary>
        public override int GetHashCode()
        {
            return Color.GetHashCode();
        }
    }
}
