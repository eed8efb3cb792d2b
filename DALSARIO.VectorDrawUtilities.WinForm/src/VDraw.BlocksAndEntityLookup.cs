/*
 * Adds block inserts, cone polyfaces and loose geometry to the drawing and looks entities up by
 * id, handle, screen point or block bounding box. The currentBlock field is the shared state:
 * AddBlock, SetBlock and EndBlock set it. While it is non-null, AddInsert(Point3D, …), AddCone and
 * AddGeometry write into that block instead of the active layout. The block transform methods
 * (rotate, move, scale, flip) act on the insert that ActiveBlockInstance finds for it. When
 * UseBlockAsBase is on, a block named "_Default" is recreated by ClearAll and reselected by
 * EndBlock. Most of the remaining methods convert PointD or Point3D to gPoint through
 * GeometryConvert and forward to the document's CommandAction or to Globals.
 */
using DALSARIO.Geometry;
using DALSARIO.VectorDrawUtilities;
using DALSARIO.VectorDrawUtilities.Entity;
using DALSARIO.VectorDrawUtilities.Convertor;
using DALSARIO.VectorDrawUtilities.Interface;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using VectorDraw.Actions;
using VectorDraw.Geometry;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;

namespace DALSARIO.VectorDrawUtilities.WinForm
{
    public partial class VDraw : UserControl, IVDraw
    {
        /// <summary>
        /// Places the block at unit X and Y scale with no rotation.
        /// </summary>
        public VInsert AddInsert(PointD pt, VBlock block)
        {
            return this.AddInsert(pt, block, 1.0, 1.0, 0.0);
        }

        /// <summary>
        /// This overload ignores currentBlock and always adds to the active layout, taking the
        /// block object from the VBlock wrapper's Me. Any exception, including one from a null
        /// block, makes it return null.
        /// </summary>
        public VInsert AddInsert(PointD pt, VBlock block, double ScaleX, double ScaleY, double Rotation)
        {
            try
            {
                vdInsert vdInsert1 = new vdInsert();
                // The insert joins the layout first; it is then tied to the document and given the
                // document defaults before its geometry is set.
                this.Doc.ActiveLayOut.Entities.AddItem(vdInsert1);
                vdInsert1.SetUnRegisterDocument(this.Doc);
                vdInsert1.setDocumentDefaults();
                vdInsert1.InsertionPoint = GeometryConvert.ToGPoint(pt);
                vdInsert1.Xscale = ScaleX;
                vdInsert1.Yscale = ScaleY;
                vdInsert1.Rotation = Rotation;
                vdInsert1.Block = block.Me;
                // Update recomputes the insert after the block and transform values are set.
                vdInsert1.Update();
                return new VInsert(vdInsert1);
            }
            catch
            {
                return null;
            }
        }

        public VInsert AddInsert(Point3D pt, string Name)
        {
            return this.AddInsert(pt, Name, 1.0, 1.0, 0.0);
        }

        /// <summary>
        /// With a current block, the block's own AddInsert builds the insert inside that block.
        /// Otherwise it builds the insert in the active layout, as the PointD overload does, but
        /// resolves the block by name.
        /// </summary>
        public VInsert AddInsert(Point3D pt, string Name, double ScaleX, double ScaleY, double Rotation)
        {
            VInsert vinsert;
            try
            {
                if (this.currentBlock != null)
                {
                    vinsert = this.currentBlock.AddInsert(Name, pt, ScaleX, ScaleY, Rotation);
                }
                else
                {
                    vdInsert vdInsert = new vdInsert();
                    this.Doc.ActiveLayOut.Entities.AddItem(vdInsert);
                    vdInsert.SetUnRegisterDocument(this.Doc);
                    vdInsert.setDocumentDefaults();
                    vdInsert.InsertionPoint = GeometryConvert.ToGPoint(pt);
                    vdInsert.Xscale = ScaleX;
                    vdInsert.Yscale = ScaleY;
                    vdInsert.Rotation = Rotation;
                    // FindName looks the block up by name. When no block is found, the insert is
                    // taken out of the layout again and null is returned.
                    vdInsert.Block = this.Doc.Blocks.FindName(Name);
                    if (vdInsert.Block == null)
                    {
                        this.Doc.ActiveLayOut.Entities.RemoveItem(vdInsert);
                        return null;
                    }
                    // The block is updated before the insert so the insert is recomputed from the
                    // block's current contents.
                    vdInsert.Block.Update();
                    vdInsert.Update();
                    vinsert = new VInsert(vdInsert);
                }
            }
            catch
            {
                // Exceptions from either branch, including from currentBlock.AddInsert, end up
                // here as a null result.
                vinsert = null;
            }
            return vinsert;
        }

