/*
 * Shows a modal picker for indexed colours. The constructor reads a byte resource into a Hashtable
 * from index to Color, then LoadDXFColors adds clickable swatch panels, each tagged with its
 * index, to three group boxes. Clicking a swatch, or setting ColorIndex (which finds the matching
 * swatch and simulates a click), records the index and updates the preview panel and label.
 * DXFColorEditor puts the dialog in a property grid: EditValue returns the chosen index, and
 * PaintValue draws the preview from the table of one shared instance. InitializeComponent must run
 * before LoadDXFColors, because the swatches go into the group boxes it creates.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Design;
using DALSARIO.VectorDrawUtilities.WinForm.Properties;

namespace DALSARIO.VectorDrawUtilities.WinForm.Dialogs
{
    /// <summary>
    /// Summary description for FormDXFColorPicker.
    /// </summary>
    /// 
    internal class FormDXFColorPicker : System.Windows.Forms.Form
    {
        /// <summary>
        /// The three group boxes receive the swatch panels built at runtime, and setActiveColor
        /// searches them in the order standard, gray, full palette.
        /// </summary>
        private System.Windows.Forms.GroupBox gbStandardColors;
        private System.Windows.Forms.GroupBox gbGrayShades;
        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.GroupBox gbFullColorPalette;
        /// <summary>
        /// InitializeComponent never assigns this container, so it stays null and Dispose skips it.
        /// </summary>
        private System.ComponentModel.Container components;
        private System.Windows.Forms.Label lblSelectedColor;
        private System.Windows.Forms.Panel pnlSelectedColor;
        private System.Windows.Forms.Label lblColorIndex;
        private System.Windows.Forms.Button btnCancel;
        /// <summary>
        /// Maps an int index to a boxed Color. Each instance fills it in its constructor, and the
        /// swatches, the Color property and GetColor read it.
        /// </summary>
        private System.Collections.Hashtable getColor;
        /// <summary>
        /// Only panel_Click changes this value. EditValue reads -1 as meaning no swatch was chosen.
        /// </summary>
        private int colorIndex = -1;


        /// <summary>
        /// Each new dialog parses the resource again into its own table before it builds its
        /// swatches.
        /// </summary>
        public FormDXFColorPicker()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            // The resource holds 256 records of 8 bytes each: a 4-byte index key, then four bytes
            // passed to Color.FromArgb in stored order. Record c starts at byte 8*c, so record 3
            // starts at byte 24.
            byte[] resourceData = Resources.DXFColor;
            getColor = new Hashtable();
            for(int c=0;c< 256;c++)
            {
                int arrPos = 8 * c;
                // BitConverter reads the key in the machine's byte order.
                int crNumber = BitConverter.ToInt32(resourceData, arrPos);
                byte crRed = resourceData[arrPos + 4];
                byte crGreen = resourceData[arrPos + 5];
                byte crBlue = resourceData[arrPos + 6];
                byte Alpha = resourceData[arrPos + 7];
                Color entryColor = Color.FromArgb(crRed, crGreen, crBlue, Alpha);
                // Hashtable.Add throws on a duplicate key, so each record must carry a distinct
                // index.
                getColor.Add(crNumber, entryColor);
            }
            // Must follow the table load, since every swatch takes its BackColor from getColor.
            LoadDXFColors();
        }
        /// <summary>
        /// Built once when the type is first used; GetColor reads this instance's table instead of
        /// loading the resource again.
        /// </summary>
        private static FormDXFColorPicker DXFColorForm = new FormDXFColorPicker();

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // disposing is false on the finalizer path, where managed members must not be touched.
            if( disposing )
            {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            // The base Form disposes its child controls, including the swatch panels added at
            // runtime.
            base.Dispose( disposing );
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.gbFullColorPalette = new System.Windows.Forms.GroupBox();
            this.gbStandardColors = new System.Windows.Forms.GroupBox();
            this.gbGrayShades = new System.Windows.Forms.GroupBox();
            this.btnOk = new System.Windows.Forms.Button();
            this.lblSelectedColor = new System.Windows.Forms.Label();
            this.pnlSelectedColor = new System.Windows.Forms.Panel();
            this.lblColorIndex = new System.Windows.Forms.Label();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // gbFullColorPalette
            // 
            this.gbFullColorPalette.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.gbFullColorPalette.Location = new System.Drawing.Point(8, 120);
            this.gbFullColorPalette.Name = "gbFullColorPalette";
            this.gbFullColorPalette.Size = new System.Drawing.Size(418, 190);
            this.gbFullColorPalette.TabIndex = 12;
            this.gbFullColorPalette.TabStop = false;
            this.gbFullColorPalette.Text = "Full Color Palette";
            // 
            // gbStandardColors
            // 
            this.gbStandardColors.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.gbStandardColors.Location = new System.Drawing.Point(8, 8);
            this.gbStandardColors.Name = "gbStandardColors";
            this.gbStandardColors.Size = new System.Drawing.Size(325, 40);
            this.gbStandardColors.TabIndex = 11;
            this.gbStandardColors.TabStop = false;
            this.gbStandardColors.Text = "Standard Colors";
            // 
            // gbGrayShades
            // 
            this.gbGrayShades.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.gbGrayShades.Location = new System.Drawing.Point(8, 64);
            this.gbGrayShades.Name = "gbGrayShades";
            this.gbGrayShades.Size = new System.Drawing.Size(224, 44);
            this.gbGrayShades.TabIndex = 10;
            this.gbGrayShades.TabStop = false;
            this.gbGrayShades.Text = "Gray Shades";
            // 
            // btnOk
            // 
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOk.Location = new System.Drawing.Point(141, 368);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(64, 23);
            this.btnOk.TabIndex = 13;
            this.btnOk.Text = "Ok";
            // 
            // lblSelectedColor
            // 
            this.lblSelectedColor.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblSelectedColor.Location = new System.Drawing.Point(8, 320);
            this.lblSelectedColor.Name = "lblSelectedColor";
            this.lblSelectedColor.Size = new System.Drawing.Size(88, 16);
            this.lblSelectedColor.TabIndex = 14;
            this.lblSelectedColor.Text = "Selected Color :";
            // 
            // pnlSelectedColor
            // 
            this.pnlSelectedColor.Location = new System.Drawing.Point(103, 319);
            this.pnlSelectedColor.Name = "pnlSelectedColor";
            this.pnlSelectedColor.Size = new System.Drawing.Size(24, 16);
            this.pnlSelectedColor.TabIndex = 15;
            // 
            // lblColorIndex
            // 
            this.lblColorIndex.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblColorIndex.Location = new System.Drawing.Point(8, 344);
            this.lblColorIndex.Name = "lblColorIndex";
            this.lblColorIndex.Size = new System.Drawing.Size(104, 16);
            this.lblColorIndex.TabIndex = 16;
            this.lblColorIndex.Text = "Color Index :";
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(229, 368);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(64, 23);
            this.btnCancel.TabIndex = 17;
            this.btnCancel.Text = "Cancel";
            // 
            // FormDXFColorPicker
            // 
            this.AcceptButton = this.btnOk;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(434, 400);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.pnlSelectedColor);
            this.Controls.Add(this.lblSelectedColor);
            this.Controls.Add(this.lblColorIndex);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.gbFullColorPalette);
            this.Controls.Add(this.gbStandardColors);
            this.Controls.Add(this.gbGrayShades);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormDXFColorPicker";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Select Color";
            this.ResumeLayout(false);

        }
        #endregion

        #region Custom Functions
        /// <summary>
        /// Called once, from the constructor. A second call would add another full set of panels on
        /// top of the first. All 255 swatches share panel_Click.
        /// </summary>
        private void LoadDXFColors()
        {
            // Defers layout while about 255 panels are added, until ResumeLayout at the end.
            SuspendLayout();

            int width = 35;
            int height = 20;

            // Standard colours are indices 1 to 9. The casts below unbox a missing key as null and
            // throw, so the table must hold every index a swatch uses.
            for (int i = 0; i < 9; i++)
            {
                Panel panel = new Panel();
                // Swatch i sits at x = 35*i+5, so the ninth (i=8) spans 285 to 320, inside the
                // 325-pixel box.
                panel.Location = new Point(i*width + 5, 15);
                panel.Size = new Size(width, height);
                panel.BorderStyle = BorderStyle.FixedSingle;
                // Index is i+1, so i=0 shows index 1 and i=8 shows index 9.
                panel.BackColor = (Color) getColor[i + 1];
                panel.Tag = i + 1;
                panel.Click += panel_Click;
                gbStandardColors.Controls.Add(panel);
            }

            // Width follows the swatch count: 9*35+10 = 325, the designer width.
            gbStandardColors.Size = new Size(9*width + 10, height + 20);

            // Same values as before; reassigned only for symmetry with the other groups.
            width = 35;
            height = 20;

            // Gray shades are indices 250 to 255.
            for (int i = 0; i < 6; i++)
            {
                Panel panel = new Panel();
                // The sixth gray swatch (i=5) spans 180 to 215, inside the 220-pixel box set
                // below.
                panel.Location = new Point(i * width + 5, 15);
                panel.Size = new Size(width, height);
                panel.BorderStyle = BorderStyle.FixedSingle;
                panel.BackColor = (Color) getColor[i + 250];
                panel.Tag = i + 250;
                panel.Click += panel_Click;
                gbGrayShades.Controls.Add(panel);
            }

            // Replaces the designer size of 224 by 44 with 220 by 40.
            gbGrayShades.Size = new Size(6*width + 10, height + 20);

            width = 17;
            height = 17;

            // Ten rows of 24 swatches cover indices 10 to 249 exactly once. Row starts run
            // 18,16,14,12,10 then 11,13,15,17,19, and each column adds 10. Row 0 holds 18, 28 …
            // 248, and row 9 ends at 19+230 = 249. Index 0 gets no swatch.
            for (int i = 0; i < 10; i++)
            {
                // The -1 never survives, because the switch covers every row from 0 to 9.
                int colorLeft = -1;
                switch (i)
                {
                    case 0:
                        colorLeft = 18;
                        break;
                    case 1:
                        colorLeft = 16;
                        break;
                    case 2:
                        colorLeft = 14;
                        break;
                    case 3:
                        colorLeft = 12;
                        break;
                    case 4:
                        colorLeft = 10;
                        break;
                    case 5:
                        colorLeft = 11;
                        break;
                    case 6:
                        colorLeft = 13;
                        break;
                    case 7:
                        colorLeft = 15;
                        break;
                    case 8:
                        colorLeft = 17;
                        break;
                    case 9:
                        colorLeft = 19;
                        break;
                }

                for (int j = 0; j < 24; j++)
                {
                    // Example: row 2 starts at 14, so column 3 gets 14+3*10 = 44.
                    int colorId = colorLeft + j * 10;
                    Panel panel = new Panel();
                    // Row 9, column 23 lands at x = 23*17+5 = 396 and y = 9*17+15 = 168, ending at
                    // 413 by 185.
                    panel.Location = new Point(j * width + 5, i * height + 15);
                    panel.Size = new Size(width, height);
                    panel.BorderStyle = BorderStyle.FixedSingle;
                    panel.BackColor = (Color) getColor[colorId];
                    panel.Tag = colorId;
                    panel.Click += panel_Click;
                    gbFullColorPalette.Controls.Add(panel);
                }
            }

            // 24*17+10 = 418 by 10*17+20 = 190, matching the designer size.
            gbFullColorPalette.Size = new Size(24*width + 10, 10*height + 20);

            // Applies the layout that SuspendLayout deferred.
            ResumeLayout();
        }

        /// <summary>
        /// Selects by simulating a click on the first swatch whose tag equals index. If none
        /// matches, including index 0, the selection and ColorIndex stay as they were.
        /// </summary>
        private void setActiveColor(int index)
        {
            // The groups hold indices 1–9, 250–255 and 10–249, so at most one swatch matches, and
            // the search order does not change the result.
            foreach (Control c in gbStandardColors.Controls)
            {
                // Skips any control that is not a Panel, and reads the tag with Convert.ToInt32.
                if (c is Panel)
                    if (Convert.ToInt32(c.Tag) == index)
                    {
                        // Runs the same code as a real click, so the preview and label update as
                        // well.
                        panel_Click(c, EventArgs.Empty);
                        return;
                    }
            }

            foreach (Control c in gbGrayShades.Controls)
            {
                if (c is Panel)
                    if (Convert.ToInt32(c.Tag) == index)
                    {
                        panel_Click(c, EventArgs.Empty);
                        return;
                    }
            }

            foreach (Control c in gbFullColorPalette.Controls)
            {
                if (c is Panel)
                    if (Convert.ToInt32(c.Tag) == index)
                    {
                        panel_Click(c, EventArgs.Empty);
                        return;
                    }
            }
        }
        #endregion

        #region Properties

        public int ColorIndex
        {
            get { return colorIndex; }
            // The setter only takes effect for indices that have a swatch; otherwise the previous
            // value, initially -1, remains.
            set { setActiveColor(value); }
        }

        /// <summary>
        /// The cast assumes the current ColorIndex has an entry in the table.
        /// </summary>
        public Color Color
        {
            get { return (Color) getColor[colorIndex]; }
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Shared by every swatch; the tag holds its colour index.
        /// </summary>
        private void panel_Click(object sender, EventArgs e)
        {
            // The tag is a boxed int set in LoadDXFColors, so the conversion returns it as is.
            colorIndex = Convert.ToInt32(((Control)sender).Tag);
            pnlSelectedColor.BackColor = ((Control) sender).BackColor;
            // The tag is concatenated as its string, for example "Color Index : 44".
            lblColorIndex.Text = @"Color Index : " + ((Control) sender).Tag;
        }
        #endregion

        #region Static Functions
        /// <summary>
        /// Every call reads the one static instance, so the resource is parsed once for all calls.
        /// A missing index yields null from the Hashtable, and the cast then throws.
        /// </summary>
        static public Color GetColor(int index)
        {
            return (Color) DXFColorForm.getColor[index];
        }
        #endregion
    }

    /// <summary>
    /// Property-grid editor for an int colour index: a modal dialog to choose a value and a swatch
    /// to paint the current one.
    /// </summary>
    public sealed class DXFColorEditor : UITypeEditor
    {
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, Object value)
        {
            // A form shown with ShowDialog is not disposed when it closes, so the using block
            // releases it.
            using (FormDXFColorPicker dlg = new FormDXFColorPicker())
            {
                // The unboxing cast requires the property value to be a boxed int.
                dlg.ColorIndex = (int) value;

                // If the incoming value had no swatch, such as 0, and the user presses OK without
                // clicking one, ColorIndex stays -1 and the original value is kept.
                if (dlg.ShowDialog() == DialogResult.OK && dlg.ColorIndex != -1)
                {
                    return dlg.ColorIndex;
                }
            }
            // Cancel or closing the dialog returns the original value unchanged.
            return value;
        }

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            // Modal makes the grid show an ellipsis button that calls EditValue.
            return UITypeEditorEditStyle.Modal;
        }

        public override bool GetPaintValueSupported(ITypeDescriptorContext context)
        {
            // Returning true makes the grid call PaintValue for the small box beside the value.
            return true;
        }

        /// <summary>
        /// Runs for each paint, so it uses the shared table rather than building a dialog.
        /// </summary>
        public override void PaintValue(PaintValueEventArgs e)
        {
            using (Brush brush = new SolidBrush(FormDXFColorPicker.GetColor((int) e.Value)))
            {
                // e.Bounds is the small preview rectangle the grid reserves, and it is filled
                // solid with the colour of the index.
                e.Graphics.FillRectangle(brush, e.Bounds);
            }
        }
    }
}
