/*
 * Holds the geometry inputs for each pond detailing type and turns them into a stored volume or
 * water depth. GetVolumeCalculator picks an IPondVolumeCalculator from DetailingType, and for
 * rectangular and circular ponds also from the parent's OSD type, building it from the matching
 * fields or data object. Calculate and CalDepthOfWater build a fresh calculator on every call and
 * store NaN if anything throws, so the stored results come from the latest call. Serialization
 * writes format version 3: the version-2 fields followed by the rectangle pipe data. Deserialize
 * reads back whichever layout its version number names.
 */
using DALSARIO.PondCAD.Engine;
using DALSARIO.PondCAD.Engine.OSD;
using DALSARIO.Utilities.Interface;

using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

using DALSARIO.PondCAD.Project.OSD;
using DALSARIO.PondCAD.Engine.DetPond;
using DALSARIO.PondCAD.Engine.Misc;

namespace DALSARIO.PondCAD.Project
{
    /// <summary>
    /// Pond Detailing Develpoment
    /// </summary>
    public sealed class PondDetailingDevelopment : IMESSerialize, IMESCopy<PondDetailingDevelopment>
    {
        /// <summary>
        /// Read only by GetVolumeCalculator, through its Type, to choose below- or above-ground
        /// variants; with a null parent those two detailing types end up as NaN in Calculate.
        /// </summary>
        private BaseOSDProject _parent = null;

        /// <summary>
        /// Holds only the Irregular entry; AreaProvider reads that key, and the whole map is handed
        /// to PondSerializerHelper for saving and loading.
        /// </summary>
        public Dictionary<PondDetailingType, IPondAreaProvider> areaProviders = new Dictionary<PondDetailingType, IPondAreaProvider>()
        {
            {
                PondDetailingType.Irregular, new IrregularPond()
            },
        };

        /// <summary>
        /// Getter-only, so the ratio object itself is never replaced; ResetToDefault and
        /// Deserialize change its Numerator and Denominator in place.
        /// </summary>
        public SideSlopeRatio SideSlope { get; } = new SideSlopeRatio();

        // Circular Pipe
        public readonly CircularPipeDetailingData CircularPipeDetailingData = new CircularPipeDetailingData();
        // UDrain/Drain
        public readonly DrainDetailingData DrainDetailingData = new DrainDetailingData();
        /// <summary>
        /// Written and read only in the version-3 part of the stream, after all the version-2
        /// fields.
        /// </summary>
        public readonly RectPipeDetailingData RectPipeDetailingData = new RectPipeDetailingData();

        public PondDetailingDevelopment(BaseOSDProject parent)
        {
            _parent = parent;
            // Defaults are applied on construction; a later Deserialize overwrites only the fields
            // its stream version contains.
            ResetToDefault();
        }

        public IPondAreaProvider AreaProvider
        {
            get
            {
                return areaProviders[PondDetailingType.Irregular];
            }
        }

        public void ResetToDefault()
        {
            // Pond Details
            Volume = double.NaN;

            DepthOfWater = double.NaN;

            Length = 20.00;
            Width = 5.00;
            // Default side slope of 1 over 4; only the above-ground rectangular calculator uses
            // it, through InverseRatio.
            SideSlope.Numerator = 1;
            SideSlope.Denominator = 4;

            // 600 mm expressed in metres, giving 0.6.
            Depth = 600 / 1000d;

            // Dtop and Dbottom feed only the circular calculators; the below-ground one takes just
            // Dtop.
            Dtop = 10.00;
            Dbottom = 5.00;
        }

        /// <summary>
        /// Check if able to enter Input data
        /// </summary>
        public bool InputEnabled
        {
            get;set;
        }

        /// <summary>
        /// Detailing Type
        /// </summary>
        public PondDetailingType DetailingType
        {
            get;
            set;
        }

        /// <summary>
        /// Depth
        /// </summary>
        public double Depth
        {
            get;
            set;
        }

        /// <summary>
        /// Volume calculated(m3)
        /// </summary>
        public double Volume
        {
            get;
            set;
        }
        
        public double DepthOfWater
        {
            get;
            set;
        }

        /// <summary>
        /// Length (m)
        /// </summary>
        public double Length
        {
            get;
            set;
        }

