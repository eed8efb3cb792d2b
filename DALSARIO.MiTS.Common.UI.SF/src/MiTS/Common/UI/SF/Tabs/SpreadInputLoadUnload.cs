/*
 * Saves and restores a SpreadInputView's grid column widths as an XML list in the ColWidthLayout
 * folder. There is one file per controller type, named with the type's full name followed by
 * "col.xml". Both SaveState and LoadState swallow every exception, so a failed save or load leaves
 * the grid as it is.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using Syncfusion.Windows.Controls.Grid;
using DALSARIO.MiTS.Common.Data.UserSettings;

namespace DALSARIO.MiTS.Common.UI.SF.Tabs
{
    public static class SpreadInputLoadUnload
    {
        /// <summary>
        /// Called with resize event args: the width in args replaces the model's width for the
        /// column being resized.
        /// </summary>
        public static void SaveState(this SpreadInputView spreadinput,GridResizingColumnsEventArgs args)
        {
            try
            {
                if(!Directory.Exists(ColWidthLayout.GetFolder()))
                {
                    Directory.CreateDirectory(ColWidthLayout.GetFolder());
                }
                var name = spreadinput.Controller;
                var FolderName = name.GetType().ToString() + "col.xml";
                var path = Path.Combine(ColWidthLayout.GetFolder(), FolderName);
                var list = new List<GridColumns>();

                for (int j = 0; j < spreadinput.grid.Model.ColumnWidths.LineCount; j++)
                {
                    // For example, with four columns and column 2 being dragged to 120, entries 0
                    // to 3 are written, and entry 2 holds 120.
                    var width = j == args.Columns.Left ? args.Width : spreadinput.grid.Model.ColumnWidths[j];
                    list.Add(new GridColumns() { Index = j, Width = width });
                }

                // XmlWriter.Create overwrites any existing file at this path.
                using (XmlWriter writer = XmlWriter.Create(path))
                {
                    XmlSerializer xmlSerializer = new XmlSerializer(typeof(List<GridColumns>));
                    xmlSerializer.Serialize(writer, list);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Widths are applied by position in the list. The stored Index is not read. Nothing
        /// happens if no file exists for this controller type.
        /// </summary>
        public static void LoadState(this SpreadInputView spreadInput)
        {
            var Name = spreadInput.Controller.GetType().ToString() + "col.xml";
            var path = Path.Combine(ColWidthLayout.GetFolder(), Name);

            if (!File.Exists(path))
                return;

            try
            {
                List<GridColumns> gridColumns;
                using (XmlTextReader reader = new XmlTextReader(path))
                {
                    // A file that contains a DTD fails to load, and the exception is swallowed
                    // below.
                    reader.DtdProcessing = DtdProcessing.Prohibit;
                    XmlSerializer serializer = new XmlSerializer(typeof(List<GridColumns>));
                    gridColumns = (List<GridColumns>)serializer.Deserialize(reader);
                    for (int i = 0; i < gridColumns.Count; i++)
                    {
                        spreadInput.grid.Model.ColumnWidths[i] = gridColumns[i].Width;
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// The shape that gets serialized; XmlSerializer needs its public parameterless constructor
        /// and public settable properties.
        /// </summary>
        public class GridColumns
        {
            public int Index { get; set; }
            public double Width { get; set; }
        }
    }
}
