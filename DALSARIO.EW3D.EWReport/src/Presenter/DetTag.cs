/*
 * Holds string tag constants: one detail tag for totals, summary tags for header fields such as
 * company, job, designer, date and the swell and shrink factors, and the names of the summary
 * column headers.
 */
namespace DALSARIO.EW3D.EWReport.Presenter
{
    public static class DetTag
    {
        public const string Total = "Total_Tag";
    }

    public static class SumTag
    {
        public const string CompanyName = "CompanyName_Tag";
        public const string JobDescription = "JobDescription_Tag";
        public const string Designer = "Designer_Tag";
        public const string Date = "Date_Tag";
        public const string SwellFactor = "SwellFactor_Tag";
        public const string ShrinkFactor = "ShrinkFactor_Tag";
    }

    public static class SumHdr
    {
        public const string Tag = "Tag";
        public const string Key = "Key";
        public const string Value = "Value";
        public const string Unit = "Unit";
    }
}
