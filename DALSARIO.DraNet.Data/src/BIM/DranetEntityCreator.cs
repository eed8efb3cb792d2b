/*
 * Turns a drain's dimension record into a 2D cross-section in one of two forms: a PolyHoles
 * outline with holes from the public static method, or an IFC profile definition from the
 * protected override. Both switch on the drain type ID and share the private builders. Open
 * channels become one closed polygon that runs along the inner faces and then back along outer
 * faces offset by the material thickness. Culverts become a rectangle with one hole per opening,
 * and any other type falls back to a circle. The open-channel builders lift their outline so its
 * lowest inner point sits at y = 0.
 */
namespace DALSARIO.DraNet.Data.BIM
{
    using System.Collections.Generic;
    using Xbim.Ifc;
    using Xbim.Ifc4.ProfileResource;
    using DALSARIO.DraNet.Data.DrainTypes;
    using DALSARIO.Geometry;
    using DALSARIO.Networks.Data.BIM;
    using DALSARIO.MiTS.Common.Data.BIM;

    public class DranetEntityCreator : EntityElementCreator<Drain, INode, IDrainProject>
    {
        #region Constructor

        public DranetEntityCreator(IDrainProject proj, IfcStore model) : base(proj, model) { }

        #endregion

        #region Create Profile
        /// <summary>
        /// Open-channel outlines are wrapped with an empty hole array, culverts bring their own
        /// holes, and an unlisted type gets a plain circle of diameter TotalWidth. This switch and
        /// the one in CreateCrossSectionProfile are separate, so a new drain type has to be added
        /// to both.
        /// </summary>
        public static PolyHoles CreateCrossSetionProfile(Drain pipe)
        {
            // Each case casts Dimension to the class for that ID. A dimension object of another
            // class throws InvalidCastException instead of falling through to the default.
            switch (pipe.DrainType.ID)
            {
                case DrainTypes.ID.HalfRound:
                    return new PolyHoles(CreateHalfRoundPolygon((DrainDimensions.HalfRound)pipe.Dimension), new PolygonD[] { });
                case DrainTypes.ID.Box:
                // SUDrain shares the box outline, and its dimension is cast to
                // DrainDimensions.Box.
                case DrainTypes.ID.SUDrain:
                    return new PolyHoles(CreateBoxPolygon((DrainDimensions.Box)pipe.Dimension), new PolygonD[] { });
                case DrainTypes.ID.UDrainStandard:
                    return new PolyHoles(CreateUDrainPolygon((DrainDimensions.UDrainStandard)pipe.Dimension), new PolygonD[] { });
                case DrainTypes.ID.UDrainDWF:
                    return new PolyHoles(CreateUDrainDWFPolygon((DrainDimensions.UDrainDWF)pipe.Dimension), new PolygonD[] { });
                case DrainTypes.ID.VShape:
                    return new PolyHoles(CreateVShapePolygon((DrainDimensions.VShape)pipe.Dimension), new PolygonD[] { });
                case DrainTypes.ID.Block:
                    return new PolyHoles(CreateBlockPolygon((DrainDimensions.Block)pipe.Dimension), new PolygonD[] { });
                case DrainTypes.ID.PipeCulvert:
                    return CreatePipeCulvertPolygon((DrainDimensions.PipeCulvert)pipe.Dimension);
                case DrainTypes.ID.BoxCulvert:
                    return CreateBoxCulvertPolygon((DrainDimensions.BoxCulvert)pipe.Dimension);
                case DrainTypes.ID.Trapezoid:
                    return new PolyHoles(CreateTrapezoidPolygon((DrainDimensions.Trapezoid)pipe.Dimension), new PolygonD[] { });
                // Any ID not listed above, including any added later, lands here and is drawn as a
                // solid circle without holes.
                default:
                    return CreateCirclePolygon(pipe.Dimension.TotalWidth);
            }
        }

