using System;
using System.Data;
using Syncfusion.WinForms.DataGrid;
using Syncfusion.WinForms.DataGrid.Styles;

namespace DALSARIO.RenviTra.Dialogs
{
    partial class dlgDesignStandardV2
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.Globalization.CultureInfo columnChars = new System.Globalization.CultureInfo("en-US", false);
            this.radioButton1 = new System.Windows.Forms.RadioButton();
            this.radioButton2 = new System.Windows.Forms.RadioButton();
            this.button1 = new System.Windows.Forms.Button();
            this.button2 = new System.Windows.Forms.Button();
            this.sfSpread1 = new Syncfusion.WinForms.DataGrid.SfDataGrid();
            this.sfSpread2 = new Syncfusion.WinForms.DataGrid.SfDataGrid();
            this.sfSheet1 = new System.Data.DataTable();
            this.sfSheet2 = new System.Data.DataTable();
            ((System.ComponentModel.ISupportInitialize)(this.sfSpread1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.sfSpread2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.sfSheet1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.sfSheet2)).BeginInit();
            this.SuspendLayout();
            // 
            // radioButton1
            // 
            this.radioButton1.Appearance = System.Windows.Forms.Appearance.Button;
            this.radioButton1.Checked = true;
            this.radioButton1.Location = new System.Drawing.Point(66, 0);
            this.radioButton1.Name = "radioButton1";
            this.radioButton1.Size = new System.Drawing.Size(104, 24);
            this.radioButton1.TabIndex = 3;
            this.radioButton1.TabStop = true;
            this.radioButton1.Text = "Rural";
            this.radioButton1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.radioButton1.UseVisualStyleBackColor = true;
            this.radioButton1.CheckedChanged += new System.EventHandler(this.rb_CheckedChanged);
            // 
            // radioButton2
            // 
            this.radioButton2.Appearance = System.Windows.Forms.Appearance.Button;
            this.radioButton2.Location = new System.Drawing.Point(228, 0);
            this.radioButton2.Name = "radioButton2";
            this.radioButton2.Size = new System.Drawing.Size(104, 24);
            this.radioButton2.TabIndex = 4;
            this.radioButton2.Text = "Urban";
            this.radioButton2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.radioButton2.UseVisualStyleBackColor = true;
            this.radioButton2.CheckedChanged += new System.EventHandler(this.rb_CheckedChanged);
            // 
            // sfSpread1
            // 
            this.sfSpread1.AutoSizeColumnsMode = Syncfusion.WinForms.DataGrid.Enums.AutoSizeColumnsMode.Fill;
            this.sfSpread1.BackColor = System.Drawing.SystemColors.Control;
            this.sfSpread1.AllowFiltering = false;
            this.sfSpread1.AllowSorting = false;
            this.sfSpread1.AllowGrouping = false;
            this.sfSpread1.AllowEditing = false;
            this.sfSpread1.AllowResizingColumns = true;
            this.sfSpread1.RowHeight = 20;
            this.sfSpread1.HeaderRowHeight = 20;
            this.sfSpread1.Style.HeaderStyle.BackColor = System.Drawing.SystemColors.GradientInactiveCaption;
            this.sfSpread1.Style.StackedHeaderStyle.BackColor = System.Drawing.SystemColors.GradientInactiveCaption;
            this.sfSpread1.SelectionUnit = Syncfusion.WinForms.DataGrid.Enums.SelectionUnit.Row;
            // 
            // sfSpread2
            // 
            this.sfSpread2.AutoSizeColumnsMode = Syncfusion.WinForms.DataGrid.Enums.AutoSizeColumnsMode.Fill;
            this.sfSpread2.BackColor = System.Drawing.SystemColors.Control;
            this.sfSpread2.AllowFiltering = false;
            this.sfSpread2.AllowSorting = false;
            this.sfSpread2.AllowGrouping = false;
            this.sfSpread2.AllowEditing = false;
            this.sfSpread2.AllowResizingColumns = true;
            this.sfSpread2.RowHeight = 20;
            this.sfSpread2.HeaderRowHeight = 20;
            this.sfSpread2.Style.HeaderStyle.BackColor = System.Drawing.SystemColors.GradientInactiveCaption;
            this.sfSpread2.Style.StackedHeaderStyle.BackColor = System.Drawing.SystemColors.GradientInactiveCaption;
            this.sfSpread2.SelectionUnit = Syncfusion.WinForms.DataGrid.Enums.SelectionUnit.Row;
            // 
            // button1
            // 
            this.button1.Anchor = ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left));
            this.button1.Location = new System.Drawing.Point(116, 303);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(75, 23);
            this.button1.TabIndex = 1;
            this.button1.Text = "OK";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // button2
            // 
            this.button2.Anchor = ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left));
            this.button2.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.button2.Location = new System.Drawing.Point(212, 303);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(75, 23);
            this.button2.TabIndex = 2;
            this.button2.Text = "Cancel";
            this.button2.UseVisualStyleBackColor = true;
            // 
            // dlgDesignStandardV2
            // 
            this.AcceptButton = this.button1;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.button2;
            this.ClientSize = new System.Drawing.Size(398, 346);
            this.Controls.Add(this.radioButton2);
            this.Controls.Add(this.radioButton1);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.sfSpread1);
            this.Controls.Add(this.sfSpread2);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(420, 400);
            this.MinimizeBox = false;
            this.Name = "dlgDesignStandardV2";
            this.Text = "Design Standards";
            ((System.ComponentModel.ISupportInitialize)(this.sfSpread1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.sfSpread2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.sfSheet1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.sfSheet2)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        System.Windows.Forms.FormStartPosition IdlgDesignStandard.StartPosition
        {
            get
            {
                return this.StartPosition;
            }

            set
            {
                this.StartPosition = value;
            }
        }

        System.Windows.Forms.DialogResult IdlgDesignStandard.ShowDialog()
        {
            return this.ShowDialog();
        }

        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Button button2;
        private Syncfusion.WinForms.DataGrid.SfDataGrid sfSpread1;
        private Syncfusion.WinForms.DataGrid.SfDataGrid sfSpread2;
        private DataTable sfSheet1;
        private DataTable sfSheet2;
        private System.Windows.Forms.RadioButton radioButton1;
        private System.Windows.Forms.RadioButton radioButton2;
    }
}
