/*
 * Holds a temporary purged file and disposes it when the owning dialog asks to close.
 */
using System;
using DALSARIO.MiTS.Common.VM;
using DALSARIO.Utilities.FileOp;

namespace DALSARIO.MiTS.Common.UI.SF.Dialogs;

public partial class TracingPurger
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

    public void OnClose(object sender, RequestCloseEventArgs e)
    {
        // The null-conditional call means closing with no purged file does nothing.
        _purgedFile?.Dispose();
    }
}
