/*
 * Abstract base type of the runs a Paragraph holds, such as Text.
 */
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.Data.Parameters;

namespace DALSARIO.MiTS.Common.VM.TextualReport
{
    public abstract class TextString
    {
    }
}
