/*
 * Holds a context menu's item view models in a list that starts empty and is filled by callers.
 */
using System.Collections.Generic;
using System.Windows;
using DALSARIO.Library.Mvvm;

namespace DALSARIO.MiTS.Common.VM.ThreeDView
{
    public class ContextMenuVM
    {
        public List<IMenuItemVM> MenuItems { get; }
        public ContextMenuVM()
        {
            MenuItems = new List<IMenuItemVM>();
        }
    }
}
