using System;
using DALSARIO.FenriLia.Common.VM;
using DALSARIO.Utilities.FileOp;

namespace DALSARIO.FenriLia.Common.UI.SF.Dialogs;

public class TracingPurger
{
    private TmpFile _purgedFile;

    public TracingPurger()
    {
    }

    private void Try<T>(Func<T> action)
    {
        try
        {
            action();
        }

        catch
        {
        }
    }

    /// <summary>
    /// Disposes the purged file, if one is held, when the dialog closes.
    /// </summary>
    public void OnClose(object sender, RequestCloseEventArgs e)
    {
        _purgedFile?.Dispose();
    }
}
