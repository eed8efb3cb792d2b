/*
 * Builds the report header as a one-row, two-column table from the company, project and designer
 * fields.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using DALSARIO.MiTS.Common.Data.Parameters;

namespace DALSARIO.MiTS.Common.VM.TextualReport
{
    public class HeaderVM
    {
        public string CompanyLogoPath { get; set; }
        public string CompanyName { get; set; }
        public string ProjectName { get; set; }
        public string DesignerName { get; set; }
        public Table HeaderTable { get; set; }
        public TextStyle Style { get; set; }

        /// <summary>
        /// Reads the fields at call time and replaces HeaderTable.Contents, so it must run after
        /// they are set; the left cell holds the logo and, after a line break, the company name,
        /// and the right cell holds project, designer and today's date in the current culture's
        /// short format.
        /// </summary>
        public void Generate()
        {
            HeaderTable.ColumnCount = 2;
            HeaderTable.RowCount = 1;
            HeaderTable.HorizontalAlignment = HorizontalAlignment.Left;
            HeaderTable.VerticalAlignment = VerticalAlignment.Top;
            var cells = new List<Cell>();
            var firstCell = new Cell(0, 0);
            firstCell.Content = new List<Content>
            {
                new Image
                {
                    Path = CompanyLogoPath
                },
                new Paragraph(new Text {TextString = "\n" + CompanyName}),
            };
            cells.Add(firstCell);

            var lastCell = new Cell(0, 1);
            lastCell.Content = new List<Content>
            {
                new Paragraph(new Text
                {
                    TextString = "Project: " + ProjectName +
                                 "\nDesign By: " + DesignerName +
                                 "\nDate: " + DateTime.Today.ToShortDateString()
                })
            };
            cells.Add(lastCell);

            HeaderTable.Contents = cells;
        }

        /// <summary>
        /// The table is created here because Generate writes into it without a null check.
        /// </summary>
        public HeaderVM()
        {
            HeaderTable = new Table();
        }
    }
}
