/*
 * Wraps the document's interactive input utilities and block helpers for this control. Each util
 * method forwards a prompt to Doc.ActionUtility, converts the returned VectorDraw points, boxes,
 * figures or selections into this library's geometry types, and casts the raw status to
 * UtilStatusCode. When nothing comes back, the point methods yield Point3D.Empty, the distance
 * methods -1 and the angle methods NaN, so callers must test for these. The other members build
 * blocks and inserts from geometries, turn polygons into closed hatch boundaries, look up hatch
 * patterns and export the document to DWG through VDHelper.
 */
using DALSARIO.Geometry;
using DALSARIO.VectorDrawUtilities.Constants;
using DALSARIO.VectorDrawUtilities.Convertor;
using DALSARIO.VectorDrawUtilities.Entity;
using DALSARIO.VectorDrawUtilities.Interface;
using DALSARIO.VectorDrawUtilities.Render;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using VectorDraw.Actions;
using VectorDraw.Geometry;
using VectorDraw.Professional.Actions;
using VectorDraw.Professional.Components;
using VectorDraw.Professional.Constants;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;
using VectorDraw.Render;

namespace DALSARIO.VectorDrawUtilities.WinForm;

public partial class VDraw : UserControl, IVDraw
{
	/// <summary>
	/// Indexer object that maps a short color index to a transparency value by forwarding each get
	/// and set to the owning VDraw, so it holds no values of its own.
	/// </summary>
	public sealed class ColorTrans
	{
		private VDraw ed;

		private ColorTrans(VDraw v)
		{
			ed = v;
		}

		/// <summary>
		/// The constructor is private, so instances come only from this internal factory, and each
		/// one stays bound to the VDraw passed in.
		/// </summary>
		internal static ColorTrans Create(VDraw v)
		{
			return new ColorTrans(v);
		}

		public double this[short color_index]
		{
			get
			{
				return ed.GetTransparency(color_index);
			}
			set
			{
				ed.SetTransparency(color_index, value);
			}
		}
	}

	/// <summary>
	/// Handler signature for drawing events; a handler sets cancel through the ref parameter to
	/// hand its decision back to the caller.
	/// </summary>
	public delegate void eDrawCancelEventHandler(object sender, VRender render, ref bool cancel);

	/// <summary>
	/// Size handler that receives the new width and height in cx and cy, with a ref cancel flag the
	/// handler may set.
	/// </summary>
	public delegate void eSizeWindowHandler(int cx, int cy, ref bool cancel);

	/// <summary>
	/// Prompts for a point relative to reference, with the base point's Z forced to 0; a null out
	/// point means no point was given and yields Point3D.Empty.
	/// </summary>
	public Point3D utilGetLine(Point3D reference)
	{
		ActionUtility actionUtility = Doc.ActionUtility;
		gPoint basePt = new gPoint(reference.X, reference.Y, 0.0);
		gPoint point = new gPoint(0.0, 0.0, 0.0);
		actionUtility.getUserRefPoint(basePt, out point);
		if (point != null)
		{
			return new Point3D(point.x, point.y, point.z);
		}
		return Point3D.Empty;
	}

	/// <summary>
	/// The prompt's raw result is cast straight to UtilStatusCode, so the two enumerations must
	/// keep matching values.
	/// </summary>
	public UtilStatusCode utilGetInt(out int value)
	{
		return (UtilStatusCode)Doc.ActionUtility.getUserInt(out value);
	}

	public UtilStatusCode utilGetReal(out double value)
	{
		return (UtilStatusCode)Doc.ActionUtility.getUserDouble(out value);
	}

	public string utilGetString()
	{
		return Doc.ActionUtility.getUserString();
	}

	public double utilGetAngle(Point3D reference)
	{
		object userAngle = Doc.ActionUtility.getUserAngle(GeometryConvert.ToGPoint(reference));
		// A null result means no angle was entered; NaN is returned instead, so callers must test
		// with double.IsNaN rather than with ==.
		if (userAngle != null)
		{
			return (double)userAngle;
		}
		return double.NaN;
	}

	public double utilGetAngle(PointD reference)
	{
		object userAngle = Doc.ActionUtility.getUserAngle(GeometryConvert.ToGPoint(reference));
		if (userAngle != null)
		{
			return (double)userAngle;
		}
		return double.NaN;
	}

	public double utilGetDist(Point3D reference)
	{
		object userDist = Doc.ActionUtility.getUserDist(GeometryConvert.ToGPoint(reference));
		// A null result becomes -1.0, so callers should treat a negative result as no input.
		if (userDist != null)
		{
			return (double)userDist;
		}
		return -1.0;
	}

