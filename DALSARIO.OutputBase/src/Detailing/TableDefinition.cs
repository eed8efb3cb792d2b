/*
 * Holds one table's data: its item, key/value rows, and header text and style. Rows start as an
 * empty list.
 */
using System.Collections.Generic;
using DALSARIO.Parameters;

namespace DALSARIO.OutputBase.Detailing {
    public class TableDefinition<T> {
        public TableItem<T> Item { get; set; }
        public List<TableRowDefinition> Rows { get; set; }

        public ColorTextLayer HeaderStyle { get; set; }
        public string HeaderText { get; set; }

        public TableDefinition() {
            this.Rows = new List<TableRowDefinition>();
        }
    }
}
