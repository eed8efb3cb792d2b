namespace DALSARIO.Framework.Interface
{
    /// <summary>
    /// Specifies identifiers to indicate the values to display on the dislog.
    /// </summary>
    public enum CustomDialogButtons
    {
        /// <summary>
        /// The dialog box displays an OK button
        /// </summary>
        OK,
        /// <summary>
        /// The dialog box displays OK and Cancel button
        /// </summary>
        OKCancel,
        /// <summary>
        /// The dialog box displays No and Yes button
        /// </summary>
        YesNo,
        /// <summary>
        /// The dialog box displays a No , Yes and Cancel button
        /// </summary>
        YesNoCancel
    }

    /// <summary>
    /// Specifies identifiers to indicate the icon that is displayed in the message box.
    /// </summary>
    public enum CustomDialogIcons
    {
        /// <summary>
        /// The dialog box does not contain any symbols
        /// </summary>
        None,
        /// <summary>
        /// The dialog box contain an lowercase i in a circle ,
        /// which consist of information about the message.
        /// </summary>
        Information,
        /// <summary>
        /// The dialog box contain a question mark symbol in a ?
        /// circle, which is used to ask the any questions.
        /// </summary>
        Question,
        /// <summary>
        /// The dialog box contain a exclamation mark symbol in a yellow color, which
        /// is used to warn something is wrong.
        /// </summary>
        Exclamation,
        /// <summary>
        /// The dialog box contain a white X symbol in a circle with a red background,
        /// which typically displayed wi the message box about critical problems.
        /// </summary>
        Stop,
        /// <summary>
        /// The dialog box contain a dashed exclamation mark in a triangle,
        /// which is used to warn about something in the message.
        /// </summary>
        Warning
    }

    /// <summary>
    /// Specifies identifiers to indicate the return values from a dialog box.
    /// </summary>
    public enum CustomDialogResults
    {
        /// <summary>
        /// Nothing is returned from the dialog box. This means that the modal
        /// dialog continued to run.
        /// </summary>
        None,
        /// <summary>
        /// The OK button was selected.
        /// </summary>
        OK,
        /// <summary>
        /// The Cancel button was selected.
        /// </summary>
        Cancel,
        /// <summary>
        /// The Yes button was selected.
        /// </summary>
        Yes,
        /// <summary>
        /// The No button was selected.
        /// </summary>
        No
    }
}
