// Stand-in for the parts of VectorDraw's document (VectorDraw.Professional.vdObjects.vdDocument) and
// layout (vdPrimaries.vdLayout) that a drawing control uses: file-format events, active fill,
// lights, handles, user input, picking figures under a pixel and scrolling. The events are there
// for the code to hook; as no drawing file is read or written here, the document raises none of
// them. A pixel is a drawing unit, as in the rest of the stand-in. Own code written from the callers.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using VectorDraw.Geometry;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdPrimaries;

namespace VectorDraw.Professional.vdObjects
{
    /// <summary>Asks the handler to read or write a file of a format the document does not know.</summary>
    public delegate void UnknownFileNameEventHandler(object sender, string fileName, out bool success);
    /// <summary>Asks the handler for the file filter of the open or save dialog.</summary>
    public delegate void FileFilterFormatEventHandler(ref string filter);
    /// <summary>Asks the handler whether a file extension can be opened.</summary>
    public delegate void IsValidOpenFormatEventHandler(object sender, string extension, ref bool success);

    public partial class vdDocument
    {
        private vdLights lights;

        public event UnknownFileNameEventHandler OnLoadUnknownFileName;
        public event UnknownFileNameEventHandler OnSaveUnknownFileName;
        public event FileFilterFormatEventHandler OnGetOpenFileFilterFormat;
        public event FileFilterFormatEventHandler OnGetSaveFileFilterFormat;
        public event IsValidOpenFormatEventHandler OnIsValidOpenFormat;

        /// <summary>The fill that new figures take.</summary>
        public vdHatchProperties ActiveHatchProperties { get; set; } = new vdHatchProperties();
        public int ImageSaveSize { get; set; } = 60;
        public bool OsnapModePreserve { get; set; }

        /// <summary>Asks the user for input in the active layout.</summary>
        public Actions.ActionUtility ActionUtility => new Actions.ActionUtility(ActiveLayOut);

        public vdLights Lights
        {
            get
            {
                if (lights == null) { lights = new vdLights(); lights.SetUnRegisterDocument(this); }
                return lights;
            }
        }

        /// <summary>Moves the view by (dx, dy) drawing units.</summary>
        public void ScrollActiveActionRenderView(double dx, double dy, bool redraw)
            => ViewCenter = new gPoint(ViewCenter.x + dx, ViewCenter.y + dy, ViewCenter.z);

        /// <summary>The object of the document (table item, layout or figure) with that handle and of that type.</summary>
        public vdPrimary FindFromHandle(vdHandle handle, Type type)
        {
            if (handle == null) return null;
            var layouts = new[] { Model }.Concat(LayOuts).ToList();
            IEnumerable<vdPrimary> all = layouts.Cast<vdPrimary>().Concat(Layers).Concat(Blocks).Concat(TextStyles).Concat(DimStyles).Concat(LineTypes)
                .Concat(layouts.SelectMany(l => l.Entities)).Concat(Blocks.SelectMany(b => b.Entities));
            return all.FirstOrDefault(p => p.Handle.Value == handle.Value && (type == null || type.IsInstanceOfType(p)));
        }
    }
}

namespace VectorDraw.Professional.vdPrimaries
{
    public partial class vdLayout
    {
        private gPoint PixelToWorld(Point pixel) => View2WorldMatrix.Transform(Pixel2ViewMatrix.Transform(new gPoint(pixel.X, pixel.Y)));

        private static bool Contains(Box box, gPoint pt, double margin)
            => !box.IsEmpty && pt.x >= box.Left - margin && pt.x <= box.Right + margin && pt.y >= box.Bottom - margin && pt.y <= box.Top + margin;

        /// <summary>The paper-space viewport under the pixel; null for none (always in model space).</summary>
        public vdViewport GetViewportFromPoint(Point pixel)
        {
            var pt = PixelToWorld(pixel);
            return Entities.OfType<vdViewport>().LastOrDefault(v => v.IsVisible() && Contains(v.BoundingBox, pt, 0));
        }

        /// <summary>The top visible figure whose box, grown by pickSize pixels, holds the pixel.</summary>
        public vdFigure GetEntityFromPoint(Point pixel, int pickSize, bool breakOnMessage)
        {
            var pt = PixelToWorld(pixel);
            return Entities.LastOrDefault(f => f.IsVisible() && Contains(f.BoundingBox, pt, pickSize * PixelSize));
        }

        /// <summary>
        /// The figure under the pixel; for a block insert, the figure of the block under it, with the
        /// insert as outer and the insert's placement as mat.
        /// </summary>
        public vdFigure GetInnerEntityFromPoint(out Matrix mat, out vdFigure outer, Point pixel, int pickSize, bool breakOnMessage)
        {
            mat = new Matrix();
            outer = GetEntityFromPoint(pixel, pickSize, breakOnMessage);
            if (!(outer is vdInsert insert) || insert.Block == null) return outer;
            mat = insert.ECSMatrix;
            var pt = mat.GetInvertion().Transform(PixelToWorld(pixel));
            return insert.Block.Entities.LastOrDefault(f => f.IsVisible() && Contains(f.BoundingBox, pt, pickSize * PixelSize));
        }

        /// <summary>Nothing is drawn: the graphics gets the layout's background colour.</summary>
        public void RenderToGraphics(Graphics graphics, Box box, int width, int height) => graphics.Clear(BkColorEx);
    }
}
