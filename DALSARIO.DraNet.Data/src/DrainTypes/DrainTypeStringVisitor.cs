/*
 * Maps each dimension type to a readable type name through the visitor pattern. Process lets the
 * dimension call its matching Visit, which sets Value, and returns the result. Each visit
 * overwrites Value, so one instance serves any number of dimensions.
 */
using DALSARIO.DraNet.Data.DrainDimensions;

namespace DALSARIO.DraNet.Data.DrainTypes
{
    public class DrainTypeStringVisitor: DimensionsVisitor
    {
        public string Process(DimensionsBase dim)
        {
            dim.Accept(this);
            return Value;
        }

        public string Value { get; private set; }

        /// <summary>
        /// SUDrain is named as a cantilever drain here, while the short-code visitor gives it
        /// "SUDrain".
        /// </summary>
        public void Visit(SUDrain suDrain)
        {
            Value = "Cantilever SU Drain";
        }

        public void Visit(BoxCulvert boxCulvert)
        {
            Value = "Box Culvert";
        }

        public void Visit(PipeCulvert pipe)
        {
            Value = "Pipe Culvert";
        }

        public void Visit(VShape vShape)
        {
            Value = "V-Shape";
        }

        public void Visit(Trapezoid trapezoid)
        {
            Value = "Trapezoid";
        }

        public void Visit(HalfRound halfRound)
        {
            Value = "Half Round";
        }
        
        public void Visit(Box box)
        {
            Value = "Box";
        }

        public void Visit(UDrainStandard box)
        {
            Value = "UDrain";
        }

        public void Visit(UDrainDWF box)
        {
            Value = "UDrainDWF";
        }

        public void Visit(Block block)
        {
            Value = "Block";
        }
    }
}
