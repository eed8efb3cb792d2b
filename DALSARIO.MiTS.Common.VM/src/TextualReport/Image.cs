/*
 * A report image given by a file path, whose MaxWidth and MaxHeight start at -1.
 */
namespace DALSARIO.MiTS.Common.VM.TextualReport
{
    public class Image : Content
    {
        public Image()
        {
            MaxWidth = -1;
            MaxHeight = -1;
        }

        public string Path { get; set; }
        public double MaxWidth { get; set; }
        public double MaxHeight { get; set; }
    }
}