        /// <summary>
        /// Runs the cone command through utilAddCone and returns null if that reports failure. On
        /// success the new polyface is taken from the active layout. With a current block, a copy
        /// is added to the block and the original is removed from the layout, so the returned
        /// wrapper is the copy.
        /// </summary>
        public VPolyface AddCone(
          Point3D CenterPoint,
          double baseRadius,
          double topRadius,
          double height,
          int numSegments)
        {
            VPolyface vpolyface = null;
            if (this.utilAddCone(CenterPoint, baseRadius, topRadius, height, numSegments))
            {
                // Relies on the command appending the cone as the last layout entity. The "as"
                // cast yields null if that entity is not a vdPolyface.
                vdPolyface vdPolyface = this.Doc.ActiveLayOut.Entities[this.Doc.ActiveLayOut.Entities.Count - 1] as vdPolyface;
                vpolyface = new VPolyface(vdPolyface);
                if (this.currentBlock != null)
                {
                    // The copy is what goes into the block, so the layout original can be removed
                    // without affecting it.
                    vpolyface = (VPolyface)vpolyface.Copy();
                    if (!this.currentBlock.AddGeometry(vpolyface))
                        vdPolyface.Deleted = true;
                    this.Doc.ActiveLayOut.Entities.RemoveItem(vdPolyface);
                }
            }
            return vpolyface;
        }

        public VInsert InsertBlock(string Name)
        {
            // Inserts at the origin with unit scale and no rotation.
            return this.InsertBlock(0.0, 0.0, 0.0, Name);
        }

        public VInsert InsertBlock(double X, double Y, string Name)
        {
            return this.InsertBlock(X, Y, 0.0, Name, 1.0, 1.0, 0.0);
        }

        public VInsert InsertBlock(double X, double Y, double Z, string Name)
        {
            return this.InsertBlock(X, Y, Z, Name, 1.0, 1.0, 0.0);
        }

        public VInsert InsertBlock(double X, double Y, string Name, double ScaleX, double ScaleY, double Rotation)
        {
            return this.InsertBlock(X, Y, 0.0, Name, ScaleX, ScaleY, Rotation);
        }

        /// <summary>
        /// Every InsertBlock overload adds to the active layout regardless of currentBlock. Unlike
        /// AddInsert(Point3D, …), the block is assigned before the insert is added to the layout.
        /// The FindName result is not checked and Update is not called.
        /// </summary>
        public VInsert InsertBlock(
          double X,
          double Y,
          double Z,
          string Name,
          double ScaleX,
          double ScaleY,
          double Rotation)
        {
            try
            {
                vdInsert vdInsert = new vdInsert();
                vdInsert.SetUnRegisterDocument(this.Doc);
                vdInsert.setDocumentDefaults();
                vdInsert.Block = this.Doc.Blocks.FindName(Name);
                vdInsert.InsertionPoint = new gPoint(X, Y, Z);
                vdInsert.Xscale = ScaleX;
                vdInsert.Yscale = ScaleY;
                vdInsert.Rotation = Rotation;
                this.Doc.ActiveLayOut.Entities.AddItem(vdInsert);
                return new VInsert(vdInsert);
            }
            catch
            {
                return null;
            }
        }

        public VInsert InsertBlock(PointD pt, string Name)
        {
            return this.InsertBlock(pt, Name, 1.0, 1.0, 0.0);
        }

