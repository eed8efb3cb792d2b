/*
 * Holds the geometry inputs for one pond and turns them into a volume calculator. The calculator
 * is chosen by DetailingType and, for rectangular and circular ponds, by whether the parent
 * project is below ground. Calculate and CalDepthOfWater each build a fresh calculator on every
 * call, store the result on this object, and fall back to NaN when anything throws. The irregular
 * pond's depth and area table lives in areaProviders, which the serializer saves along with the
 * type, dimensions, side slope, and the pipe and drain detailing data.
 */
using DALSARIO.PondCAD.Engine;
using DALSARIO.PondCAD.Engine.DetPond;
using DALSARIO.PondCAD.Engine.OSD;
using DALSARIO.PondCAD.Project.OSD;
using DALSARIO.Utilities.Interface;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DALSARIO.PondCAD.Engine.Misc;

namespace DALSARIO.PondCAD.Project
{
    public sealed class PondDetailingDevelopment_MSMA2 : IMESSerialize, IMESCopy<PondDetailingDevelopment_MSMA2>
    {
        private BaseOSDProject_MSMA2 _parent;

        /// <summary>
        /// Holds one entry, keyed Irregular. AreaProvider and the irregular branch of
        /// GetVolumeCalculator reach it through that key and cast it to IrregularPond.
        /// </summary>
        public Dictionary<PondDetailingType, IPondAreaProvider> areaProviders = new Dictionary<PondDetailingType, IPondAreaProvider>()
        {
            {PondDetailingType.Irregular, new IrregularPond()}
        };

        #region property
        public bool InputEnabled { get; set; }
        public PondDetailingType DetailingType { get; set; }
        public double Depth { get; set; }

        /// <summary>
        /// Read-only reference, so ResetToDefault and Deserialize change its Numerator and
        /// Denominator in place instead of replacing it.
        /// </summary>
        public SideSlopeRatio SideSlope { get; } = new SideSlopeRatio();
        // Pond rectangular
        public double Volume { get; set; }
        public double DepthOfWater { get; set; }
        public double Length { get; set; }
        public double Width { get; set; }
        // Pond circular
        public double Dtop { get; set; }
        public double Dbottom { get; set; }

        /// <summary>
        /// Always returns the Irregular entry, whatever DetailingType is set to.
        /// </summary>
        public IPondAreaProvider AreaProvider => areaProviders[PondDetailingType.Irregular];


        public readonly CircularPipeDetailingData CircularPipeDetailingData = new CircularPipeDetailingData();

        public readonly DrainDetailingData DrainDetailingData = new DrainDetailingData();

        public readonly RectPipeDetailingData RectPipeDetailingData = new RectPipeDetailingData();

        public double PondDepth
        {
            get
            {
                // Depth is the default. The pipe and drain types override it with the pipe
                // diameter, the rectangular pipe height or the drain's dEnd value.
                double depth = Depth;
                if (DetailingType == PondDetailingType.CircularPipe) depth = CircularPipeDetailingData.Diameter;
                if (DetailingType == PondDetailingType.RectanglePipe) depth = RectPipeDetailingData.Height;
                if (DetailingType == PondDetailingType.DetDrain) depth = DrainDetailingData.dEnd;

                return depth;
            }
        }

        #endregion

        #region constructor
        public PondDetailingDevelopment_MSMA2(BaseOSDProject_MSMA2 parent)
        {
            _parent = parent;

            ResetToDefault();
        }
        #endregion

        #region function
        public void ResetToDefault()
        {
            // Volume and DepthOfWater stay NaN until Calculate or CalDepthOfWater assigns them;
            // the dimensions get fixed starting values.
            this.Volume = double.NaN;
            this.DepthOfWater = double.NaN;
            this.Length = 20.0;
            this.Width = 5.0;
            // The side slope starts at 1/4.
            this.SideSlope.Numerator = 1.0;
            this.SideSlope.Denominator = 4.0;
            this.Depth = 0.6;
            this.Dtop = 10.0;
            this.Dbottom = 5.0;
        }

