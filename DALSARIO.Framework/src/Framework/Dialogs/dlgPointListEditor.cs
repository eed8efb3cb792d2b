using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;
using DALSARIO.Geometry;

namespace DALSARIO.Framework.Dialogs
{
    /// <summary>
    /// Modal table of points, one row per point (X, Y and, unless For2D, Z). Points set before
    /// ShowDialog fill the table; after OK, Points holds the rows in table order. In 2D mode Z is
    /// neither shown nor read, and every point comes back with Z = 0.
    /// </summary>
    public class dlgPointListEditor : Form
    {
        private readonly DataGridView grid = new DataGridView();
        private readonly Button btnOK = new Button();
        private readonly Button btnCancel = new Button();
        private List<Point3D> points = new List<Point3D>();

        public dlgPointListEditor()
        {
            Text = "Points";
            ClientSize = new System.Drawing.Size(360, 320);
            MinimizeBox = false;
            MaximizeBox = false;

            grid.Dock = DockStyle.Top;
            grid.Height = 270;
            grid.AllowUserToAddRows = true;
            grid.AllowUserToDeleteRows = true;
            grid.Columns.Add("X", "X");
            grid.Columns.Add("Y", "Y");
            grid.Columns.Add("Z", "Z");

            btnOK.Text = "OK";
            btnOK.Location = new System.Drawing.Point(190, 285);
            btnOK.Click += (s, e) => Accept();
            btnCancel.Text = "Cancel";
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Location = new System.Drawing.Point(275, 285);

            Controls.Add(grid);
            Controls.Add(btnOK);
            Controls.Add(btnCancel);
            AcceptButton = btnOK;
            CancelButton = btnCancel;
        }

        public bool For2D
        {
            get => !grid.Columns["Z"].Visible;
            set => grid.Columns["Z"].Visible = !value;
        }

        public List<Point3D> Points
        {
            get => points;
            set
            {
                points = new List<Point3D>(value);
                grid.Rows.Clear();
                foreach (var pt in points)
                {
                    grid.Rows.Add(Format(pt.X), Format(pt.Y), Format(pt.Z));
                }
            }
        }

        /// <summary>
        /// Reads the rows back into Points and closes with OK. A row with an empty or unreadable
        /// coordinate keeps the dialog open, and Points is left as it was.
        /// </summary>
        private void Accept()
        {
            var read = new List<Point3D>();
            foreach (DataGridViewRow row in grid.Rows)
            {
                if (row.IsNewRow)
                    continue;
                double z = 0;
                if (!TryRead(row.Cells["X"].Value, out double x) || !TryRead(row.Cells["Y"].Value, out double y)
                    || (!For2D && !TryRead(row.Cells["Z"].Value, out z)))
                {
                    MessageBox.Show(this, "Row " + (row.Index + 1) + " does not hold a valid point.", Text,
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                read.Add(new Point3D(x, y, z));
            }
            points = read;
            DialogResult = DialogResult.OK;
            Close();
        }

        private static string Format(double value) => value.ToString("R", CultureInfo.InvariantCulture);

        private static bool TryRead(object cell, out double value) =>
            double.TryParse(Convert.ToString(cell, CultureInfo.InvariantCulture), NumberStyles.Float,
                CultureInfo.InvariantCulture, out value);
    }
}