        /// <summary>
        /// Builds the IFC profile in the store held as Model. Open channels reuse the same polygon
        /// builders as the static method and go through CreateCompositePolygonProfile.
        /// </summary>
        protected override IfcProfileDef CreateCrossSectionProfile(Drain pipe)
        {
            switch (pipe.DrainType.ID)
            {
                case DrainTypes.ID.HalfRound:
                {
                    PolygonD path1 = CreateHalfRoundPolygon((DrainDimensions.HalfRound)pipe.Dimension);
                    return CreateCompositePolygonProfile(Model, path1);
                }
                case DrainTypes.ID.Box:
                case DrainTypes.ID.SUDrain:
                {
                    PolygonD path2 = CreateBoxPolygon((DrainDimensions.Box)pipe.Dimension);
                    return CreateCompositePolygonProfile(Model, path2);
                }
                case DrainTypes.ID.UDrainStandard:
                {
                    PolygonD path3 = CreateUDrainPolygon((DrainDimensions.UDrainStandard)pipe.Dimension);
                    return CreateCompositePolygonProfile(Model, path3);
                }
                case DrainTypes.ID.UDrainDWF:
                {
                    PolygonD path4 = CreateUDrainDWFPolygon((DrainDimensions.UDrainDWF)pipe.Dimension);
                    return CreateCompositePolygonProfile(Model, path4);
                }
                case DrainTypes.ID.VShape:
                {
                    PolygonD path5 = CreateVShapePolygon((DrainDimensions.VShape)pipe.Dimension);
                    return CreateCompositePolygonProfile(Model, path5);
                }
                case DrainTypes.ID.Block:
                {
                    PolygonD path6 = CreateBlockPolygon((DrainDimensions.Block)pipe.Dimension);
                    return CreateCompositePolygonProfile(Model, path6);
                }
                // Both culvert kinds become one rectangular hollow profile built from TotalWidth,
                // a second size and MaterialThickness, so the opening count and hole layout used
                // by the static method do not reach this profile.
                case DrainTypes.ID.PipeCulvert:
                {
                    var totalWidth = ((DrainDimensions.PipeCulvert)pipe.Dimension).TotalWidth;
                    // For pipe culverts the second size passed is InnerDiameter, and for box
                    // culverts below it is Height.
                    return CreateRectHollowProfile(Model, totalWidth, ((DrainDimensions.PipeCulvert)pipe.Dimension).InnerDiameter, pipe.Dimension.MaterialThickness);
                }
                case DrainTypes.ID.BoxCulvert:
                {
                    var totalWidth = ((DrainDimensions.BoxCulvert)pipe.Dimension).TotalWidth;
                    return CreateRectHollowProfile(Model, totalWidth, ((DrainDimensions.BoxCulvert)pipe.Dimension).Height, pipe.Dimension.MaterialThickness);
                }
                case DrainTypes.ID.Trapezoid:
                {
                    PolygonD path7 = CreateTrapezoidPolygon((DrainDimensions.Trapezoid)pipe.Dimension);
                    return CreateCompositePolygonProfile(Model, path7);
                }
                default:
                {
                    // TotalWidth is treated as a diameter, halved to a radius, and passed with 0d
                    // as the second value.
                    var diameter = pipe.Dimension.TotalWidth;
                    return CreateCircularHollowProfile(Model, diameter / 2, 0d);
                }
            }
        }


        #region Private Static methods
        /// <summary>
        /// The inner channel spans x = -Width/2 to +Width/2, so Width is the full inner width. The
        /// outline runs along the inner walls and floor, then back along the outer faces offset by
        /// thickness; the top stays open.
        /// </summary>
        private static PolygonD CreateBoxPolygon(DrainDimensions.Box box)
        {
            // A MaterialThickness of exactly zero is replaced by MinThickness (1), so the wall
            // always has some width. A negative value is used as given.
            double thickness = box.MaterialThickness != 0 ? box.MaterialThickness : MinThickness;
            var polygon = new PolygonD();
            // The first four points trace the inner left floor, inner right floor and up to the
            // right top edge. The next four trace the outer face back round to the left top,
            // leaving the top open.
            polygon.Add(new PointD(-box.Width / 2, -box.Height / 2));
            polygon.Add(new PointD(+box.Width / 2, -box.Height / 2));
            polygon.Add(new PointD(+box.Width / 2, +box.Height / 2));
            polygon.Add(new PointD(+box.Width / 2 + thickness, +box.Height / 2));
            polygon.Add(new PointD(+box.Width / 2 + thickness, -box.Height / 2 - thickness));
            polygon.Add(new PointD(-box.Width / 2 - thickness, -box.Height / 2 - thickness));
            polygon.Add(new PointD(-box.Width / 2 - thickness, +box.Height / 2));
            polygon.Add(new PointD(-box.Width / 2, +box.Height / 2));
            // Example: Width 400, Height 300 and thickness 50 give an inner floor at y = -150 and
            // outer corners at x = ±250, y = -200. Shifting by 150 puts the inner floor at y = 0,
            // the top at 300 and the outer base at -50.
            return polygon.Translate(0, box.Height / 2);
        }