        /// <summary>
        /// Same steps as the X, Y, Z overload, with the position converted from a PointD.
        /// </summary>
        public VInsert InsertBlock(PointD pt, string Name, double ScaleX, double ScaleY, double Rotation)
        {
            try
            {
                vdInsert vdInsert = new vdInsert();
                vdInsert.SetUnRegisterDocument(this.Doc);
                vdInsert.setDocumentDefaults();
                vdInsert.Block = this.Doc.Blocks.FindName(Name);
                vdInsert.InsertionPoint = GeometryConvert.ToGPoint(pt);
                vdInsert.Xscale = ScaleX;
                vdInsert.Yscale = ScaleY;
                vdInsert.Rotation = Rotation;
                this.Doc.ActiveLayOut.Entities.AddItem(vdInsert);
                return new VInsert(vdInsert);
            }
            catch
            {
                return null;
            }
        }

        public VInsert InsertBlock(Point3D pt, string Name)
        {
            return this.InsertBlock(pt, Name, 1.0, 1.0, 0.0);
        }

        /// <summary>
        /// Same steps as the X, Y, Z overload, with the position converted from a Point3D.
        /// </summary>
        public VInsert InsertBlock(Point3D pt, string Name, double ScaleX, double ScaleY, double Rotation)
        {
            try
            {
                vdInsert vdInsert = new vdInsert();
                vdInsert.SetUnRegisterDocument(this.Doc);
                vdInsert.setDocumentDefaults();
                vdInsert.Block = this.Doc.Blocks.FindName(Name);
                vdInsert.InsertionPoint = GeometryConvert.ToGPoint(pt);
                vdInsert.Xscale = ScaleX;
                vdInsert.Yscale = ScaleY;
                vdInsert.Rotation = Rotation;
                this.Doc.ActiveLayOut.Entities.AddItem(vdInsert);
                return new VInsert(vdInsert);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// With a current block, the geometry goes into that block and the block's result is
        /// ignored. Otherwise the wrapped figure is added to the active layout and then tied to the
        /// document, in the same order AddInsert uses.
        /// </summary>
        public void AddGeometry(VGeometry g)
        {
            if (this.currentBlock != null)
            {
                this.currentBlock.AddGeometry(g);
            }
            else
            {
                this.Doc.ActiveLayOut.Entities.AddItem(g.Me);
                g.Me.SetUnRegisterDocument(this.Doc);
            }
        }

        public void ClearEntities()
        {
            // EraseAll erases the layout entities. ClearEraseItems then empties the document's
            // erased-item list as well.
            this.Doc.ActiveLayOut.Entities.EraseAll();
            this.Doc.ClearEraseItems();
        }

        public void ClearAll()
        {
            this.ClearAll(true);
        }

        /// <summary>
        /// keepBlock true keeps the block definitions; ClearAll() uses that default. With
        /// UseBlockAsBase, "_Default" is dropped and rebuilt through AddBlock. That makes it the
        /// current block again and places a fresh insert of it at the origin.
        /// </summary>
        public void ClearAll(bool keepBlock)
        {
            this.ClearEntities();
            if (!keepBlock)
                this.Blocks.Clear(true);
            if (!this.UseBlockAsBase)
                return;
            this.Blocks.RemoveItem("_Default");
            this.AddBlock("_Default");
        }

        /// <summary>
        /// The new block becomes currentBlock, so later AddInsert, AddCone and AddGeometry calls
        /// fill it. With UseBlockAsBase, an insert of it is placed at the origin so
        /// ActiveBlockInstance can find one.
        /// </summary>
        public VBlock AddBlock(string Name)
        {
            this.currentBlock = this.Blocks.Add(Name);
            if (this.UseBlockAsBase)
                this.InsertBlock(Name);
            return this.currentBlock;
        }

        [Browsable(false)]
        public VLights Lights
        {
            get
            {
                // Builds a new wrapper on every read; null when there is no document.
                return this.Doc != null ? VLights.Create(this.Doc.Lights) : null;
            }
        }

        public bool LookAt(Point3D cameraPos, Point3D destination)
        {
            // Both points are converted to gPoint and passed boxed to the document's LookAt
            // command.
            return this.Doc.CommandAction.LookAt((object)GeometryConvert.ToGPoint(cameraPos), (object)GeometryConvert.ToGPoint(destination));
        }

        public bool View3D(string view)
        {
            // The view name is passed unchanged to the View3D command.
            return this.Doc.CommandAction.View3D((object)view);
        }

        /// <summary>
        /// Builds an Msize by Nsize mesh from the given vertex list. The Point3D overload converts
        /// with ToGPoint, the PointD overload with ToGPoints.
        /// </summary>
        public bool utilAdd3DMesh(int Msize, int Nsize, List<Point3D> vl)
        {
            return this.Doc.CommandAction.Cmd3DMesh((object)Msize, (object)Nsize, (object)GeometryConvert.ToGPoint(vl));
        }

        public bool utilAdd3DMesh(int Msize, int Nsize, List<PointD> vl)
        {
            return this.Doc.CommandAction.Cmd3DMesh((object)Msize, (object)Nsize, (object)GeometryConvert.ToGPoints(vl));
        }

        public bool utilAddBox3D(
          Point3D InsertPoint,
          double length,
          double width,
          double height,
          double rotation)
        {
            // Forwards the insertion point, the three dimensions and the rotation to the box
            // command; returns the command's result.
            return this.Doc.CommandAction.CmdBox3d((object)GeometryConvert.ToGPoint(InsertPoint), (object)length, (object)width, (object)height, (object)rotation);
        }

        public bool utilAddCone(
          Point3D CenterPoint,
          double baseRadius,
          double topRadius,
          double height,
          int numSegments)
        {
            // AddCone relies on this command leaving the new polyface as the last layout entity.
            return this.Doc.CommandAction.CmdCone((object)GeometryConvert.ToGPoint(CenterPoint), (object)baseRadius, (object)topRadius, (object)height, (object)numSegments);
        }

        public bool utilAddSphere(Point3D CenterPoint, double radius, int longitudeSeg, int latituteSeg)
        {
            // Forwards the centre, radius and segment counts to the sphere command.
            return this.Doc.CommandAction.CmdSphere((object)GeometryConvert.ToGPoint(CenterPoint), (object)radius, (object)longitudeSeg, (object)latituteSeg);
        }

        public bool utilPolylineToMesh(VPolyline entity, double thickness, bool edgeInvisibility)
        {
            // The command takes the edge invisibility choice as the string "Y" or "N", not as a
            // bool.
            string obj = edgeInvisibility ? "Y" : "N";
            return this.Doc.CommandAction.CmdPlineToMesh((object)entity.Me, (object)thickness, (object)obj);
        }

        /// <summary>
        /// Scans only the active layout's top-level entities and returns the first whose Id
        /// matches. Entities inside block definitions are not searched, and no match gives null.
        /// </summary>
        public VGeometry GetEntityFromID(int ID)
        {
            vdEntities entities = this.Doc.ActiveLayOut.Entities;
            for (int index = 0; index < entities.Count; ++index)
            {
                if (entities[index].Id == ID)
                    return VDrawConvert.FromVdFigure(entities[index]);
            }
            return null;
        }

        public VGeometry GetEntityFromHandle(VHandle handle)
        {
            // A null wrapper or a null inner handle returns null before any lookup.
            if (handle == null || handle.Handle == null)
                return null;
            vdPrimary value = this.Doc.FindFromHandle(handle.Handle, typeof(vdPrimary));
            // The search asks for any vdPrimary. A primary that is not a vdFigure reaches
            // FromVdFigure as null.
            return value != null ? VDrawConvert.FromVdFigure(value as vdFigure) : null;
        }

        public VGeometry GetEntityFromPoint(PointD point)
        {
            try
            {
                // The drawing point is taken at Z = 0 and mapped to GDI pixels, because the
                // layout's pick works in screen coordinates with PickSize as the aperture.
                Point point1 = this.Doc.View2PixelMatrix.Transform2GDIPoint(new gPoint(point.X, point.Y, 0.0));
                return VDrawConvert.FromVdFigure(this.Doc.ActiveLayOut.GetEntityFromPoint(point1, this.PickSize, false));
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Picks the same way as GetEntityFromPoint but without exception handling. mat is always
        /// returned as null.
        /// </summary>
        public VGeometry GetEntityFromPointEx(PointD point, out VMatrix mat)
        {
            mat = null;
            Point point1 = this.Doc.View2PixelMatrix.Transform2GDIPoint(new gPoint(point.X, point.Y, 0.0));
            return VDrawConvert.FromVdFigure(this.Doc.ActiveLayOut.GetEntityFromPoint(point1, this.PickSize, false));
        }

        /// <summary>
        /// The point here is already in pixels. The innermost picked figure is returned, and the
        /// containing figure goes to outer. The pick's transform matrix is dropped.
        /// </summary>
        public VGeometry GetInnerEntityFromPoint(
          Point point,
          int pickSize,
          bool breakOnMessage,
          out VGeometry outer)
        {
            outer = null;
            try
            {
                Matrix mat;
                vdFigure outerFig;
                vdFigure innerEntityFromPoint = this.Doc.ActiveLayOut.GetInnerEntityFromPoint(out mat, out outerFig, point, pickSize, breakOnMessage);
                if (innerEntityFromPoint == null)
                    return null;
                outer = VDrawConvert.FromVdFigure(outerFig);
                return VDrawConvert.FromVdFigure(innerEntityFromPoint);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// The pick uses a fixed aperture of 10 and breakOnMessage true, and ignores pt.Z. It
        /// returns true only when an inner entity is found; otherwise all three outputs stay null.
        /// </summary>
        public bool GetMouseOverEntity(
          Point3D pt,
          out VGeometry Outer,
          out VGeometry Inner,
          out VMatrix mat2world)
        {
            Inner = null;
            Outer = null;
            mat2world = null;
            try
            {
                Point point = this.Doc.View2PixelMatrix.Transform2GDIPoint(new gPoint(pt.X, pt.Y, 0.0));
                Matrix mat;
                vdFigure outerFig;
                vdFigure innerEntityFromPoint = this.Doc.ActiveLayOut.GetInnerEntityFromPoint(out mat, out outerFig, new Point(point.X, point.Y), 10, true);
                if (innerEntityFromPoint == null)
                    return false;
                mat2world = new VMatrix(mat);
                Outer = VDrawConvert.FromVdFigure(outerFig);
                Inner = VDrawConvert.FromVdFigure(innerEntityFromPoint);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// The ref arguments are passed on as out, so whatever they held is overwritten.
        /// </summary>
        public bool GetMouseOverEntity(
          PointD pt,
          ref VGeometry Outer,
          ref VGeometry Inner,
          ref VMatrix mat2world)
        {
            return this.GetMouseOverEntity(new Point3D(pt.X, pt.Y, 0.0), out Outer, out Inner, out mat2world);
        }

        /// <summary>
        /// Looks inside the named block's definition and returns the first entity, in collection
        /// order, whose own bounding box contains the point in 2D. No insert transform is applied
        /// to the point or the box. An unknown block or no hit gives null.
        /// </summary>
        public VGeometry GetEntityInsideBlock(string Blockname, Point3D point)
        {
            vdBlock blockName = this.Doc.Blocks.FindName(Blockname);
            if (blockName == null)
                return null;
            int index = 0;
            vdFigure entity = null;
            while (index < blockName.Entities.Count)
            {
                entity = blockName.Entities[index++];
                if (new VBoundBox(entity.BoundingBox).Contains2D(point))
                    return VDrawConvert.FromVdFigure(entity);
            }
            return null;
        }

        [Browsable(false)]
        [DefaultValue(0.0)]
        public double OriginX
        {
            get
            {
                // Reads the view centre's x, or 0 when there is no document.
                return this.Doc != null ? this.Doc.ViewCenter.x : 0.0;
            }
            set
            {
                if (this.Doc == null)
                    return;
                // Writes x on the object ViewCenter returns; without a document the value is
                // dropped.
                this.Doc.ViewCenter.x = value;
            }
        }

        [Browsable(false)]
        [DefaultValue(0.0)]
        public double OriginY
        {
            get
            {
                // Same as OriginX but for the view centre's y.
                return this.Doc != null ? this.Doc.ViewCenter.y : 0.0;
            }
            set
            {
                if (this.Doc == null)
                    return;
                this.Doc.ViewCenter.y = value;
            }
        }

        /// <summary>
        /// Same search as the Point3D overload, with a PointD test point.
        /// </summary>
        public VGeometry GetEntityInsideBlock(string Blockname, PointD point)
        {
            vdBlock blockName = this.Doc.Blocks.FindName(Blockname);
            if (blockName == null)
                return null;
            int index = 0;
            vdFigure entity = null;
            while (index < blockName.Entities.Count)
            {
                entity = blockName.Entities[index++];
                if (new VBoundBox(entity.BoundingBox).Contains2D(point))
                    return VDrawConvert.FromVdFigure(entity);
            }
            return null;
        }

        /// <summary>
        /// Also requires the entity's _TypeName to equal type. The == comparison is ordinal and
        /// case-sensitive.
        /// </summary>
        public VGeometry GetEntityInsideBlock(string Blockname, Point3D point, string type)
        {
            vdBlock blockName = this.Doc.Blocks.FindName(Blockname);
            if (blockName == null)
                return null;
            int index = 0;
            vdFigure entity = null;
            while (index < blockName.Entities.Count)
            {
                entity = blockName.Entities[index++];
                if (entity._TypeName == type && new VBoundBox(entity.BoundingBox).Contains2D(point))
                    return VDrawConvert.FromVdFigure(entity);
            }
            return null;
        }

        public VGeometry GetEntityInsideBlock(string Blockname, PointD point, string type)
        {
            vdBlock blockName = this.Doc.Blocks.FindName(Blockname);
            if (blockName == null)
                return null;
            int index = 0;
            vdFigure entity = null;
            while (index < blockName.Entities.Count)
            {
                entity = blockName.Entities[index++];
                if (entity._TypeName == type && new VBoundBox(entity.BoundingBox).Contains2D(point))
                    return VDrawConvert.FromVdFigure(entity);
            }
            return null;
        }

        /// <summary>
        /// Accepts any of several type names, collected into a StringCollection for the Contains
        /// test.
        /// </summary>
        public VGeometry GetEntityInsideBlock(string Blockname, PointD point, string[] type)
        {
            vdBlock blockName = this.Doc.Blocks.FindName(Blockname);
            if (blockName == null)
                return null;
            System.Collections.Specialized.StringCollection stringCollection = new System.Collections.Specialized.StringCollection();
            stringCollection.AddRange(type);
            int index = 0;
            vdFigure entity = null;
            while (index < blockName.Entities.Count)
            {
                entity = blockName.Entities[index++];
                if (stringCollection.Contains(entity._TypeName) && new VBoundBox(entity.BoundingBox).Contains2D(point))
                    return VDrawConvert.FromVdFigure(entity);
            }
            return null;
        }

        [Browsable(false)]
        public VBlocks Blocks
        {
            get
            {
                // Wraps the document's block table anew on each read; null without a document.
                return this.Doc != null ? new VBlocks(this.Doc.Blocks) : null;
            }
        }

        [Browsable(false)]
        public VBlock DefaultBlock
        {
            get
            {
                // Null in the designer or when UseBlockAsBase is off; otherwise the "_Default"
                // block.
                return this.DesignMode || !this.UseBlockAsBase ? null : this.Blocks["_Default"];
            }
        }

        /// <summary>
        /// Returns the first insert in the active layout whose block name equals the current
        /// block's name, compared case-sensitively. Null when no block is current or none matches.
        /// An exception during the scan, for example from an insert with no block, ends it with
        /// null.
        /// </summary>
        [Browsable(false)]
        public VInsert ActiveBlockInstance
        {
            get
            {
                if (this.currentBlock == null)
                    return null;
                try
                {
                    foreach (object entity in this.Doc.ActiveLayOut.Entities)
                    {
                        vdInsert vdInsert = entity as vdInsert;
                        if (vdInsert != null && vdInsert.Block.Name == this.currentBlock.Name)
                            return new VInsert(vdInsert);
                    }
                }
                catch (Exception)
                {
                }
                return null;
            }
        }

        /// <summary>
        /// The angle goes to RotateZMatrix as given. Requires an insert of the current block in the
        /// active layout, since ActiveBlockInstance is dereferenced directly.
        /// </summary>
        public void RotateBlock(double Angle)
        {
            if (this.currentBlock == null)
                return;
            this.ActiveBlockInstance.Matrix.RotateZMatrix(Angle);
        }

        public void RotateBlock(double Angle, bool Degree)
        {
            if (this.currentBlock == null)
                return;
            // When Degree is true, the angle is multiplied by PI/180 before RotateZMatrix. For
            // example, 90 becomes PI/2.
            if (Degree)
                this.ActiveBlockInstance.Matrix.RotateZMatrix(Angle * Math.PI / 180.0);
            else
                this.ActiveBlockInstance.Matrix.RotateZMatrix(Angle);
        }

        public void MoveBlock(double X, double Y)
        {
            this.MoveBlock(new Point3D(X, Y, 0.0));
        }

        public void MoveBlock(double X, double Y, double Z)
        {
            this.MoveBlock(new Point3D(X, Y, Z));
        }

        /// <summary>
        /// Translates the active instance's matrix by xyz as an offset, not to an absolute
        /// position. The same precondition as RotateBlock applies.
        /// </summary>
        public void MoveBlock(Point3D xyz)
        {
            if (this.currentBlock == null)
                return;
            this.ActiveBlockInstance.Matrix.TranslateMatrix(GeometryConvert.ToGPoint(xyz));
        }

        public void ScaleBlock(double X, double Y)
        {
            // The two-argument overload passes 1 as the Z scale.
            this.ScaleBlock(X, Y, 1.0);
        }

        /// <summary>
        /// Sets the instance's scale properties and calls Update, whereas ScaleBlock(ScaleFactor)
        /// multiplies the matrix instead.
        /// </summary>
        public void ScaleBlock(double X, double Y, double Z)
        {
            if (this.currentBlock == null)
                return;
            VInsert activeBlockInstance = this.ActiveBlockInstance;
            activeBlockInstance.XScale = X;
            activeBlockInstance.YScale = Y;
            activeBlockInstance.ZScale = Z;
            activeBlockInstance.Update();
        }

        public void ScaleBlock(double ScaleFactor)
        {
            if (this.currentBlock == null)
                return;
            // Scales X and Y by the same factor and leaves Z at 1; e.g. 2 doubles width and height
            // only.
            this.ActiveBlockInstance.Matrix.ScaleMatrix(ScaleFactor, ScaleFactor, 1.0);
        }

        public bool FlipH()
        {
            // Mirrors the active instance across the line x = 0, drawn from (0, -100000) to (0,
            // 100000). The axis is fixed and does not pass through the insert. Returns false when
            // no block is current.
            return this.currentBlock != null && this.Doc.CommandAction.CmdMirror((object)this.ActiveBlockInstance.Me, (object)new gPoint(0.0, -100000.0, 0.0), (object)new gPoint(0.0, 100000.0, 0.0), (object)"N");
        }

        public bool FlipV()
        {
            // Mirrors across the line y = 0, drawn from (-100000, 0) to (100000, 0).
            return this.currentBlock != null && this.Doc.CommandAction.CmdMirror((object)this.ActiveBlockInstance.Me, (object)new gPoint(-100000.0, 0.0, 0.0), (object)new gPoint(100000.0, 0.0, 0.0), (object)"N");
        }

        public bool Flip(Point3D point1, Point3D point2)
        {
            // Mirrors across the line through point1 and point2.
            return this.currentBlock != null && this.Doc.CommandAction.CmdMirror((object)this.ActiveBlockInstance.Me, (object)GeometryConvert.ToGPoint(point1), (object)GeometryConvert.ToGPoint(point2), (object)"N");
        }

        public VBlock GetBlock()
        {
            // May be null when no block is being built.
            return this.currentBlock;
        }

        /// <summary>
        /// The outgoing block is updated first. A null or empty name clears the selection, while an
        /// unknown name returns early and leaves currentBlock as it was.
        /// </summary>
        public void SetBlock(string BlockName)
        {
            if (this.currentBlock != null)
                this.currentBlock.Update();
            if (BlockName == null || BlockName.Length == 0)
            {
                this.currentBlock = null;
            }
            else
            {
                if (this.Blocks[BlockName] == null)
                    return;
                this.currentBlock = this.Blocks[BlockName];
            }
        }

        /// <summary>
        /// Updates the block being built, then falls back to "_Default" under UseBlockAsBase,
        /// otherwise to null. With no current block this does nothing.
        /// </summary>
        public void EndBlock()
        {
            if (this.currentBlock == null)
                return;
            this.currentBlock.Update();
            if (this.UseBlockAsBase)
                this.currentBlock = this.Blocks["_Default"];
            else
                this.currentBlock = null;
        }

        public double utilAngle(PointD startPt, PointD endPt)
        {
            // Returns Globals.GetAngle of the direction from startPt to endPt.
            return Globals.GetAngle(GeometryConvert.ToGPoint(startPt), GeometryConvert.ToGPoint(endPt));
        }

        public double utilAngle(Point3D startPt, Point3D endPt)
        {
            return Globals.GetAngle(GeometryConvert.ToGPoint(startPt), GeometryConvert.ToGPoint(endPt));
        }

        public double utilAngle(LineD line)
        {
            // Uses the line's start and end points in that order.
            return this.utilAngle(line.StartPoint, line.EndPoint);
        }

        public PointD utilCentreOf3Pts(PointD pt1, PointD pt2, PointD pt3)
        {
            // Returns the centre of the circle through the three points. The PointD overload keeps
            // only X and Y of the result.
            return GeometryConvert.FromValue2D(Globals.getCircleCenFrom3Pts(GeometryConvert.ToGPoint(pt1), GeometryConvert.ToGPoint(pt2), GeometryConvert.ToGPoint(pt3)));
        }

        public Point3D utilCentreOf3Pts(Point3D pt1, Point3D pt2, Point3D pt3)
        {
            return GeometryConvert.FromValue(Globals.getCircleCenFrom3Pts(GeometryConvert.ToGPoint(pt1), GeometryConvert.ToGPoint(pt2), GeometryConvert.ToGPoint(pt3)));
        }

        public bool utilPointOnLine(PointD point, PointD startPt, PointD endPt)
        {
            // Globals.PointOnLine takes the segment ends first and the tested point last, so the
            // arguments are reordered here.
            return Globals.PointOnLine(GeometryConvert.ToGPoint(startPt), GeometryConvert.ToGPoint(endPt), GeometryConvert.ToGPoint(point));
        }

        public bool utilPointOnLine(Point3D point, Point3D startPt, Point3D endPt)
        {
            return Globals.PointOnLine(GeometryConvert.ToGPoint(startPt), GeometryConvert.ToGPoint(endPt), GeometryConvert.ToGPoint(point));
        }

        public PointD utilPolar(PointD pt, double angle, double distance)
        {
            // Returns the point distance away from pt along angle.
            return GeometryConvert.FromValue2D(gPoint.Polar(GeometryConvert.ToGPoint(pt), angle, distance));
        }

        public Point3D utilPolar(Point3D pt, double angle, double distance)
        {
            return GeometryConvert.FromValue(gPoint.Polar(GeometryConvert.ToGPoint(pt), angle, distance));
        }

        /// <summary>
        /// Asks the user for a point relative to reference, given at Z = 0, through the action
        /// utility. PointD.Empty is returned when no point comes back.
        /// </summary>
        public PointD utilGetLine(PointD reference)
        {
            gPoint gPoint1 = new gPoint(reference.X, reference.Y, 0.0);
            gPoint userPoint = null;
            this.Doc.ActionUtility.getUserRefPoint(gPoint1, out userPoint);
            return userPoint != null ? new PointD(userPoint.x, userPoint.y) : PointD.Empty;
        }
    }
}
