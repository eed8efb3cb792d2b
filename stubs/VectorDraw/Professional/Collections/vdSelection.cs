// Stand-in for VectorDraw's selection set (VectorDraw.Professional.vdCollections.vdSelection): a named
// list of figures picked from the document's active layout by point, window or filter. Nothing is
// highlighted or drawn. Own code written from the callers.
using System;
using System.Drawing;
using System.Linq;
using VectorDraw.Geometry;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;
using VectorDraw.Render;

namespace VectorDraw.Professional.vdCollections
{
    public partial class vdSelection : vdEntities, INamedItem
    {
        /// <summary>Whether AddItem checks for a figure already in the set.</summary>
        public enum AddItemCheck { AllwaysAdd, RemoveInVisibleEntities }

        public vdSelection() { }
        public vdSelection(string name) { Name = name; }

        public string Name { get; set; }
        public bool HighLight { get; set; }
        public bool FreezeEvents { get; set; }

        public bool AddItem(vdFigure figure, bool checkExist, AddItemCheck check)
        {
            if (check == AddItemCheck.RemoveInVisibleEntities && !figure.IsVisible()) return false;
            if (checkExist) return AddItem(figure);
            items.Add(figure);
            return true;
        }

        public void AddRange(vdEntities entities, AddItemCheck check)
        {
            foreach (var f in entities) AddItem(f, true, check);
        }

        private vdEntities Source => Document?.ActiveLayOut?.Entities ?? new vdEntities();

        /// <summary>True when the figure is of a listed type on a listed layer (an empty list takes all).</summary>
        internal static bool Matches(vdFigure f, vdFilterObject filter)
            => (filter.Types.Count == 0 || filter.Types.Contains(f.GetType().Name, true) || filter.Types.Contains(f._TypeName, true))
               && (filter.Layers.Count == 0 || (f.Layer != null && filter.Layers.Contains(f.Layer.Name, true)));

        /// <summary>Adds the figures of the active layout that pass the filter.</summary>
        public void FilterSelect(vdFilterObject filter)
        {
            foreach (var f in Source.Where(f => !f.Deleted && Matches(f, filter))) AddItem(f);
        }

        /// <summary>Keeps only the figures that pass the filter; true when any remain.</summary>
        public bool ApplyFilter(vdFilterObject filter)
        {
            items.RemoveAll(f => !Matches(f, filter));
            return items.Count > 0;
        }

        /// <summary>
        /// Adds the figures of the active layout that the points pick: OnePoint takes those whose box
        /// holds the point, CrossingWindow and Polygon those whose box meets the points' box,
        /// AllInvisible every figure, LastEntity the last one; true when any was added.
        /// </summary>
        public bool Select(RenderSelect.SelectingMode mode, gPoints points = null)
        {
            var source = Source.Where(f => !f.Deleted).ToList();
            int before = Count;
            var window = new Box();
            window.AddPoints(points);
            switch (mode)
            {
                case RenderSelect.SelectingMode.AllInvisible:
                    source.ForEach(f => AddItem(f));
                    break;
                case RenderSelect.SelectingMode.LastEntity:
                    if (source.Count > 0) AddItem(source[source.Count - 1]);
                    break;
                case RenderSelect.SelectingMode.OnePoint:
                    foreach (var f in source.Where(f => f.IsVisible() && Contains(f.BoundingBox, points[0]))) AddItem(f);
                    break;
                default:
                    foreach (var f in source.Where(f => f.IsVisible() && Overlaps(f.BoundingBox, window))) AddItem(f);
                    break;
            }
            return Count > before;
        }

        private static bool Contains(Box b, gPoint p) => !b.IsEmpty && p.x >= b.Left && p.x <= b.Right && p.y >= b.Bottom && p.y <= b.Top;
        private static bool Overlaps(Box a, Box b) => !a.IsEmpty && !b.IsEmpty && a.Left <= b.Right && b.Left <= a.Right && a.Bottom <= b.Top && b.Bottom <= a.Top;

        public Box GetBoundingBox() => GetBoundingBox(false, false);

        public void Transformby(Matrix mat)
        {
            foreach (var f in items) f.Transformby(mat);
        }

        public void ShowGrips(bool show)
        {
            foreach (var f in items) f.ShowGrips = show;
        }

        public void Invalidate() { }
        public void Draw(vdRender render, vdLights lights) { }
        public void RenderToGraphics(Graphics graphics, Bitmap bitmap, Color backColor, vdRender renderProps, Size imageSize, Box renderArea) { }

        /// <summary>A blank image of the background colour: nothing is drawn.</summary>
        public Bitmap ToImage(Color backColor, vdRender renderProps, Size imageSize, Box renderArea)
        {
            var bmp = new Bitmap(Math.Max(1, imageSize.Width), Math.Max(1, imageSize.Height));
            using (var g = Graphics.FromImage(bmp)) g.Clear(backColor);
            return bmp;
        }
    }
}
