/*
 * Describes a pond's geometry for the selected detailing type and computes its storage volume and
 * water depth. DetailingType chooses the inputs passed to an IPondVolumeCalculator: length, width,
 * depth and side slope for rectangular ponds; Dtop and Dbottom for circular ponds; a depth–area
 * table from the area provider for irregular ponds; and the drain, circular-pipe or
 * rectangular-pipe data otherwise. For rectangular and circular ponds, the parent's OSD type picks
 * the below- or above-ground calculator. Calculate and CalDepthOfWater store their results in
 * Volume and DepthOfWater, falling back to NaN when the calculator throws. The binary format is at
 * version 3, and older versions are still read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using DALSARIO.Utilities.Interface;
using DALSARIO.PondCAD.Engine;
using DALSARIO.PondCAD.Engine.OSD;
using DALSARIO.PondCAD.Engine.DetPond;
using DALSARIO.PondCAD.Engine.Misc;

using DALSARIO.PondCAD.Project.OSD;

namespace DALSARIO.PondCAD.Project
{
    public sealed class PondDetailingDevelopment_MSMA2_SimplifiedMethod : IMESSerialize, IMESCopy<PondDetailingDevelopment_MSMA2_SimplifiedMethod>
    {
        private BaseOSDProject_MSMA2_SimplifiedMethod _parent;
        /// <summary>
        /// Holds only the Irregular entry; AreaProvider indexes it directly and
        /// PondSerializerHelper writes and reads the whole map.
        /// </summary>
        public Dictionary<PondDetailingType, IPondAreaProvider> areaProviders = new Dictionary<PondDetailingType, IPondAreaProvider>
            {
                {PondDetailingType.Irregular , new IrregularPond() }
            };

        public SideSlopeRatio SideSlope { get; } = new SideSlopeRatio();
        /// <summary>
        /// Circular pipe use
        /// </summary>
        public readonly CircularPipeDetailingData CircularPipeDetailingData = new CircularPipeDetailingData();
        /// <summary>
        /// U-drain use
        /// </summary>
        public readonly DrainDetailingData DrainDetailingData = new DrainDetailingData();
        /// <summary>
        /// Rectangle pipe use
        /// </summary>
        public readonly RectPipeDetailingData RectPipeDetailingData = new RectPipeDetailingData();

        /// <summary>
        /// ResetToDefault runs here so Volume and DepthOfWater start as NaN and the shape inputs
        /// have usable values.
        /// </summary>
        public PondDetailingDevelopment_MSMA2_SimplifiedMethod(BaseOSDProject_MSMA2_SimplifiedMethod parent)
        {
            _parent = parent;
            ResetToDefault();
        }


        #region public properties


        public IPondAreaProvider AreaProvider
        {
            get { return areaProviders[PondDetailingType.Irregular]; }
        }

        /// <summary>
        /// Sets the slope to 1:4 and the shape sizes, but leaves DetailingType, the pipe and drain
        /// data and the irregular table unchanged.
        /// </summary>
        public void ResetToDefault()
        {
            this.Volume = double.NaN;
            this.DepthOfWater = double.NaN;
            this.Length = 20;
            this.Width = 5;
            this.SideSlope.Numerator = 1.0;
            this.SideSlope.Denominator = 4.0;
            this.Depth = 0.6;
            this.Dtop = 10;
            this.Dbottom = 5;
        }

        public PondDetailingType DetailingType { get; set; }

        public bool InputEnabled { get; set; }

        /// <summary>
        /// Pond depth
        /// </summary>
        public double Depth { get; set; }

        public double Volume { get; set;}

        public double DepthOfWater { get; set; }

        /// <summary>
        /// length of rectangle pond
        /// </summary>
        public double Length { get; set; }


        /// <summary>
        /// width of rectangle pond
        /// </summary>
        public double Width { get; set; }

        /// <summary>
        /// Diameter of circle pond
        /// </summary>
        public double Dtop { get; set; }
        
        public double Dbottom { get; set; }



        /// <summary>
        /// Pipe and drain types take their height from their own data (pipe diameter, rectangle
        /// height, drain dEnd) instead of Depth.
        /// </summary>
        public double PondDepth
        {
            get
            {
                double result = Depth;
                if (this.DetailingType == PondDetailingType.CircularPipe)
                {
                    result = this.CircularPipeDetailingData.Diameter;
                }

                if (this.DetailingType == PondDetailingType.RectanglePipe)
                {
                    result = this.RectPipeDetailingData.Height;
                }

                if (this.DetailingType == PondDetailingType.DetDrain)
                {
                    result = this.DrainDetailingData.dEnd;
                }

               

                return result;
            }
        }

        #endregion

        /// <summary>
        /// Builds the same shape as GetVolumeCalculator, but with the freeboard passed in where the
        /// depth goes, and for a sloped circular pond the diameter at the usable level as its bottom.
        /// This gives the volume above the usable level. It returns null for every type
        /// except Rectangular and Cicular.
        /// </summary>
        private IPondVolumeCalculator GetParamsEffectiveVolume(double freeboard)
        {
            switch (this.DetailingType)
            {
                case PondDetailingType.Rectangular:
                    if(this._parent.Type.Type == OSDType.Below)
                    {
                        return new BelowGroundRectangularPondVolume(Length, Width, freeboard);
                    }
                    else
                    {
                        return new AboveGroundRectangularPondVolume(Length, Width, freeboard, SideSlope.InverseRatio);
                    }
                case PondDetailingType.Circular:
                    if (this._parent.Type.Type == OSDType.Below)
                    {
                        return new BelowGroundCircularPondVolume(Dtop, freeboard);
                    }
                    else
                    {
                        // The bottom diameter is interpolated linearly down to the freeboard
                        // depth; with Dtop 10, Dbottom 5, Depth 0.6 and freeboard 0.15, it is 10 −
                        // 5 × 0.15 / 0.6 = 8.75.
                        return new AboveGroundCircularPondVolume(Dtop, Dtop - (Dtop - Dbottom) * freeboard / Depth, freeboard);
                    }
                default:
                    return null;
            }
        }


        public IPondVolumeCalculator GetVolumeCalculator()
         {
            var detType = this.DetailingType;
            switch (detType)
            {
                case PondDetailingType.Rectangular:
                    if (this._parent.Type.Type == OSDType.Below)
                    {
                        return new BelowGroundRectangularPondVolume(Length, Width, Depth);
                    }
                    else
                    {
                        return new AboveGroundRectangularPondVolume(Length, Width, Depth, SideSlope.InverseRatio);
                    }
                case PondDetailingType.Circular:
                    if (this._parent.Type.Type == OSDType.Below)
                    {
                        return new BelowGroundCircularPondVolume(Dtop, Depth);
                    }
                    else
                    {
                        return new AboveGroundCircularPondVolume(Dtop, Dbottom, Depth);
                    }

                case PondDetailingType.Irregular:

                    // Parameter layout: [Depth, point count, every depth, then every area], built
                    // from the irregular area provider.
                    List<double> paras = new List<double> { Depth };
                    IrregularPond tmpIregPond = AreaProvider as IrregularPond;
                    paras.Add(tmpIregPond.Count);
                    paras.AddRange(tmpIregPond.Depths);
                    paras.AddRange(tmpIregPond.Areas);
                    return new IrregularPondVolume(paras.ToArray());


                case PondDetailingType.DetDrain:
                    return new UDrainPondVolume(DrainDetailingData.dStart, DrainDetailingData.dEnd, DrainDetailingData.DrainWidth, DrainDetailingData.DrainLength);
 
                case PondDetailingType.CircularPipe:
                    return new CircularPipeVolume(CircularPipeDetailingData.Diameter, 
                        CircularPipeDetailingData.Length, CircularPipeDetailingData.Number);

                case PondDetailingType.RectanglePipe:
                    return new RectanglePipeVolume(
                      RectPipeDetailingData.Width,
                      RectPipeDetailingData.Height,
                      RectPipeDetailingData.Length,
                      RectPipeDetailingData.Number
                      );
                // Unhandled types yield null; CalculateVolume and CalDepthOfWater then fail on the
                // null call and report NaN.
                default:
                    return null;
            }
        }

        /// <summary>
        /// Returns null for types without a freeboard shape. Otherwise it returns the full volume
        /// minus the volume of the freeboard-deep shape. That shape's GetVolume is not guarded, so
        /// any exception from it reaches the caller. A NaN full volume gives a NaN result.
        /// </summary>
        public double? CalculateEffectiveTankVolume(double freboard)
        {
            var pondVolumeCalculator = GetParamsEffectiveVolume(freboard);
            if(pondVolumeCalculator == null)
            {
                return null;
            }
           var dInvertwall = pondVolumeCalculator.GetVolume();
            return (CalculateVolume() - dInvertwall);
        }

        /// <summary>
        /// Any exception, including a null calculator, turns into NaN rather than reaching the
        /// caller.
        /// </summary>
        private double CalculateVolume()
        {
            try
            {
                var volumeCalculator = GetVolumeCalculator();
                return volumeCalculator.GetVolume();
            }
            catch
            {
                return double.NaN;
            }
        }

        public double Calculate()
        {
            this.Volume = this.CalculateVolume();
            return this.Volume;
        }

        public double CalDepthOfWater(double RequiredSSR)
        {
            try
            {
                var volumeCalculator = GetVolumeCalculator();
                // 0.001 is added to the calculator's depth for the required storage.
                this.DepthOfWater = volumeCalculator.GetDepthOfWater(RequiredSSR) + 0.001;
            }
            catch
            {
                this.DepthOfWater = double.NaN;
            }
            return this.DepthOfWater;
        }

        #region "IMESSerialize"
        /// <summary>
        /// Volume and DepthOfWater are not written; they must be recomputed after loading.
        /// </summary>
        public void Serialize(BinaryWriter writer)
        {
            int _version = 3;
            writer.Write(_version);
            PondSerializerHelper.Serialize(areaProviders, writer);
            writer.WriteEnum(this.DetailingType);
            writer.Write(this.Length);
            writer.Write(this.Width);
            writer.Write(this.Depth);
            writer.Write(this.SideSlope);

            writer.Write(this.Dtop);
            writer.Write(this.Dbottom);

            writer.Write(this.CircularPipeDetailingData);
            writer.Write(this.RectPipeDetailingData);
            writer.Write(this.DrainDetailingData);

            writer.Write(InputEnabled);
        }

        private void DeserializeVer2(BinaryReader reader)
        {
            PondSerializerHelper.Deserialize(areaProviders, reader);
            this.DetailingType = reader.ReadEnum<PondDetailingType>();
            this.Length = reader.ReadDouble();
            this.Width = reader.ReadDouble();
            this.Depth = reader.ReadDouble();
            reader.Read(this.SideSlope);

            this.Dtop = reader.ReadDouble();
            this.Dbottom = reader.ReadDouble();

            reader.Read(this.CircularPipeDetailingData);
            reader.Read(this.RectPipeDetailingData);
            reader.Read(this.DrainDetailingData);

            InputEnabled = reader.ReadBoolean();
        }

        /// <summary>
        /// Version 1 holds only a stored volume, and versions 2 and 3 share one layout. An unknown
        /// version returns without reading anything.
        /// </summary>
        public void Deserialize(BinaryReader reader)
        {
            int _version = reader.ReadInt32();
            try
            {
                switch (_version)
                {
                    case 1:
                        this.Volume = reader.ReadDouble();
                        break;
                    case 2:
                    case 3:
                        DeserializeVer2(reader);
                        break;
                    default:
                        return;
                }
            }
            finally
            {
                // Runs even when the switch returns, so versions 1 and 2 (and any value of 2 or
                // less) take Depth from the irregular area provider's depth.
                if (_version <= 2)
                {
                    this.Depth = this.AreaProvider.PondDepth;
                }
            }
        }
        #endregion



        #region IMESCopy members
        public void CopyTo(PondDetailingDevelopment_MSMA2_SimplifiedMethod target)
        {
            // The member-by-member transfer is left to Copy.CopyObject; CopyFrom runs the same
            // call with source and target swapped.
            Copy.CopyObject(this, target);
        }

        public void CopyFrom(PondDetailingDevelopment_MSMA2_SimplifiedMethod source)
        {
            Copy.CopyObject(source, this);
        }
        #endregion
    }
}