        /// <summary>
        /// Standard U-drains reuse the box outline, with their dimension passed as a Box.
        /// </summary>
        private static PolygonD CreateUDrainPolygon(DrainDimensions.UDrainStandard udrain)
        {
            return CreateBoxPolygon(udrain);
        }

        /// <summary>
        /// DWF U-drains also reuse the box outline unchanged.
        /// </summary>
        private static PolygonD CreateUDrainDWFPolygon(DrainDimensions.UDrainDWF udrain)
        {
            return CreateBoxPolygon(udrain);
        }

        /// <summary>
        /// The inner section is TotalWidth across the top and W2 across the floor, with sloping
        /// sides. The outer face is offset by the thickness sideways at both levels and downwards
        /// at the floor.
        /// </summary>
        private static PolygonD CreateTrapezoidPolygon(DrainDimensions.Trapezoid polygon)
        {
            double thickness = polygon.MaterialThickness != 0 ? polygon.MaterialThickness : MinThickness;
            var path = new PolygonD();
            // The inner path runs from top-left down to the floor, across, and up to top-right.
            // The next four points return along the outer face.
            path.Add(new PointD(-polygon.TotalWidth / 2, +polygon.Height / 2));
            path.Add(new PointD(-polygon.W2 / 2, -polygon.Height / 2));
            path.Add(new PointD(+polygon.W2 / 2, -polygon.Height / 2));
            path.Add(new PointD(+polygon.TotalWidth / 2, +polygon.Height / 2));
            path.Add(new PointD(+polygon.TotalWidth / 2 + thickness, +polygon.Height / 2));
            path.Add(new PointD(+polygon.W2 / 2 + thickness, -polygon.Height / 2 - thickness));
            path.Add(new PointD(-polygon.W2 / 2 - thickness, -polygon.Height / 2 - thickness));
            path.Add(new PointD(-polygon.TotalWidth / 2 - thickness, +polygon.Height / 2));
            // Example: TotalWidth 600, W2 300, Height 200 and thickness 50 give an inner floor at
            // x = ±150, y = -100 and outer floor corners at x = ±200, y = -150. Shifting by 100
            // puts the inner floor at y = 0.
            return path.Translate(0, polygon.Height / 2);
        }

