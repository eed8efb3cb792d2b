/*
 * Pairs a grid cell model with a renderer that shows each cell's value inside a focusable,
 * recyclable ContentControl, taking the data template from the cell style. Both setup paths,
 * reinitialising content and creating the element, choose the template first and then assign the
 * cell value as content. As a result, the template is in place before the content is shown.
 */
using System.Windows;
using System.Windows.Controls;
using Syncfusion.Windows.Controls.Grid;

namespace DALSARIO.MiTS.Common.UI.SF.Tabs.SpreadInput
{
    public class DataTemplateCellModel : GridCellModel<DataTemplateCellRenderer>
    {
        public DataTemplateCellModel() : base()
        {

        }
    }

    public class DataTemplateCellRenderer : GridVirtualizingCellRenderer<ContentControl>
    {
        public DataTemplateCellRenderer()
        {
            this.IsFocusable = true;
            this.AllowRecycle = true;
        }


        public override void OnInitializeContent(ContentControl uiElement, GridRenderStyleInfo style)
        {
            base.OnInitializeContent(uiElement, style);

            SetTemplate(uiElement, style);

            uiElement.Content = style.CellValue;
        }

        public override void CreateRendererElement(ContentControl uiElement, GridRenderStyleInfo style)
        {
            SetTemplate(uiElement, style);

            uiElement.Content = style.CellValue;

            base.CreateRendererElement(uiElement, style);
        }



        private void SetTemplate(ContentControl uiElement, GridRenderStyleInfo style)
        {
            // When the grid has a current cell being edited, the edit template is preferred and
            // the item template is the fallback. Otherwise only a non-null item template is
            // applied, and any template set earlier stays.
            if (!(GridControl.CurrentCell.HasCurrentCell && GridControl.CurrentCell.IsEditing))
            {
                if (style.CellItemTemplate != null)
                {
                    uiElement.ContentTemplate = style.CellItemTemplate;
                }
            }
            else
            {
                if (style.CellEditTemplate != null)
                {
                    uiElement.ContentTemplate = style.CellEditTemplate;
                }
                else
                {
                    uiElement.ContentTemplate = style.CellItemTemplate;
                }
            }
        }

        /// <summary>
        /// Text comes from the content's ToString, so this expects content to be non-null.
        /// </summary>
        protected override string GetControlTextFromEditorCore(ContentControl uiElement)
        {
            return uiElement.Content.ToString();
        }
    }

}
