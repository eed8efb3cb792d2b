/*
 * Bindable model of one start-page button. Text, image name, command and enabled flag are
 * observable and settable, while the tooltip is fixed at construction. Every button starts
 * enabled, and the parameterless constructor leaves the tooltip null.
 */
namespace DALSARIO.MiTS.Common.VM
{
    using System.Windows.Input;

    using DALSARIO.Library.Mvvm;

    public class StartPageButtonVM : ObservableObject
    {
        public StartPageButtonVM() : this(null)
        {
        }

        public StartPageButtonVM(object toolTip)
        {
            this.ToolTip = toolTip;
            this.IsEnabled = true;
        }

        public virtual string Text
        {
            get => this.Get<string>();
            set => this.Set(value);
        }

        public virtual string ImageSource
        {
            get => this.Get<string>();
            set => this.Set(value);
        }

        public virtual ICommand Command
        {
            get => this.Get<ICommand>();
            set => this.Set(value);
        }

        public virtual bool IsEnabled
        {
            get => this.Get<bool>();
            set => this.Set(value);
        }

        /// <summary>
        /// A get-only auto property: it never changes after construction, so no change notification
        /// is raised for it.
        /// </summary>
        public virtual object ToolTip { get; }
    }
}
