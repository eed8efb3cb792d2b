/*
 * Builds a short text of a drain's own dimensions, without freeboard, by double dispatch. Process
 * calls the shape's Accept, which calls back the Visit overload for its concrete type, and that
 * overload stores the text in String for Process to return. Lengths are printed rounded to whole
 * numbers. One instance holds only the last text, so each Process call overwrites it.
 */
namespace DALSARIO.DraNet.Data.DrainDimensions
{
    public class DimensionOnlyStringVisitor : DimensionsVisitor
    {
        public string Process(DimensionsBase dim) 
        {
            dim.Accept(this);
            return String;
        }
        /// <summary>
        /// Null until the first Visit runs.
        /// </summary>
        public string String { get; private set; }

        public void Visit(PipeCulvert pipe)
        {
            String = $"" +
                $" Num. Opening={pipe.NOpening},Ø = {pipe.InnerDiameter:0}";
        }

        public void Visit(VShape vShape)
        {
            String = $"H = {vShape.Height:0}, " +
                $"W1 = {vShape.W1:0}, " +
                $"W2 = {vShape.W2:0}";
        }
        public void Visit(Trapezoid trapezoid)
        {
            String = $"H = {trapezoid.Height:0}, " +
                $"W2 = {trapezoid.W2:0}, " +
                $"W1 = {trapezoid.W1:0}";
        }
        public void Visit(HalfRound halfRound)
        {
            String = $"H1 = {halfRound.H1:0}, " +
                $"W1 = {halfRound.W1:0}, " +
                $"W2 = {halfRound.W2:0}";
        }
        public void Visit(BoxCulvert boxCulvert)
        {
            String = $"" +
                $"Num. Opening={boxCulvert.NOpening},  " +
                $"W ={boxCulvert.InnerWidth:0}, " +
                $"H = {boxCulvert.Height:0}";
        }
        public void Visit(Box box)
        {
            // When the wall height is included, only the width is shown.
            String = box.IncludeWallHeightInArea ?
                $"W = {box.Width:0}" :
                $"W = {box.Width:0}, h = {box.Height:0}";
        }
        public void Visit(SUDrain suDrain)
        {
            // The cast picks the Box overload at compile time, so an SUDrain prints exactly like a
            // Box, and its Cantilever is not shown.
            Visit((Box)suDrain);
        }
        public void Visit(UDrainStandard udrain)
        {
            Visit((UDrain)udrain);
        }
        /// <summary>
        /// Shared by both UDrain kinds: the Box text comes first and td is appended, and UDrainDWF
        /// then appends c and e as well.
        /// </summary>
        private void Visit(UDrain udrain)
        {
            Visit((Box)udrain);
            String += $", td = {udrain.td:0}";
        }
        public void Visit(UDrainDWF udrain)
        {
            Visit((UDrain)udrain);
            String += $", c = {udrain.c:0}, e={udrain.e:0}";
        }
        public void Visit(Block block)
        {
            String = $"" +
                $"H1 = {block.H1:0}, " +
                $"H2 = {block.H2:0}, " +
                $"R = {block.R:0}, " +
                $"W2 = {block.W2:0}, " +
                $"W1 = {block.W1:0}";
        }
    }
}
