/*
 * Bundles one implementation of each design-standards provider behind IStandardsDefinition; every
 * property is get-only, so each provider is built once with the object and then returned
 * unchanged.
 */
namespace DALSARIO.RenviTra.Engine.Standards.V2
{
    public class StandardsDefinition : IStandardsDefinition
    {
        public IRoadWidthProvider RoadWidthProvider { get; } = new RoadWidth();

        public IVertRoadGrade GradeProvider { get; } = new VertRoadGrade();

        public IMinKLookup MinKProvider { get; } = new MinKLookup();

        public ICurveRoadRadius MinRadiusCalc { get; } = new CurveRoadRadius();

        /// <summary>
        /// The factory receives the superelevation standards as an array ordered ten, eight, then
        /// six percent.
        /// </summary>
        public IRSCSuperevelationTableFactory MinLengthRSCCalc { get; } =
            new RunoffSpiralCurveSuperevelationTableFactory(new ISuperelevationStandards[]
            {
                new TenPercentSuperelevation(),
                new EightPercentSuperelevation(),
                new SixPercentSuperelevation()
            });

        public IDesignStandards StandardsProvider { get; } = new DesignStandards();
    }
}
