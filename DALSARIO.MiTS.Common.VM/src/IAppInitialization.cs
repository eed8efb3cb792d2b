/*
 * Runs application start-up and returns its result together with the built Autofac container.
 */
using Autofac;

namespace DALSARIO.MiTS.Common.VM
{
    public interface IAppInitialization
    {
        (InitializationResult result, IContainer container) Process();
    }
}
