/*
 * Produces sequential string IDs "1", "2", "3" and so on, one for each call.
 */
namespace DALSARIO.MiTS.Data.Engine.ClashAnalysis
{
    public class NumericalIDGenerator : IIDGenerator
    {
        #region Members

        // ReSharper disable once InconsistentNaming
        private int _current = 1;

        #endregion

        public string GenerateNext()
        {
            return _current++.ToString();
        }
    }
}
