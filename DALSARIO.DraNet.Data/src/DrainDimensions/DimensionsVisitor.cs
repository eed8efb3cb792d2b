/*
 * Visitor over the drain dimension kinds, with one Visit overload per dimension class, so callers
 * can handle each kind without casting.
 */
namespace DALSARIO.DraNet.Data.DrainDimensions
{
    public interface DimensionsVisitor
    {
        void Visit(Block block);
        void Visit(Box box);
        void Visit(UDrainStandard udrain);
        void Visit(UDrainDWF udrain);
        void Visit(SUDrain suDrain);
        void Visit(BoxCulvert boxCulvert);
        void Visit(HalfRound halfRound);
        void Visit(PipeCulvert pipe);
        void Visit(Trapezoid trapezoid);
        void Visit(VShape vShape);
    }
}
