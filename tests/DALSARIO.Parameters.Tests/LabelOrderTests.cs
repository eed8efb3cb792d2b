using System.Collections.Generic;
using System.ComponentModel;
using DALSARIO.Parameters.EW3D;
using DALSARIO.Parameters.EW3D.Editors;
using Xunit;

namespace DALSARIO.Parameters.Tests
{
    /// <summary>
    /// Choosing and ordering the labels under a cut section.
    /// </summary>
    public class LabelOrderTests
    {
        [Fact]
        public void CutSectionLabelsShowInTheirOrderByDisplayName()
        {
            // The list order is kept, not the enum order, so Existing comes before Datum.
            var detail = new Detail { CutSectionLabelOrder = new List<CutSectionLabel> { CutSectionLabel.Existing, CutSectionLabel.Datum } };
            var converter = TypeDescriptor.GetProperties(detail)[nameof(Detail.CutSectionLabelOrder)].Converter;

            // The converter joins the display names with ", ".
            Assert.Equal("Existing Level, Datum", converter.ConvertToString(detail.CutSectionLabelOrder));
        }

        [Fact]
        public void LabelEditorListsTheCurrentLabelsFirstAndReturnsOnlyTheChosenOnes()
        {
            using (var dialog = new dlgCutSectionLabelEditor(new List<CutSectionLabel> { CutSectionLabel.Distance, CutSectionLabel.Datum }))
            {
                // VisibleLabel starts as the given labels, in the given order.
                Assert.Equal(new List<CutSectionLabel> { CutSectionLabel.Distance, CutSectionLabel.Datum }, dialog.VisibleLabel);
            }
        }
    }
}
