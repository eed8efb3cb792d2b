using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Mvvm.Commands;
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Input;

namespace DALSARIO.MiTS.Common.VM
{
    /// <summary>
    /// VM for Social Link Button
    /// </summary>
    public class LinkButtonVM : ObservableObject
    {
        /// <summary>
        /// VM for Social Link Button
        /// </summary>
        /// <param name="website"> Website it links to </param>
        /// <param name="tooltip"> Tooltip when hovering </param>
        public LinkButtonVM(string website, object tooltip)
        {
            Website = website;
            ToolTip = tooltip;
        }

        /// <summary>
        /// This must be an absolute URI. Otherwise the Uri constructor throws when the button is
        /// clicked.
        /// </summary>
        private string Website { get; }

        /// <summary>
        /// Tooltip when hovering
        /// </summary>
        public virtual object ToolTip { get; }

        /// <summary>
        /// Image name
        /// </summary>
        public virtual string ImageSource => "about";

        /// <summary>
        /// Button enabled
        /// </summary>
        public virtual bool IsEnabled => true;

        /// <summary>
        /// Click command
        /// </summary>
        public virtual ICommand Command => new SimpleCommand(UrlLinkCommand);

        private void UrlLinkCommand()
        {
            // The URI string is handed to the shell, which opens it in the default browser.
            Process.Start(new Uri(Website).ToString());
        }
    }
}
