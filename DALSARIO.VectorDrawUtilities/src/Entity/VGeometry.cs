/*
 * Wraps a VectorDraw figure and exposes its drawing attributes, visibility and geometric edits
 * through the project's own types. Rotate, Scale and Move each build a Matrix and pass it to the
 * figure's Transformby, so every edit changes the figure in place. Center defaults to the
 * bounding-box midpoint, and its setter moves the figure by the difference between the old and new
 * center. Because Center is virtual, a subclass that overrides it also changes the pivot used by
 * Scale(double). Highlight keeps its own field alongside the figure and maps each value onto the
 * figure's highlight flag and visibility.
 */
using DALSARIO.Geometry;
using DALSARIO.VectorDrawUtilities.Constants;
using DALSARIO.VectorDrawUtilities.Convertor;
using DALSARIO.VectorDrawUtilities.Interface;
using System;
using System.Drawing;
using VectorDraw.Geometry;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;
using VectorDraw.Render;

namespace DALSARIO.VectorDrawUtilities.Entity
{
    public class VGeometry : VPrimary, IVDrawObject
    {
        public VGeometry(vdFigure f) : base(f)
        {

        }

        /// <summary>
        /// Casts the stored primary to vdFigure with "as", the same cast m_figure performs. Every
        /// member below goes through this cast.
        /// </summary>
        public vdFigure Me
        {
            get { return primary as vdFigure; }
        }

        internal vdFigure m_figure { get { return primary as vdFigure; } }

        public virtual void Rotate(Point3D basepoint, double rotangle)
        {
            // Moves the base point to the origin, rotates about Z, then moves it back. The order
            // matters: rotating first would turn the figure about the origin instead of about the
            // base point.
            Matrix m = new Matrix();
            m.IdentityMatrix();
            m.TranslateMatrix(-basepoint.X, -basepoint.Y, -basepoint.Z);
            m.RotateZMatrix(rotangle);
            m.TranslateMatrix(basepoint.X, basepoint.Y, basepoint.Z);
            Me.Transformby(m);
        }

        /// <summary>
        /// The 2D overload uses a zero Z shift, so the rotation runs about a vertical axis through
        /// (X, Y).
        /// </summary>
        public virtual void Rotate(PointD basepoint, double rotangle)
        {
            Matrix m = new Matrix();
            m.IdentityMatrix();
            m.TranslateMatrix(-basepoint.X, -basepoint.Y, 0);
            m.RotateZMatrix(rotangle);
            m.TranslateMatrix(basepoint.X, basepoint.Y, 0);
            Me.Transformby(m);
        }

        /// <summary>
        /// Rotate the geometry
        /// </summary>
        /// <param name="rotangle">Rotate angle</param>
        public virtual void Rotate(double rotangle)
        {
            // Pivots about Point3D.Empty, not about Center.
            this.Rotate(Point3D.Empty, rotangle);
        }

        public virtual void Scale(Point3D basepoint, double scalefactor)
        {
            // Example with base point (1,1) and factor 2: the point (3,1) shifts to (2,0), scales
            // to (4,0) and shifts back to (5,1), so the base point itself stays fixed.
            Matrix m = new Matrix();
            m.IdentityMatrix();
            m.TranslateMatrix(-basepoint.X, -basepoint.Y, -basepoint.Z);
            m.ScaleMatrix(scalefactor, scalefactor, scalefactor);
            m.TranslateMatrix(basepoint.X, basepoint.Y, basepoint.Z);
            Me.Transformby(m);
        }

        public string GetGeomType()
        {
            // Returns the Type value inherited from the base wrapper.
            return Type;
        }

        public virtual void Scale(PointD basepoint, double scalefactor)
        {
            Matrix m = new Matrix();
            m.IdentityMatrix();
            m.TranslateMatrix(-basepoint.X, -basepoint.Y, 0);
            // The factor is applied to all three axes here as well, even though the base point has
            // no Z.
            m.ScaleMatrix(scalefactor, scalefactor, scalefactor);
            m.TranslateMatrix(basepoint.X, basepoint.Y, 0);
            Me.Transformby(m);
        }

