// Stand-ins for VectorDraw's interactive actions (VectorDraw.Actions, VectorDraw.Professional.Actions,
// VectorDraw.Professional.ActionUtility, VectorDraw.Professional.vdActions): there is no user to
// pick points, so the user-input helpers report failure; picking by box works on the figures.
// Own code written from the callers.
using System.Collections.Generic;
using System.Linq;
using VectorDraw.Geometry;
using VectorDraw.Actions;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdPrimaries;
using VectorDraw.Render;

namespace VectorDraw.Actions
{
    /// <summary>How a request for user input ended.</summary>
    public enum StatusCode { Failed = 0, Succeeded = 1 }

    /// <summary>An interactive command running on a layout.</summary>
    public partial class BaseAction
    {
        /// <summary>The snap point under the cursor, if any.</summary>
        public OsnapPoint CurrentOsnap { get; set; }
        /// <summary>The cursor point held to the ortho direction, if any.</summary>
        public gPoint OrthoPoint { get; set; }

        /// <summary>Which crossing points the intersection snap adds, for every document.</summary>
        public static OsnapPoints.OsnapCrossPointsAddenum OsnapCrossPointsAddvalue { get; set; }

        public delegate void DrawAfterEventHandler(BaseAction action, bool isHideMode);

        /// <summary>Raised after the control has drawn, so the action can draw over it.</summary>
        public event DrawAfterEventHandler OnDrawAfter;

        /// <summary>The render of the last drawing pass.</summary>
        public ActionWrapperRender Render { get; private set; } = new ActionWrapperRender();

        internal void RaiseDrawAfter(vdRender render)
        {
            Render = render as ActionWrapperRender ?? Render;
            OnDrawAfter?.Invoke(this, false);
        }
    }

    /// <summary>The render that an action draws its rubber band with.</summary>
    public class ActionWrapperRender : vdRender { }
}

namespace VectorDraw.Professional.Actions
{
    /// <summary>How a tooltip shows.</summary>
    public partial class ToolTipDisplayProps { }
}

namespace VectorDraw.Professional.ActionUtility
{
    /// <summary>Asks the user for input on a layout; there is no user here.</summary>
    public class Utility
    {
        private readonly vdLayout layout;

        public Utility(vdLayout layout) { this.layout = layout; }

        /// <summary>A window selection started at a point needs the user to pick its other corner: fails.</summary>
        public StatusCode getUserStartWindowSelection(gPoint start, out vdSelection selection)
        {
            selection = null;
            return StatusCode.Failed;
        }

        public StatusCode getUserStartWindowSelection(System.Drawing.Point start, out vdSelection selection)
            => getUserStartWindowSelection(new gPoint(start.X, start.Y), out selection);
    }
}

namespace VectorDraw.Professional.vdActions
{
    /// <summary>A figure found by a pick, and the matrix that takes it to world coordinates.</summary>
    public class SelectedEntity
    {
        public SelectedEntity(vdFigure entity, Matrix objectToWorld) { Entity = entity; ObjectToWorldMatrix = objectToWorld; }
        public vdFigure Entity { get; }
        public Matrix ObjectToWorldMatrix { get; }
    }

    public class SelectedObject
    {
        public SelectedObject(SelectedEntity entity) { SelectedEntity = entity; }
        public SelectedEntity SelectedEntity { get; }
    }

    public static class SelectedObjectArray
    {
        /// <summary>
        /// The figures whose boxes (in view coordinates) meet the box; with nested, the figures inside
        /// block inserts are found instead of the inserts, with the inserts' placement.
        /// </summary>
        public static List<SelectedObject> GetTransformedSelectedObjects(vdEntities entities, Box box, vdRender render, vdSectionClips sections, bool nested, bool onlyFullyInside)
        {
            var res = new List<SelectedObject>();
            Collect(entities, new Matrix(), render?.World2ViewMatrix ?? new Matrix(), box, nested, onlyFullyInside, res);
            return res;
        }

        private static void Collect(vdEntities entities, Matrix toWorld, Matrix world2View, Box box, bool nested, bool onlyFullyInside, List<SelectedObject> res)
        {
            foreach (var fig in entities.Where(f => !f.Deleted && f.IsVisible()))
            {
                if (nested && fig is vdInsert insert && insert.Block != null)
                {
                    Collect(insert.Block.Entities, insert.ECSMatrix * toWorld, world2View, box, nested, onlyFullyInside, res);
                    continue;
                }
                var figBox = new Box(fig.BoundingBox);
                figBox.TransformBy(toWorld * world2View);
                if (figBox.IsEmpty) continue;
                bool inside = figBox.Left >= box.Left && figBox.Right <= box.Right && figBox.Bottom >= box.Bottom && figBox.Top <= box.Top;
                bool meets = figBox.Left <= box.Right && box.Left <= figBox.Right && figBox.Bottom <= box.Top && box.Bottom <= figBox.Top;
                if (onlyFullyInside ? inside : meets)
                    res.Add(new SelectedObject(new SelectedEntity(fig, fig.ECSMatrix * toWorld)));
            }
        }
    }
}
