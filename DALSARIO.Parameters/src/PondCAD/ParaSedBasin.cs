/*
 * Holds sediment basin sizing settings for a property grid and stores them in a versioned binary
 * form. The constructor applies LoadDefaults, and none of the setters check ranges. Serialize
 * always writes version 3; Deserialize accepts versions 1 to 3, and version 3 reuses the version 2
 * reader before adding the settling-zone fields, so reading an older stream leaves those two
 * settling-zone values as they were before the call.
 */
using System;
using System.ComponentModel;
using System.IO;
using DALSARIO.Utilities;
using DALSARIO.Utilities.Interface;
using Copy = DALSARIO.Utilities.Interface.Copy;

namespace DALSARIO.Parameters.PondCAD
{
    public class ParaSedBasin : IMESSerialize, IMESCopy<ParaSedBasin>
    {
        public ParaSedBasin()
        {
            LoadDefaults();
        }

        /// <summary>
        /// Sets every serialized property: ratios 200 and 2, depths 0.6 m and 0.3 m, a riser head
        /// of 300 mm, and the percentage method at 50 percent.
        /// </summary>
        public void LoadDefaults()
        {
            //shape stuff
            L1Y1 = 200;
            L1W1 = 2;

            minimumSettlingDepth = 0.6;
            minimumSedimentStorageDepth = 0.3;
            RiserPipeHead = 300;
            SettlingZoneVolCalcMethod = VolCalcMethod.Percentage;
            SettlingZoneVolPercentage = 50;
        }
        
        /// <summary>
        /// The leading tab characters in the category names give four tabs for this group, three
        /// for Basin Sizing and two for Outlet; where categories are ordered by ordinal text
        /// comparison, more tabs sort a group earlier.
        /// </summary>
        [Category("\t\t\t\tSettling Zone Dimension"), DisplayName("Maximum of L1/y1"), PropertyOrder(1), 
        Description("Maximum of Length L1 to Depth y1 ratio")]
        public double L1Y1 { get; set; }

        [Category("\t\t\t\tSettling Zone Dimension"),DisplayName("Minimum of L1/W1"), PropertyOrder(2), 
        Description("Minimum of Length L1 to Width W1 ratio")]
        public double L1W1 { get; set; }

        [Category("\t\t\tBasin Sizing"), DisplayName("Minimum Settling Depth (m)"), PropertyOrder(1),
        Description("")]
        public double minimumSettlingDepth { get; set; }

        [Category("\t\t\tBasin Sizing")]
        [PropertyOrder(2)]
        [DisplayName("Minimum Sediment Storage Depth (m)")]
        [Description("")]
        public double minimumSedimentStorageDepth { get; set; }

        [Category("\t\t\tBasin Sizing")]
        [PropertyOrder(3)]
        [DisplayName("Settling Zone Volume Calculation Method")]
        [Description("For Wet Sediment Basin Only. " + "\n" + "Adjustable: In Percentage(%). " + "\n" + "Table Based: Based on Design Storm Event (Table 12.19)")]
        public VolCalcMethod SettlingZoneVolCalcMethod { get; set; }

        /// <summary>
        /// RefreshProperties.All makes the property grid re-query every property after this value
        /// changes.
        /// </summary>
        [Category("\t\t\tBasin Sizing")]
        [PropertyOrder(4)]
        [DisplayName("Settling Zone Volume Percentage (%)")]
        [Description("Recommended Settling Zone Volume Percentage: 50% (of the total volume)")]
        [RefreshProperties(RefreshProperties.All)]
        public double SettlingZoneVolPercentage { get; set; }

        [Category("\t\tOutlet")]
        [PropertyOrder(1)]
        [DisplayName("Riser Pipe Head (mm)")]
        [Description("Height between top of pipe and spillway crest level (Dry Sediment Only)")]
        public int RiserPipeHead { get; set; }

        #region Serialize & Deserialize
        /// <summary>
        /// Field order and types define format version 3 and must match DeserializeVer3: double,
        /// double, double, double, int, int, double.
        /// </summary>
        public void Serialize(BinaryWriter writer)
        {
            writer.Write(3); //Version
            writer.Write(L1Y1);
            writer.Write(L1W1);

            writer.Write(minimumSettlingDepth);
            writer.Write(minimumSedimentStorageDepth);
            writer.Write(RiserPipeHead);

            writer.Write((int)SettlingZoneVolCalcMethod);
            writer.Write(SettlingZoneVolPercentage);
        }

        /// <summary>
        /// The leading Int32 selects the reader; any version other than 1, 2 or 3 throws.
        /// </summary>
        public void Deserialize(BinaryReader reader)
        {
            int version = reader.ReadInt32();
            switch (version)
            {
                case 1:
                    DeserializeVer1(reader);
                    break;

                case 2:
                    DeserializeVer2(reader);
                    break;

                case 3:
                    DeserializeVer3(reader);
                    break;

                default:
                    throw new Exception("Invalid Version : DALSARIO.Parameters.PondCAD.ParaPond.Deserialize");
            }
        }

        /// <summary>
        /// In version 1 streams the two ratios were stored as Int32 values, so they are read as
        /// integers and widened to double; reading them as doubles would shift every later field.
        /// </summary>
        private void DeserializeVer1(BinaryReader reader)
        {
            this.L1Y1 = reader.ReadInt32();
            this.L1W1 = reader.ReadInt32();

            this.minimumSettlingDepth = reader.ReadDouble();
            this.minimumSedimentStorageDepth = reader.ReadDouble();
            this.RiserPipeHead = reader.ReadInt32();
        }

        /// <summary>
        /// Same layout as version 1 except that both ratios are doubles.
        /// </summary>
        private void DeserializeVer2(BinaryReader reader)
        {
            this.L1Y1 = reader.ReadDouble();
            this.L1W1 = reader.ReadDouble();

            this.minimumSettlingDepth = reader.ReadDouble();
            this.minimumSedimentStorageDepth = reader.ReadDouble();
            this.RiserPipeHead = reader.ReadInt32();
        }
        
        private void DeserializeVer3(BinaryReader reader)
        {
            this.DeserializeVer2(reader);

            // The method is cast from its stored Int32 with no range check.
            this.SettlingZoneVolCalcMethod = (VolCalcMethod)reader.ReadInt32();
            this.SettlingZoneVolPercentage = reader.ReadDouble();
        }
        
        #endregion Serialize & Deserialize

        #region IMESCopy

        /// <summary>
        /// Both copy directions delegate to Copy.CopyObject with source and target swapped.
        /// </summary>
        public void CopyTo(ParaSedBasin target)
        {
            Copy.CopyObject(this, target);
        }

        public void CopyFrom(ParaSedBasin source)
        {
            Copy.CopyObject(source, this);
        }

        #endregion IMESCopy
    }
}
