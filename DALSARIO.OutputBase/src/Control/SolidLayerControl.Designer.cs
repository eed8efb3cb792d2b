namespace DALSARIO.OutputBase.Control
{
    partial class SolidLayerControl
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.sfSpread1 = new Syncfusion.WinForms.DataGrid.SfDataGrid();
            this.solidColorDialog = new System.Windows.Forms.ColorDialog();
            this.vdDocumentComponent1 = new VectorDraw.Professional.Components.vdDocumentComponent(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.sfSpread1)).BeginInit();
            this.SuspendLayout();
            // 
            // sfSpread1
            // 
            this.sfSpread1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sfSpread1.Location = new System.Drawing.Point(0, 0);
            this.sfSpread1.Name = "sfSpread1";
            this.sfSpread1.Size = new System.Drawing.Size(659, 399);
            this.sfSpread1.TabIndex = 0;
            this.sfSpread1.BackColor = System.Drawing.SystemColors.Control;
            this.sfSpread1.AutoSizeColumnsMode = Syncfusion.WinForms.DataGrid.Enums.AutoSizeColumnsMode.AllCells;
            this.sfSpread1.AllowFiltering = false;
            this.sfSpread1.AllowSorting = false;
            this.sfSpread1.AllowGrouping = false;
            this.sfSpread1.RowHeight = 20;
            this.sfSpread1.HeaderRowHeight = 20;
            this.sfSpread1.SelectionUnit = Syncfusion.WinForms.DataGrid.Enums.SelectionUnit.Cell;
            this.sfSpread1.Style.HeaderStyle.BackColor = System.Drawing.SystemColors.GradientInactiveCaption;
            this.sfSpread1.AutoGenerateColumns = false;
            this.sfSpread1.SelectionChanging += (o, e) => { e.Cancel = true; };
            // 
            // SolidLayerControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.sfSpread1);
            this.Name = "SolidLayerControl";
            this.Size = new System.Drawing.Size(659, 399);
            ((System.ComponentModel.ISupportInitialize)(this.sfSpread1)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        public Syncfusion.WinForms.DataGrid.SfDataGrid sfSpread1;
        public System.Windows.Forms.ColorDialog solidColorDialog;
        public VectorDraw.Professional.Components.vdDocumentComponent vdDocumentComponent1;
    }
}