        /// <summary>
        /// Width (m)
        /// </summary>
        public double Width
        {
            get;
            set;
        }

        /// <summary>
        /// D1 radius (m)
        /// </summary>
        public double Dtop
        {
            get;
            set;
        }

        /// <summary>
        /// D2 radius (m)
        /// </summary>
        public double Dbottom
        {
            get;
            set;
        }

        /// <summary>
        /// Depth that applies to the chosen type. The circular pipe Diameter, the rectangle pipe
        /// Height or the drain dEnd replace Depth for those three types, and every other type
        /// returns Depth. For example, a CircularPipe with Diameter 0.45 gives 0.45 even when Depth
        /// is 0.6. PondSizingDevelopment.CalculcatePriOutLet_Ho subtracts from this value.
        /// </summary>
        public double PondDepth
        {
            get
            {
                var d = this.Depth;

                if (this.DetailingType == PondDetailingType.CircularPipe)
                {
                    d = this.CircularPipeDetailingData.Diameter;
                }
                if (this.DetailingType == PondDetailingType.RectanglePipe)
                {
                    d = this.RectPipeDetailingData.Height;
                }
                if (this.DetailingType == PondDetailingType.DetDrain)
                {
                    d = this.DrainDetailingData.dEnd;
                }
                return d;
            }
        }

        /// <summary>
        /// Pond volume calculator
        /// </summary>
        /// <returns>Volume Calculator</returns>
        public IPondVolumeCalculator GetVolumeCalculator()
        {
            switch (this.DetailingType)
            {
                case PondDetailingType.Rectangular:
                    // A parent OSD type of Below gets the below-ground volume without side slope;
                    // any other OSD type gets the above-ground one, which also takes the inverse
                    // side slope.
                    if (this._parent.Type.Type == OSDType.Below)
                    {
                        return new BelowGroundRectangularPondVolume(this.Length, this.Width, this.Depth);
                    }

                    return new AboveGroundRectangularPondVolume(this.Length, this.Width, this.Depth, this.SideSlope.InverseRatio);
                case PondDetailingType.Circular:

                    if (this._parent.Type.Type == OSDType.Below)
                    {
                        return new BelowGroundCircularPondVolume(this.Dtop, this.Depth);
                    }

                    return new AboveGroundCircularPondVolume(this.Dtop, this.Dbottom, this.Depth);

                case PondDetailingType.Irregular:
                    // The irregular calculator takes one flat array: Depth, the provider's Count,
                    // then all its depths, then all its areas. With Depth 1.0, Count 2, depths 0
                    // and 0.5 and areas 40 and 55, it receives {1.0, 2, 0, 0.5, 40, 55}. If
                    // AreaProvider is not an IrregularPond, the cast yields null and the next line
                    // throws, which Calculate turns into NaN.
                    var lst = new List<double>() { this.Depth };
                    var pond = this.AreaProvider as IrregularPond;
                    lst.Add(pond.Count);
                    lst.AddRange(pond.Depths);
                    lst.AddRange(pond.Areas);

                    return new IrregularPondVolume(lst.ToArray());
                // UDrain/Drain
                case PondDetailingType.DetDrain:
                    return new UDrainPondVolume(this.DrainDetailingData.dStart,
                                                this.DrainDetailingData.dEnd,
                                                this.DrainDetailingData.DrainWidth,
                                                this.DrainDetailingData.DrainLength);

                // Circular Pipe
                case PondDetailingType.CircularPipe:
                    return new CircularPipeVolume(this.CircularPipeDetailingData.Diameter,
                                                  this.CircularPipeDetailingData.Length,
                                                  this.CircularPipeDetailingData.Number);
                case PondDetailingType.RectanglePipe:
                    return new RectanglePipeVolume(this.RectPipeDetailingData.Width,
                                                  this.RectPipeDetailingData.Height,
                                                  this.RectPipeDetailingData.Length,
                                                  this.RectPipeDetailingData.Number);
            }

            // Any DetailingType without a case returns null; Calculate and CalDepthOfWater then
            // throw on the null and store NaN.
            return null;
        }

