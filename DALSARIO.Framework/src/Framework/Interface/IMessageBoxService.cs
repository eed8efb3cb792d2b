namespace DALSARIO.Framework.Interface
{
    /// <summary>
    /// Provides functions that display message box
    /// </summary>
    public interface IMessageBoxService
    {
        #region Dialog Functions

        /// <summary>
        /// Displays a message box with the specified text.
        /// </summary>
        /// <param name="message">The text to display in the message box.</param>
        void ShowError(string message);

        /// <summary>
        /// Displays a message box with the specified text and title.
        /// </summary>
        /// <param name="message">The text to display in the message box.</param>
        /// <param name="title">The text to display in the title (caption) bar of the message box.</param>
        void ShowError(string message, string title);

        /// <summary>
        /// Displays a message box with the specified text.
        /// </summary>
        /// <param name="message">The text to display in the message box.</param>
        void ShowInformation(string message);

        /// <summary>
        /// Displays a message box with the specified text and title.
        /// </summary>
        /// <param name="message">The text to display in the message box.</param>
        /// <param name="title">The text to display in the title (caption) bar of the message box.</param>
        void ShowInformation(string message, string title);

        /// <summary>
        /// Displays a message box with the specified text.
        /// </summary>
        /// <param name="message">The text to display in the message box.</param>
        void ShowWarning(string message);

        /// <summary>
        /// Displays a message box with the specified text and title.
        /// </summary>
        /// <param name="message">The text to display in the message box.</param>
        /// <param name="title">The text to display in the title (caption) bar of the message box.</param>
        void ShowWarning(string message, string title);

        /// <summary>
        /// Displays a message box with the specified text and icon to indicate what type of icon
        /// should display next to the message.
        /// </summary>
        /// <param name="message">The text to display in the message box.</param>
        /// <param name="icon">One of the CustomDialogIcons constant that denotes what symbol to
        /// display inside the message box.</param>
        /// <returns>The result for the button the user selected (Yes or No).</returns>
        CustomDialogResults ShowYesNo(string message, CustomDialogIcons icon);

        /// <summary>
        /// Displays a message box with the specified text, title and icon to indicate what type
        /// of icon should display next to the message.
        /// </summary>
        /// <param name="message">The text to display in the message box.</param>
        /// <param name="title">The text to display in the title (caption) bar of the message box.</param>
        /// <param name="icon">One of the CustomDialogIcons constant that denotes what symbol to
        /// display inside the message box.</param>
        /// <returns>The result for the button the user selected (Yes or No).</returns>
        CustomDialogResults ShowYesNo(string message, string title, CustomDialogIcons icon);

        /// <summary>
        /// Displays a message box with the specified text and icon to indicate what type of icon
        /// should display next to the message.
        /// </summary>
        /// <param name="message">The text to display in the message box.</param>
        /// <param name="icon">One of the CustomDialogIcons constant that denotes what symbol to
        /// display inside the message box.</param>
        /// <returns>The result for the button the user selected (Yes, No or Cancel).</returns>
        CustomDialogResults ShowYesNoCancel(string message, CustomDialogIcons icon);

        /// <summary>
        /// Displays a message box with the specified text, title and icon to indicate what type
        /// of icon should display next to the message.
        /// </summary>
        /// <param name="message">The text to display in the message box.</param>
        /// <param name="title">The text to display in the title (caption) bar of the message box.</param>
        /// <param name="icon">One of the CustomDialogIcons constant that denotes what symbol to
        /// display inside the message box.</param>
        /// <returns>The result for the button the user selected (Yes, No or Cancel).</returns>
        CustomDialogResults ShowYesNoCancel(string message, string title, CustomDialogIcons icon);

        /// <summary>
        /// Displays an warning or informational dialog that has a OK and Cancel button.
        /// </summary>
        /// <param name="message">The text to display in the message box.</param>
        /// <param name="icon">One of the CustomDialogIcons constant that denotes what symbol to
        /// display inside the message box.</param>
        /// <returns>The result for the button the user selected (OK or Cancel).</returns>
        CustomDialogResults ShowOkCancel(string message, CustomDialogIcons icon);

        /// <summary>
        /// Displays an warning or informational dialog that has a OK and Cancel button.
        /// </summary>
        /// <param name="message">The text to display in the message box.</param>
        /// <param name="title">The text to display in the title (caption) bar of the message box.</param>
        /// <param name="icon">One of the CustomDialogIcons constant that denotes what symbol to
        /// display inside the message box.</param>
        /// <returns>The result for the button the user selected (OK or Cancel).</returns>
        CustomDialogResults ShowOkCancel(string message, string title, CustomDialogIcons icon);

        #endregion
    }
}
