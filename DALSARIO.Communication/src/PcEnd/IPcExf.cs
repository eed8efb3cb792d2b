/*
 * Generates an output file identified by FileID.
 */
namespace DALSARIO.Communication.PcEnd
{
    public interface IPcExf
    {
        void Generate();

        string FileID { get; }
    }
}
