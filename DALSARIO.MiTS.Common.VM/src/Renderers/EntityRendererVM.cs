/*
 * Bundles the services an entity renderer draws on and hands them to EntityRendererVM, whose base
 * constructor registers the renderer in the bundle's render collection. A bundle made with the
 * copy constructor shares its source's collection and zoom helper, so renderers built from either
 * end up in one list and feed one zoom helper.
 */
using DALSARIO.Library.Mvvm.DataStructures;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.Data.Async;
using DALSARIO.Utilities.Logs;

namespace DALSARIO.MiTS.Common.VM.Renderers
{
  public class EntityRendererVMParams
  {
    public ZoomHelper ZoomHelper { get; }
    public DrawingScale Scale { get; set; } = DrawingScale.Identity;
    public RenderCollection Renderers { get; } = new();
    public ILogger Logger { get; }
    public Dialogs.MessageBoxService MsgSrv { get; }
    public IDialogService DialogService { get; }
    public BackgroundTasksManager TasksManager { get; }

    public EntityRendererVMParams(ILogger logger, Dialogs.MessageBoxService msgSrv,
      IDialogService dialogService, BackgroundTasksManager tasksManager)
    {
      ZoomHelper = new ZoomHelper();
      Logger = logger;
      MsgSrv = msgSrv;
      DialogService = dialogService;
      TasksManager = tasksManager;
    }

    public EntityRendererVMParams(EntityRendererVMParams source)
    {
      Scale = source.Scale;
      Renderers = source.Renderers;
      ZoomHelper = source.ZoomHelper;
      Logger = source.Logger;
    }
  }

  public abstract class EntityRendererVM<T> : RendererVMBase
  {
    public IObservableList<T> Entities { get; }
    public DrawingScale Scale { get; }
    public ZoomHelper ZoomHelper { get; }
    public ILogger Logger { get; }
    public BackgroundTasksManager BackgroundTasksManager { get; }

    protected EntityRendererVM(IObservableList<T> entities, EntityRendererVMParams param)
      : base(param.Renderers)
    {
      Entities = entities;
      // Scale is read once here; later assignments to the params' settable Scale do not reach
      // renderers already built.
      Scale = param.Scale;
      ZoomHelper = param.ZoomHelper;
      Logger = param.Logger;
      BackgroundTasksManager = param.TasksManager;
    }
  }
}
