/*
 * Registers a factory for each supported input action type, and each factory builds that action's
 * overlay renderer. Both entity-move actions share the same renderer type.
 */
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.UI.SF.DefaultResources;
using DALSARIO.MiTS.Common.UI.SF.Input;
using DALSARIO.MiTS.Common.VM;

namespace DALSARIO.MiTS.Common.UI.SF.Rendering;

public abstract class ActionRendererConverter<T, VM> : LookupConverter where T : class, IProject where VM : class,IProjectInstance
{
    /// <summary>
    /// T is the project type the move actions work on; subclasses start with these six
    /// registrations.
    /// </summary>
    protected ActionRendererConverter()
    {
        Register<MoveCornerAction>(vm => new MoveCornerActionRenderer(vm));
        Register<AddCornerAction>(vm => new AddVertexActionRenderer(vm));
        Register<WindowSelectAction>(a => new WindowSelectActionRenderer(a));
        Register<MoveEntitiesAction<T>>(vm => new MoveEntitiesActionRender<T>(vm));
        Register<MoveEntitiesCoordinateAction<T>>(vm => new MoveEntitiesActionRender<T>(vm));
        Register<PolygonalSelectAction>(vm => new PolygonalSelectionActionRenderer(vm));
    }
}
