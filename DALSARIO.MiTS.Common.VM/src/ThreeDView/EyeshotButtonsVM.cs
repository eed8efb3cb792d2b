/*
 * Defines bindable toolbar elements: a marker type for separators and a button whose image, name,
 * tooltip, pushed state, toggle mode and command are observable properties kept through the base
 * class's Get and Set helpers.
 */
using System.Windows.Input;
using DALSARIO.Library.Mvvm;

namespace DALSARIO.MiTS.Common.VM.ThreeDView
{
    /// <summary>
    /// Has no members; only its type tells it apart from a Button.
    /// </summary>
    public class Separator : ObservableObject, IEyeshotButtonElement
    {
    }

    public class Button : ObservableObject, IEyeshotButtonElement
    {
        public string ImageSource
        {
            get => Get<string>();
            set => Set(value);
        }

        public string Name
        {
            get => Get<string>();
            set => Set(value); 
        }

        public string ToolTip
        {
            get => Get<string>();
            set => Set(value);
        }

        public bool IsPushed
        {
            get => Get<bool>();
			set => Set(value);
        }

        public bool IsToggleMode
        {
            get => Get<bool>();
            set => Set(value);
        }

        public ICommand Command
		{
			get => Get<ICommand>();
			set => Set(value);
		}
    }
}
