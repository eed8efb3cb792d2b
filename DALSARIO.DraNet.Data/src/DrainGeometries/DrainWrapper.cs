/*
 * Adapts a Drain to IEdgeGeometryData, so that edge geometry code can read its gradient, length,
 * offset direction, 3D shape, start invert level, widths and cross-section profile. Most
 * properties forward to the drain and carry Delegator attributes that name the path to the source
 * property, such as Data → Dimension → TotalWidth. Profile is not stored: each read runs a
 * ProfileVisitor over the drain's current dimension.
 */
using System.Collections.Generic;

using DALSARIO.DraNet.Data.DrainDimensions;
using DALSARIO.DraNet.Data.Parameters.Detailing;
using DALSARIO.Geometry;
using DALSARIO.Library.Mvvm;
using DALSARIO.Networks.Data;
using DALSARIO.Networks.EdgeGeometries;

namespace DALSARIO.DraNet.Data.DrainGeometries
{
    public class DrainWrapper:ObservableObject, IEdgeGeometryData
    {
        Drain Data { get; }
        /// <summary>
        /// The explicit interface implementation exposes the drain as the edge without making Data
        /// public.
        /// </summary>
        IEdge IEdgeGeometryData.Edge => Data;

        SumpParams ThicknessParams { get; }

        public DrainWrapper(Drain drain, SumpParams thickness)
        {
            Data = drain;
            ThicknessParams = thickness;
            RaisePropertyChanged(nameof(Data));
            RaisePropertyChanged(nameof(ThicknessParams));
        }

        [Delegator(nameof(Data), nameof(Data.InverseGradient))]
        public double InverseGradient => Data.InverseGradient;

        [Delegator(nameof(Data), nameof(Data.LengthM))]
        public double LengthM => Data.LengthM;

        [Delegator(nameof(Data), nameof(Data.OffsetDirection))]
        public OffsetDirection OffsetDirection => Data.OffsetDirection;

        public IReadOnlyList<PointD> Profile
        {
            get
            {
                // A fresh visitor on each read means the outline always matches the dimension's
                // current type and values.
                var visitor = new ProfileVisitor();
                Data.Dimension.Accept(visitor);
                return visitor.Profile;
            }
        }

        [Delegator(nameof(Data), nameof(Data.Shape3D))]
        public IEnumerable<Point3D> Shape => Data.Shape3D;

        [Delegator(nameof(Data), nameof(Data.StartInvertLevel))]
        public double StartIL => Data.StartInvertLevel;

        /// <summary>
        /// The value comes from the dimension's TotalWidth, even though the property is named
        /// InnerWidth.
        /// </summary>
        [Delegator(nameof(Data), nameof(Data.Dimension), nameof(Data.Dimension.TotalWidth))]
        public double InnerWidth => Data.Dimension.TotalWidth;

        [Delegator(nameof(Data), nameof(Data.Dimension), nameof(Data.Dimension.MaterialThickness))]
        public double Thickness => Data.Dimension.MaterialThickness;

        /// <summary>
        /// For example, an inner width of 0.6 and a thickness of 0.1 give an outer width of 0.8,
        /// because the material is counted on both sides.
        /// </summary>
        public double OuterWidth => InnerWidth + 2 * Thickness;
    }
}
