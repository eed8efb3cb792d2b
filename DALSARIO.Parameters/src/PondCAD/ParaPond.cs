/*
 * Holds pond sizing and outlet defaults: maximum and minimum pond top area as percentages, a
 * freeboard, a pipe culvert value and an integer pipe gradient. Each setter silently drops
 * out-of-range input, while LoadDefaults and the deserializers write the backing fields directly.
 * Serialize writes a version-6 record. Deserialize accepts versions 1 to 6, whose layouts differ
 * in which fields they carry, and fields a version lacks keep their current values. Copying goes
 * through Copy.CopyObject.
 */
using System;
using System.ComponentModel;
using System.IO;
using DALSARIO.Utilities.Interface;
using DALSARIO.Utilities;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Drawing.Design;

namespace DALSARIO.Parameters.PondCAD
{
    [TypeConverter(typeof(PropertiesDeluxeTypeConverter))]
    public class ParaPond : IMESSerialize, IMESCopy<ParaPond>
    {
        /// <summary>
        /// Initialize an instance with default values.
        /// </summary>
        public ParaPond()
        {
            LoadDefaults();
        }


        #region Properties

        double freeboard;
        /// <summary>
        /// Stored as a percentage from 0 to 100, not as a fraction; PondAreaInPercentage gives the
        /// fraction.
        /// </summary>
        double pondArea; // in percentage 
        double minPondArea; // in percentage
        double pipeCulvert;
        int pipeGradient;

        /// <summary>
        /// Loads the default values.
        /// </summary>
        public void LoadDefaults()
        {
            // The first three match the DefaultValue attributes on their properties (300, 5 and
            // 3). Change each pair together, or the property grid's reset and non-default marking
            // will disagree with a freshly built instance.
            freeboard = 300.0;
            pondArea = 5.0;
            minPondArea = 3.0;
            pipeCulvert = 0.012;
            pipeGradient = 1;
        }

        [Category("Pond Sizing")]
        [DisplayName("Max. Pond Top Area (%)")]
        [PropertyOrder(1)]
        [Description("Suggested maximum pond area as percentage of total area.")]
        [DefaultValue(5.0)]
        public double PondArea
        {
            get { return pondArea; }
            set
            {
                // Values outside 0 to 100, and NaN, are ignored and the old value is kept; e.g.
                // 120 leaves 5.0. Only this range is checked, and the value is not compared with
                // MinPondArea.
                if (value >= 0.0 && value <= 100.0)
                    pondArea = value;
            }
        }

        [Category("Pond Sizing")]
        [DisplayName("Min. Pond Top Area (%)")]
        [PropertyOrder(2)]
        [Description("Suggested minimum pond area as percentage of total area.")]
        [DefaultValue(3.0)]
        public double MinPondArea
        {
            get { return minPondArea; }
            set
            {
                if (value >= 0.0 && value <= 100.0)
                    minPondArea = value;
            }
        }

        [Browsable(false)]
        public double PondAreaInPercentage
        {
            // Divides by 100, so the default 5.0 yields 0.05.
            get { return pondArea / 100.0; }
        }

        #region Secondary Outlet

        [Category("Secondary Outlet")]
        [DisplayName("Freeboard (mm)")]
        [PropertyOrder(2)]
        [Description("Freeboard")]
        [DefaultValue(300.0)]
        public double Freeboard
        {
            get { return freeboard; }
            set
            {
                // Zero is accepted; negative input is ignored.
                if (value >= 0)
                {
                    freeboard = value;
                }
            }
        }

        #endregion

        #region Outlet Design

        [Category("Outlet Design")]
        [DisplayName("Pipe Culvert, n")]
        [PropertyOrder(1)]
        [Description("Default value of pipe culvert.")]
        [Browsable(false)]
        public double PipeCulvert
        {
            get { return pipeCulvert; }
            set
            {
                // Must stay strictly positive; zero or negative input keeps the old value.
                if (value > 0.0)
                {
                    pipeCulvert = value;
                }
            }
        }

        [Category("Outlet Design")]
        [DisplayName("Default Pipe Gradient")]
        [PropertyOrder(2)]
        [Description("Default value of pipe gradient.")]
        [Browsable(false)]
        public int PipeGradient
        {
            get { return pipeGradient; }
            set
            {
                if (value > 0)
                {
                    pipeGradient = value;
                }
            }
        }
        #endregion
        #endregion

        #region Serialize and Deserialize

        public void Serialize(BinaryWriter writer)
        {
            const int _VERSION_ = 6;

            writer.Write(_VERSION_);

            // Field order matches DeserializeVer6: freeboard, pondArea, pipeCulvert, pipeGradient
            // as Int32, then minPondArea. minPondArea is the one field DeserializeVer6 reads on
            // top of version 5.
            writer.Write(freeboard);
            writer.Write(pondArea);
            writer.Write(pipeCulvert);
            writer.Write(pipeGradient);
            writer.Write(minPondArea);
        }

        public void Deserialize(BinaryReader reader)
        {
            int _VER_ = reader.ReadInt32();

            // The versions do not form one chain. Version 2 extends 1 with two booleans, and
            // versions 3 and 4 build on 2. Version 5 lays out its fields without the booleans, and
            // 6 builds on 5.
            if (_VER_ == 1) DeserializeVer1(reader);
            else if (_VER_ == 2) DeserializeVer2(reader);
            else if (_VER_ == 3) DeserializeVer3(reader);
            else if (_VER_ == 4) DeserializeVer4(reader);
            else if (_VER_ == 5) DeserializeVer5(reader);
            else if (_VER_ == 6) DeserializeVer6(reader);
            else
                throw new Exception("Invalid Version : DALSARIO.Parameters.PondCAD.ParaPond.Deserialize");
        }

        private void DeserializeVer1(BinaryReader reader)
        {
            freeboard = reader.ReadDouble();
            pondArea = reader.ReadDouble();
        }

        private void DeserializeVer2(BinaryReader reader)
        {
            freeboard = reader.ReadDouble();
            pondArea = reader.ReadDouble();
            // Two booleans are read only to advance the stream; their values are discarded.
            reader.ReadBoolean();
            reader.ReadBoolean();
        }

        private void DeserializeVer3(BinaryReader reader)
        {
            DeserializeVer2(reader);

            pipeCulvert = reader.ReadDouble();
            // The gradient is stored as a double here, and the cast truncates toward zero; e.g.
            // 2.9 becomes 2.
            pipeGradient = (int)reader.ReadDouble();
        }

        private void DeserializeVer4(BinaryReader reader)
        {
            DeserializeVer2(reader);

            pipeCulvert = reader.ReadDouble();
            // Same as version 3, except that the gradient is stored as an Int32.
            pipeGradient = reader.ReadInt32();
        }

        private void DeserializeVer5(BinaryReader reader)
        {
            freeboard = reader.ReadDouble();
            pondArea = reader.ReadDouble();
            pipeCulvert = reader.ReadDouble();
            pipeGradient = reader.ReadInt32();
        }

        private void DeserializeVer6(BinaryReader reader)
        {
            DeserializeVer5(reader);
            minPondArea = reader.ReadDouble();
        }
        #endregion

        #region ICopy interface
        public void CopyTo(ParaPond target)
        {
            Copy.CopyObject(this, target);
        }

        public void CopyFrom(ParaPond source)
        {
            Copy.CopyObject(source, this);
        }
        #endregion
    }
}
