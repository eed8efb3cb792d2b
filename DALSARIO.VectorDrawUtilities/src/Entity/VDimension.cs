/*
 * Wraps a VectorDraw dimension figure so callers can read and set its text, arrow, extension-line,
 * pen and layer settings, and move, rotate or scale it, without handling the library types
 * directly. Nearly every member forwards to the figure returned by Me, which is the base class's
 * primary cast to vdDimension. Each geometric change builds a Matrix and hands it to Transformby,
 * so the figure itself holds all the geometry. The only state kept here is the last Highlight
 * choice. Style, layer and line type lookups by name go through the owning document's tables.
 */
using System;
using VectorDraw.Geometry;
using VectorDraw.Professional.Constants;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;
using DALSARIO.VectorDrawUtilities.Constants;
using DALSARIO.Geometry;
using vdraw = VectorDraw.Professional.vdPrimaries;
using VectorDraw.Generics;

namespace DALSARIO.VectorDrawUtilities.Entity
{
    public class VDimension : VGeometry 
    {
        public static string BlockDimName = "Block_Dimension";

        public VDimension(VectorDraw.Professional.vdPrimaries.vdFigure f) : base(f)
        {
        }

        /// <summary>
        /// Uses as, so Me is null when the wrapped primary is not a vdDimension, and any member
        /// that reads through it then throws NullReferenceException.
        /// </summary>
        public VectorDraw.Professional.vdFigures.vdDimension Me => primary as VectorDraw.Professional.vdFigures.vdDimension; 
        internal VectorDraw.Professional.vdPrimaries.vdFigure m_figure => primary as VectorDraw.Professional.vdPrimaries.vdFigure; 

        /// <summary>
        /// Builds one matrix that shifts basepoint to the origin, turns about the Z axis, then
        /// shifts back, so the figure turns about basepoint rather than about the origin. For a
        /// quarter turn about (10,0,0), a point at (11,0,0) goes to (1,0,0), then (0,1,0), then
        /// (10,1,0). IdentityMatrix makes the chain start from no transform.
        /// </summary>
        public virtual void Rotate(DALSARIO.Geometry.Point3D basepoint, double rotangle) 
        {
            Matrix matrix = new Matrix();
            matrix.IdentityMatrix();
            matrix.TranslateMatrix(-basepoint.X, -basepoint.Y, -basepoint.Z);
            matrix.RotateZMatrix(rotangle);
            matrix.TranslateMatrix(basepoint.X, basepoint.Y, basepoint.Z);
            this.Me.Transformby(matrix);
        }
        /// <summary>
        /// Performs the same turn about a planar point. Z stays out of both shifts, so the rotation
        /// axis passes through (X, Y, 0).
        /// </summary>
        public virtual void Rotate(PointD basepoint, double rotangle)
        {
            Matrix matrix = new Matrix();
            matrix.IdentityMatrix();
            matrix.TranslateMatrix(-basepoint.X, -basepoint.Y, 0);
            matrix.RotateZMatrix(rotangle);
            matrix.TranslateMatrix(basepoint.X, basepoint.Y, 0);
            this.Me.Transformby(matrix);
        }

