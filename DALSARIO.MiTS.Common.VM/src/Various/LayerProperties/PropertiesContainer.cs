/*
 * Builds the flat list of editable rows shown for a layer: for each of its text, line and hatch
 * property groups that is present, a separator titled with the group name, then rows bound to that
 * group's properties by name. Null groups are left out, so a layer with none gives an empty list.
 * Text properties are edited through a private wrapper that converts height units and supplies the
 * installed font names.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using DALSARIO.Library.Mvvm;
using DALSARIO.MiTS.Common.Data.Layers;

namespace DALSARIO.MiTS.Common.VM.Various.LayerProperties
{
    public class PropertiesContainer
    {
        public PropertiesContainer(ILayerXProp layer)
        {
            var props = new List<IProperty>();

            if (layer.TextProperties != null)
            {
                props.Add(new SeparatorProperty("Text Properties"));
                var textProp = new TextPropertiesWrapper(layer.TextProperties);
                // Rows bind to wrapper property names such as TextHeight, not to TextProperties
                // directly.
                props.Add(new Property("Font", textProp,  "Font"));
                props.Add(new Property("Height", textProp, "TextHeight"));
                props.Add(new Property("Width Factor", textProp, "WidthFactor"));
                props.Add(new Property("Bold", textProp,  "Bold"));
                props.Add(new Property("Italic", textProp,  "Italic"));
            }

            if (layer.LineProperties != null)
            {
                props.Add(new SeparatorProperty("Line Properties"));
                props.Add(new Property("Weight", layer.LineProperties,  "Weight"));
                props.Add(new Property("Type", layer.LineProperties,  "PenStyle"));
                props.Add(new Property("Type Scale", layer.LineProperties, "Scale"));
                props.Add(new ArrowProperty("Arrow Size", layer.LineProperties));
            }

            if (layer.HatchProperties != null)
            {
                props.Add(new SeparatorProperty("Hatch Properties"));
                props.Add(new HatchPropertyGrid("Pattern", layer.HatchProperties, "Pattern"));
                props.Add(new HatchPropertyGrid("Scale", layer.HatchProperties,  "Scale"));
            }

            Properties = props;
        }

        public IEnumerable<IProperty> Properties { get; }

        /// <summary>
        /// Adapts TextProperties for the grid; each wrapper property reads and writes the wrapped
        /// object.
        /// </summary>
        private class TextPropertiesWrapper : ObservableObject
        {
			private TextProperties Properties { get; }

			[Delegator("Properties", "Height")]
            public double TextHeight
            {
                // Shows the stored height divided by 1000 and stores the entered value times 1000,
                // so a stored 2500 shows as 2.5.
                get => Properties.Height / 1000;
                set => Properties.Height = value * 1000;
            }
            
            [Delegator("Properties", "Font")]
            public FontNameCollection Font { get; }
            
            [Delegator("Properties", "WidthFactor")]
            public double WidthFactor
            {
                get => Properties.WidthFactor;
                set => Properties.WidthFactor = value;
            }
            
            [Delegator("Properties", "Bold")]
            public bool Bold
            {
                get =>  Properties.Bold;
                set =>  Properties.Bold = value;
            }
            
            [Delegator("Properties", "Italic")]
            public bool Italic
            {
                get => Properties.Italic;
                set => Properties.Italic = value;
            }


            public TextPropertiesWrapper(TextProperties textProperties)
            {
                Properties = textProperties;
                RaisePropertyChanged("Properties");

                // Built once from the names of the font families installed on the system.
                Font = new FontNameCollection(Properties, FontFamily.Families.Select(font => font.Name));
            }
        }
    }
}