        /// <summary>
        /// The outline is stepped rather than curved. An upper section TotalWidth wide and H1 deep
        /// sits on a lower section W2 wide and H2 deep, and the total depth is H1 + H2.
        /// </summary>
        private static PolygonD CreateHalfRoundPolygon(DrainDimensions.HalfRound polygon)
        {
            double thickness = polygon.MaterialThickness != 0 ? polygon.MaterialThickness : MinThickness;
            PolygonD path = new PolygonD();
            // The step lies at y = (H2 - H1) / 2, reached both as top minus H1 and as bottom plus
            // H2. The outer points drop the step and the floor by the thickness and widen each by
            // the thickness.
            path.Add(new PointD(-polygon.TotalWidth / 2, (polygon.H1 + polygon.H2) / 2));
            path.Add(new PointD(-polygon.TotalWidth / 2, (polygon.H1 + polygon.H2) / 2 - polygon.H1));
            path.Add(new PointD(-polygon.W2 / 2, (polygon.H1 + polygon.H2) / 2 - polygon.H1));
            path.Add(new PointD(-polygon.W2 / 2, -(polygon.H1 + polygon.H2) / 2));
            path.Add(new PointD(+polygon.W2 / 2, -(polygon.H1 + polygon.H2) / 2));
            path.Add(new PointD(+polygon.W2 / 2, -(polygon.H1 + polygon.H2) / 2 + polygon.H2));
            path.Add(new PointD(+polygon.TotalWidth / 2, -(polygon.H1 + polygon.H2) / 2 + polygon.H2));
            path.Add(new PointD(+polygon.TotalWidth / 2, (polygon.H1 + polygon.H2) / 2));
            path.Add(new PointD(polygon.TotalWidth / 2 + thickness, (polygon.H1 + polygon.H2) / 2));
            path.Add(new PointD(+polygon.TotalWidth / 2 + thickness, -(polygon.H1 + polygon.H2) / 2 + polygon.H2 - thickness));
            path.Add(new PointD(+polygon.W2 / 2 + thickness, -(polygon.H1 + polygon.H2) / 2 + polygon.H2 - thickness));
            path.Add(new PointD(+polygon.W2 / 2 + thickness, -(polygon.H1 + polygon.H2) / 2 - thickness));
            path.Add(new PointD(-polygon.W2 / 2 - thickness, -(polygon.H1 + polygon.H2) / 2 - thickness));
            path.Add(new PointD(-polygon.W2 / 2 - thickness, -(polygon.H1 + polygon.H2) / 2 + polygon.H2 - thickness));
            path.Add(new PointD(-polygon.TotalWidth / 2 - thickness, -(polygon.H1 + polygon.H2) / 2 + polygon.H2 - thickness));
            path.Add(new PointD(-polygon.TotalWidth / 2 - thickness, (polygon.H1 + polygon.H2) / 2));
            // Example: H1 200 and H2 100 put the top at 150, the step at -50 and the floor at
            // -150. Shifting by 150 gives floor 0, step 100 (= H2) and top 300.
            return path.Translate(0, (polygon.H1 + polygon.H2) / 2);
        }

        /// <summary>
        /// The overall block is NOpening cells wide, each InnerWidth plus two wall thicknesses, and
        /// Height plus two thicknesses tall. The holes come from the BoxCulvert overload of
        /// InnerHoleGeneration.
        /// </summary>
        private static PolyHoles CreateBoxCulvertPolygon(DrainDimensions.BoxCulvert boxCulvert)
        {
            double thickness = boxCulvert.MaterialThickness != 0 ? boxCulvert.MaterialThickness : MinThickness;
            // Example: InnerWidth 1000, NOpening 3 and thickness 200 give width 3 × 1400 = 4200
            // and, with Height 800, a total height of 1200.
            var width = boxCulvert.InnerWidth * boxCulvert.NOpening + (2 * boxCulvert.NOpening * thickness);
            var height = boxCulvert.Height + 2 * thickness;
            var rect = RectangleD.Create(0, 0, width, height);
            var holes = InnerHoleGeneration(boxCulvert, thickness);

            var culvert = new PolyHoles(rect.Rect2Poly(), holes);
            // The lift is Height / 2 and does not include the wall thickness.
            culvert.Translate(0, boxCulvert.Height / 2);

            return culvert;
        }

        /// <summary>
        /// Holes are laid out symmetrically about x = 0 at a pitch of InnerWidth + 2 × thickness,
        /// with one hole per opening.
        /// </summary>
        private static List<PolygonD> InnerHoleGeneration(DrainDimensions.BoxCulvert boxCulvert, double thickness)
        {
            var holes = new List<PolygonD>();
            // With an odd count, one hole sits at the centre and the rest are added in mirrored
            // pairs. For example, NOpening 3 at pitch 1400 gives holes at 0 and ±1400.
            if (boxCulvert.NOpening % 2 == 1)
            {
                holes.Add(RectangleD.Create(0, 0, boxCulvert.InnerWidth, boxCulvert.Height).Rect2Poly());

                for (int i = 0; i < (boxCulvert.NOpening - 1) / 2; i++)
                {
                    var translate = (i + 1) * (boxCulvert.InnerWidth + 2 * thickness);

                    holes.Add(RectangleD.Create(-translate, 0, boxCulvert.InnerWidth, boxCulvert.Height).Rect2Poly());
                    holes.Add(RectangleD.Create(translate, 0, boxCulvert.InnerWidth, boxCulvert.Height).Rect2Poly());
                }
            }
            else
            {
                // With an even count, no hole sits at the centre, and the pairs sit at odd
                // multiples of half the pitch. For example, NOpening 2 at pitch 1400 gives holes
                // at ±700, and NOpening 4 gives ±700 and ±2100. An NOpening of 0 adds no holes.
                for (int i = 0; i < boxCulvert.NOpening / 2; i++)
                {
                    var translate = (i + 1) * (boxCulvert.InnerWidth + 2 * thickness) - (boxCulvert.InnerWidth + 2 * thickness) / 2;

                    holes.Add(RectangleD.Create(-translate, 0, boxCulvert.InnerWidth, boxCulvert.Height).Rect2Poly());
                    holes.Add(RectangleD.Create(+translate, 0, boxCulvert.InnerWidth, boxCulvert.Height).Rect2Poly());
                }
            }
            
            return holes;
        }

