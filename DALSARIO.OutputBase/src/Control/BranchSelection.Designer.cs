namespace DALSARIO.OutputBase.Control
{
    partial class BranchSelection
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Button OKButton;
        internal System.Windows.Forms.CheckedListBox checkedListBox1;
        private System.Windows.Forms.RadioButton selectAllButton;
        private System.Windows.Forms.RadioButton selectNoneButton;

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
            this.checkedListBox1 = new System.Windows.Forms.CheckedListBox();
            this.OKButton = new System.Windows.Forms.Button();
            this.selectAllButton = new System.Windows.Forms.RadioButton();
            this.selectNoneButton = new System.Windows.Forms.RadioButton();
            this.SuspendLayout();
            // 
            // checkedListBox1
            // 
            this.checkedListBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.checkedListBox1.FormattingEnabled = true;
            this.checkedListBox1.Location = new System.Drawing.Point(0, 58);
            this.checkedListBox1.Name = "checkedListBox1";
            this.checkedListBox1.Size = new System.Drawing.Size(353, 274);
            this.checkedListBox1.TabIndex = 0;
            // 
            // OKButton
            // 
            this.OKButton.Location = new System.Drawing.Point(278, 338);
            this.OKButton.Name = "OKButton";
            this.OKButton.Size = new System.Drawing.Size(75, 23);
            this.OKButton.TabIndex = 1;
            this.OKButton.Text = "OK";
            this.OKButton.UseVisualStyleBackColor = true;
            this.OKButton.Click += new System.EventHandler(this.OKButton_Click);
            // 
            // selectAllButton
            // 
            this.selectAllButton.AutoSize = true;
            this.selectAllButton.Location = new System.Drawing.Point(0, 5);
            this.selectAllButton.Name = "selectAllButton";
            this.selectAllButton.Size = new System.Drawing.Size(69, 17);
            this.selectAllButton.TabIndex = 2;
            this.selectAllButton.TabStop = true;
            this.selectAllButton.Text = "Select All";
            this.selectAllButton.UseVisualStyleBackColor = true;
            this.selectAllButton.CheckedChanged += new System.EventHandler(this.selectAllButton_CheckedChanged);
            // 
            // selectNoneButton
            // 
            this.selectNoneButton.AutoSize = true;
            this.selectNoneButton.Location = new System.Drawing.Point(0, 29);
            this.selectNoneButton.Name = "selectNoneButton";
            this.selectNoneButton.Size = new System.Drawing.Size(84, 17);
            this.selectNoneButton.TabIndex = 3;
            this.selectNoneButton.TabStop = true;
            this.selectNoneButton.Text = "Select None";
            this.selectNoneButton.UseVisualStyleBackColor = true;
            this.selectNoneButton.CheckedChanged += new System.EventHandler(this.selectNoneButton_CheckedChanged);
            // 
            // BranchSelection
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(354, 360);
            this.Controls.Add(this.selectNoneButton);
            this.Controls.Add(this.selectAllButton);
            this.Controls.Add(this.OKButton);
            this.Controls.Add(this.checkedListBox1);
            this.Name = "BranchSelection";
            this.Text = "Selected Long Section To Export";
            this.Load += new System.EventHandler(this.BranchSelection_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
