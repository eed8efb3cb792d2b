/*
 * Observable node in a tree of graphs: each item carries a header, a tooltip and a graph view
 * model, and nests its children in SubItems. Only replacing the whole SubItems list can notify
 * bindings, because List<T> itself raises no change events.
 */
using System.Collections.Generic;
using DALSARIO.Library.Mvvm;
using DALSARIO.MiTS.Common.VM.Charts;

namespace DALSARIO.MiTS.Common.VM.Various
{
    public class GraphTreeItem : ObservableObject
    {
        public string Header
        {
            get { return Get<string>(); }
            set { Set(value); }
        }

        public string ToolTip
        {
            get { return Get<string>(); }
            set { Set(value); }
        }

        public IGraphVM Content
        {
            get { return Get<IGraphVM>(); }
            set { Set(value); }
        }

        public List<GraphTreeItem> SubItems
        {
            get { return Get<List<GraphTreeItem>>(); }
            set { Set(value); }
        }
    }
}