        public virtual void Scale(double scalefactor)
        {
            // Scales about Center, which is virtual. By default this is the bounding-box midpoint.
            this.Scale(Center, scalefactor);
        }

        public Color PenSystemColor
        {
            get
            {
                return PenColor.SystemColor;
            }
            set
            {
                // Changes the color object returned by PenColor through FromSystemColor instead of
                // assigning a new color.
                PenColor.FromSystemColor(value);
            }
        }

        public vdColor PenColor
        {
            get
            {
                return Me.PenColor;
            }
            set
            {
                Me.PenColor = value;
            }
        }

        internal int PenColorIndex
        {
            get
            {
                return Me.PenColor.OldColorIndex;
            }
            set
            {
                // The cast to short drops any bits above 16, so only values in the short range
                // survive unchanged.
                Me.PenColor.OldColorIndex = (short)value;
            }
        }

        public DALSARIO.VectorDrawUtilities.Constants.PenStyleConstant PenStyle
        {
            get
            {
                // Parses the line type name case-insensitively into the enum. Enum.Parse throws
                // ArgumentException when the name matches no member.
                return (PenStyleConstant)Enum.Parse(typeof(PenStyleConstant), Me.LineType.Name, true);
            }
            set
            {
                // Looks up the upper-cased enum name among the document's line types and assigns
                // the FindName result without a check.
                Me.LineType = Me.Document.LineTypes.FindName(value.ToString().ToUpper());
            }
        }

        public Boolean VisibleOnScreen
        {
            get
            {
                // Tests only the figure's visibility flag. IsVisible below asks the figure itself
                // instead.
                if (Me.visibility == vdFigure.VisibilityEnum.Visible)
                    return true;

                return false;
            }
        }

        public double PenWidth
        {
            get
            {
                return Me.PenWidth;
            }
            set
            {
                Me.PenWidth = value;
            }
        }

        public double LineTypeScale
        {
            get
            {
                return Me.LineTypeScale;
            }
            set
            {
                Me.LineTypeScale = value;
            }
        }

        public DALSARIO.VectorDrawUtilities.Constants.LineWeightConstant LineWeight
        {
            get
            {
                // Converts between the two enums by numeric value, so their members must share
                // values.
                return (LineWeightConstant)Me.LineWeight;
            }
            set
            {
                Me.LineWeight = (VectorDraw.Professional.Constants.VdConstLineWeight)value;
            }
        }

        public string Tooltip
        {
            get
            {
                return Me.ToolTip;
            }
            set
            {
                Me.ToolTip = value;
            }
        }

        public VLayer Layer
        {
            get
            {
                // Returns null when the figure has no layer. LayerName below reads the layer
                // without this check.
                if (Me.Layer != null)
                    return new VLayer(Me.Layer);
                else
                    return null;
            }
        }

        public virtual string LayerName
        {
            get
            {
                return Me.Layer.Name;
            }
            set
            {
                // Assigns whatever FindName returns for the name, without a check.
                Me.Layer = Me.Document.Layers.FindName(value);
            }
        }

        public vdFigure.VisibilityEnum Visible
        {
            get
            {
                return Me.visibility;
            }
            set
            {
                Me.visibility = value;
            }
        }

        public bool IsVisible
        {
            get
            {
                return Me.IsVisible();
            }
        }

