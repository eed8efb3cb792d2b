/*
 * Wraps one PondOutletDesigner and passes its pipe size, gradient and culvert inputs and its Q, V
 * and R results straight through, so no copy is kept here. DesignOutlet runs the designer's
 * evaluation and turns a failure into a message. Saving writes a version number followed by the
 * designer's own data.
 */
using DALSARIO.PondCAD.Engine.OSD;
using DALSARIO.PondCAD.Project.OSD;
using DALSARIO.Utilities.Interface;
using System;
using System.IO;

namespace DALSARIO.PondCAD.Project
{
    public sealed class PipeDischargeDesign_MSMA2 : IMESSerialize, IMESCopy<PipeDischargeDesign_MSMA2>
    {
        private readonly BaseOSDProject_MSMA2 _parent;

        private readonly PondOutletDesigner outletDesign = new PondOutletDesigner();

        /// <summary>
        /// Initializes a new instance of the <see cref="PipeDischargeDesign_MSMA2"/> class.
        /// </summary>
        /// <param name="parent"></param>
        public PipeDischargeDesign_MSMA2(BaseOSDProject_MSMA2 parent)
        {
            _parent = parent;
        }

        /// <summary>
        /// Design outlet function.
        /// </summary>
        /// <param name="message"></param>
        /// <returns></returns>
        public bool DesignOutlet(out string message)
        {
            // On failure, the designer's own message is appended after a fixed prefix. On success,
            // message is set to an empty string, so the out parameter is assigned on both paths.
            if (!this.outletDesign.Evaluate())
            {
                message = "Design outlet fail. " + this.outletDesign.Message;
                return false;
            }
            message = String.Empty;
            return true;
        }

        #region Property

        public int PipeSize
        {
            get => this.outletDesign.PipeSize;
            set => this.outletDesign.PipeSize = value;
        }
        public int PipeGradient
        {
            get => this.outletDesign.Gradient;
            set => this.outletDesign.Gradient = value;
        }
        public double PipeCulvert
        { 
            get => this.outletDesign.PipeCulvert; 
            set => this.outletDesign.PipeCulvert = value;
        }

        public double OutletDesignOutFlow => this.outletDesign.Q;
        public double OutletDesignV => this.outletDesign.V;
        public double OutletDesignR => this.outletDesign.R;
        /// <summary>
        /// Not part of the serialized data, unlike the designer's inputs.
        /// </summary>
        public bool InputEnabled { get; set; }

        #endregion

        #region Serialization

        public void Serialize(BinaryWriter writer)
        {
            int ver = 1;
            writer.Write(ver);

            this.outletDesign.Serialize(writer);
        }

        /// <summary>
        /// Only a version 1 header leads to reading the designer's data; any other version consumes
        /// just the four-byte number.
        /// </summary>
        public void Deserialize(BinaryReader reader)
        {
            if (reader.ReadInt32() == 1)
                this.outletDesign.Deserialize(reader);
        }
        #endregion

        #region Copy to/from
        public void CopyTo(PipeDischargeDesign_MSMA2 target)
        {
            Copy.CopyObject(this, target);
        }

        public void CopyFrom(PipeDischargeDesign_MSMA2 source)
        {
            Copy.CopyObject(source, this);
        }
        #endregion
    }
}
