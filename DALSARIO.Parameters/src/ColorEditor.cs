/*
 * Lets a property grid edit a Color with the Windows colour dialog and paints a filled swatch of
 * the current value. ColorEditor looks on the edited object for a CustomColors property and loads
 * its default palette into the dialog's custom slots. After OK it writes the slots back into that
 * same list, so palette edits stay on the object. ColorTypeConverter turns off the list of
 * standard colour values.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Linq;
using System.Windows.Forms;

namespace DALSARIO.Parameters
{
    public class ColorEditor : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            ColorDialog cd = new ColorDialog();
            if (value is Color)
                cd.Color = (Color)value;
            // Reflection takes the first public property whose type is exactly CustomColors; if
            // there is none, the dialog opens with no palette.
            var propertyInfo = context.Instance.GetType().GetProperties().FirstOrDefault(p => p.PropertyType == typeof(CustomColors));
            List<Color> palette = null;
            if (propertyInfo != null)
            {
                var customColors = propertyInfo.GetGetMethod().Invoke(context.Instance, null) as CustomColors;
                if (customColors != null)
                {
                    palette = customColors.GetPalette();
                    cd.CustomColors = palette.Select(ColorTranslator.ToOle).ToArray();
                }
            }

            if (cd.ShowDialog() == DialogResult.OK)
            {
                value = cd.Color;

                if (palette != null)
                {
                    // The list is refilled in place rather than replaced, so the change lands in
                    // the CustomColors object that handed it out. The dialog's OLE integers are
                    // turned back into Colors.
                    palette.Clear();
                    palette.AddRange(cd.CustomColors.Select(ColorTranslator.FromOle));
                }
            }
            return value;
        }

        public override bool GetPaintValueSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override void PaintValue(PaintValueEventArgs e)
        {
            SolidBrush brush =
            new SolidBrush((Color)e.Value);

            e.Graphics.FillRectangle(brush, e.Bounds);
        }
    }
    public class ColorTypeConverter : ColorConverter
    {
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return false;
        }
    }
}