        public virtual void Rotate(double rotangle)
        {
            // Delegates to the three-dimensional overload with Point3D.Empty as the base point.
            this.Rotate(DALSARIO.Geometry.Point3D.Empty, rotangle);
        }
        public String DimText
        {
            get
            {
                return Me.dimText;
            }
            set
            {
                Me.dimText = value;
            }
        }
        public string TextStyleName
        {
            get
            {
                return Me.TextStyle.Name;
            }
            set
            {
                // Spaces become underscores before the lookup, so "My Style" finds the table entry
                // "My_Style". Whatever FindName returns is assigned as is.
                Me.TextStyle =  this.Me.Document.TextStyles.FindName(value.Replace(" ", "_"));
            }
        }
        public Double ArrowSize
        {
            get
            {
                return Me.ArrowSize;
            }
            set
            {
                Me.ArrowSize = value;
            }
        }
        public VBlock ArrowBlock
        {
            get
            {
                // Each read makes a fresh VBlock around the figure's arrow block.
                return new VBlock(Me.ArrowBlock);
            }
            set
            {
                Me.ArrowBlock = value.Me;
            }
        }
        public Double TextHeight
        {
            get
            {
                return Me.TextHeight;
            }
            set
            {
                Me.TextHeight = value;
            }
        }
        public string Label
        {
            get
            {
                return this.Me.Label;
            }
            set
            {
                this.Me.Label = value;
            }
        }
        public double ExtLineDist1
        {
            get
            {
                return Me.ExtLineDist1;
            }
            set
            {
                this.Me.ExtLineDist1 = value;
            }
        }
        public double ExtLineDist2
        {
            get
            {
                return Me.ExtLineDist2;
            }
            set
            {
                Me.ExtLineDist2 = value;
            }
        }
        public bool ExtLineVisible
        {
            get
            {
                return Me.ExtLineVisible;
            }
            set
            {
                Me.ExtLineVisible = value;
            }
        }
        public VdConstDimTextVerJust TextVertJust
        {
            get
            {
                return Me.TextVerJust;
            }
            set
            {
                Me.TextVerJust = value;
            }
        }
        /// <summary>
        /// Scales about basepoint by shifting it to the origin, scaling all three axes, and
        /// shifting back. With base (2,2,0) and factor 3, a point at (3,2,0) becomes (1,0,0), then
        /// (3,0,0), then (5,2,0).
        /// </summary>
        public virtual void Scale(DALSARIO.Geometry.Point3D basepoint, double scalefactor)
        {
            Matrix matrix = new Matrix();
            matrix.IdentityMatrix();
            matrix.TranslateMatrix(-basepoint.X, -basepoint.Y, -basepoint.Z);
            matrix.ScaleMatrix(scalefactor, scalefactor, scalefactor);
            matrix.TranslateMatrix(basepoint.X, basepoint.Y, basepoint.Z);

            this.Me.Transformby(matrix);
        }
        public string GetGeomType()
        {
            return this.Type;
        }
        /// <summary>
        /// Only X and Y are shifted, yet Z is still scaled, so Z values scale about zero: a point
        /// at height 1 with factor 2 ends at height 2.
        /// </summary>
        public virtual void Scale(PointD basepoint, double scalefactor)
        {
            Matrix matrix = new Matrix();
            matrix.IdentityMatrix();
            matrix.TranslateMatrix(-basepoint.X, -basepoint.Y, 0);
            matrix.ScaleMatrix(scalefactor, scalefactor, scalefactor);
            matrix.TranslateMatrix(basepoint.X, basepoint.Y, 0.0);

            this.Me.Transformby(matrix);
        }

        /// <summary>
        /// No shift is applied, so the figure scales about the origin of its coordinates: with
        /// factor 2, a point at (1,3,0) ends at (2,6,0).
        /// </summary>
        public virtual void Scale(double scalefactor)
        {
            Matrix matrix = new Matrix();
            matrix.IdentityMatrix();
            matrix.ScaleMatrix(scalefactor, scalefactor, scalefactor);
            this.Me.Transformby(matrix);
        }
        public short DecimalPrecision
        {
            get
            {
                return Me.DecimalPrecision;
            }
            set
            {
                Me.DecimalPrecision = value;
            }
        }
        public string PostString
        {
            get
            {
                return Me.PostString;
            }
            set
            {
                Me.PostString = value;
            }
        }
        public double LinearScaleFactor
        {
            get
            {
                return Me.LinearScaleFactor;
            }
            set
            {
                Me.LinearScaleFactor = value;
            }
        }
        public System.Drawing.Color PenSystemColor
        {
            get
            {
                return this.PenColor.SystemColor;
            }
            set
            {
                // Changes the figure's existing vdColor in place through FromSystemColor instead
                // of assigning a new color object.
                this.PenColor.FromSystemColor(value);
            }
        }
        internal vdColor PenColor
        {
            get
            {
                return this.Me.PenColor;
            }
            set
            {
                this.Me.PenColor = value;
            }
        }
        private int PenColorIndex
        {
            get
            {
                return this.Me.PenColor.OldColorIndex;
            }
            set
            {
                // The int is narrowed to short, so in an unchecked context a value such as 40000
                // wraps to -25536.
                this.Me.PenColor.OldColorIndex = (short)value;
            }
        }
        public PenStyleConstant PenStyle
        {
            get
            {
                // Maps the figure's line type name to the matching constant by exact,
                // case-sensitive comparison. Any name not listed falls through to DASHEDX2, so
                // "dashed" in lower case also reads as DASHEDX2.
                if (this.Me.LineType.Name == "Solid")
                {
                    return PenStyleConstant.Solid;
                }
                if (this.Me.LineType.Name == "DASHED")
                {
                    return PenStyleConstant.DASHED;
                }
                if (this.Me.LineType.Name == "Dot")
                {
                    return PenStyleConstant.Dot;
                }
                if (this.Me.LineType.Name == "DOT2")
                {
                    return PenStyleConstant.DOT2;
                }
                if (this.Me.LineType.Name == "DASHEDX2")
                {
                    return PenStyleConstant.DASHEDX2;
                }
                if (this.Me.LineType.Name == "DASHED2")
                {
                    return PenStyleConstant.DASHED2;
                }
                return PenStyleConstant.DASHEDX2;
            }
            set
            {
                // Looks up the matching line type by name in the document. A constant not listed
                // here leaves the current line type unchanged.
                if (value == PenStyleConstant.Solid)
                {
                    this.Me.LineType = this.Me.Document.LineTypes.FindName("Solid");
                    return;
                }
                if (value == PenStyleConstant.DASHED)
                {
                    this.Me.LineType = this.Me.Document.LineTypes.FindName("DASHED");
                    return;
                }
                if (value == PenStyleConstant.Dot)
                {
                    this.Me.LineType = this.Me.Document.LineTypes.FindName("Dot");
                    return;
                }
                if (value == PenStyleConstant.DOT2)
                {
                    this.Me.LineType = this.Me.Document.LineTypes.FindName("DOT2");
                    return;
                }
                if (value == PenStyleConstant.DASHEDX2)
                {
                    this.Me.LineType = this.Me.Document.LineTypes.FindName("DASHEDX2");
                    return;
                }
                if (value == PenStyleConstant.DASHED2)
                {
                    this.Me.LineType = this.Me.Document.LineTypes.FindName("DASHED2");
                }
            }
        }
        public bool VisibleOnScreen
        {
            get
            {
                // Checks only the figure's visibility flag, unlike IsVisible, which asks the
                // figure itself.
                if (this.Me.visibility == VectorDraw.Professional.vdPrimaries.vdFigure.VisibilityEnum.Visible)
                {
                    return true;
                }
                return false;
            }
        }
        public double PenWidth
        {
            get
            {
                return this.Me.PenWidth;
            }
            set
            {
                this.Me.PenWidth = value;
            }
        }
        public double LineTypeScale
        {
            get
            {
                return this.Me.LineTypeScale;
            }
            set
            {
                this.Me.LineTypeScale = value;
            }
        }

