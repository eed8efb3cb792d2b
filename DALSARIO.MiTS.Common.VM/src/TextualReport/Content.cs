/*
 * Abstract base type of report items such as Paragraph, Table and Image.
 */
namespace DALSARIO.MiTS.Common.VM.TextualReport
{
    public abstract class Content
    {
    }
}