	public double utilGetDist(PointD reference)
	{
		object userDist = Doc.ActionUtility.getUserDist(GeometryConvert.ToGPoint(reference));
		if (userDist != null)
		{
			return (double)userDist;
		}
		return -1.0;
	}

	public UtilStatusCode utilDynamicRot()
	{
		return (UtilStatusCode)Doc.ActionUtility.getUserDynamicRot();
	}

	public UtilStatusCode utilGetEntity(out VGeometry g, out Point3D value)
	{
		// Both outs are reset first, so they read Empty and null when the prompt returns nothing;
		// each is filled only when its own part came back.
		value = Point3D.Empty;
		g = null;
		gPoint gPoint;
		vdFigure figure;
		var retVal = Doc.ActionUtility.getUserEntity(out figure, out gPoint);
		var figure2 = VDrawConvert.FromVdFigure(figure);
		if (gPoint != null)
		{
			value = GeometryConvert.FromValue(gPoint);
		}
		if (figure != null)
		{
			g = VDrawConvert.FromVdFigure(figure);
		}
		return (UtilStatusCode)retVal;
	}

	/// <summary>
	/// Same flow as utilGetEntity, but the pick may land on figures in locked layers.
	/// </summary>
	public UtilStatusCode utilGetEntityIgnoreLockLayers(out VGeometry g, out Point3D value)
	{
		value = Point3D.Empty;
		g = null;
		gPoint gPoint;
		VectorDraw.Professional.vdPrimaries.vdFigure figure;
		var result = Doc.ActionUtility.getUserEntityIgnoreLockLayers(out figure, out gPoint);
		if (gPoint != null)
		{
			value = GeometryConvert.FromValue(gPoint);
		}
		if (figure != null)
		{
			g = VDrawConvert.FromVdFigure(figure);
		}
		return (UtilStatusCode)result;
	}

	public Point3D utilGetPoint()
	{
		gPoint userPto = new gPoint(0.0, 0.0, 0.0);
		// The prompt's status is discarded here; callers that must tell a cancel apart from other
		// results should use the out overload.
		var udp = Doc.ActionUtility.getUserPoint(out userPto);
		if (userPto == null)
		{
			return Point3D.Empty;
		}
		return new Point3D(userPto.x, userPto.y, userPto.z);
	}

	public UtilStatusCode utilGetPoint(out Point3D pt)
	{
		var retVal = Doc.ActionUtility.getUserPoint(out gPoint userPto);
		pt = Point3D.Empty;
		if (userPto != null)
		{
			pt = GeometryConvert.FromValue(userPto);
		}
		return (UtilStatusCode)retVal;
	}

	public UtilStatusCode utilGetPointDCS(out Point3D pt)
	{
		// Takes the point from getUserPointDCS instead of getUserPoint; pt stays Empty unless a
		// point came back.
		var retVal = Doc.ActionUtility.getUserPointDCS(out gPoint userPto);
		pt = Point3D.Empty;
		if (userPto != null)
		{
			pt = GeometryConvert.FromValue(userPto);
		}
		return (UtilStatusCode)retVal;
	}

	public void utilPan()
	{
		Doc.ActionUtility.getUserPan();
	}

	public Point3D utilGetRect(Point3D pt)
	{
		// The result is read as a Vector and converted into a Point3D; a null result gives
		// Point3D.Empty.
		object userRect = Doc.ActionUtility.getUserRect(GeometryConvert.ToGPoint(pt));
		if (userRect != null)
		{
			return GeometryConvert.FromValue(userRect as Vector);
		}
		return Point3D.Empty;
	}

	public Point3D utilGetRect(Point3D pt, vdGdiPenStyle penstyle)
	{
		object userRect = Doc.ActionUtility.getUserRect(GeometryConvert.ToGPoint(pt), penstyle);
		if (userRect != null)
		{
			return GeometryConvert.FromValue(userRect as Vector);
		}
		return Point3D.Empty;
	}

	public UtilStatusCode utilGetRectViewCS(Point3D pt, out RectangleD rect)
	{
		rect = null;
		// rect stays null unless a box comes back; the box's Left 2, Bottom 3, Width 4, Height 1
		// gives a rectangle at (2, 3) sized 4 by 1.
		var retVal = Doc.ActionUtility.getUserRectViewCS(GeometryConvert.ToGPoint(pt), out Box box);
		if (box != null)
		{
			rect = new RectangleD(box.Left, box.Bottom, box.Width, box.Height);
		}
		return (UtilStatusCode)retVal;
	}

