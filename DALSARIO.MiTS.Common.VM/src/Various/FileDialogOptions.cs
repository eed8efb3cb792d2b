/*
 * Holds the settings for a file dialog and can pick the filter entry that matches a given file
 * type.
 */
using System.Linq;

namespace DALSARIO.MiTS.Common.VM.Various
{
    public class FileDialogOptions
    {
        public string DefaultExt { get; set; }
        public string FileName { get; set; }
        public string Filter { get; set; }
        public int FilterIndex { get; set; }
        public string InitialDirectory { get; set; }
        public string Title { get; set; }

        /// <summary>
        /// Filter must be non-null and in the pipe-separated description|pattern form; with "Text
        /// (*.txt)|*.txt|CSV (*.csv)|*.csv", description CSV and extension csv, the plain lookup
        /// fails, "CSV (*.csv)" is found at index 2, and FilterIndex becomes (2+1)/2 = 1.
        /// </summary>
        internal void InitFilterIndex(string description, string extension)
        {
            var splitFilter = Filter.Split('|').ToList();
            var filterIndex = splitFilter.IndexOf(description);
            if (filterIndex == -1)
            {
                filterIndex = splitFilter.IndexOf(description + " (*." + extension + ")");
            }

            // With no match at all, the extension becomes the default and FilterIndex is set to
            // -1.
            if (filterIndex == -1)
            {
                DefaultExt = extension;
                FilterIndex = -1;
            }
            else
            {
                FilterIndex = (filterIndex + 1) / 2;
            }
        }
    }
}
