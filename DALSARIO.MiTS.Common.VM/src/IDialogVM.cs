/*
 * Describes the window a dialog view model is shown in: title, size, sizing mode, start position,
 * window style and resize mode, plus an event the view model raises to ask for closing.
 */
using System;
using System.Windows;

namespace DALSARIO.MiTS.Common.VM
{
    public interface IDialogVM
    {
        string Title { get; }
        int Width { get; }
        int Height { get; }
        SizeToContent SizeType { get; }
        WindowStartupLocation StartupLocation { get; }
        WindowStyle WindowStyle { get; }
        ResizeMode ResizeMode { get; }
      
        event EventHandler<RequestCloseEventArgs> RequestCloseDialog;
    }
}
