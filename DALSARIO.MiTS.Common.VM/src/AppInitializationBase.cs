/*
 * Builds the application's Autofac container from a set of initializers. It then takes the main
 * window view model, the protection object and the open and save commands out of that container
 * and returns them in one result, together with the container.
 */
namespace DALSARIO.MiTS.Common.VM;

using System.Collections.Generic;
using System.Linq;
using Autofac;
using DALSARIO.MiTS.Common.VM.Menu.Commands.FileCommands;
using DALSARIO.Protection;

public abstract class AppInitializationBase<T> : IAppInitialization where T : MainWindowVM
{
    private readonly CommonInitialization _common;

    protected AppInitializationBase(CommonInitialization common)
    {
        _common = common;
    }

    /// <summary>
    /// The base version yields only the common initializer; an override that adds initializers must
    /// also yield this one if it still wants it.
    /// </summary>
    protected virtual IEnumerable<IInitialization> Initializers
    {
        get
        {
            yield return _common;
        }
    }

    public (InitializationResult result, IContainer container) Process()
    {
        var initializer = new Initializer(Initializers.ToArray());
        InitializationResult initResult = null;
        // The result is filled inside the callback given to Initialize, so initResult stays null
        // unless that callback runs.
        var container = initializer.Initialize(c => { initResult = new InitializationResult()
        {
            MainWindowVM = c.Resolve<T>(),
            Protection = c.Resolve<Protection>(),
            OpenCommand = c.Resolve<Open>(),
            SaveCommand = c.Resolve<Save>()
        };});
        return (initResult, container);
    }
}
