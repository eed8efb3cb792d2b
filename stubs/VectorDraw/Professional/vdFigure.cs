// Stand-in for VectorDraw's base of every drawable entity (VectorDraw.Professional.vdPrimaries.vdFigure):
// it keeps its pen, layer and visibility, works out its bounding box from its points, and draws
// nothing. Own code written from the callers.
using VectorDraw.Geometry;
using VectorDraw.Professional.Constants;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Render;
using VectorDraw.Serialize;

namespace VectorDraw.Professional.vdPrimaries
{
    public abstract class vdFigure : vdPrimary
    {
        public enum VisibilityEnum { Visible, Invisible }

        /// <summary>The cached bounding box; cleared whenever the figure changes.</summary>
        protected Box mBoundBox;
        private vdColor penColor;

        protected vdFigure() { PenColor = new vdColor(); }

        public vdLayer Layer { get; set; }
        public vdColor PenColor { get => penColor; set { penColor = value ?? new vdColor(); penColor.Owner = this; } }
        public double PenWidth { get; set; }
        public vdLineType LineType { get; set; }
        public double LineTypeScale { get; set; } = 1.0;
        public VdConstLineWeight LineWeight { get; set; } = VdConstLineWeight.LW_BYLAYER;
        public string ToolTip { get; set; }
        public string URL { get; set; }
        public VisibilityEnum visibility { get; set; }
        public bool HighLight { get; set; }
        public bool ShowGrips { get; set; }

        /// <summary>The figure's own coordinate system; the world one unless a figure says otherwise.</summary>
        public virtual Matrix ECSMatrix => new Matrix();

        /// <summary>The box of the figure's points, worked out from them on each read.</summary>
        public virtual Box BoundingBox
        {
            get
            {
                var box = new Box();
                box.AddPoints(GetBoundaryPoints());
                return box;
            }
        }

        /// <summary>The points that bound the figure, in world coordinates.</summary>
        internal virtual gPoints GetBoundaryPoints() => new gPoints();

        public virtual gPoints GetGripPoints() => GetBoundaryPoints();

        public bool IsVisible() => visibility == VisibilityEnum.Visible && !Deleted && (Layer == null || !Layer.Frozen);

        /// <summary>Takes the document's active layer, pen, line type and weight.</summary>
        public override void setDocumentDefaults()
        {
            if (Document == null) return;
            Layer = Document.ActiveLayer;
            PenColor = (vdColor)Document.ActivePenColor.Clone();
            PenWidth = Document.ActivePenWidth;
            LineType = Document.ActiveLineType;
            LineWeight = Document.ActiveLineWeight;
        }

        /// <summary>Takes another figure's document, layer and pen.</summary>
        internal void MatchFigure(vdFigure from)
        {
            SetUnRegisterDocument(from.Document);
            Layer = from.Layer;
            PenColor = (vdColor)from.PenColor.Clone();
            PenWidth = from.PenWidth;
            LineType = from.LineType;
            LineWeight = from.LineWeight;
        }

        public override void Update()
        {
            base.Update();
            mBoundBox = null;
        }

        public void Invalidate() { }

        /// <summary>Moves the figure; each figure moves its own points, this clears the cached box.</summary>
        public virtual void Transformby(Matrix mat) => mBoundBox = null;

        /// <summary>Nothing is drawn: a visible figure reports success.</summary>
        public virtual vdRender.DrawStatus Draw(vdRender render) => IsVisible() ? vdRender.DrawStatus.Successed : vdRender.DrawStatus.Halted;

        /// <summary>True when the figure was drawn from a cached display list (never here).</summary>
        protected bool ListStart(vdRender render) => false;
        protected bool ListEnd(vdRender render) => false;
        protected void AfterDraw(vdRender render) { }
        public void DrawGrips(vdRender render) { }

        /// <summary>The simpler figures this one is made of; null for a figure that is already simple.</summary>
        public virtual vdEntities Explode() => null;

        /// <summary>Adds the snap points of the given mode; the plain figure offers none.</summary>
        public virtual bool getOsnapPoints(Matrix object2viewcs, OsnapMode mode, gPoint pickPoi, gPoint LastPoi, int SegCount, OsnapPoints osnaps) => false;

        /// <summary>Adds the crossing points with another figure; the plain figure finds none.</summary>
        public virtual bool IntersectWith(vdFigure pEntity, VdConstInters intersectOption, gPoints intPoints) => false;

        /// <summary>Writes the pen, layer and visibility.</summary>
        public override void Serialize(Serializer serializer)
        {
            base.Serialize(serializer);
            serializer.Serialize(Layer, nameof(Layer));
            serializer.Serialize(PenColor, nameof(PenColor));
            serializer.Serialize(PenWidth, nameof(PenWidth));
            serializer.Serialize(LineType, nameof(LineType));
            serializer.Serialize(LineWeight, nameof(LineWeight));
            serializer.Serialize(visibility, nameof(visibility));
        }

        public override bool DeSerialize(DeSerializer deserializer, string fieldname, object value)
        {
            switch (fieldname)
            {
                case nameof(Layer): Layer = (vdLayer)value; return true;
                case nameof(PenColor): PenColor = (vdColor)value; return true;
                case nameof(PenWidth): PenWidth = (double)value; return true;
                case nameof(LineType): LineType = (vdLineType)value; return true;
                case nameof(LineWeight): LineWeight = (VdConstLineWeight)value; return true;
                case nameof(visibility): visibility = (VisibilityEnum)value; return true;
                default: return base.DeSerialize(deserializer, fieldname, value);
            }
        }

        /// <summary>Moves the grip points at the given indexes by (dx, dy, dz).</summary>
        public virtual void MoveGripPointsAt(Int32Array indexes, double dx, double dy, double dz) { }
    }
}
