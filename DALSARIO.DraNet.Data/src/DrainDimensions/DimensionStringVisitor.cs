/*
 * Produces the full dimension text by putting the freeboard in front of the text from
 * DimensionOnlyStringVisitor. Every Visit overload routes to the same Handle, so the
 * shape-specific wording lives only in that other visitor, and a new shape needs an overload in
 * both.
 */
namespace DALSARIO.DraNet.Data.DrainDimensions
{
    public class DimensionStringVisitor : DimensionsVisitor
    {
        public string Process(DimensionsBase dim) 
        {
            dim.Accept(this);
            return String;
        }
        public string String { get; private set; }
        private void Handle(DimensionsBase dim)
        {
            var visitor = new DimensionOnlyStringVisitor();
            // A fresh inner visitor on each call keeps its String separate from this one.
            // FreeBoard is printed without rounding, giving for example "FB = 100, W = 400, h =
            // 600" for a Box without wall height.
            String = $"FB = {dim.FreeBoard}, " + visitor.Process(dim);
        }
        public void Visit(SUDrain suDrain)
        {
            Handle(suDrain);
        }
        public void Visit(BoxCulvert boxCulvert)
        {
            Handle(boxCulvert);
        }
        public void Visit(PipeCulvert pipe)
        {
            Handle(pipe);
        }
        public void Visit(VShape vShape)
        {
            Handle(vShape);
        }
        public void Visit(Trapezoid trapezoid)
        {
            Handle(trapezoid);
        }
        public void Visit(HalfRound halfRound)
        {
            Handle(halfRound);
        }
        public void Visit(Box box)
        {
            Handle(box);
        }
        public void Visit(UDrainStandard udrain)
        {
            Handle(udrain);
        }
        public void Visit(UDrainDWF udrain)
        {
            Handle(udrain);
        }
        public void Visit(Block block)
        {
            Handle(block);
        }
    }
}
