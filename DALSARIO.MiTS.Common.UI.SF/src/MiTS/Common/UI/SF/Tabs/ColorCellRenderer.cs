/*
 * Renders grid cells through a ContentControl whose template is the resource found under the
 * style's CellItemTemplateKey, or the style's CellEditTemplate when no key is set or no resource
 * is found under it. The same template choice runs both when content is initialized and when the
 * renderer element is created, and the cell value becomes the control's content. The editor text
 * is the string form of that content.
 */
using Syncfusion.Windows.Controls.Grid;
using System.Windows;
using System.Windows.Controls;

namespace DALSARIO.MiTS.Common.UI.SF.Tabs
{
    public class ColorCellRenderer : GridVirtualizingCellRenderer<ContentControl>
    {
        /// <summary>
        /// Cells can take focus, and the grid may reuse ContentControl instances for other cells,
        /// so both setup methods set the template and the content on every call.
        /// </summary>
        public ColorCellRenderer()
        {
            base.IsFocusable = true;
            base.AllowRecycle = true;
        }
        public override void OnInitializeContent(ContentControl uiElement, GridRenderStyleInfo style)
        {
            base.OnInitializeContent(uiElement, style);
            bool flag = false;
            // TryFindResource returns null for an unknown key, so flag stays false and the edit
            // template is used instead; a resource under the key that is not a DataTemplate makes
            // the cast throw.
            if (style.CellItemTemplateKey != null)
            {
                DataTemplate dataTemplate = (DataTemplate)style.GridControl.TryFindResource(style.CellItemTemplateKey);
                flag = (dataTemplate != null);
                if (flag)
                {
                    uiElement.ContentTemplate = dataTemplate;
                }
            }
            if (!flag)
            {
                uiElement.ContentTemplate = style.CellEditTemplate;
            }
            uiElement.Content = style.CellValue;
        }

        /// <summary>
        /// Makes the same template choice as OnInitializeContent, but fills the element before
        /// calling the base method rather than after.
        /// </summary>
        public override void CreateRendererElement(ContentControl uiElement, GridRenderStyleInfo style)
        {
            bool flag = false;
            if (style.CellItemTemplateKey != null)
            {
                DataTemplate dataTemplate = (DataTemplate)style.GridControl.TryFindResource(style.CellItemTemplateKey);
                flag = (dataTemplate != null);
                if (flag)
                {
                    uiElement.ContentTemplate = dataTemplate;
                }
            }
            if (!flag)
            {
                uiElement.ContentTemplate = style.CellEditTemplate;
            }
            uiElement.Content = style.CellValue;
            base.CreateRendererElement(uiElement, style);
        }

        protected override string GetControlTextFromEditorCore(ContentControl uiElement)
        {
            // Returns empty text if the cell has no content.
            return uiElement.Content == null ? string.Empty : uiElement.Content.ToString();
        }
    }
}
