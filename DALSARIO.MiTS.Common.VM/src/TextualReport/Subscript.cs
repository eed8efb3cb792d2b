/*
 * A text run marked as subscript; the parameterless constructor leaves Text null.
 */
namespace DALSARIO.MiTS.Common.VM.TextualReport
{
    public class Subscript : TextString
    {
        public Subscript()
        {
        }

        public Subscript(string text)
        {
            Text = text;
        }
        public string Text { get; set; }
    }
}
