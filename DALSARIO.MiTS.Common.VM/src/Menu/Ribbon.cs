/*
 * Defines the ribbon's view-model building blocks: buttons, drop-down and split buttons,
 * separators, groups and tabs. Tabs hold groups, groups hold IRibbonItem entries, and most
 * properties raise change notices through the Get/Set store of ObservableObject. Button and
 * SplitButton copy their command's tooltip into ToolTip whenever Command is assigned.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Mvvm.Commands;

namespace DALSARIO.MiTS.Common.VM.Menu
{
    public abstract class ButtonBase : ObservableObject, IRibbonItem
    {
        public enum Size { Large, Small, ExtraSmall };

        public ButtonBase()
        {
            // Buttons start enabled. Callers switch this off explicitly, as AutoFixGroup does from
            // IAutoFix.IsEnabled.
            IsEnabled = true;
        }

        public object ToolTip
        {
            get => Get<object>();
            set => Set(value);
        }

        public bool IsEnabled
        {
            get => Get<bool>();
            set => Set(value);
        }

        public string Label
        {
            get => Get<string>();
            set => Set(value);
        }

        public string IconKey
        {
            get => Get<string>();
            set => Set(value);
        }

        public Size ButtonSize
        {
            get => Get<Size>();
            set => Set(value);
        }
    }

    public class Button : ButtonBase, IApplicationMenuItem
    {
        public Button() : this(null) { }
        public Button(ICommandToolTip command) 
        {
            this.Command = command;
        }

        protected override void OnMyPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            // The command's tooltip is copied on each assignment of Command, including a non-null
            // one passed to the constructor, and a null command yields a null ToolTip. An object
            // initializer that sets ToolTip afterwards overrides the copied value.
            if (args.PropertyName == nameof(Command))
                this.ToolTip = Command?.ToolTip;
            base.OnMyPropertyChanged(sender, args);
        }

        public ICommandToolTip Command
        {
            get => Get<ICommandToolTip>();
            set => Set(value);
        }

        /// <summary>
        /// These are defaults for subclasses to override; PanButton, for one, derives IsSelected
        /// from its command.
        /// </summary>
        public virtual bool IsVisible => true;
        public virtual bool IsSelected => false;
    }

    public abstract class AlwaysOnButton : ConditionalButton
    {
        /// <summary>
        /// Always executable, so subclasses supply only Action.
        /// </summary>
        protected override bool CanExecute => true;
    }

    public abstract class DropDownButton : ButtonBase
    {
        public DropDownButton(ObservableCollection<object> contents)
        {
            // Contents is fixed here, but its items can still change because the collection is
            // observable.
            Contents = contents;
        }

        public ObservableCollection<object> Contents { get; }
    }

    /// <summary>
    /// An empty marker that can stand in both application menu lists and ribbon group lists,
    /// because it implements both item interfaces.
    /// </summary>
    public class Separator : IApplicationMenuItem, IRibbonItem
    { }

    public class Group : ObservableObject
    {
        public Group()
        {
            // Groups start visible, so callers must hide them explicitly.
            IsVisible = true;
        }

        public string Header
        {
            get => Get<string>();
            set => Set(value);
        }

        public string ToolTip
        {
            get => Get<string>();
            set => Set(value);
        }

        public bool IsVisible
        {
            get => Get<bool>();
            set => Set(value);
        }

        public ObservableCollection<IRibbonItem> Buttons
        {
            get => Get<ObservableCollection<IRibbonItem>>();
            set => Set(value);
        }
    }

    public class Tab : ObservableObject
    {
        public string Header
        {
            get => Get<string>();
            set => Set(value);
        }

        public string IconKey
        {
            get => Get<string>();
            set => Set(value);
        }

        /// <summary>
        /// A plain auto-property with no change notice; the tab subclasses here assign it in their
        /// constructors.
        /// </summary>
        public ObservableCollection<Group> Groups { get; set; }
    }

    public class SplitButton : ButtonBase
    {
        /// <summary>
        /// Represents the buttons and things that would show in a DropdownMenu.
        /// </summary>
        public ObservableCollection<object> Contents { get; set; }

        /// <summary>
        /// Represents the ShortTouch command of split button.
        /// </summary>
        public ICommandToolTip Command { get => Get<ICommandToolTip>(); set => Set(value); }

        protected override void OnMyPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            // Same tooltip mirroring as in Button: assigning Command copies its ToolTip.
            if (args.PropertyName == nameof(Command))
                this.ToolTip = Command?.ToolTip;
            base.OnMyPropertyChanged(sender, args);
        }
    }
}
