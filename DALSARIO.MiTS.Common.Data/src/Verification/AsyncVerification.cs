/*
 * Bases a verification on an asynchronous calculation. It is computing while no value is
 * available. When an IsComputing change arrives and the value is ready, it clears the outputs and
 * rebuilds them from the value through UpdateOutput.
 */
using DALSARIO.MiTS.Common.Data.Async;
using System.ComponentModel;

namespace DALSARIO.MiTS.Common.Data.Verification;

public abstract class AsyncVerification<T> : VerificationBase
{
    protected abstract void UpdateOutput(T calcValue);

    protected AsyncVerification(AsyncCalculation<T> calc)
    {
        Calc = calc;
        RaisePropertyChanged(nameof(Calc));
    }
    private AsyncCalculation<T> Calc { get; }

    protected void Update() => Calc.UpdateValueAsync();

    protected override void OnMyPropertyChanged(object sender, PropertyChangedEventArgs args)
    {
        base.OnMyPropertyChanged(sender, args);

        // The lock keeps clearing and refilling the outputs together if changes arrive on several
        // threads.
        if (args.PropertyName == nameof(IsComputing) && Calc.IsValueAvailable)
        {
            lock (this)
            {
                ClearOutputs();
                UpdateOutput(Calc.GetValue(null));
            }
        }
    }

    [Delegator(nameof(Calc), nameof(AsyncCalculation<T>.IsValueAvailable))]
    public override bool IsComputing => !Calc.IsValueAvailable;
}
