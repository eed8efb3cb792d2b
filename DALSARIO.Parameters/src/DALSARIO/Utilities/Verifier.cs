using System.Windows.Forms;
namespace DALSARIO.Utilities
{
    /// <summary>
    /// Verifier class
    ///  Note, some test functions are not performed
    ///  some examples include
    ///   checking if the outputfile folder exist and path name is valid
    ///   checking existance and length of input A050 or iniData.txt file
    ///   checking that title is not blank
    ///   checking if the output file exist or is read onlyu
    ///  these tests are carried out when the file is opened by the program
    ///  e.g. use by the structure builders.
    /// </summary>
    public sealed class Verifier
    {
        /// <summary>
        /// Range check is inclusive at both ends; on failure the message is shown in a modal box
        /// before false is returned, so callers must not show it again.
        /// </summary>
        public static bool WithinRange(double val, double min, double max, string message)
        {
            // A NaN value compares false both ways, so it passes this check.
            if ((val < min) || (val > max))
            {
                MessageBox.Show(message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Integer overload with the same inclusive bounds and the same message-then-false
        /// behaviour.
        /// </summary>
        public static bool WithinRange(int val, int min, int max, string message)
        {
            if ((val < min) || (val > max))
            {
                MessageBox.Show(message);
                return false;
            }

            return true;
        }
    }
}
