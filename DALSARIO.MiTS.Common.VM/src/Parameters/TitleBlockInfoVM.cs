/*
 * Edits a TitleBlockInfo: the title-block drawing, the paper type, four padding widths, four
 * margin widths and whether viewport colour follows the model. Load copies every field into a
 * property-grid property. It wraps the file path in a Path carrying a drawing filter and turns the
 * boolean into a Yes/No Confirmation. Save copies everything back in the same shape, and
 * SetToDefaults loads a freshly constructed TitleBlockInfo.
 */
using System;
using DALSARIO.MiTS.Common.Data.Parameters;
using DALSARIO.MiTS.Common.Data.Plotter;
using DALSARIO.MiTS.Common.VM.Various;
using DALSARIO.Utilities;

namespace DALSARIO.MiTS.Common.VM.Parameters
{
    public class TitleBlockInfoVM : PropertiesParameters
    {
        public override void SetToDefaults() => this.Load(new TitleBlockInfo());

        public void Load(TitleBlockInfo data)
        {
            // A new Path is built on every Load, so the filter is always present. The filter uses
            // the file-dialog description|patterns form and lists .dwg, .dxf, .vdcl and .vdml.
            this.TitleBlockPath = new Path(data.FilePath)
            {
                Filter = "Drawing|*.dwg;*.dxf;*.vdcl;*.vdml"
            };
            this.PaperType = data.PaperType;
            // Each side is split into its own uint property, so the grid shows it as a separate
            // row under the Padding or Margin category.
            this.PaddingLeft = data.Padding.Left;
            this.PaddingTop = data.Padding.Top;
            this.PaddingRight = data.Padding.Right;
            this.PaddingBottom = data.Padding.Bottom;
            this.MarginLeft = data.Margin.Left;
            this.MarginTop = data.Margin.Top;
            this.MarginRight = data.Margin.Right;
            this.MarginBottom = data.Margin.Bottom;
            // ToYesNo turns the stored bool into a Confirmation for a two-choice editor, and Save
            // converts it back with ToBoolean.
            this.ViewportBlkColorFollowModel = data.ViewportBlkColorFollowModel.ToYesNo();
        }

        public void Save(TitleBlockInfo data, string projectDir)
        {
            // The path is stored as the FullPath of the Path wrapper.
            data.FilePath = this.TitleBlockPath.FullPath;
            data.PaperType = this.PaperType;
            // Values are written into the Padding and Margin objects already on data rather than
            // into new ones, so both must be non-null. Widths are copied as plain millimetres,
            // with no scaling.
            data.Padding.Left = this.PaddingLeft;
            data.Padding.Top = this.PaddingTop;
            data.Padding.Right = this.PaddingRight;
            data.Padding.Bottom = this.PaddingBottom;
            data.Margin.Left = this.MarginLeft;
            data.Margin.Top = this.MarginTop;
            data.Margin.Right = this.MarginRight;
            data.Margin.Bottom = this.MarginBottom;
            data.ViewportBlkColorFollowModel = this.ViewportBlkColorFollowModel.ToBoolean();
        }

        /// <summary>
        /// Shares order 1 with TitleBlockPath inside the General category.
        /// </summary>
        [System.ComponentModel.DisplayName("Viewport Color follow Model")]
        [PropertyOrder( 1)]
        [System.ComponentModel.Category("\tGeneral")]
        [System.ComponentModel.Description("Yes so that viewport background color always follow Model, false otherwise")]
        public Confirmation ViewportBlkColorFollowModel
        {
            get => Get<Confirmation>("ViewportBlkColorFollowModel");
            set => Set<Confirmation>(value, "ViewportBlkColorFollowModel");
        }

        [System.ComponentModel.DisplayName("Title Block Name")]
        [PropertyOrder( 1)]
        [System.ComponentModel.Category("\tGeneral")]
        public Path TitleBlockPath
        {
            get => Get<Path>("TitleBlockPath");
            set => Set<Path>(value, "TitleBlockPath");
        }

        [System.ComponentModel.DisplayName("Paper Type")]
        [PropertyOrder( 2)]
        [System.ComponentModel.Category("\tGeneral")]
        public PaperType PaperType
        {
            get => Get<PaperType>("PaperType");
            set => Set<PaperType>(value, "PaperType");
        }

        /// <summary>
        /// As uint, padding and margin widths cannot hold negative values, so the grid cannot
        /// accept them.
        /// </summary>
        [System.ComponentModel.DisplayName("Left (mm)")]
        [PropertyOrder( 3)]
        [System.ComponentModel.Category("\tPadding")]
        [System.ComponentModel.Description("The left width reserved for meta-information inside the title block")]
        public uint PaddingLeft
        {
            get => Get<uint>("PaddingLeft");
            set => Set<uint>(value, "PaddingLeft");
        }

        [System.ComponentModel.DisplayName("Top (mm)")]
        [PropertyOrder( 4)]
        [System.ComponentModel.Category("\tPadding")]
        [System.ComponentModel.Description("The top width reserved for meta-information inside the title block")]
        public uint PaddingTop
        {
            get => Get<uint>("PaddingTop");
            set => Set<uint>(value, "PaddingTop");
        }

        [System.ComponentModel.DisplayName("Right (mm)")]
        [PropertyOrder( 5)]
        [System.ComponentModel.Category("\tPadding")]
        [System.ComponentModel.Description("The right width reserved for meta-information inside the title block")]
        public uint PaddingRight
        {
            get => Get<uint>("PaddingRight");
            set => Set<uint>(value, "PaddingRight");
        }

        [System.ComponentModel.DisplayName("Bottom (mm)")]
        [PropertyOrder( 6)]
        [System.ComponentModel.Category("\tPadding")]
        [System.ComponentModel.Description("The bottom width reserved for meta-information inside the title block")]
        public uint PaddingBottom
        {
            get => Get<uint>("PaddingBottom");
            set => Set<uint>(value, "PaddingBottom");
        }

        /// <summary>
        /// Margin properties reuse orders 3 to 6 from padding; the numbers only rank entries within
        /// their own category.
        /// </summary>
        [System.ComponentModel.DisplayName("Left (mm)")]
        [PropertyOrder( 3)]
        [System.ComponentModel.Category("\tMargin")]
        [System.ComponentModel.Description("The left reserved space between the paper edge and the title block")]
        public uint MarginLeft
        {
            get => Get<uint>("MarginLeft");
            set => Set<uint>(value, "MarginLeft");
        }

        [System.ComponentModel.DisplayName("Top (mm)")]
        [PropertyOrder( 4)]
        [System.ComponentModel.Category("\tMargin")]
        [System.ComponentModel.Description("The top reserved space between the paper edge and the title block")]
        public uint MarginTop
        {
            get => Get<uint>("MarginTop");
            set => Set<uint>(value, "MarginTop");
        }

        [System.ComponentModel.DisplayName("Right (mm)")]
        [PropertyOrder( 5)]
        [System.ComponentModel.Category("\tMargin")]
        [System.ComponentModel.Description("The right reserved space between the paper edge and the title block")]
        public uint MarginRight
        {
            get => Get<uint>("MarginRight");
            set => Set<uint>(value, "MarginRight");
        }

        [System.ComponentModel.DisplayName("Bottom (mm)")]
        [PropertyOrder( 6)]
        [System.ComponentModel.Category("\tMargin")]
        [System.ComponentModel.Description("The bottom reserved space between the paper edge and the title block")]
        public uint MarginBottom
        {
            get => Get<uint>("MarginBottom");
            set => Set<uint>(value, "MarginBottom");
        }
    }
}