        /// <summary>
        /// Same layout as the box culvert, but with circular holes. Each cell is InnerDiameter plus
        /// two thicknesses wide, and the block is InnerDiameter plus two thicknesses tall.
        /// </summary>
        private static PolyHoles CreatePipeCulvertPolygon(DrainDimensions.PipeCulvert pipeCulvert)
        {
            double thickness = pipeCulvert.MaterialThickness != 0 ? pipeCulvert.MaterialThickness : MinThickness;
            // Example: InnerDiameter 600, NOpening 2 and thickness 100 give a width of 2 × 800 =
            // 1600 and a height of 800.
            var width = pipeCulvert.InnerDiameter * pipeCulvert.NOpening + (2 * pipeCulvert.NOpening * thickness);
            var polygon = RectangleD.Create(0, 0, width, pipeCulvert.InnerDiameter + 2 * thickness).Rect2Poly();
            var holes = InnerHoleGeneration(pipeCulvert, thickness);

            var culvert = new PolyHoles(polygon, holes);
            // The lift is InnerDiameter / 2, which is the hole radius and does not include the
            // wall.
            culvert.Translate(0, pipeCulvert.InnerDiameter / 2);

            return culvert;
        }

        private static List<PolygonD> InnerHoleGeneration(DrainDimensions.PipeCulvert pipeCulvert, double thickness)
        {
            var holes = new List<PolygonD>();
            // Each circle's radius is half of InnerDiameter. The pitch between centres is
            // InnerDiameter + 2 × thickness, just as in the box culvert overload.
            var radius = pipeCulvert.InnerDiameter / 2;
            if (pipeCulvert.NOpening % 2 == 1)
            {
                holes.Add(new Circle(0, 0, radius).ToPolygon());

                for (int i = 0; i < (pipeCulvert.NOpening - 1) / 2; i++)
                {
                    var translate = (i + 1) * (pipeCulvert.InnerDiameter + 2 * thickness);

                    holes.Add(new Circle(-translate, 0, radius).ToPolygon());
                    holes.Add(new Circle(translate, 0, radius).ToPolygon());
                }
            }
            else
            {
                for (int i = 0; i < pipeCulvert.NOpening / 2; i++)
                {
                    // Subtracting radius + thickness, which is half the pitch, centres the pairs
                    // off the middle. For example, with pitch 800, NOpening 2 gives centres at
                    // ±400.
                    var translate = (i + 1) * (pipeCulvert.InnerDiameter + 2 * thickness) - (radius + thickness);

                    holes.Add(new Circle(-translate, 0, radius).ToPolygon());
                    holes.Add(new Circle(+translate, 0, radius).ToPolygon());
                }
            }

            return holes;
        }

        /// <summary>
        /// The Circle takes a radius, and the outline is lifted by that radius so its lowest point
        /// sits at y = 0.
        /// </summary>
        private static PolyHoles CreateCirclePolygon(double diameter)
        {
            var path = new Circle(PointD.Empty, diameter / 2);
            var holes = new PolyHoles(path.ToPolygon(), new PolygonD[] { });
            holes.Translate(0, diameter / 2);
            return holes;
        }

