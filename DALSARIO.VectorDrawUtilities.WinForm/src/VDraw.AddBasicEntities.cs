/*
 * Creates text styles and adds basic drawing entities (arcs, circles, ellipses, lines, points and
 * closed polylines) for the VDraw control. The Add methods that build an entity first check
 * currentBlock. When it is set, they hand the work to that block's matching method. Otherwise they
 * build a VectorDraw entity, add it to Doc.ActiveLayOut.Entities, bind it to Doc, apply document
 * defaults, set its geometry and return it in its wrapper type. Name and label overloads set Label
 * on what an unlabeled overload returns. FreezeDrawEntityEvents reads and writes a stack held by
 * Doc.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdPrimaries;
using DALSARIO.VectorDrawUtilities.Convertor;
using DALSARIO.VectorDrawUtilities.Entity;
using VectorDraw.Professional.Constants;
using DALSARIO.VectorDrawUtilities.Interface;
using System.Windows.Forms;
using VectorDraw.Serialize;
using VectorDraw.Professional.vdObjects;
using DALSARIO.Geometry;
using VectorDraw.Geometry;
using VectorDraw.Actions;
using VectorDraw.Render;

namespace DALSARIO.VectorDrawUtilities.WinForm
{
    public partial class VDraw : UserControl, IVDraw
    {
        #region 創建需要的物件

        /// <summary>
        /// Wraps a new vdTextstyle that is bound to Doc and filled with the document's default
        /// values. Nothing in this method adds the style to a document collection, so the caller
        /// gets a style that is not yet placed anywhere in the drawing.
        /// </summary>
        public VTextStyle CreateTextStyle()
        {
            VTextStyle newTextStyle = new VTextStyle(new VectorDraw.Professional.vdPrimaries.vdTextstyle());
            // The style is bound to Doc before setDocumentDefaults runs, the same order every
            // entity builder in this file uses.
            newTextStyle.Me.SetUnRegisterDocument(Doc);
            newTextStyle.Me.setDocumentDefaults();
            return newTextStyle;
        }

        public VTextStyle CreateTextStyle(string name)
        {
            VTextStyle newTextStyle = CreateTextStyle();
            // Only spaces are replaced, so "Main Title" is stored as "Main_Title" while tabs and
            // other characters pass through unchanged; a null name throws at Replace before any
            // name is assigned.
            newTextStyle.Name = name.Replace(" ", "_");
            return newTextStyle;
        }
        #endregion

        public void FreezeDrawEvents(bool bFreeze)
        {
          
        }

        public void FreezeEntityEvents(bool bFreeze)
        {
           
        }

        public void FreezeAllEvents(bool bFreeze)
        {
          
        }

        /// <summary>
        /// The property does not store a flag: each get pops from the Doc.FreezeEntityDrawEvents
        /// stack and each set pushes onto it.
        /// </summary>
        [Browsable(false)]
        public bool FreezeDrawEntityEvents
        {
            get
            {
                // Without a document there is no stack to read, so the property reports false.
                if (Doc == null) return false;
                // A read consumes the most recent value. For example, set true, then set false:
                // the first read returns false, the second returns true, and a third read finds
                // the stack empty and returns false.
                return ((Doc.FreezeEntityDrawEvents.Count > 0) ? Doc.FreezeEntityDrawEvents.Pop() : false);
            }
            set
            {
                // Assignments are silently dropped while Doc is null.
                if (Doc == null) return;
                // Every assignment pushes, even a repeat of the current value, so the stack grows
                // by one per set until reads pop it back down.
                Doc.FreezeEntityDrawEvents.Push(value);
            }
        }

        #region Add
        #region VArc
        /// <summary>
        /// 新增一圓弧
        /// </summary>
        /// <param name="name">名稱</param>
        /// <param name="pt1">圓心 </param>
        /// <param name="radius">半徑</param>
        /// <param name="startAngle">起始角度 </param>
        /// <param name="endAngle">弧度角度</param>
        /// <returns></returns>
        public VArc AddArc(string name, PointD pt1, double radius, double startAngle, double endAngle)
        {
            // The label is applied after creation, so on the block path it lands on whatever VArc
            // currentBlock returned.
            VArc result = AddArc(pt1, radius, startAngle, endAngle);
            result.Label = name;
            return result;
        }

        public VArc AddArc(PointD pt1, double radius, double startAngle, double endAngle)
        {
            VArc result = null;
            // While a block is being built, creation is delegated to currentBlock and this method
            // adds nothing to the active layout.
            if (currentBlock != null)
            {
                result = currentBlock.AddArc(pt1, radius, startAngle, endAngle);
            }
            else
            {
                vdArc obj = new vdArc();
                // The new arc joins the active layout's entity list first, is then bound to Doc
                // and given document defaults, and only after that receives its center, radius and
                // angles.
                this.Doc.ActiveLayOut.Entities.AddItem(obj);
                obj.SetUnRegisterDocument(this.Doc);
                obj.setDocumentDefaults();
                // GeometryConvert turns the wrapper point into VectorDraw's gPoint for the Center
                // property.
                obj.Center = GeometryConvert.ToGPoint(pt1);
                obj.Radius = radius;
                // Start and end angles are stored exactly as passed; this method does no unit
                // conversion, normalization or ordering of the two values.
                obj.StartAngle = startAngle;
                obj.EndAngle = endAngle;
                result = new VArc(obj);
            }
            return result;
        }

        /// <summary>
        /// 新增一圓弧
        /// </summary>
        /// <param name="name">名稱</param>
        /// <param name="pt1">圓心 </param>
        /// <param name="radius">半徑</param>
        /// <param name="startAngle">起始角度 </param>
        /// <param name="endAngle">弧度角度</param>
        /// <returns></returns>
        public VArc AddArc(string name, Point3D pt1, double radius, double startAngle, double endAngle)
        {
            // Delegates to the Point3D overload and then labels the returned arc.
            VArc result = AddArc(pt1, radius, startAngle, endAngle);
            result.Label= name;
            return result;
        }

        public VArc AddArc(Point3D pt1, double radius, double startAngle, double endAngle)
        {
            VArc result = null;
            if (currentBlock != null)
            {
                // The block path receives the Point3D unchanged; conversion to gPoint happens only
                // on the document path below.
                result = currentBlock.AddArc(pt1, radius, startAngle, endAngle);
            }
            else
            {
                vdArc obj = new vdArc();
                this.Doc.ActiveLayOut.Entities.AddItem(obj);
                obj.SetUnRegisterDocument(this.Doc);
                obj.setDocumentDefaults();
                obj.Center = GeometryConvert.ToGPoint(pt1);
                obj.Radius = radius;
                obj.StartAngle = startAngle;
                obj.EndAngle = endAngle;
                result = new VArc(obj);
            }
            return result;
        }

        /// <summary>
        /// 新增一圓弧
        /// </summary>
        /// <param name="name">名稱</param>
        /// <param name="x">圓心X座標 </param>
        /// <param name="y">圓心Y座標 </param>
        /// <param name="z">圓心Z座標 </param>
        /// <param name="radius">半徑</param>
        /// <param name="startAngle">起始角度 </param>
        /// <param name="endAngle">弧度角度</param>
        /// <returns></returns>
        public VArc AddArc(string name, double x, double y, double z, double radius, double startAngle, double endAngle)
        {
            // Delegates to the raw-coordinate overload and then labels the returned arc.
            VArc result = AddArc(x, y, z, radius, startAngle, endAngle);
            result.Label = name;
            return result;
        }

        public VArc AddArc(double x, double y, double z, double radius, double startAngle, double endAngle)
        {
            VArc result = null;
            if (currentBlock != null)
            {
                // The block receives the raw x, y, z values rather than a point object.
                result = currentBlock.AddArc(x, y, z, radius, startAngle, endAngle);
            }
            else
            {
                vdArc obj = new vdArc();
                this.Doc.ActiveLayOut.Entities.AddItem(obj);
                obj.SetUnRegisterDocument(this.Doc);
                obj.setDocumentDefaults();
                // The coordinates go straight into a gPoint, skipping GeometryConvert.
                obj.Center = new gPoint(x, y, z);
                obj.Radius = radius;
                obj.StartAngle = startAngle;
                obj.EndAngle = endAngle;
                result = new VArc(obj);
            }
            return result;
        }

        /// <summary>
        /// 新增一圓弧
        /// </summary>
        /// <param name="x">圓心X座標 </param>
        /// <param name="y">圓心Y座標 </param>
        /// <param name="radius">半徑</param>
        /// <param name="startAngle">起始角度 </param>
        /// <param name="endAngle">弧度角度</param>
        /// <returns></returns>
        public VArc AddArc(double x, double y, double radius, double startAngle, double endAngle)
        {
            // Forwards with z = 0, so AddArc(1, 2, 5, a, b) gives an arc of radius 5 centered at
            // (1, 2, 0).
            return AddArc(x, y, 0, radius, startAngle, endAngle);
        }
        #endregion

        #region VCircle
        /// <summary>
        /// 新增一圓
        /// </summary>
        /// <param name="name"> 名稱</param>
        /// <param name="pt1">圓心</param>
        /// <param name="radius">半徑</param>
        /// <returns></returns>
        public VCircle AddCircle(string name, PointD pt1, double radius)
        {
            // Delegates to the PointD overload and then labels the returned circle.
            VCircle result = AddCircle(pt1, radius);
            result.Label = name;
            return result;
        }

        public VCircle AddCircle(PointD pt1, double radius)
        {
            VCircle result = null;
            if (currentBlock != null)
            {
                // When a block is active, the circle is created by currentBlock and is not added
                // to the active layout here.
                result = currentBlock.AddCircle(pt1, radius);
            }
            else
            {
                vdCircle obj = new vdCircle();
                this.Doc.ActiveLayOut.Entities.AddItem(obj);
                obj.SetUnRegisterDocument(this.Doc);
                obj.setDocumentDefaults();
                // Each circle gets its own new vdHatchProperties before its radius and center are
                // set. Ellipses and polylines in this file get the same treatment, but arcs, lines
                // and points do not.
                obj.HatchProperties = new vdHatchProperties();
                obj.Radius = radius;
                // The center is converted through GeometryConvert after the entity is already in
                // the layout and carries document defaults.
                obj.Center = GeometryConvert.ToGPoint(pt1);
                result = new VCircle(obj);
            }
            return result;
        }

        /// <summary>
        /// 新增一圓
        /// </summary>
        /// <param name="name"> 名稱</param>
        /// <param name="pt1">圓心</param>
        /// <param name="radius">半徑</param>
        /// <returns></returns>
        public VCircle AddCircle(string name, Point3D pt1, double radius)
        {
            // Delegates to the Point3D overload and then labels the returned circle.
            VCircle result = AddCircle(pt1, radius);
            result.Label = name;
            return result;
        }

        public VCircle AddCircle(Point3D pt1, double radius)
        {
            VCircle result = null;
            if (currentBlock != null)
            {
                // The block path receives the Point3D unchanged.
                result = currentBlock.AddCircle(pt1, radius);
            }
            else
            {
                vdCircle obj = new vdCircle();
                this.Doc.ActiveLayOut.Entities.AddItem(obj);
                obj.SetUnRegisterDocument(this.Doc);
                obj.setDocumentDefaults();
                obj.HatchProperties = new vdHatchProperties();
                obj.Radius = radius;
                obj.Center = GeometryConvert.ToGPoint(pt1);
                result = new VCircle(obj);
            }
            return result;
        }

        /// <summary>
        /// 新增一圓
        /// </summary>
        /// <param name="name"> 名稱</param>
        /// <param name="x">圓心X座標</param>
        /// <param name="y">圓心Y座標</param>
        /// <param name="z">圓心Z座標</param>
        /// <param name="radius">半徑</param>
        /// <returns></returns>
        public VCircle AddCircle(string name, double x, double y, double z, double radius)
        {
            // Delegates to the raw-coordinate overload and then labels the returned circle.
            VCircle result = AddCircle(x, y, z, radius);
            result.Label = name;
            return result;
        }

        public VCircle AddCircle(double x, double y, double z, double radius)
        {
            VCircle result = null;
            if (currentBlock != null)
            {
                // The block receives the raw coordinates.
                result = currentBlock.AddCircle(x, y, z, radius);
            }
            else
            {
                vdCircle obj = new vdCircle();
                this.Doc.ActiveLayOut.Entities.AddItem(obj);
                obj.SetUnRegisterDocument(this.Doc);
                obj.setDocumentDefaults();
                obj.HatchProperties = new vdHatchProperties();
                obj.Radius = radius;
                // The center is built directly from x, y, z without GeometryConvert.
                obj.Center = new gPoint(x, y, z);
                result = new VCircle(obj);
            }
            return result;
        }

        /// <summary>
        /// 新增一圓
        /// </summary>
        /// <param name="x">圓心X座標</param>
        /// <param name="y">圓心Y座標</param>
        /// <param name="radius">半徑</param>
        /// <returns></returns>
        public VCircle AddCircle(double x, double y, double radius)
        {
            // Forwards with z = 0, so AddCircle(3, 4, 2) places a radius-2 circle at (3, 4, 0).
            return AddCircle(x, y, 0, radius);
        }
        #endregion

        #region VEllipse

        /// <summary>
        /// 新增一橢圓
        /// </summary>
        /// <param name="name">名稱</param>
        /// <param name="pt1">橢圓中心點 </param>
        /// <param name="minorAxis">短軸半徑大小 </param>
        /// <param name="majorAxis">長軸半徑大小</param>
        /// <param name="Angle">角度</param>
        /// <returns></returns>
        public VEllipse AddEllipse(string name, PointD pt1, double minorAxis, double majorAxis, double Angle)
        {
            // Delegates to the PointD overload and then labels the returned ellipse.
            VEllipse result = AddEllipse(pt1, minorAxis, majorAxis, Angle);
            result.Label = name;
            return result;
        }

        public VEllipse AddEllipse(PointD pt1, double minorAxis, double majorAxis, double Angle)
        {
            VEllipse result;
            if (currentBlock != null)
            {
                // The block call takes the center and the two lengths with majorAxis first, the
                // reverse of this method's parameter order, and Angle is not passed to it. Angle
                // takes effect only on the document path.
                result = currentBlock.AddEllipse(pt1, majorAxis, minorAxis);
            }
            else
            {
                vdEllipse obj = new vdEllipse();
                this.Doc.ActiveLayOut.Entities.AddItem(obj);
                obj.SetUnRegisterDocument(this.Doc);
                obj.setDocumentDefaults();
                obj.HatchProperties = new vdHatchProperties();
                // The entity is in the active layout and has its defaults and hatch properties
                // before its center and axes are set.
                obj.Center = GeometryConvert.ToGPoint(pt1);
                // MajorLength and MinorLength are filled from majorAxis and minorAxis by name, so
                // calling AddEllipse(p, 2, 5, a) gives a major length of 5 and a minor length of
                // 2.
                obj.MajorLength = majorAxis;
                obj.MinorLength = minorAxis;
                // Angle goes into MajorAngle unchanged, with no unit conversion here.
                obj.MajorAngle = Angle;
                result = new VEllipse(obj);
            }
            return result;
        }

        /// <summary>
        /// 新增一橢圓
        /// </summary>
        /// <param name="name">名稱</param>
        /// <param name="pt1">橢圓中心點 </param>
        /// <param name="minorAxis">短軸半徑大小 </param>
        /// <param name="majorAxis">長軸半徑大小</param>
        /// <param name="Angle">角度</param>
        /// <returns></returns>
        public VEllipse AddEllipse(string name, Point3D pt1, double minorAxis, double majorAxis, double Angle)
        {
            // Delegates to the Point3D overload and then labels the returned ellipse.
            VEllipse result = AddEllipse(pt1, minorAxis, majorAxis, Angle);
            result.Label = name;
            return result;
        }

        public VEllipse AddEllipse(Point3D pt1, double minorAxis, double majorAxis, double Angle)
        {
            VEllipse result;
            if (currentBlock != null)
            {
                // As with the PointD form, the block receives majorAxis before minorAxis and does
                // not receive Angle.
                result = currentBlock.AddEllipse(pt1, majorAxis, minorAxis);
            }
            else
            {
                vdEllipse obj = new vdEllipse();
                this.Doc.ActiveLayOut.Entities.AddItem(obj);
                obj.SetUnRegisterDocument(this.Doc);
                obj.setDocumentDefaults();
                obj.HatchProperties = new vdHatchProperties();
                obj.Center = GeometryConvert.ToGPoint(pt1);
                obj.MajorLength = majorAxis;
                obj.MinorLength = minorAxis;
                obj.MajorAngle = Angle;
                result = new VEllipse(obj);
            }
            return result;
        }

        /// <summary>
        /// 新增一橢圓
        /// </summary>
        /// <param name="name">名稱</param>
        /// <param name="x">橢圓中心點X座標 </param>
        /// <param name="y">橢圓中心點Y座標 </param>
        /// <param name="z">橢圓中心點Z座標 </param>
        /// <param name="minorAxis">短軸半徑大小 </param>
        /// <param name="majorAxis">長軸半徑大小</param>
        /// <param name="Angle">角度</param>
        /// <returns></returns>
        public VEllipse AddEllipse(string name, double x, double y, double z, double minorAxis, double majorAxis, double Angle)
        {
            // Delegates to the raw-coordinate overload and then labels the returned ellipse.
            VEllipse result = AddEllipse(x, y, z, minorAxis, majorAxis, Angle);
            result.Label = name;
            return result;
        }

        public VEllipse AddEllipse(double x, double y, double z, double minorAxis, double majorAxis, double Angle)
        {
            VEllipse result;
            if (currentBlock != null)
            {
                // The block gets raw coordinates followed by majorAxis and minorAxis; Angle is not
                // forwarded.
                result = currentBlock.AddEllipse(x, y, z, majorAxis, minorAxis);
            }
            else
            {
                vdEllipse obj = new vdEllipse();
                this.Doc.ActiveLayOut.Entities.AddItem(obj);
                obj.SetUnRegisterDocument(this.Doc);
                obj.setDocumentDefaults();
                obj.HatchProperties = new vdHatchProperties();
                // The center is built directly from x, y, z without GeometryConvert.
                obj.Center = new gPoint(x, y, z);
                obj.MajorLength = majorAxis;
                obj.MinorLength = minorAxis;
                obj.MajorAngle = Angle;
                result = new VEllipse(obj);
            }
            return result;
        }
        /// <summary>
        /// 新增一橢圓
        /// </summary>
        /// <param name="x">橢圓中心點X座標 </param>
        /// <param name="y">橢圓中心點Y座標 </param>
        /// <param name="minorAxis">短軸半徑大小 </param>
        /// <param name="majorAxis">長軸半徑大小</param>
        /// <param name="Angle">角度</param>
        /// <returns></returns>
        public VEllipse AddEllipse(double x, double y, double minorAxis, double majorAxis, double Angle)
        {
            // Forwards with z = 0, keeping the minorAxis, majorAxis, Angle order of the caller.
            return AddEllipse(x, y, 0, minorAxis, majorAxis, Angle);
        }
        #endregion

        #region VLine

        public VLine AddLine(Line3D line)
        {
            // Passes the segment's two endpoints on; block routing and entity creation happen in
            // the overload this call resolves to.
            return AddLine(line.StartPoint, line.EndPoint);
        }

        public VLine AddLine(LineD line)
        {
            VLine result = null;
            if (currentBlock != null)
            {
                // The whole LineD is handed to the block, which does its own endpoint handling.
                result = currentBlock.AddLine(line);
            }
            else
            {
                vdLine obj = new vdLine();
                this.Doc.ActiveLayOut.Entities.AddItem(obj);
                obj.SetUnRegisterDocument(this.Doc);
                obj.setDocumentDefaults();
                // Both endpoints are converted through GeometryConvert after the line is in the
                // layout and has document defaults.
                obj.StartPoint = GeometryConvert.ToGPoint(line.StartPoint);
                obj.EndPoint = GeometryConvert.ToGPoint(line.EndPoint);
                result = new VLine(obj);
            }
            return result;
        }

        public VLine AddLine(Point3D StartPoint, Point3D EndPoint)
        {
            VLine result = null;
            if (currentBlock != null)
            {
                // The block path receives the two Point3D values unchanged.
                result = currentBlock.AddLine(StartPoint, EndPoint);
            }
            else
            {
                vdLine obj = new vdLine();
                this.Doc.ActiveLayOut.Entities.AddItem(obj);
                obj.SetUnRegisterDocument(this.Doc);
                obj.setDocumentDefaults();
                obj.StartPoint = GeometryConvert.ToGPoint(StartPoint);
                obj.EndPoint = GeometryConvert.ToGPoint(EndPoint);
                result = new VLine(obj);
            }
            return result;
        }

        public VLine AddLine(PointD StartPoint, PointD EndPoint)
        {
            VLine result = null;
            if (currentBlock != null)
            {
                result = currentBlock.AddLine(StartPoint, EndPoint);
            }
            else
            {
                vdLine obj = new vdLine();
                this.Doc.ActiveLayOut.Entities.AddItem(obj);
                obj.SetUnRegisterDocument(this.Doc);
                obj.setDocumentDefaults();
                obj.StartPoint = GeometryConvert.ToGPoint(StartPoint);
                obj.EndPoint = GeometryConvert.ToGPoint(EndPoint);
                result = new VLine(obj);
            }
            return result;
        }

        public VLine AddLine(double x1, double y1, double z1, double x2, double y2, double z2)
        {
            VLine result = null;
            if (currentBlock != null)
            {
                // The raw coordinates are wrapped into Point3D values so the block's Point3D
                // overload is used.
                result = currentBlock.AddLine(new Point3D(x1, y1, z1), new Point3D(x2, y2, z2));
            }
            else
            {
                vdLine obj = new vdLine();
                this.Doc.ActiveLayOut.Entities.AddItem(obj);
                obj.SetUnRegisterDocument(this.Doc);
                obj.setDocumentDefaults();
                // On the document path the six values go straight into gPoint without building
                // Point3D objects.
                obj.StartPoint = new gPoint(x1, y1, z1);
                obj.EndPoint = new gPoint(x2, y2, z2);
                result = new VLine(obj);
            }
            return result;
        }

        public VLine AddLine(double x1, double y1, double x2, double y2)
        {
            VLine result = null;
            if (currentBlock != null)
            {
                // The block receives the four raw values, with no z supplied.
                result = currentBlock.AddLine(x1, y1, x2, y2);
            }
            else
            {
                vdLine obj = new vdLine();
                this.Doc.ActiveLayOut.Entities.AddItem(obj);
                obj.SetUnRegisterDocument(this.Doc);
                obj.setDocumentDefaults();
                // Endpoints use the two-argument gPoint constructor instead of an explicit z.
                obj.StartPoint = new gPoint(x1, y1);
                obj.EndPoint = new gPoint(x2, y2);
                result = new VLine(obj);
            }
            return result;
        }

        public VLine AddLine(string label, LineD line)
        {
            // Goes through the labeled PointD overload, so the line is created first and labeled
            // afterwards.
            return AddLine(label, line.StartPoint, line.EndPoint);
        }

        public VLine AddLine(string label, PointD StartPoint, PointD EndPoint)
        {
            // Creation goes through the unlabeled PointD overload, which picks the block or the
            // active layout.
            VLine result = AddLine(StartPoint, EndPoint);
            result.Label = label;
            return result;
        }

        public VLine AddLine(string label, double x1, double y1, double x2, double y2)
        {
            // Creation goes through the four-value overload, so the label is set on whatever that
            // overload returned.
            VLine result = AddLine(x1, y1, x2, y2);
            result.Label = label;
            return result;
        }


        /// <summary>
        /// Draws a run of separate line entities rather than one polyline. With fewer than two
        /// points it draws nothing and returns false; otherwise it returns true. The created lines
        /// are not returned.
        /// </summary>
        public bool AddMultiLine(bool Connected, List<PointD> points)
        {
            if (points.Count < 2)
            {
                return false;
            }
            else
            {
                if (Connected)
                {
                    for (int i = 0; i < points.Count - 1; i++)
                    {
                        // Each AddLine call routes to currentBlock or the active layout on its
                        // own, so changing currentBlock partway through a call would split the
                        // lines between the two targets.
                        AddLine(points[i], points[i + 1]);
                    }
                }
                else
                {
                    for (int i = 2; i <= points.Count; i = i + 2)
                    {
                        AddLine(points[i - 2], points[i - 1]);
                    }
                }
            }
            return true;

        }

        /// <summary>
        /// Same rules as the PointD list version, using the Point3D AddLine overload for each
        /// segment.
        /// </summary>
        public bool AddMultiLine(bool Connected, List<Point3D> points)
        {
            if (points.Count < 2)
            {
                return false;
            }
            else
            {
                if (Connected)
                {
                    for (int i = 0; i < points.Count - 1; i++)
                    {
                        AddLine(points[i], points[i + 1]);
                    }
                }
                else
                {
                    for (int i = 2; i <= points.Count; i = i + 2)
                    {
                        AddLine(points[i - 2], points[i - 1]);
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// The params form allows AddMultiLine(true, a, b, c). Passing zero or one point returns
        /// false and draws nothing.
        /// </summary>
        public bool AddMultiLine(bool Connected, params PointD[] points)
        {
            if (points.Length < 2)
            {
                return false;
            }
            else
            {
                if (Connected)
                {
                    // Connected mode chains each point to the next, giving Length − 1 lines.
                    for (int i = 0; i < points.Length - 1; i++)
                    {
                        AddLine(points[i], points[i + 1]);
                    }
                }
                else
                {
                    // Unconnected mode pairs the points; an odd trailing point draws nothing.
                    for (int i = 2; i <= points.Length; i = i + 2)
                    {
                        AddLine(points[i - 2], points[i - 1]);
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Point3D params form with the same pairing rules and the same false result for fewer than
        /// two points.
        /// </summary>
        public bool AddMultiLine(bool Connected, params Point3D[] points)
        {
            if (points.Length < 2)
            {
                return false;
            }
            else
            {
                if (Connected)
                {
                    // Connected mode gives Length − 1 chained lines.
                    for (int i = 0; i < points.Length - 1; i++)
                    {
                        AddLine(points[i], points[i + 1]);
                    }
                }
                else
                {
                    // Unconnected mode stops at the last complete pair.
                    for (int i = 2; i <= points.Length; i = i + 2)
                    {
                        AddLine(points[i - 2], points[i - 1]);
                    }
                }
            }
            return true;
        }

        #endregion

        #region VPoint
        /// <summary>
        /// 新增一點
        /// </summary>
        /// <param name="pt"></param>
        /// <returns></returns>
        public VPoint AddPoint(PointD pt)
        {
            VPoint result = null;
            // When a block is active, the point is created by currentBlock and is not added to the
            // active layout.
            if (currentBlock != null)
            {
                result = currentBlock.AddPoint(pt);
            }
            else
            {
                vdPoint obj = new vdPoint();
                this.Doc.ActiveLayOut.Entities.AddItem(obj);
                obj.SetUnRegisterDocument(this.Doc);
                obj.setDocumentDefaults();
                // The point's position is stored as InsertionPoint, set after document defaults
                // are applied.
                obj.InsertionPoint = GeometryConvert.ToGPoint(pt);
                result = new VPoint(obj);
            }
            return result;
        }

        /// <summary>
        /// 新增一點
        /// </summary>
        /// <param name="pt"></param>
        /// <returns></returns>
        public VPoint AddPoint(Point3D pt)
        {
            VPoint result = null;
            if (currentBlock != null)
            {
                // The block path receives the Point3D unchanged.
                result = currentBlock.AddPoint(pt);
            }
            else
            {
                vdPoint obj = new vdPoint();
                this.Doc.ActiveLayOut.Entities.AddItem(obj);
                obj.SetUnRegisterDocument(this.Doc);
                obj.setDocumentDefaults();
                // GeometryConvert supplies the gPoint stored as InsertionPoint.
                obj.InsertionPoint = GeometryConvert.ToGPoint(pt);
                result = new VPoint(obj);
            }
            return result;
        }

        /// <summary>
        /// 新增一點
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="z"></param>
        /// <returns></returns>
        public VPoint AddPoint(double x, double y, double z)
        {
            VPoint result = null;
            if (currentBlock != null)
            {
                // The block receives the raw coordinates.
                result = currentBlock.AddPoint(x, y, z);
            }
            else
            {
                vdPoint obj = new vdPoint();
                this.Doc.ActiveLayOut.Entities.AddItem(obj);
                obj.SetUnRegisterDocument(this.Doc);
                obj.setDocumentDefaults();
                // The position is built directly from x, y, z without GeometryConvert.
                obj.InsertionPoint = new gPoint(x, y, z);
                result = new VPoint(obj);
            }
            return result;
        }

        /// <summary>
        /// 新增一點
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        public VPoint AddPoint(double x, double y)
        {
            // Forwards with z = 0, so AddPoint(7, 8) creates a point at (7, 8, 0).
            return AddPoint(x, y, 0);
        }

        /// <summary>
        /// 新增一點
        /// </summary>
        /// <param name="name"></param>
        /// <param name="pt">座標點</param>
        /// <returns></returns>
        public VPoint AddPoint(string name, PointD pt)
        {
            // Delegates to the PointD overload and then labels the returned point.
            VPoint result = AddPoint(pt);
            result.Label = name;
            return result;
        }
        /// <summary>
        /// 新增一點
        /// </summary>
        /// <param name="name"></param>
        /// <param name="pt">座標點</param>
        /// <returns></returns>
        public VPoint AddPoint(string name, Point3D pt)
        {
            // Delegates to the Point3D overload and then labels the returned point.
            VPoint result = AddPoint(pt);
            result.Label = name;
            return result;
        }

        /// <summary>
        /// 新增一點
        /// </summary>
        /// <param name="name"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="z"></param>
        /// <returns></returns>
        public VPoint AddPoint(string name, double x, double y, double z)
        {
            // Delegates to the raw-coordinate overload and then labels the returned point.
            VPoint result = AddPoint(x, y, z);
            result.Label = name;
            return result;
        }
        #endregion

        #region VPolyline

        /// <summary>
        /// When a block is active, its result is returned directly. Otherwise CreatePolygon builds
        /// a polyline that is not yet in any layout, and this method adds its underlying entity to
        /// the active layout.
        /// </summary>
        public VPolyline AddPolygon(List<PointD> pt_list)
        {
            if (currentBlock != null)
            {
                return currentBlock.AddPolygon(pt_list);
            }

            VPolyline poly = CreatePolygon(pt_list);
            // Here the entity is bound and defaulted before it joins the layout, the reverse of
            // the order the other builders in this file use.
            this.Doc.ActiveLayOut.Entities.AddItem(poly.Me);
            return poly;
        }

        /// <summary>
        /// Point3D version of the same flow. The polyline it adds repeats its first vertex at the
        /// end, as CreatePolygon(List&lt;Point3D&gt;) builds it.
        /// </summary>
        public VPolyline AddPolygon(List<Point3D> pt_list)
        {
            if (currentBlock != null)
            {
                return currentBlock.AddPolygon(pt_list);
            }

            VPolyline poly = CreatePolygon(pt_list);
            this.Doc.ActiveLayOut.Entities.AddItem(poly.Me);
            return poly;
        }

        /// <summary>
        /// Builds a closed polyline that is bound to Doc but not added to any layout. It copies
        /// every point, then appends the first point again and sets the close flag: [A, B, C]
        /// becomes the vertices A, B, C, A.
        /// </summary>
        public VPolyline CreatePolygon(List<Point3D> pt_list)
        {
            var vPoly = new vdPolyline();
            vPoly.SetUnRegisterDocument(Doc);
            vPoly.setDocumentDefaults();
            vPoly.HatchProperties = new vdHatchProperties();
            foreach (var item in pt_list)
            {
                vPoly.VertexList.Add(GeometryConvert.ToGPoint(item));

            }
            // First() throws InvalidOperationException on an empty list, so an empty input fails
            // here, after the loop has added nothing.
            vPoly.VertexList.Add(GeometryConvert.ToGPoint(pt_list.First()));
            // The close flag is set in addition to the repeated vertex.
            vPoly.Flag = VdConstPlineFlag.PlFlagCLOSE;
            return new VPolyline(vPoly);
        }

        /// <summary>
        /// PointD version: the points are copied without repeating the first one, so [A, B, C]
        /// stays A, B, C and only the close flag closes the shape. An empty list yields a polyline
        /// with no vertices.
        /// </summary>
        public VPolyline CreatePolygon(List<PointD> pt_list)
        {
            var vPoly = new vdPolyline();
            vPoly.SetUnRegisterDocument(Doc);
            vPoly.setDocumentDefaults();
            vPoly.HatchProperties = new vdHatchProperties();
            foreach (var item in pt_list)
            {
                vPoly.VertexList.Add(GeometryConvert.ToGPoint(item));
            }         
            vPoly.Flag = VdConstPlineFlag.PlFlagCLOSE;
            return new VPolyline(vPoly);
        }

        /// <summary>
        /// 新增一多邊型
        /// </summary>
        /// <param name="poly"></param>
        /// <returns></returns>
        public VPolyline AddPolygon(PolygonD poly)
        {
            // When a block is active, it receives the PolygonD whole. Otherwise the polyline is
            // added to the active layout before it is bound and defaulted, like the other
            // builders.
            VPolyline vb = null;
            if (currentBlock != null)
            {
                vb = currentBlock.AddPolygon(poly);
            }
            else
            {
                vdPolyline obj = new vdPolyline();
                this.Doc.ActiveLayOut.Entities.AddItem(obj);
                obj.SetUnRegisterDocument(this.Doc);
                obj.setDocumentDefaults();
                obj.HatchProperties = new vdHatchProperties();
                // Vertices come from PointList in order, without appending the first point again;
                // closure relies only on the flag below.
                foreach (PointD item in poly.PointList)
                {
                    obj.VertexList.Add(GeometryConvert.ToGPoint(item));
                }
                // The closed flag is set after all vertices have been added.
                obj.Flag = VdConstPlineFlag.PlFlagCLOSE;
                vb = new VPolyline(obj);
            }
            return vb;
        }
        #endregion
        #endregion
    }
}
