using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;
using VectorDraw.Generics;
using DALSARIO.Geometry;
using DALSARIO.VectorDrawUtilities.Convertor;

namespace DALSARIO.VectorDrawUtilities.Entity
{
    /// <summary>
    /// Block reference wrapper. Center maps to the insertion point after conversion between Point3D
    /// and gPoint.
    /// </summary>
    public sealed class VInsert : VGeometry
    {
        public VInsert(vdInsert m) : base(m) { }
        public vdInsert Me => primary as vdInsert;
        public override Point3D Center { get => GeometryConvert.FromValue(Me.InsertionPoint); set => Me.InsertionPoint = GeometryConvert.ToGPoint(value); }

        public string BlockName
        {
            // Throws if the insert has no block assigned.
            get => Me.Block.Name;

            set
            {
                // Without a document the assignment is silently ignored. An unknown name leaves
                // Block unchanged.
                if (Me.Document != null)
                {
                    Me.Block = Me.Document.Blocks.FindName(value) ?? Me.Block;
                }
            }
            
        }
        public VBlock Block { get => new VBlock(Me.Block);set => Me.Block = value.Me; }
        public vdBlock BlockObj { get => Me.Block; set => Me.Block = value; }

        /// <summary>
        /// Get count of entities inside of this block
        /// </summary>
        public int Count { get { return Me.Block.Entities.Count; } }

        /// <summary>
        /// Gets attributes
        /// </summary>
        public vdAttribs Attribute { get=>Me.Attributes; }

        /// <summary>
        /// Gets or sets rotation
        /// </summary>
        public double Rotation { get => Me.Rotation; set => Me.Rotation = value; }

        /// <summary>
        /// Gets or sets number of rows
        /// </summary>
        public int Rows { get => Me.Rows; set => Me.Rows = value; }

        /// <summary>
        /// Gets or sets row distance
        /// </summary>
        public double RowDist { get => Me.RowDist; set => Me.RowDist = value; }

        /// <summary>
        /// Gets or sets column distance
        /// </summary>
        public double ColumnDist { get => Me.ColumnDist; set => Me.ColumnDist = value; }

        /// <summary>
        /// Gets or sets number of columns
        /// </summary>
        public int Columns { get => Me.Columns; set => Me.Columns = value; }
        
        /// <summary>
        /// Gets or sets X scale
        /// </summary>
        public double XScale { get => Me.Xscale; set => Me.Xscale = value; }
        
        /// <summary>
        /// Gets or sets Y scale
        /// </summary>
        public double YScale { get => Me.Yscale; set => Me.Yscale = value; }

        /// <summary>
        /// Gets or sets Z scale
        /// </summary>
        public double ZScale { get => Me.Zscale; set => Me.Zscale = value; }

        /// <summary>
        /// Gets or sets extrusion vector
        /// </summary>
        public Point3D Extrusion { get => GeometryConvert.FromValue(Me.ExtrusionVector); set => Me.ExtrusionVector = GeometryConvert.ToVector(value); }

        /// <summary>
        /// Update vdPrimary it is necessary to set Modified = true
        /// So that vdPrimary can identify that has changed.
        /// </summary>
        public override void Update()
        {
            // The engine object is updated first. The block is then looked up again by its own
            // name, which requires a document, so a detached insert throws here.
            Me.Update();
            Me.Block = Me.Document.Blocks.FindName(this.BlockName);
        }
        public vdPrimary GetEntityFromHandle(VHandle handle)
        {
            return VGeometryExtension.GetEntityFromHandle(Me, handle.Handle);
        }
    }
}
