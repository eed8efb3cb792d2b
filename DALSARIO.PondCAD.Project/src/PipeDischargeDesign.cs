/*
 * Adapts a PondOutletDesigner for the project. The pipe size, gradient and culvert properties read
 * and write the designer directly, DesignOutlet runs its evaluation, and the outflow, velocity and
 * R properties expose its results. Apart from the parent and InputEnabled, the designer is the
 * only stored state. Saving therefore writes a version number followed by the designer's own
 * stream.
 */
using DALSARIO.PondCAD.Engine;
using DALSARIO.PondCAD.Engine.OSD;
using DALSARIO.Utilities.Interface;

using System.IO;

namespace DALSARIO.PondCAD.Project
{
    /// <summary>
    /// Pipe Discharge Development
    /// </summary>
    public sealed class PipeDischargeDesign : IMESSerialize, IMESCopy<PipeDischargeDesign>
    {
        private BaseOSDProject _parent = null;

        /// <summary>
        /// Created once per instance and never replaced, so the pass-through properties below and
        /// DesignOutlet all act on the same designer.
        /// </summary>
        PondOutletDesigner outletDesign = new PondOutletDesigner();

        public PipeDischargeDesign(BaseOSDProject parent)
        {
            _parent = parent;
        }
        
        /// <summary>
        /// Design outlet
        /// </summary>
        /// <returns></returns>
        public bool DesignOutlet(out string message)
        {
            // Success is decided solely by Evaluate; on failure the designer's own Message is
            // appended to a fixed prefix so the caller sees the reason.
            if(!this.outletDesign.Evaluate())
            {
                message = "Design outlet fail. " + this.outletDesign.Message;
                return false;
            }

            // The out parameter must be assigned on every path, so success reports an empty string
            // rather than null.
            message = string.Empty;
            return true;
        }
    
        /// <summary>
        /// Pipe Size
        /// </summary>
        public int PipeSize
        {
            get
            {
                return this.outletDesign.PipeSize;
            }
            set
            {
                this.outletDesign.PipeSize = value;
            }
        }

        /// <summary>
        /// Pipe Gradient
        /// </summary>
        public int PipeGradient
        {
            get
            {
                return this.outletDesign.Gradient;
            }
            set
            {
                this.outletDesign.Gradient = value;
            }
        }

        /// <summary>
        /// Pipe Culvert Coefficient of friction,C
        /// </summary>
        public double PipeCulvert
        {
            get
            {
                return this.outletDesign.PipeCulvert;
            }
            set
            {
                this.outletDesign.PipeCulvert = value;
            }
        }

        /// <summary>
        /// Outflow
        /// </summary>
        public double OutletDesignOutFlow
        {
            // Read-only like the velocity and R properties below: these are results held by the
            // designer, with no setter here.
            get
            {
                return this.outletDesign.Q;
            }
        }

        /// <summary>
        /// Velocity
        /// </summary>
        public double OutletDesignV
        {
            get
            {
                return this.outletDesign.V;
            }
        }

        /// <summary>
        /// Reynold Number
        /// </summary>
        public double OutletDesignR
        {
            get
            {
                return this.outletDesign.R;
            }
        }

        /// <summary>
        /// Check if able to enter Input data
        /// </summary>
        public bool InputEnabled
        {
            get;
            set;
        }

        #region Serialize
        public void Serialize(BinaryWriter writer)
        {
            // Only the designer follows the version; InputEnabled is not part of the stream and
            // keeps its current value on load.
            int version = 1;
            writer.Write(version);
            this.outletDesign.Serialize(writer);
        }


        public void Deserialize(BinaryReader reader)
        {
            int version = reader.ReadInt32();
            // A stream with any other version number has only its version read, and the designer
            // keeps its current settings.
            if (version == 1)
            {
                this.outletDesign.Deserialize(reader);
            }
        }
        #endregion

        public void CopyTo(PipeDischargeDesign target)
        {
            // Both copy directions go through the same Copy.CopyObject helper with source and
            // target swapped.
            Copy.CopyObject<PipeDischargeDesign>(this, target);
        }

        public void CopyFrom(PipeDischargeDesign source)
        {
            Copy.CopyObject<PipeDischargeDesign>(source, this);
        }
    }
}