        /// <summary>
        /// Exists only in this wrapper and starts at the enum's default value. The getter returns
        /// the last value set, not anything read back from the figure.
        /// </summary>
        DALSARIO.VectorDrawUtilities.Constants.HighlightConstant highLight;
        public DALSARIO.VectorDrawUtilities.Constants.HighlightConstant Highlight
        {
            get
            {
                return highLight;
            }
            set
            {
                highLight = value;
                // Dot turns highlighting on and shows the figure, and ShowNormal turns it off and
                // shows the figure. Any other value hides the figure and leaves its highlight flag
                // as it was.
                if (value == HighlightConstant.Dot)
                {
                    Me.HighLight = true;
                    Me.visibility = vdFigure.VisibilityEnum.Visible;
                }
                else if (value == HighlightConstant.ShowNormal)
                {
                    Me.HighLight = false;
                    Me.visibility = vdFigure.VisibilityEnum.Visible;
                }
                else
                {
                    Me.visibility = vdFigure.VisibilityEnum.Invisible;
                }
            }
        }

        /// <summary>
        /// It decides to show hot grips on the object or not.
        /// </summary>
        public Boolean ShowGrips
        {
            get
            {
                return Me.ShowGrips;
            }
            set
            {
                Me.ShowGrips = value;
            }
        }
        public string ActiveLink
        {
            get
            {
                return Me.URL;
            }
            set
            {
                Me.URL = value;
            }
        }

        /// <summary>
        /// The transformation matrix that used to transform ECS Coordinates to WCS coordinates
        /// </summary>
        public Matrix Matrix
        {
            get
            {
                return Me.ECSMatrix;
            }
        }

        /// <summary>
        /// Returns the objects grip points
        /// </summary>
        public gPoints Grips
        {
            get
            {
                return Me.GetGripPoints();
            }
        }

        /// <summary>
        /// Get the objects normalized box in wcs coordinates.
        /// </summary>
        public Box BoundingBox
        {
            get
            {
                return Me.BoundingBox;
            }
        }

        public void Move(Point3D point)
        {
            Matrix m = new Matrix();
            // Treats the point as an offset, not a destination. For example, (2,3,0) shifts the
            // figure 2 along X and 3 along Y.
            m.TranslateMatrix(point.X, point.Y, point.Z);
            Me.Transformby(m);
        }

        public virtual void Move(PointD fromPoint, PointD toPoint)
        {
            // Moves by the offset from toPoint minus fromPoint. For example, from (1,1) to (4,5)
            // shifts by (3,4), and Z is unchanged.
            PointD p = toPoint - fromPoint;
            Matrix m = new Matrix();
            m.TranslateMatrix(p.X, p.Y, 0);
            Me.Transformby(m);
        }

        public void Move(PointD point)
        {
            Matrix m = new Matrix();
            m.TranslateMatrix(point.X, point.Y, 0);
            Me.Transformby(m);
        }

        public void Move(Point3D from, Point3D to)
        {
            Point3D p = to - from;
            Matrix m = new Matrix();
            m.TranslateMatrix(p.X, p.Y, p.Z);
            Me.Transformby(m);
        }

        public void DrawGrips(vdRender render)
        {
            Me.DrawGrips(render);
        }

        public vdEntities Explode(bool val)
        {
            return Me.Explode();
        }

        public RectangleD GetBoundingRect()
        {
            // Builds the rectangle from the box's bottom-left and top-right corners.
            return new RectangleD(new PointD(Me.BoundingBox.Left, Me.BoundingBox.Bottom), new PointD(Me.BoundingBox.Right, Me.BoundingBox.Top));
        }

        public void Invalidate()
        {
            Me.Invalidate();
        }

        public void Transform(Matrix mat)
        {
            this.Me.Transformby(mat);
        }

        /// <summary>
        /// Center of the geometry; by default the middle of its bounding box
        /// </summary>
        public virtual Point3D Center
        {
            get
            {
                // Takes the midpoint of the box. Z is always 0 whatever the box's elevation.
                Box box = Me.BoundingBox;
                return new Point3D((box.Left + box.Right) / 2, (box.Bottom + box.Top) / 2, 0);
            }
            set
            {
                // Moves by the difference between the current and the target center. For example,
                // a box from (0,0) to (4,2) has center (2,1), so setting (5,5) shifts the figure
                // by (3,4).
                Move(Center, value);
            }
        }
    }
}
