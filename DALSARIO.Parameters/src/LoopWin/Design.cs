/*
 * Holds pipe diameter settings: a minimum, maximum and increment shown in the property grid, plus
 * a hidden list of diameters that nothing here derives from the other three. Serialize writes
 * version 2, which is the three doubles followed by a count and that many list values. Deserialize
 * also accepts version 1, which has only the three doubles and leaves Diameters as it was.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.Utilities;
using DALSARIO.Utilities.Interface;
using System.Windows.Forms;
using System.ComponentModel;
using System.IO;

namespace DALSARIO.Parameters.LoopWin
{
    [TypeConverter(typeof(PropertiesDeluxeTypeConverter))]
    public class Design : IMESSerialize, IMESCopy<Design>
    {
        public Design()
        {
            LoadDefaults();
        }

        public void LoadDefaults()
        {
            MinDiameter = 100;
            MaxDiameter = 200;
            IncrementalDiameter = 25;
            // Ten default entries, from 100 to 600; the values are not checked against MinDiameter
            // or MaxDiameter.
            Diameters = new List<double>(new double[] { 100, 150, 200, 250, 300, 350, 400, 450, 500, 600 });
        }

        #region Properties
        [Category("General")]
        [DisplayName("Minimum Diameter, mm")]
        [PropertyOrder(1)]
        [Description("Minimum diameter of the pipe.")]
        public double MinDiameter { get; set; }

        [Category("General")]
        [DisplayName("Maximum Diameter, mm")]
        [PropertyOrder(2)]
        [Description("Maximum diameter of the pipe.")]
        public double MaxDiameter { get; set; }

        [Category("General")]
        [DisplayName("Incremental Diameter, mm")]
        [PropertyOrder(3)]
        [Description("Incremental diameter of the pipe.")]
        public double IncrementalDiameter { get; set; }

        [Browsable(false)]
        public List<double> Diameters { get; set; }
        #endregion

        #region Save/Load
        public void Serialize(BinaryWriter writer)
        {
            int iValue = 2;
            writer.Write(iValue);

            writer.Write(MinDiameter);
            writer.Write(MaxDiameter);
            writer.Write(IncrementalDiameter);

            // The count prefix tells DeserializeVer2 how many doubles follow.
            writer.Write(Diameters.Count);
            for (int i = 0; i < Diameters.Count; i++)
            {
                writer.Write(Diameters[i]);
            }
        }

        public void Deserialize(BinaryReader reader)
        {
            int ver = reader.ReadInt32();
            switch (ver)
            {
                case 1:
                    // Diameters is not read for version 1, so it keeps its current contents,
                    // normally the defaults set by the constructor.
                    DeserializeVer1(reader);
                    break;
                case 2:
                    DeserializeVer2(reader);
                    break;
                default:
                    // Any version other than 1 or 2 throws right after the version number is read.
                    throw new Exception("Invalid Version : DALSARIO.Parameters.LoopWin.Design.Deserialize");
            }
        }

        private void DeserializeVer1(BinaryReader reader)
        {
            MinDiameter = reader.ReadDouble();
            MaxDiameter = reader.ReadDouble();
            IncrementalDiameter = reader.ReadDouble();
        }

        private void DeserializeVer2(BinaryReader reader)
        {
            // Version 2 begins with the version 1 fields, so reusing that reader keeps the field
            // order identical to Serialize.
            DeserializeVer1(reader);

            // A fresh list replaces the old one, so stored values are not appended to the
            // defaults; a count of zero leaves it empty.
            Diameters = new List<double>();
            int iCount = reader.ReadInt32();
            for (int i = 0; i < iCount; i++)
            {
                Diameters.Add(reader.ReadDouble());
            }
        }
        #endregion

        public void CopyTo(Design target)
        {
            Copy.CopyObject(this, target);
        }

        public void CopyFrom(Design source)
        {
            Copy.CopyObject(source, this);
        }
    }
}
