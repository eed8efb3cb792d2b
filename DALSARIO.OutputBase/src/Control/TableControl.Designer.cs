namespace DALSARIO.OutputBase.Control
{
    partial class TableControl<T>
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
            this.sfLayer = new Syncfusion.WinForms.DataGrid.SfDataGrid();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.tbnMoveUp = new Syncfusion.Windows.Forms.ButtonAdv();
            this.btnMoveDown = new Syncfusion.Windows.Forms.ButtonAdv();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.sfLayer)).BeginInit();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // sfLayer
            // 
            this.sfLayer.AccessibleDescription = "sfLayer, Sheet1";
            this.sfLayer.BackColor = System.Drawing.SystemColors.Control;
            this.sfLayer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sfLayer.Location = new System.Drawing.Point(0, 0);
            this.sfLayer.Name = "fpLayer";
            this.sfLayer.AutoSizeColumnsMode = Syncfusion.WinForms.DataGrid.Enums.AutoSizeColumnsMode.AllCells;
            this.sfLayer.AllowFiltering = false;
            this.sfLayer.AllowSorting = false;
            this.sfLayer.AllowGrouping = false;
            this.sfLayer.RowHeight = 20;
            this.sfLayer.HeaderRowHeight = 20;
            this.sfLayer.Style.HeaderStyle.BackColor = System.Drawing.SystemColors.GradientInactiveCaption;
            this.sfLayer.AutoGenerateColumns = false;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.btnMoveDown);
            this.panel1.Controls.Add(this.tbnMoveUp);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(478, 30);
            this.panel1.TabIndex = 1;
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
            // tbnMoveUp
            // 
            this.tbnMoveUp.ButtonType = Syncfusion.Windows.Forms.Tools.ButtonTypes.Normal;
            this.tbnMoveUp.Font = new System.Drawing.Font("Wingdings 3", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(2)));
            this.tbnMoveUp.Location = new System.Drawing.Point(3, 3);
            this.tbnMoveUp.Name = "tbnMoveUp";
            this.tbnMoveUp.Size = new System.Drawing.Size(27, 23);
            this.tbnMoveUp.TabIndex = 0;
            this.tbnMoveUp.Text = "Ç";
            this.toolTip1.SetToolTip(this.tbnMoveUp, "Move up");
            this.tbnMoveUp.Click += new System.EventHandler(this.tbnMoveUp_Click);
            // 
            // btnMoveDown
            // 
            this.btnMoveDown.ButtonType = Syncfusion.Windows.Forms.Tools.ButtonTypes.Normal;
            this.btnMoveDown.Font = new System.Drawing.Font("Wingdings 3", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(2)));
            this.btnMoveDown.Location = new System.Drawing.Point(32, 3);
            this.btnMoveDown.Name = "btnMoveDown";
            this.btnMoveDown.Size = new System.Drawing.Size(27, 23);
            this.btnMoveDown.TabIndex = 1;
            this.btnMoveDown.Text = "È";
            this.toolTip1.SetToolTip(this.btnMoveDown, "Move down");
            this.btnMoveDown.Click += new System.EventHandler(this.btnMoveDown_Click);
            // 
            // TableControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel1);
            this.Name = "TableControl";
            this.Size = new System.Drawing.Size(478, 494);
            ((System.ComponentModel.ISupportInitialize)(this.sfLayer)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        public Syncfusion.WinForms.DataGrid.SfDataGrid sfLayer;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel panel2;
        private Syncfusion.Windows.Forms.ButtonAdv tbnMoveUp;
        private Syncfusion.Windows.Forms.ButtonAdv btnMoveDown;
        private System.Windows.Forms.ToolTip toolTip1;
    }
}