        /// <summary>
        /// Produces the same stepped outline as CreateHalfRoundPolygon from the same TotalWidth,
        /// W2, H1, H2 and thickness fields.
        /// </summary>
        private static PolygonD CreateBlockPolygon(DrainDimensions.Block polygon)
        {
            double thickness = polygon.MaterialThickness != 0 ? polygon.MaterialThickness : MinThickness;
            var path = new PolygonD();
            path.Add(new PointD(-polygon.TotalWidth / 2, (polygon.H1 + polygon.H2) / 2));
            path.Add(new PointD(-polygon.TotalWidth / 2, (polygon.H1 + polygon.H2) / 2 - polygon.H1));
            path.Add(new PointD(-polygon.W2 / 2, (polygon.H1 + polygon.H2) / 2 - polygon.H1));
            path.Add(new PointD(-polygon.W2 / 2, -(polygon.H1 + polygon.H2) / 2));
            path.Add(new PointD(+polygon.W2 / 2, -(polygon.H1 + polygon.H2) / 2));
            path.Add(new PointD(+polygon.W2 / 2, -(polygon.H1 + polygon.H2) / 2 + polygon.H2));
            path.Add(new PointD(+polygon.TotalWidth / 2, -(polygon.H1 + polygon.H2) / 2 + polygon.H2));
            path.Add(new PointD(+polygon.TotalWidth / 2, (polygon.H1 + polygon.H2) / 2));
            path.Add(new PointD(polygon.TotalWidth / 2 + thickness, (polygon.H1 + polygon.H2) / 2));
            path.Add(new PointD(polygon.TotalWidth / 2 + thickness, -(polygon.H1 + polygon.H2) / 2 + polygon.H2 - thickness));
            path.Add(new PointD(+polygon.W2 / 2+ thickness, -(polygon.H1 + polygon.H2) / 2 + polygon.H2 - thickness));
            path.Add(new PointD(+polygon.W2 / 2+ thickness, -(polygon.H1 + polygon.H2) / 2 - thickness));
            path.Add(new PointD(-polygon.W2 / 2 - thickness, -(polygon.H1 + polygon.H2) / 2 - thickness));
            path.Add(new PointD(-polygon.W2 / 2 - thickness, -(polygon.H1 + polygon.H2) / 2 + polygon.H2 - thickness));
            path.Add(new PointD(-polygon.TotalWidth / 2 - thickness, -(polygon.H1 + polygon.H2) / 2 + polygon.H2 - thickness));
            path.Add(new PointD(-polygon.TotalWidth / 2- thickness, (polygon.H1 + polygon.H2) / 2));
            return path.Translate(0, (polygon.H1 + polygon.H2) / 2);
        }

        /// <summary>
        /// A V with one apex, built as three inner points and three outer points. The apex lies W1
        /// in from the left top edge, so it is off-centre unless W1 is half of TotalWidth.
        /// </summary>
        private static PolygonD CreateVShapePolygon(DrainDimensions.VShape polygon)
        {
            double thickness = polygon.MaterialThickness != 0 ? polygon.MaterialThickness : MinThickness;
            var path = new PolygonD();
            path.Add(new PointD(-polygon.TotalWidth / 2, polygon.Height / 2));
            path.Add(new PointD(-polygon.TotalWidth / 2 + polygon.W1, -polygon.Height / 2));
            path.Add(new PointD(+polygon.TotalWidth / 2, polygon.Height / 2));
            path.Add(new PointD(+polygon.TotalWidth / 2 + thickness, polygon.Height / 2));
            // The outer apex sits the thickness below the inner apex at the same x, while the
            // outer top corners widen by the thickness.
            path.Add(new PointD(-polygon.TotalWidth / 2 + polygon.W1, -polygon.Height / 2 - thickness));
            path.Add(new PointD(-polygon.TotalWidth / 2 - thickness, polygon.Height / 2));
            // Example: TotalWidth 400, W1 150 and Height 200 put the apex at x = -50, y = -100.
            // Shifting by 100 puts it at y = 0.
            return path.Translate(0, polygon.Height / 2);
        }

        /// <summary>
        /// Fallback wall thickness used by every builder when MaterialThickness is exactly zero. It
        /// is a mutable static shared by all instances.
        /// </summary>
        static double MinThickness = 1;

        #endregion
        #endregion
    }
}
