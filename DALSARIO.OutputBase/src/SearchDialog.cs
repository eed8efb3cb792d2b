/*
 * A small search bar that drives text search in a Syncfusion PdfDocumentView. It has a text box
 * and previous, next and close buttons. Previous and next pass the typed text to the view and
 * ignore empty text. Close sends an empty search to the view and hides the bar. Whenever the bar
 * becomes visible, the box gets focus with its text selected, so typing starts a new query.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Syncfusion.Windows.Forms.PdfViewer;

namespace DALSARIO.OutputBase
{
    public class SearchDialog : UserControl
    {
        private PdfDocumentView m_pdfDocumentView;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.TextBox textBox1;
        private System.Windows.Forms.Button searchPrevious;
        private System.Windows.Forms.Button searchNext;
        private System.Windows.Forms.Button Close;
        private System.Windows.Forms.ToolTip toolTip;

        public SearchDialog(PdfDocumentView pdfDocumentView)
        {
            // InitializeComponent creates the child controls, so it must run before the sizing
            // below uses them.
            InitializeComponent();
            searchNext.AutoSize = true;
            // searchNext is autosized first, so the text box can take the button's height and line
            // up with it.
            textBox1.Size = new Size(textBox1.Width, searchNext.Height);
            AutoSize = true;
            m_pdfDocumentView = pdfDocumentView;
            VisibleChanged += new EventHandler(SearchDialog_VisibleChanged);
        }

        private void SearchDialog_VisibleChanged(object sender, EventArgs e)
        {
            // Selecting the old query on show means the next keystrokes replace it.
            if (this.Visible)
            {
                textBox1.Focus();
                textBox1.SelectAll();
            }
        }

        private void searchNext_Click(object sender, EventArgs e)
        {
            // Empty text is ignored, so the view is not asked to search for nothing.
            if (!string.IsNullOrEmpty(textBox1.Text))
            {
                m_pdfDocumentView.SearchNextText(textBox1.Text);
            }
        }

        private void searchPrevious_Click(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(textBox1.Text))
            {
                m_pdfDocumentView.SearchPreviousText(textBox1.Text);
            }
        }

        private void Close_Click(object sender, EventArgs e)
        {
            m_pdfDocumentView.SearchText("");
            Visible = false;
        }

        #region Component Designer generated code
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: the text box and the three buttons sit in one row, in tab order from
        /// left to right, each with a tooltip and a Click handler.
        /// </summary>
        private void InitializeComponent()
        {
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.searchPrevious = new System.Windows.Forms.Button();
            this.searchNext = new System.Windows.Forms.Button();
            this.Close = new System.Windows.Forms.Button();
            this.toolTip = new System.Windows.Forms.ToolTip();
            this.SuspendLayout();
            // 
            // textBox1
            // 
            this.textBox1.Location = new System.Drawing.Point(16, 28);
            this.textBox1.Name = "textBox1";
            this.textBox1.Size = new System.Drawing.Size(206, 26);
            this.textBox1.TabIndex = 0;
            // 
            // searchPrevious
            // 
            this.searchPrevious.Location = new System.Drawing.Point(229, 24);
            this.searchPrevious.Name = "searchPrevious";
            this.searchPrevious.Size = new System.Drawing.Size(40, 34);
            this.searchPrevious.TabIndex = 1;
            this.searchPrevious.Text = "<";
            this.toolTip.SetToolTip(this.searchPrevious, "Search Previous Text");
            this.searchPrevious.UseVisualStyleBackColor = true;
            this.searchPrevious.Click += new System.EventHandler(this.searchPrevious_Click);
            // 
            // searchNext
            // 
            this.searchNext.Location = new System.Drawing.Point(275, 24);
            this.searchNext.Name = "searchNext";
            this.searchNext.Size = new System.Drawing.Size(40, 34);
            this.searchNext.TabIndex = 2;
            this.searchNext.Text = ">";
            this.searchNext.UseVisualStyleBackColor = true;
            this.toolTip.SetToolTip(this.searchNext, "Search Next Text");
            this.searchNext.Click += new System.EventHandler(this.searchNext_Click);
            // 
            // Close
            // 
            this.Close.Location = new System.Drawing.Point(321, 24);
            this.Close.Name = "Close";
            this.Close.Size = new System.Drawing.Size(40, 34);
            this.Close.TabIndex = 3;
            this.Close.Text = "X";
            this.toolTip.SetToolTip(this.Close, "Close the search box");
            this.Close.UseVisualStyleBackColor = true;
            this.Close.Click += new System.EventHandler(this.Close_Click);
            // 
            // SearchDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.Close);
            this.Controls.Add(this.searchNext);
            this.Controls.Add(this.searchPrevious);
            this.Controls.Add(this.textBox1);
            this.Name = "SearchDialog";
            this.Size = new System.Drawing.Size(496, 78);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