	public Point3D utilGetRefPoint(Point3D pt)
	{
		object userRefPoint = Doc.ActionUtility.getUserRefPoint(GeometryConvert.ToGPoint(pt));
		// Only a gPoint result is converted; null or any other returned object gives
		// Point3D.Empty.
		if (userRefPoint is gPoint)
		{
			return GeometryConvert.FromValue(userRefPoint as gPoint);
		}
		return Point3D.Empty;
	}

	public UtilStatusCode utilGetRefPoint(Point3D pt, out Point3D retpt)
	{
		var retVal = Doc.ActionUtility.getUserRefPoint(GeometryConvert.ToGPoint(pt), out gPoint retPt);
		retpt = Point3D.Empty;
		if (retPt != null)
		{
			retpt = GeometryConvert.FromValue(retPt);
		}
		return (UtilStatusCode)retVal;
	}

	public Point3D utilGetRefPointLine(Point3D pt)
	{
		object userRefPointLine = Doc.ActionUtility.getUserRefPointLine(GeometryConvert.ToGPoint(pt));
		if (userRefPointLine is gPoint)
		{
			return GeometryConvert.FromValue(userRefPointLine as gPoint);
		}
		return Point3D.Empty;
	}

	public VSelection utilSelection()
	{
		vdSelection userSelection = Doc.ActionUtility.getUserSelection();
		if (userSelection != null)
		{
			return new VSelection(userSelection);
		}
		return null;
	}

	public VSelection utilSelection(VSelection selset)
	{
		// selset must not be null, since its Me is read before the prompt starts.
		var userSelection = Doc.ActionUtility.getUserSelection(selset.Me);
		if (userSelection != null)
		{
			return new VSelection(userSelection);
		}
		return null;
	}

	/// <summary>
	/// The picked figures replace the items of sel, so the caller gets the selection made here.
	/// </summary>
	public UtilStatusCode utilWindowSelection(Point3D pt, VSelection sel)
	{
		var retVal = Doc.ActionUtility.getUserStartWindowSelection(GeometryConvert.ToGPoint(pt), out vdSelection selSet);
		// When sel is null or no set comes back, sel keeps its old items, yet the status is still
		// returned.
		if (selSet != null && sel != null)
		{
			sel.Me.RemoveAll();
			foreach (vdFigure f in selSet)
			{
				sel.Me.AddItem(f, false, vdSelection.AddItemCheck.AllwaysAdd);
			}
		}
		return (UtilStatusCode)retVal;
	}

	public UtilStatusCode utilWindowSelection(Point pt, VSelection sel)
	{
		// The screen Point is passed through unconverted, unlike in the Point3D overload.
		var retVal = Doc.ActionUtility.getUserStartWindowSelection(pt, out vdSelection selSet);
		if (selSet != null && sel != null)
		{
			sel.Me.RemoveAll();
			foreach (vdFigure f in selSet)
			{
				sel.Me.AddItem(f, false, vdSelection.AddItemCheck.AllwaysAdd);
			}
		}
		return (UtilStatusCode)retVal;
	}

	public Point3D utilTransformPoint(Point3D pt, int from, int to)
	{
		// Only the pair from 2 to 0 is handled, by mapping through the active layout's
		// view-to-world matrix; every other pair throws NotSupportedException.
		if (from == 2 && to == 0)
		{
			gPoint outp = new gPoint();
			gPoint vin = new gPoint(pt.X, pt.Y, pt.Z);
			doc.ActiveLayOut.View2WorldMatrix.TransformPt(vin, outp);
			return new Point3D(outp.x, outp.y, outp.z);
		}
		throw new NotSupportedException();
	}

	public VBlock CreateArrow(string newArrowName, double ratio)
	{
		// Any block with this name is removed first, so the arrow is rebuilt from scratch with the
		// new ratio.
		var vdBlock = Doc.Blocks.FindName(newArrowName);
		if (vdBlock != null)
		{
			Doc.Blocks.RemoveItem(vdBlock);
		}
		try
		{
			vdBlock = Doc.Blocks.Add(newArrowName);
			if (vdBlock != null)
			{
				VBlock vBlock = new VBlock(vdBlock);
				// Triangle with its tip at the origin and its base at x = -1, ratio tall; ratio
				// 0.5 gives base corners (-1, 0.25) and (-1, -0.25).
				PointD[] pt_list = new PointD[3]
				{
                        new PointD(0.0, 0.0),
                        new PointD(-1.0, ratio / 2.0),
                        new PointD(-1.0, (0.0 - ratio) / 2.0)
				};
				VPolyline vPolyline = vBlock.AddPolyline(pt_list);
				vPolyline.LayerName = "0";
				// With ByBlock pen, fill and back colors on layer 0, each insert of the block
				// supplies those colors.
				vPolyline.PenColor.ByBlock = true;
				vPolyline.FillMode = FillModeConstant.Solid;
				vPolyline.FillColor.ByBlock = true;
				vPolyline.BackColor.ByBlock = true;
				return vBlock;
			}
			return null;
		}
		catch
		{
			// Any failure while building the block returns null instead of throwing.
			return null;
		}
	}

