/*
 * Zooms the editor so that a given world-space extent exactly fills the current view. The extent
 * is transformed into the view's display coordinates, and its width, height and midpoint become
 * the view's size and center.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using System;

namespace DALSARIO.Civil3DIntegrator.Extensions
{
    // This is how to zoom to extents
    public static class EditorExtension
    {
        public static void Zoom(this Editor ed, Extents3d ext)
        {
            if (ed == null)
            {
                throw new ArgumentNullException("ed");
            }
            using (ViewTableRecord view = ed.GetCurrentView())
            {
                // The matrices apply right to left. The view twist is applied about the target,
                // then the target is moved to the origin, then the result is projected onto the
                // plane of the view direction.
                Matrix3d mat = Matrix3d.WorldToPlane(view.ViewDirection) *
                               Matrix3d.Displacement(Point3d.Origin - view.Target) *
                               Matrix3d.Rotation(view.ViewTwist,
                               view.ViewDirection,
                               view.Target);
                // Extents3d is a struct, so the transform changes only this local copy and not the
                // caller's value.
                ext.TransformBy(mat);
                // No margin is added, so the geometry touches the view edges, and a degenerate
                // extent gives a zero width or height.
                view.Width = ext.MaxPoint.X - ext.MinPoint.X;
                view.Height = ext.MaxPoint.Y - ext.MinPoint.Y;
                view.CenterPoint = new Point2d(
                               (ext.MaxPoint.X + ext.MinPoint.X) / 2.0,
                               (ext.MaxPoint.Y + ext.MinPoint.Y) / 2.0);

                ed.SetCurrentView(view);
            }
        }
    }
}