        /// <summary>
        /// Pond volume calculator
        /// </summary>
        /// <returns>Volume</returns>
        public double Calculate()
        {
            try
            {
                // Any exception, whether from building the calculator or from GetVolume, is
                // swallowed and leaves Volume as NaN. The method returns the stored property, so
                // the return value and Volume always agree.
                var calc = this.GetVolumeCalculator();
                this.Volume = calc.GetVolume();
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
                var calc = this.GetVolumeCalculator();

                // For example, a calculator result of 0.850 is stored as 0.851; the 0.001 is added
                // only on success, and failures store NaN.
                this.DepthOfWater = calc.GetDepthOfWater(RequiredSSR) + 0.001; //added 1mm to resolve the issue that depth of water appeared to be <1.000 but after OK button clicked, it becomes <1.000
            }
            catch
            {
                this.DepthOfWater = double.NaN;
            }
            return DepthOfWater;
        }

        #region Serializer

        public void Serialize(BinaryWriter writer)
        {
            // Always writes version 3; Deserialize still accepts versions 1 and 2.
            int version = 3;
            writer.Write(version);

            // Stream layout: area providers, DetailingType as int, Length, Width, Depth, side
            // slope, Dtop, Dbottom, circular pipe data, drain data, InputEnabled, then rectangle
            // pipe data. BinaryWriter writes no field markers, so the reading side must follow
            // exactly this order.
            SerializeVer3(writer);
        }

        private void SerializeVer3(BinaryWriter writer)
        {
            SerializeVer2(writer);
            RectPipeDetailingData.Serialize(writer);
        }
        private void SerializeVer2(BinaryWriter writer)
        {
            PondSerializerHelper.Serialize(this.areaProviders, writer);

            // Stored as its integer value, so renumbering PondDetailingType would change the
            // meaning of saved files.
            writer.Write((int)DetailingType);
            writer.Write(Length);
            writer.Write(Width);
            writer.Write(Depth);
            this.SideSlope.Serialize(writer);
            writer.Write(Dtop);
            writer.Write(Dbottom);

            // Circular Pipe
            this.CircularPipeDetailingData.Serialize(writer);

            // UDrain/Drain
            this.DrainDetailingData.Serialize(writer);

            // Version 3.4.0.130523
            writer.Write(InputEnabled);
        }

        private void DeserializeVer3(BinaryReader reader)
        {
            // Mirrors SerializeVer3: the version-2 fields first, then the rectangle pipe data. A
            // change on one side must be made on the other, or every later read shifts.
            Deserializever2(reader);
            RectPipeDetailingData.Deserialize(reader);
        }

        private void Deserializever2(BinaryReader reader)
        {
            PondSerializerHelper.Deserialize(this.areaProviders, reader);

            DetailingType = (PondDetailingType)reader.ReadInt32();
            Length = reader.ReadDouble();
            Width = reader.ReadDouble();
            Depth = reader.ReadDouble();
            SideSlope.Deserialize(reader);
            Dtop = reader.ReadDouble();
            Dbottom = reader.ReadDouble();

            // Circular Pipe
            this.CircularPipeDetailingData.Deserialize(reader);

            // UDrain/Drain
            this.DrainDetailingData.Deserialize(reader);

            // Version 3.4.0.130523
            InputEnabled = reader.ReadBoolean();
        }

        private void Deserializever1(BinaryReader reader)
        {
            // A version-1 stream holds only the volume; all geometry keeps the defaults set by the
            // constructor.
            Volume = reader.ReadDouble();
        }

        public void Deserialize(BinaryReader reader)
        {
            int version = reader.ReadInt32();

            switch (version)
            {
                case 1:
                    Deserializever1(reader);
                    break;

                case 2:
                    Deserializever2(reader);
                    break;

                case 3:
                    DeserializeVer3(reader);
                    break;
                // An unknown version reads nothing beyond the version number and leaves every
                // property unchanged.
                default:
                    break;
            }
        }

        #endregion

        public void CopyTo(PondDetailingDevelopment target)
        {
            // Both copy directions use the same Copy.CopyObject helper with source and target
            // swapped.
            Copy.CopyObject<PondDetailingDevelopment>(this, target);
        }

        public void CopyFrom(PondDetailingDevelopment source)
        {
            Copy.CopyObject<PondDetailingDevelopment>(source, this);
        }
    }
}