        public IPondVolumeCalculator GetVolumeCalculator()
        {
            switch (this.DetailingType)
            {
                case PondDetailingType.Rectangular:
                    {
                        // Only rectangular and circular ponds depend on the parent's ground type.
                        // The above-ground variants take an extra input: the inverse side slope
                        // ratio or the bottom diameter.
                        if (_parent.Type.Type == OSDType.Below)
                        {
                            return new BelowGroundRectangularPondVolume(this.Length, this.Width, this.Depth);
                        }
                        else
                        {
                            return new AboveGroundRectangularPondVolume(this.Length, this.Width, this.Depth, this.SideSlope.InverseRatio);
                        }
                    }
                case PondDetailingType.Circular:
                    {
                        if (_parent.Type.Type == OSDType.Below)
                        {
                            return new BelowGroundCircularPondVolume(this.Dtop, this.Depth);
                        }
                        else
                        {
                            return new AboveGroundCircularPondVolume(this.Dtop, this.Dbottom, this.Depth);
                        }
                    }
                case PondDetailingType.Irregular:
                    {
                        // The irregular calculator gets one flat array: Depth, then Count, then
                        // every depth, then every area. With Count 3 and three depths and three
                        // areas, this is 1 + 1 + 3 + 3 = 8 values.
                        List<double> values = new List<double>()
                        {
                            this.Depth
                        };
                        values.Add(((IrregularPond)this.AreaProvider).Count);
                        values.AddRange(((IrregularPond)this.AreaProvider).Depths);
                        values.AddRange(((IrregularPond)this.AreaProvider).Areas);
                        return new IrregularPondVolume(values.ToArray());
                    }
                case PondDetailingType.DetDrain:
                    {
                        return new UDrainPondVolume(this.DrainDetailingData.dStart, this.DrainDetailingData.dEnd,
                            this.DrainDetailingData.DrainWidth, this.DrainDetailingData.DrainLength);
                    }
                case PondDetailingType.CircularPipe:
                    {
                        return new CircularPipeVolume(this.CircularPipeDetailingData.Diameter,
                            this.CircularPipeDetailingData.Length, this.CircularPipeDetailingData.Number);
                    }
                case PondDetailingType.RectanglePipe:
                    {
                        return new RectanglePipeVolume(this.RectPipeDetailingData.Width, this.RectPipeDetailingData.Height,
                            this.RectPipeDetailingData.Length, this.RectPipeDetailingData.Number);
                    }
            }

            // An unmatched DetailingType yields null. Calculate and CalDepthOfWater then throw on
            // the call into it, catch the exception and store NaN.
            return default(IPondVolumeCalculator);
        }

        public double Calculate()
        {
            // Any exception from building or running the calculator is swallowed. Volume is set to
            // NaN, which is also the return value.
            try
            {
                IPondVolumeCalculator calculator = this.GetVolumeCalculator();
                this.Volume = calculator.GetVolume();
            }
            catch
            {
                this.Volume = double.NaN;
            }

            return this.Volume;
        }

        public double CalDepthOfWater(double RequiredSSR)
        {
            try
            {
                IPondVolumeCalculator calculator = this.GetVolumeCalculator();
                // 1.0e-3 is added to the calculator's depth before storing, so a depth of 0.450
                // becomes 0.451.
                this.DepthOfWater = calculator.GetDepthOfWater(RequiredSSR) + 1.0e-3;
            }
            catch
            {
                this.DepthOfWater = double.NaN;
            }

            return this.DepthOfWater;
        }



        /// <summary>
        /// This is the version 2 layout, and DeserializeVer2 must read the same fields in the same
        /// order. Volume and DepthOfWater are not written.
        /// </summary>
        public void Serialize(BinaryWriter writer)
        {
            int ver = 2;
            writer.Write(ver);

            PondSerializerHelper.Serialize(areaProviders, writer);

            IMESSerializeHelper.WriteEnum(writer, this.DetailingType);

            writer.Write(Length);
            writer.Write(Width);
            writer.Write(Depth);
            SideSlope.Serialize(writer);
            writer.Write(Dtop);
            writer.Write(Dbottom);

            IMESSerializeHelper.Write(writer, CircularPipeDetailingData);
            IMESSerializeHelper.Write(writer, RectPipeDetailingData);
            IMESSerializeHelper.Write(writer, DrainDetailingData);

            writer.Write(InputEnabled);
        }

        private void DeserializeVer2(BinaryReader reader)
        {
            // The order mirrors Serialize exactly, so a change in either method must be made in
            // both.
            PondSerializerHelper.Deserialize(areaProviders, reader);

            this.DetailingType = IMESSerializeHelper.ReadEnum<PondDetailingType>(reader);

            this.Length = reader.ReadDouble();
            this.Width = reader.ReadDouble();
            this.Depth = reader.ReadDouble();
            this.SideSlope.Deserialize(reader);
            this.Dtop = reader.ReadDouble();
            this.Dbottom = reader.ReadDouble();

            IMESSerializeHelper.Read(reader, this.CircularPipeDetailingData);
            IMESSerializeHelper.Read(reader, this.RectPipeDetailingData);
            IMESSerializeHelper.Read(reader, this.DrainDetailingData);

            this.InputEnabled = reader.ReadBoolean();
        }

        public void Deserialize(BinaryReader reader)
        {
            // Version 1 data holds only a stored Volume. Version 2 holds the full detailing state
            // but no Volume, so Volume keeps whatever value it had before loading. Any other
            // version reads nothing more.
            switch (reader.ReadInt32())
            {
                case 1:
                {
                    this.Volume = reader.ReadDouble();
                    return;
                }
                case 2:
                {
                    DeserializeVer2(reader);
                    return;
                }
            }
        }
        #endregion

        #region copy
        public void CopyTo(PondDetailingDevelopment_MSMA2 target)
        {
            Copy.CopyObject(this, target);
        }

        public void CopyFrom(PondDetailingDevelopment_MSMA2 source)
        {
            Copy.CopyObject(source, this);
        }
        #endregion
    }
}
