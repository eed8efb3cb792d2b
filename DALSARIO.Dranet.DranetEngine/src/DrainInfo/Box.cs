/*
 * Models a rectangular open channel of width W and height H, optionally extended by a wall height
 * that DrainWallExtension sets to the end node depth minus H. EffectiveHeight decides whether that
 * wall counts, and FlowAreaM2 and WettedPerimeterM fill the section to freeboard below its top.
 * Sizes are in millimetres and results in metres. Serialization writes a version tag, the base
 * data and then the Box fields. Subclasses call Box.Serialize and Box.Deserialize inside their own
 * versioned blocks, so their streams carry nested version tags.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using DALSARIO.Parameters.DraNet.Drain;


namespace DALSARIO.Dranet.DranetEngine.DrainInfo
{
    [Description("BOXD")]
    public class Box : Drain
    {

        #region ictor,fields,props
        public Box()
            : this(new SumpInfo(), new SumpInfo(), new BoxDrain(), new RainfallInfo(), string.Empty)
        {
        }


        double _h;
        public double H
        {
            get { return _h; }
            set
            {
                _h = value;
                RaisePropertyChanged("H");
            }
        }
        public double WallHeight { get; set; }
        public double W { get; set; }
        /// <summary>
        /// Defaults to true. Version 1 and 2 streams do not set it, so a new instance read from
        /// them counts the wall height.
        /// </summary>
        public bool IncludeWallHeightInArea { get; set; } = true;
        public Box(SumpInfo firstNode, SumpInfo secondNode, DrainConfigBase config, RainfallInfo rainfallInfo, string partFamily)
            : base(firstNode, secondNode, config, rainfallInfo, partFamily)
        {
        }
        #endregion
        /// <summary>
        /// Here d1 is a depth in metres passed straight to the metre-based helpers; a depth of zero
        /// gives zero flow.
        /// </summary>
        protected internal override Func<double, double> FlowFunction => (d1) =>
            d1 == 0.0 ? 0.0 : ComputeFlow(() => WettedPerimeter(d1), () => FlowArea(d1));
        protected override void DrainWallExtension()
        {
            // The wall covers the end node depth not taken by the box; for example, a depth of 800
            // and H of 600 give 200.
            WallHeight = EndNodeDepth - H;
        }

        public virtual double EffectiveHeight
        {
            get
            {
                // A NaN wall height, or the flag turned off, falls back to H alone.
                return (double.IsNaN(WallHeight) || !IncludeWallHeightInArea) ? H : H + WallHeight;
            }
        }
        public override double HeightDimension => H;
        public override double Width => W;
        public override double MinH => H;

        // Required for velocity calculation, peak flow , ....
        public override double FlowAreaM2 => FlowArea((EffectiveHeight - FreeBoard) / 1000.0);
        /// <summary>
        /// Takes the height in metres and W in mm, and returns m².
        /// </summary>
        double FlowArea(double height) => (height) * W / 1000.0;

        /// <summary>
        /// Example: H 600, wall 200, freeboard 100 and W 500 give a depth of 0.7 m, an area of 0.35
        /// m² and a wetted perimeter of 2*0.7+0.5 = 1.9 m.
        /// </summary>
        public override double WettedPerimeterM => WettedPerimeter((EffectiveHeight - FreeBoard) / 1000.0);
        /// <summary>
        /// Two walls plus the base, in metres.
        /// </summary>
        double WettedPerimeter(double height) => (2 * (height) + W / 1000.0);


        internal override Dictionary<string, double> PropValues
        {
            get
            {
                var props = base.PropValues;
                props.Add("H", H);
                props.Add("W", W);
                return props;
            }
        }

        public override bool IsDimensionOK()
        {
            // When the wall height counts, only W is checked; otherwise the area must be positive,
            // which fails once H is at or below FreeBoard.
            return IncludeWallHeightInArea ? W > 0 : FlowAreaM2 > 0;
        }

        public override string DimensionNotOKMessage()
        {
            // The freeboard message applies only in the case where IsDimensionOK checks the area.
            if (!IncludeWallHeightInArea && H <= FreeBoard)
                return ("Depth of drain " + Mark + " is smaller than its freeboard.");
            return "Drain " + Mark + " has no area through which water may flow. ";
        }
        #region  serialization


        private void Serialize1(BinaryWriter binaryWriter)
        {
            base.Serialize(binaryWriter);
            binaryWriter.Write(H);
            binaryWriter.Write(W);
        }
        private void Serialize2(BinaryWriter binaryWriter)
        {
            base.Serialize(binaryWriter);
            binaryWriter.Write(H);
            binaryWriter.Write(W);
            binaryWriter.Write(WallHeight);
        }
        private void Serialize3(BinaryWriter binaryWriter)
        {
            // Version 3 reuses the version 2 writer and then adds the flag, so both layouts match
            // up to that point.
            Serialize2(binaryWriter);
            binaryWriter.Write(IncludeWallHeightInArea);
        }
        public override void Serialize(BinaryWriter writer)
        {
            writer.Write(VerCurr);
            switch (VerCurr)
            {
                case 1:
                    Serialize1(writer);
                    break;
                case 2:
                    Serialize2(writer);
                    break;
                case 3:
                    Serialize3(writer);
                    break;
                default:
                    throw new DALSARIO.Utilities.SerializeVersionNotFound(VerCurr);
            }
        }
        /// <summary>
        /// Version tag that Serialize writes for Box data.
        /// </summary>
        protected int VerCurr => 3;

        private void Deserialize1(BinaryReader reader)
        {
            base.Deserialize(reader);
            H = reader.ReadDouble();
            W = reader.ReadDouble();
        }
        /// <summary>
        /// Version 2 restores WallHeight as stored rather than recomputing it.
        /// </summary>
        private void Deserialize2(BinaryReader reader)
        {
            base.Deserialize(reader);
            H = reader.ReadDouble();
            W = reader.ReadDouble();
            WallHeight = reader.ReadDouble();
        }
        private void Deserialize3(BinaryReader reader)
        {
            Deserialize2(reader);
            IncludeWallHeightInArea = reader.ReadBoolean();
        }
        public override void Deserialize(BinaryReader reader)
        {
            int _verStored = reader.ReadInt32();
            switch (_verStored)
            {
                case 1:
                    Deserialize1(reader);
                    break;
                case 2:
                    Deserialize2(reader);
                    break;
                case 3:
                    Deserialize3(reader);
                    break;
                default:
                    throw new DALSARIO.Utilities.SerializeVersionNotFound(_verStored);
            }
        }
        #endregion
   

    }
}
