namespace DALSARIO.MiTS.Common.VM.TextualReport
{
    /// <summary>
    /// A section of a textual report; the visitor writes it.
    /// </summary>
    public interface ISection
    {
        void Accept(ISectionVisitor visitor);
    }

    public interface ISectionVisitor
    {
        void Visit(SimpleSectionVM section);

        void Visit(ThreeColumnSectionVM section);

        void Visit(ThreeColumnSectionVMEx section);
    }
}
