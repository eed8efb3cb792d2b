/*
 * Bundles one instance of each standards provider behind IStandardsDefinition; each is created
 * once with the definition and exposed through a getter-only property.
 */
namespace DALSARIO.RenviTra.Engine.Standards.V1
{
    /// <summary>
    /// Concrete definition of the standards.
    /// </summary>
    public class StandardsDefinition : IStandardsDefinition
    {
        public IVertRoadGrade GradeProvider { get; } = new VertRoadGrade();

        public IMinKLookup MinKProvider { get; } = new MinKLookup();

        /// <summary>
        /// The factory gets the ten, eight and six percent superelevation standards, listed in that
        /// order.
        /// </summary>
        public IRSCSuperevelationTableFactory MinLengthRSCCalc { get; } =
            new RunoffSpiralCurveSuperevelationTableFactory(new ISuperelevationStandards[] {
                new TenPercentSuperelevation(),
                new EightPercentSuperelevation(),
                new SixPercentSuperelevation()});

        public ICurveRoadRadius MinRadiusCalc { get; } = new CurveRoadRadius();

        public IRoadWidthProvider RoadWidthProvider { get; } = new RoadWidth();

        public IDesignStandards StandardsProvider { get; } = new DesignStandards();
    }
}
