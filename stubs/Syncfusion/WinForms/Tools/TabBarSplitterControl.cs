// Stand-in for the Syncfusion Windows Forms tab bar splitter (Syncfusion.Windows.Forms.TabBarSplitterControl):
// a plain control that keeps its pages, each a panel with a title, as child controls. Nothing is drawn.
using System.Collections.ObjectModel;
using System.Windows.Forms;

namespace Syncfusion.Windows.Forms
{
    public class TabBarSplitterControl : Control
    {
        public TabBarSplitterControl()
        {
            TabBarPages = new TabBarPageCollection(this);
        }

        public TabBarPageCollection TabBarPages { get; }
    }

    public class TabBarPage : Panel
    {
        public TabBarPage(string text)
        {
            Text = text;
        }
    }

    public class TabBarPageCollection : Collection<TabBarPage>
    {
        private readonly TabBarSplitterControl owner;

        public TabBarPageCollection(TabBarSplitterControl owner)
        {
            this.owner = owner;
        }

        protected override void InsertItem(int index, TabBarPage item)
        {
            base.InsertItem(index, item);
            owner.Controls.Add(item);
        }
    }
}
