/*
 * Maps each dimension type to a short type code through the visitor pattern. Process lets the
 * dimension dispatch to the matching Visit, which sets Value, and then returns it. Each visit
 * overwrites Value, so one instance can be reused.
 */
using DALSARIO.DraNet.Data.DrainDimensions;

namespace DALSARIO.DraNet.Data.DrainTypes
{
    public class DrainTypeShortStringVisitor: DimensionsVisitor
    {
        public string Process(DimensionsBase dim)
        {
            dim.Accept(this);
            return Value;
        }

        public string Value { get; private set; }

        public void Visit(BoxCulvert boxCulvert)
        {
            Value = "BOXC";
        }

        public void Visit(PipeCulvert pipe)
        {
            Value = "PIPEC";
        }

        public void Visit(VShape vShape)
        {
            Value = "VD";
        }

        public void Visit(Trapezoid trapezoid)
        {
            Value = "TD";
        }

        public void Visit(HalfRound halfRound)
        {
            Value = "HR";
        }

        /// <summary>
        /// SUDrain has its own code here, while ProfileVisitor draws it as a Box.
        /// </summary>
        public void Visit(SUDrain suDrain)
        {
            Value = "SUDrain";
        }
        
        public void Visit(Box box)
        {
            Value = "BOXD";
        }

        /// <summary>
        /// UDrainStandard and UDrainDWF get separate codes, even though both share the Box profile.
        /// </summary>
        public void Visit(UDrainStandard udrain)
        {
            Value = "UDr";
        }

        public void Visit(UDrainDWF udrain)
        {
            Value = "UdrDWF";
        }

        public void Visit(Block block)
        {
            Value = "BD";
        }
    }
}
