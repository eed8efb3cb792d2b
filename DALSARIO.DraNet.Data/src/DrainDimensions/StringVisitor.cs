
/*
 * Produces a one-line text label of a cross section's dimensions. Process hands itself to the
 * section's Accept and returns whatever String holds afterwards. Each Visit overload sets Type and
 * replaces String for its own section type. Every label starts with the freeboard, and most values
 * use the "0" format, which rounds to whole numbers. Both properties keep the result of the latest
 * visit, so each call overwrites the previous label.
 */
namespace DALSARIO.DraNet.Data.DrainDimensions
{
    public class StringVisitor : DimensionsVisitor
    {
        /// <summary>
        /// If Accept runs no Visit overload, this returns the earlier label, or null before any
        /// visit.
        /// </summary>
        public string Process(DimensionsBase dim) 
        {
            dim.Accept(this);
            return String;
        }
        /// <summary>
        /// Each Visit assigns this afresh rather than appending, except that UDrainDWF appends its
        /// c and e values after assigning.
        /// </summary>
        public string String { get; private set; }
        /// <summary>
        /// This records the type of the last visited section, so it is only meaningful after
        /// Process has been called.
        /// </summary>
        public DrainTypes.DrainTypes.ID Type { get; private set; }

        public void Visit(PipeCulvert pipe)
        {
            Type = DrainTypes.DrainTypes.ID.PipeCulvert;
            // The "0" format rounds to a whole number, so a FreeBoard of 149.6 prints as 150.
            // NOpening has no format string, so it prints in its default form.
            String = $"FB = {pipe.FreeBoard:0}, Ø = {pipe.InnerDiameter:0}, " +
                $"Num. Opening ={pipe.NOpening}";
        }

        public void Visit(VShape vShape)
        {
            Type = DrainTypes.DrainTypes.ID.VShape;
            String = $"FB = {vShape.FreeBoard:0}, " +
                $"H = {vShape.Height:0}, " +
                $"W1 = {vShape.W1:0}, " +
                $"W2 = {vShape.W2:0}";
        }
        public void Visit(Trapezoid trapezoid)
        {
            Type = DrainTypes.DrainTypes.ID.Trapezoid;
            // The widths are listed W2 first, the reverse of the VShape order.
            String = $"FB = {trapezoid.FreeBoard:0}, " +
                $"H = {trapezoid.Height:0}, " +
                $"W2 = {trapezoid.W2:0}, " +
                $"W1 = {trapezoid.W1:0}";
        }
        public void Visit(HalfRound halfRound)
        {
            Type = DrainTypes.DrainTypes.ID.HalfRound;
            String = $"FB = {halfRound.FreeBoard:0}, " +
                $"H1 = {halfRound.H1:0}," +
                $" W2 = {halfRound.W2:0}, " +
                $"W1 = {halfRound.W1:0}";
        }
        public void Visit(BoxCulvert boxCulvert)
        {
            Type = DrainTypes.DrainTypes.ID.BoxCulvert;
            // The leading empty string adds nothing, so the label still begins with "FB".
            String = $"" +
                $"FB = {boxCulvert.FreeBoard:0}, " +
                $"W = {boxCulvert.InnerWidth:0}, " +
                $"D = {boxCulvert.Height:0}, " +
                $"Num. Opening ={boxCulvert.NOpening}";
        }
        public void Visit(Box box)
        {
            Type = DrainTypes.DrainTypes.ID.Box;
            // When the wall height is included, the height is left out of the label, the same as
            // in DimensionOnlyStringVisitor.
            if (box.IncludeWallHeightInArea)
            {
                String = $"FB = {box.FreeBoard:0}, W = {box.Width:0}";
            }
            else
            {
                String = $"FB = {box.FreeBoard:0}, W = {box.Width:0}, H = {box.Height:0}";
            }
        }
        public void Visit(SUDrain suDrain)
        {
            Type = DrainTypes.DrainTypes.ID.SUDrain;
            // This follows the same rule as Box: when the wall height is counted in the area, H is
            // left out.
            if (suDrain.IncludeWallHeightInArea)
            {
                String = $"FB = {suDrain.FreeBoard:0}, W = {suDrain.Width:0}";
            }
            else
            {
                String = $"FB = {suDrain.FreeBoard:0}, W = {suDrain.Width:0}, H = {suDrain.Height:0}";
            }
        }
        public void Visit(UDrainStandard uDrain)
        {
            Type = DrainTypes.DrainTypes.ID.UDrainStandard;
            if (uDrain.IncludeWallHeightInArea)
            {
                String = $"FB = {uDrain.FreeBoard:0}, W = {uDrain.Width:0}";
            }
            else
            {
                // A lowercase h is used for the U-drains, while Box and SUDrain use H.
                String = $"FB = {uDrain.FreeBoard:0}, W = {uDrain.Width:0}, h = {uDrain.Height:0}";
            }
        }
        public void Visit(UDrainDWF uDrain)
        {
            Type = DrainTypes.DrainTypes.ID.UDrainDWF;
            if (uDrain.IncludeWallHeightInArea)
            {
                String = $"FB = {uDrain.FreeBoard:0}, W = {uDrain.Width:0}";
            }
            else
            {
                // The base label is built first so that the following append works in both
                // branches.
                String = $"FB = {uDrain.FreeBoard:0}, W = {uDrain.Width:0}, h = {uDrain.Height:0}";
            }
            // The c and e values are appended whether or not the height is shown.
            String += $",c ={uDrain.c:0}, e={uDrain.e:0}";
        }
        public void Visit(Block block)
        {
            Type = DrainTypes.DrainTypes.ID.Block;
            // Block lists both heights and R before the widths, with W2 ahead of W1, as HalfRound
            // and Trapezoid also do.
            String = $"FB = " +
                $"{block.FreeBoard:0}, " +
                $"H1 = {block.H1:0}, " +
                $"H2 = {block.H2:0}, " +
                $"R = {block.R:0}, " +
                $"W2 = {block.W2:0}, " +
                $"W1 = {block.W1:0}";
        }
    }
}
