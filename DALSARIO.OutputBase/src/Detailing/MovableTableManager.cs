/*
 * Makes drawn tables draggable with the mouse. The constructor hooks the control's mouse events
 * and the active action's after-draw event; terminate unhooks them and forgets all tables. A left
 * press on a registered table starts a drag, and each move with the left button held forces a
 * redraw so the after-draw handler paints a preview. The release removes the table's inserts and
 * calls the redraw delegate with the new offset, which is expected to register the table again.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DALSARIO.Geometry;
using DALSARIO.VectorDrawUtilities;
using VectorDraw.Actions;
using VectorDraw.Geometry;
using VectorDraw.Professional.Constants;
using VectorDraw.Professional.Control;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;
using VectorDraw.Render;
using Color = System.Drawing.Color;
using Cursor = System.Windows.Forms.Cursor;
using Point = System.Drawing.Point;
using PointD = DALSARIO.Geometry.PointD;
using vdLine = VectorDraw.Professional.vdFigures.vdLine;
using MouseEventArgs = System.Windows.Forms.MouseEventArgs;

namespace DALSARIO.OutputBase.Detailing {
    public class MovableTableManager<T> {
        /// <summary>
        /// Has the same shape as MovableTableDrawer.drawNodeTable, so that method can serve as the
        /// delegate; offsetX and offsetY run from the item position to the table's top-left corner.
        /// </summary>
        public delegate void RedrawDelegate(MovableTableManager<T> helper, TableDefinition<T> table, double offsetX, double offsetY, double zValue, string blockPrefix);

        private vdDocument document;
        private VectorDrawBaseControl bcontrol;
        VectorDrawBaseControl ctrl;
        private RedrawDelegate redraw;
        private PointD startingDragPoint = PointD.Empty;
        readonly string blockPrefix;

        List<MovableTable<T>> tables = new List<MovableTable<T>>();

        MovableTable<T> dragObject;
        /// <summary>
        /// Item position captured when a drag starts; it is the fixed end of the preview line.
        /// </summary>
        PointD? lockedPointOfTable;

        public MovableTableManager(VectorDrawBaseControl bcontrol, RedrawDelegate redrawDelegate, string blockPrefix) {
            document = bcontrol.ActiveDocument;
            this.bcontrol = bcontrol;
            ctrl = bcontrol;

            redraw = redrawDelegate;
            this.blockPrefix = blockPrefix;
            this.document.ActionLayout.ActiveAction.OnDrawAfter += Action_DrawAfter;
            bcontrol.MouseMove += BaseControl_MouseMove;
            bcontrol.MouseUp += BaseControl_MouseUp;
            bcontrol.MouseDown += BaseControl_MouseDown;
        }

        public void terminate() {
            tables.Clear();
            this.document.ActionLayout.ActiveAction.OnDrawAfter -= Action_DrawAfter;
            bcontrol.MouseMove -= BaseControl_MouseMove;
            bcontrol.MouseUp -= BaseControl_MouseUp;
            bcontrol.MouseDown -= BaseControl_MouseDown;
        }
        public void registerTable(PointD pos, double w, double h, List<vdInsert> i, TableDefinition<T> info, PointD nodePosition) {
            tables.Add(new MovableTable<T>() {
                Inserts = i,
                Width = w,
                Height = h,
                Location = new Point3D(pos, 0),
                Info = info,
                ItemLocation = new Point3D(nodePosition, 0)
            });
        }
        public void registerTable(Point3D pos, double w, double h, List<vdInsert> i, TableDefinition<T> info, Point3D nodePosition) {
            tables.Add(new MovableTable<T>() {
                Inserts = i,
                Width = w,
                Height = h,
                Location = pos,
                Info = info,
                ItemLocation = nodePosition
            });
        }
        public PointD VDrawMousePos { get; private set; }
        private bool IsDragging { get { return this.dragObject != null; } }
        /// <summary>
        /// Uses the document's drawing coordinates rather than the event's pixel position, and
        /// returns early when that position is unchanged. Outside a drag it shows an up-arrow
        /// cursor over any table and clears the custom cursor elsewhere.
        /// </summary>
        private void BaseControl_MouseMove(object sender, MouseEventArgs e) {
            var mpos = VDHelper.GetMousePosition(document);
            if(this.VDrawMousePos == new PointD(mpos.x, mpos.y)) {
                return;
            }
            this.VDrawMousePos = new PointD(mpos.x, mpos.y);
            if(!this.IsDragging) {
                Cursor cursor = null;
                if(isHovering()) {
                    cursor = Cursors.UpArrow;
                }
                if(ctrl.GetCustomMousePointer() != cursor) {
                    ctrl.SetCustomMousePointer(cursor);
                }
            }
            if(e.Button == MouseButtons.Left) {
                if(this.IsDragging) {
                    document.Redraw(false);
                }
            }
        }

        /// <summary>
        /// The drag preview is drawn straight to the render and never added to the document. The
        /// rectangle starts at the moved top-left corner and has a negative height, so it spans
        /// down to the bottom edge; the yellow line joins the item position to that corner.
        /// </summary>
        private void Action_DrawAfter(BaseAction theAction, bool isHideMode) {
            if(this.IsDragging) {
                PointD delta = this.VDrawMousePos - startingDragPoint;
                var rect = new vdRect();
                rect.SetUnRegisterDocument(this.document);
                rect.setDocumentDefaults();
                rect.InsertionPoint = new gPoint(dragObject.Location.X + delta.X, dragObject.Location.Y + dragObject.Height + delta.Y, dragObject.Location.Z);
                rect.Width = dragObject.Width;
                rect.Height = -dragObject.Height;
                rect.PenColor.SystemColor = Color.AliceBlue;
                rect.Draw(theAction.Render);

                if(lockedPointOfTable != null) {
                    var line = new vdLine();
                    line.SetUnRegisterDocument(this.document);
                    line.setDocumentDefaults();

                    var refpos = lockedPointOfTable.Value;

                    line.StartPoint = new gPoint(refpos.X, refpos.Y, dragObject.Location.Z);
                    line.EndPoint = rect.InsertionPoint;
                    line.PenColor.SystemColor = Color.Yellow;
                    line.Draw(theAction.Render);
                }
            }
        }

        private void BaseControl_MouseUp(object sender, MouseEventArgs e) {
            if(this.IsDragging) {
                if(e.Button == MouseButtons.Left) {
                    ctrl.Redraw();
                    Point3D delta = new Point3D(VDrawMousePos - startingDragPoint, 0);
                    try {
                        dragObject.Inserts.ForEach(i => {
                            document.ActiveLayOut.Entities.RemoveItem(i);
                        });
                        // Example: a table with bottom-left (12, 3) and height 5 for an item at
                        // (10, 10), dragged by (3, 4), gives pos (5, −3). The redraw therefore
                        // gets offsets (5, 2), and the new top-left is (15, 12), the old one moved
                        // by the drag.
                        var pos = dragObject.Location + delta - dragObject.ItemLocation;

                        // Removed before the delegate runs, so the entry it registers is the only
                        // one for this table; the finally block ends the drag even if the delegate
                        // throws.
                        tables.Remove(dragObject);
                        redraw(this, dragObject.Info, pos.X, pos.Y + dragObject.Height, pos.Z, blockPrefix);

                    } finally {
                        document.Selections.RemoveAll();
                        this.dragObject = null;
                        document.CommandAction.RegenAll();
                        document.Redraw(true);
                    }
                }
            }
        }

        private void BaseControl_MouseDown(object sender, MouseEventArgs e) {
            if(e.Button == MouseButtons.Left) {
                var pos = VDHelper.GetMousePosition(document);
                var pt = new PointD(pos.x, pos.y);
                // Tables are tested in registration order and the first hit wins; a redrawn table
                // is added again at the end of the list.
                if(locateIPTable(pt, out var table)) {
                    this.dragObject = table;
                    this.startingDragPoint = pt;
                    lockedPointOfTable = table.ItemLocation.ToPointD();
                }
            }
        }

        bool locateIPTable(PointD pt, out MovableTable<T> table) {
            table = null;
            foreach (var t2 in tables) {
                MovableTable<T> t = t2;
                if(t.HitTest(pt)) {
                    table = t;
                    return true;
                }
            }
            return false;
        }

        bool isHovering() {
            return locateIPTable(this.VDrawMousePos, out var table);
        }
    }
}
