using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.VM.ThreeDView;
using devDept.Eyeshot;
using devDept.Eyeshot.Control;

namespace DALSARIO.MiTS.Common.UI.SF.ThreeDView
{
    /// <summary>The drawing order of an entity of the 3D view; lower comes first.</summary>
    public interface IOrderIndex
    {
        int OrderIndex { get; }
    }

    /// <summary>A 3D entity that offers a context menu for the data entity it shows.</summary>
    public interface IContextMenuEntity
    {
        ContextMenuVM ContextMenu { get; }
        IMarkedEntity DataEntity { get; }
    }

    /// <summary>
    /// A legend that the 3D view draws over the scene, and that is added to the exported model as
    /// a block beside the entities' bounding box.
    /// </summary>
    public interface ICustomLegend
    {
        void DrawOverlay(Model model, DrawSceneParams data);
        void AddCustomLegendBlock(Model model, BoundingBoxInfo boundingBoxInfo, string layerName);
        void RemoveCustomLegendBlock(Model model);
    }
}
