/*
 * A text run marked as superscript; the parameterless constructor leaves Text null.
 */
namespace DALSARIO.MiTS.Common.VM.TextualReport
{
    public class Superscript : TextString
    {
        public Superscript()
        {
        }

        public Superscript(string text)
        {
            Text = text;
        }
        public string Text { get; set; }
    }
}