	public void RemoveObjects(ArrayList objs)
	{
		// Every item must be a VGeometry; its underlying figure is removed from the active
		// layout's entities.
		for (var i = 0; i < objs.Count; i++)
		{
			vdFigure vdFigure = (objs[i] as VGeometry).Me;
			Doc.ActiveLayOut.Entities.RemoveItem(vdFigure);
		}
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing && components != null)
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	/// <summary>
	/// Builds the framed VectorDraw control, docked to fill this control, plus a document component
	/// registered with components so that Dispose releases it.
	/// </summary>
	private void InitializeComponent()
	{
		this.components = new System.ComponentModel.Container();
		this.VdrawControl = new vdControls.vdFramedControl();
		this.vdDocumentComponent1 = new VectorDraw.Professional.Components.vdDocumentComponent(this.components);
		this.SuspendLayout();
		// 
		// vdraw
		// 
		this.VdrawControl.AccessibleRole = System.Windows.Forms.AccessibleRole.Pane;
		this.VdrawControl.DisplayPolarCoord = false;
		this.VdrawControl.Dock = System.Windows.Forms.DockStyle.Fill;
		this.VdrawControl.HistoryLines = ((uint)(3u));
		this.VdrawControl.Location = new System.Drawing.Point(0, 0);
		this.VdrawControl.Name = "vdraw";
		this.VdrawControl.PropertyGridWidth = ((uint)(250u));
		this.VdrawControl.Size = new System.Drawing.Size(707, 476);
		this.VdrawControl.TabIndex = ((int)(0));
		// 
		// VDraw
		// 
		this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		this.Controls.Add(this.VdrawControl);
		this.Name = "VDraw";
		this.Size = new System.Drawing.Size(707, 476);
		this.ResumeLayout(false);

	}

	public VPolyline CreatePolygon(params PointD[] pt_list)
	{
		return CreatePolygon(pt_list.ToList());
	}

	public VPolyline CreatePolygon(params Point3D[] pt_list)
	{
		return CreatePolygon(pt_list.ToList());
	}

	public VPolyhatch CreatePolyHatch(params PolygonD[] poly)
	{
		return CreatePolyHatch(poly.ToList());
	}

	/// <summary>
	/// Each polygon becomes one closed polyline whose first point is appended again (a 4-point
	/// square gives 5 vertices) and whose CLOSE flag is set; all the polylines go into one
	/// vdCurves, added as a single boundary set of the new hatch.
	/// </summary>
	public VPolyhatch CreatePolyHatch(List<PolygonD> poly)
	{
		var vdCurves = new vdCurves();
		foreach (var item in poly)
		{
			var vdPolyline = new vdPolyline();
			for (var i = 0; i < item.PCount; i++)
			{
				vdPolyline.VertexList.Add(GeometryConvert.ToGPoint(item.PointList[i]));
			}
			vdPolyline.VertexList.Add(GeometryConvert.ToGPoint(item.PointList[0]));
			vdPolyline.Flag = VdConstPlineFlag.PlFlagCLOSE;
			vdCurves.AddItem(vdPolyline);
		}
		var vPolyhatch = CreatePolyhatch();
		vPolyhatch.PolyCurves.AddItem(vdCurves);
		return vPolyhatch;
	}


	public VHatchPattern GetHatchPattern(HatchPattern hatchPattern)
	{
		// Enum member names cannot hold '-', so each __dash__ is turned into a dash before the
		// document's pattern is looked up; a member A__dash__B looks up A-B.
		var r = Doc.HatchPatterns.FindName(hatchPattern.ToString().Replace("__dash__", "-"));
		return new VHatchPattern(r);
	}

	public VInsert CreateGeometriesAsBlock(PointD centerPoint, string blockName, params VGeometry[] primaries)
	{
		return CreateGeometriesAsBlock(centerPoint, blockName, primaries.ToList());
	}

