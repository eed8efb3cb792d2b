namespace DALSARIO.OutputBase.Control
{
    partial class BaseInputLayerControl<T>
    {
        private System.ComponentModel.IContainer components = null;
        protected Syncfusion.WinForms.DataGrid.SfDataGrid sfLayer;
        protected System.Data.DataTable layerDataTable;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel panel2;
        protected System.Windows.Forms.Panel pnlBackgroundColor;
        private System.Windows.Forms.Label lblBackgroundColor;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.sfLayer = new Syncfusion.WinForms.DataGrid.SfDataGrid();
            this.layerDataTable = new System.Data.DataTable();
            this.panel1 = new System.Windows.Forms.Panel();
            this.pnlBackgroundColor = new System.Windows.Forms.Panel();
            this.lblBackgroundColor = new System.Windows.Forms.Label();
            this.panel2 = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.sfLayer)).BeginInit();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // sfLayer
            // 
            this.sfLayer.TabIndex = 0;
            this.sfLayer.BackColor = System.Drawing.SystemColors.Control;
            this.sfLayer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sfLayer.Location = new System.Drawing.Point(0, 0);
            this.sfLayer.Name = "sfLayer";
            this.sfLayer.Size = new System.Drawing.Size(478, 464);
            this.sfLayer.CellDoubleClick += new Syncfusion.WinForms.DataGrid.Events.CellClickEventHandler(this.SfLayer_CellDoubleClick);
            this.sfLayer.AutoSizeColumnsMode = Syncfusion.WinForms.DataGrid.Enums.AutoSizeColumnsMode.AllCells;
            this.sfLayer.RowHeight = 20;
            this.sfLayer.HeaderRowHeight = 20;
            this.sfLayer.SelectionUnit = Syncfusion.WinForms.DataGrid.Enums.SelectionUnit.Cell;
            this.sfLayer.Style.HeaderStyle.BackColor = System.Drawing.SystemColors.GradientInactiveCaption;
            this.sfLayer.QueryCellStyle += new Syncfusion.WinForms.DataGrid.Events.QueryCellStyleEventHandler(this.SfLayer_QueryCellStyle);
            this.sfLayer.SelectionChanging += (o, e) => { e.Cancel = true; };
            this.sfLayer.CurrentCellEndEdit += (o, e) => { SheetValueChanged?.Invoke(o, System.EventArgs.Empty); };
            this.sfLayer.CellCheckBoxClick += (o, e) => { SheetValueChanged?.Invoke(o, System.EventArgs.Empty); };
            this.sfLayer.CurrentCellValidating += new Syncfusion.WinForms.DataGrid.Events.CurrentCellValidatingEventHandler(this.SfLayer_CurrentCellValidating);
            this.sfLayer.CurrentCellBeginEdit += new Syncfusion.WinForms.DataGrid.Events.CurrentCellBeginEditEventHandler(this.SfLayer_CurrentCellBeginEdit);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.pnlBackgroundColor);
            this.panel1.Controls.Add(this.lblBackgroundColor);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(478, 30);
            this.panel1.TabIndex = 1;
            // 
            // pnlBackgroundColor
            // 
            this.pnlBackgroundColor.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlBackgroundColor.Location = new System.Drawing.Point(108, 7);
            this.pnlBackgroundColor.Name = "pnlBackgroundColor";
            this.pnlBackgroundColor.Size = new System.Drawing.Size(32, 16);
            this.pnlBackgroundColor.TabIndex = 5;
            this.pnlBackgroundColor.Click += new System.EventHandler(this.pnlBackgroundColor_Click);
            // 
            // lblBackgroundColor
            // 
            this.lblBackgroundColor.BackColor = System.Drawing.Color.Transparent;
            this.lblBackgroundColor.Location = new System.Drawing.Point(6, 6);
            this.lblBackgroundColor.Name = "lblBackgroundColor";
            this.lblBackgroundColor.Size = new System.Drawing.Size(104, 16);
            this.lblBackgroundColor.TabIndex = 4;
            this.lblBackgroundColor.Text = "Background Colour:";
            this.lblBackgroundColor.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.sfLayer);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel2.Location = new System.Drawing.Point(0, 30);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(478, 464);
            this.panel2.TabIndex = 2;
            // 
            // BaseInputLayerControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel1);
            this.Name = "BaseInputLayerControl";
            this.Size = new System.Drawing.Size(478, 494);
            ((System.ComponentModel.ISupportInitialize)(this.sfLayer)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
