using System;

namespace DALSARIO.MiTS.Common.Data.Async
{
    /// <summary>
    /// Lets the user see that a value they asked for is still being computed: it runs the work,
    /// showing the description, and hands back its result.
    /// </summary>
    public interface IWaitingMonitor
    {
        T Wait<T>(string description, Func<CalculationContext, T> work);
    }

    public static class WaitingMonitorExtensions
    {
        /// <summary>
        /// The available value at once; otherwise the value computed under the monitor, or in
        /// place when there is no monitor.
        /// </summary>
        public static T GetValue<T>(this AsyncCalculation<T> calculation, IWaitingMonitor monitor)
        {
            if (calculation.TryGetValue(out var value))
                return value;

            return monitor == null
                ? calculation.GetValue((CalculationContext)null)
                : monitor.Wait(calculation.Name, context => calculation.GetValue(context));
        }
    }
}