	public VInsert CreateGeometriesAsBlock(PointD centerPoint, string blockName, List<VGeometry> primaries)
	{
		// An existing block with this name is reused, so the primaries are added beside whatever
		// entities it already holds.
		var vdBlock = Doc.Blocks.FindName(blockName);
		if (vdBlock == null)
		{
			vdBlock = Doc.Blocks.Add(blockName);
		}
		var vBlock = new VBlock(vdBlock);
		vBlock.Me.SetUnRegisterDocument(Doc);
		vBlock.Me.setDocumentDefaults();
		return CreateGeometriesAsBlock(centerPoint, vBlock, primaries);
	}

	/// <summary>
	/// Adds each primary's underlying figure to the block, then returns a new insert from
	/// CreateInsert that refers to the block and is centered at centerPoint.
	/// </summary>
	private VInsert CreateGeometriesAsBlock(PointD centerPoint, VBlock block1, List<VGeometry> primaries)
	{
		for (var i = 0; i < primaries.Count; i++)
		{
			block1.Entities.AddItem(primaries[i].Me);
		}
		var vInsert = CreateInsert();
		vInsert.Block = block1;
		vInsert.Center = (Point3D)centerPoint;
		return vInsert;
	}

	public VInsert AddGeometriesAsBlock(PointD centerPoint, string blockName, params VGeometry[] primaries)
	{
		return AddGeometriesAsBlock(centerPoint, blockName, primaries.ToList());
	}

	public VInsert AddGeometriesAsBlock(PointD centerPoint, string blockName, List<VGeometry> primaries)
	{
		// Unlike CreateGeometriesAsBlock, this makes no lookup by name and calls Blocks.Add
		// directly.
		var block = Doc.Blocks.Add(blockName);
		var vBlock = new VBlock(block);
		vBlock.Me.SetUnRegisterDocument(Doc);
		vBlock.Me.setDocumentDefaults();
		return AddGeometriesAsBlock(centerPoint, vBlock, primaries);
	}

	/// <summary>
	/// Works in two passes: it collects the dimensions and their exploded parts while enumerating
	/// the block, and only afterwards removes the dimensions and adds the parts, so Entities is
	/// never changed during its own enumeration.
	/// </summary>
	private static void ExplodeVdDimension(VBlock vdBlock)
	{
		var vdSelection = new vdEntities();
		var vdSelection2 = new vdEntities();
		foreach (var item in vdBlock.Entities)
		{
			if (item is vdDimension)
			{
				var vdDimension = (vdDimension)(vdPrimary)item;
				vdSelection.AddItem(vdDimension);
				var vdSelection3 = vdDimension.Explode();
				for (var j = 0; j < vdSelection3.Count; j++)
				{
					vdSelection2.AddItem(vdSelection3[j]);
				}
			}
		}
		foreach (vdFigure item2 in vdSelection)
		{
			if (item2 != null)
			{
				// Each dimension is flagged Deleted as well as removed from the block.
				item2.Deleted = true;
				vdBlock.Entities.RemoveItem(item2);
			}
		}
		foreach (vdFigure item3 in vdSelection2)
		{
			if (item3 != null)
			{
				vdBlock.Entities.AddItem(item3);
			}
		}
		vdBlock.Update();
	}

	private VInsert AddGeometriesAsBlock(PointD centerPoint, VBlock block1, List<VGeometry> primaries)
	{
		for (var i = 0; i < primaries.Count; i++)
		{
			block1.Entities.AddItem(primaries[i].Me);
		}
		// Dimensions are exploded into plain figures before AddInsert places the block at
		// centerPoint.
		ExplodeVdDimension(block1);
		return AddInsert(centerPoint, block1);
	}

	public void SlientExportAutoCAD(string fileName, VDHelper.VDOutputFileFormatEnum outputFileFormat = VDHelper.VDOutputFileFormatEnum.DWG2013)
	{
		// Export runs only for a non-null name and while Doc is the component's own document; a
		// failed silent export shows a message box, and any other case reports nothing.
		if (fileName != null && Doc == vdDocumentComponent1.Document && !VDHelper.SilentExportToDWG(Doc, fileName, outputFileFormat))
		{
			MessageBox.Show("Fail to export");
		}
	}

	public void ExportAutoCAD(string initialDir)
	{
		VDHelper.ExportAutoCAD(Doc, initialDir, "");
	}

	public void ExportAutoCAD(string initialDir, string fileName)
	{
		// ".DWG" is appended to fileName, while the other overload passes an empty name.
		VDHelper.ExportAutoCAD(Doc, initialDir, fileName + ".DWG");
	}
}