        public LineWeightConstant LineWeight
        {
            // Both directions cast by numeric value, so LineWeightConstant and VdConstLineWeight
            // must give each weight the same number.
            get { return (LineWeightConstant)this.Me.LineWeight; }
            set { this.Me.LineWeight = (VdConstLineWeight)value; }
        }
        public string Tooltip
        {
            get
            {
                return this.Me.ToolTip;
            }
            set
            {
                this.Me.ToolTip = value;
            }
        }
        public VLayer Layer { 
            get 
            { 
                // Returns null for a figure without a layer, whereas LayerName reads Layer.Name
                // with no such check.
                if (this.Me.Layer != null)
                {
                    return new VLayer(this.Me.Layer); 
                }
                return null;                                           
            } 
        }
        public string LayerName
        {
            get { return this.Me.Layer.Name; }
            // Finds the layer by the exact name given, with no space-to-underscore substitution.
            set { this.Me.Layer = this.Me.Document.Layers.FindName(value); }
        }
        public vdFigure.VisibilityEnum Visible
        {
            get
            {
                return this.Me.visibility;
            }
            set
            {
                this.Me.visibility = value;
            }
        }
        public bool IsVisible
        {
            get
            {
                return this.Me.IsVisible();
            }
        }
        /// <summary>
        /// The Highlight getter returns this field, not the figure's state, so it reports the last
        /// value set through this wrapper and starts at the enum's default.
        /// </summary>
        private HighlightConstant highLight;
        public HighlightConstant Highlight
        {
            get { return highLight; }
            set
            {
                highLight = value;
                // Dot turns highlighting on and ShowNormal turns it off, and both make the figure
                // visible. Any other value hides the figure and leaves its highlight flag as it
                // was.
                if (value == HighlightConstant.Dot)
                {
                    this.Me.HighLight = true;
                    this.Me.visibility = VectorDraw.Professional.vdPrimaries.vdFigure.VisibilityEnum.Visible;
                }
                else if (value == HighlightConstant.ShowNormal)
                {
                    this.Me.HighLight = false;
                    this.Me.visibility = VectorDraw.Professional.vdPrimaries.vdFigure.VisibilityEnum.Visible;
                }
                else
                {
                    this.Me.visibility = VectorDraw.Professional.vdPrimaries.vdFigure.VisibilityEnum.Invisible;
                }
            }
        }
        public bool ShowGrips
        {
            get
            {
                return this.Me.ShowGrips;
            }
            set
            {
                this.Me.ShowGrips = value;
            }
        }
        public string ActiveLink
        {
            get { return Me.URL; }
            set { Me.URL = value; }
        }
        public VectorDraw.Geometry.Matrix Matrix
        {
            get
            {
                return Me.ECSMatrix;
            }
        }
        public VectorDraw.Geometry.gPoints Grips
        {
            get
            {
                return Me.GetGripPoints();
            }
        }
        public VectorDraw.Geometry.Box BoundingBox
        {
            get
            {
                return this.Me.BoundingBox;
            }
        } 
        public override VPrimary Copy()
        {
            // Clones the figure against its own document and wraps the clone in a new VDimension.
            return new VDimension(this.Me.Clone(this.Me.Document) as vdFigure);
        }
        public void Move(DALSARIO.Geometry.Point3D point)
        {
            Matrix matrix = new Matrix();
            // The point is an offset, not a destination: (3,4,0) shifts every vertex by 3 in X and
            // 4 in Y.
            matrix.TranslateMatrix(point.X, point.Y, point.Z);
            this.Me.Transformby(matrix);
        }
        public virtual void Move(PointD fromPoint, PointD toPoint)
        {
            // The offset is toPoint minus fromPoint: from (1,1) to (4,5) shifts the figure by
            // (3,4), with Z left untouched.
            DALSARIO.Geometry.PointD pointD = toPoint - fromPoint;
            Matrix matrix = new Matrix();
            matrix.TranslateMatrix(pointD.X, pointD.Y, 0);
            this.Me.Transformby(matrix);
        }
        public void Move(PointD point)
        {
            Matrix matrix = new Matrix();
            matrix.TranslateMatrix(point.X, point.Y, 0);
            this.Me.Transformby(matrix);
        }
        public void Move(DALSARIO.Geometry.Point3D from, DALSARIO.Geometry.Point3D to)
        {
            // The same difference rule in three dimensions: from (0,0,1) to (2,0,4) shifts by
            // (2,0,3).
            DALSARIO.Geometry.Point3D unit = (to - from);
            Matrix matrix = new Matrix();
            matrix.TranslateMatrix(unit.X, unit.Y, unit.Z);
            this.Me.Transformby(matrix);
        }
        public void DrawGrips(VectorDraw.Render.vdRender render)
        {
            this.Me.DrawGrips(render);
        }
        public vdEntities Explode(bool val)
        {
            return this.Me.Explode();
        }
        public RectangleD GetBoundingRect()
        {
            // Builds the rectangle from the box's lower-left corner (Left, Bottom) and upper-right
            // corner (Right, Top). BoundingBox is read four times.
            return new RectangleD(new PointD(this.Me.BoundingBox.Left, this.Me.BoundingBox.Bottom), new PointD(this.Me.BoundingBox.Right, this.Me.BoundingBox.Top));
        }
        public VBoundBox GetBoundingBox()
        {
            return new VBoundBox(this.Me.BoundingBox);
        }
        public void Invalidate()
        {
            this.Me.Invalidate();
        }
        public void MoveGripPointsAt(VectorDraw.Geometry.Int32Array indexes, double dx, double dy, double dz)
        {
            this.Me.MoveGripPointsAt(indexes, dx, dy, dz);
        }
        public void MoveGripPointsAt(VectorDraw.Geometry.Int32Array indexes, DALSARIO.Geometry.Point3D dpt)
        {
            this.Me.MoveGripPointsAt(indexes, dpt.X, dpt.Y, dpt.Z);
        }
        public void MoveGripPointsAt(int[] indexes, double dx, double dy, double dz)
        {
            // Copies the plain array into the library's Int32Array in the same order. A null array
            // throws NullReferenceException before any grip moves, and an empty one passes an
            // empty list.
            VectorDraw.Geometry.Int32Array arr = new VectorDraw.Geometry.Int32Array();
            for (int i = 0; i < indexes.Length; i++)
            {
                arr.AddItem(indexes[i]);
            }
            this.Me.MoveGripPointsAt(arr, dx, dy, dz);
        }
        public void MoveGripPointsAt(int[] indexes, DALSARIO.Geometry.Point3D dpt)
        {
            // Makes the same copy as the overload above, then uses the point's X, Y and Z as the
            // offset.
            VectorDraw.Geometry.Int32Array arr = new VectorDraw.Geometry.Int32Array();
            for (int i = 0; i < indexes.Length; i++)
            {
                arr.AddItem(indexes[i]);
            }
            this.Me.MoveGripPointsAt(arr, dpt.X, dpt.Y, dpt.Z);
        }
        public void Transform(Matrix mat)
        {
            this.Me.Transformby(mat);
        }
    }
}
