/*
 * Holds input limits for nodes and sewers: a node display size, a minimum node spacing in metres,
 * and a sewer length range whose setters keep the minimum strictly below the maximum. Values come
 * from constructor defaults, from one of three versioned binary layouts, or from another instance
 * by copying.
 */
using System;
using System.ComponentModel;
using System.IO;
using DALSARIO.Utilities;
using DALSARIO.Utilities.Interface;

namespace DALSARIO.Parameters.SewNet
{
    [TypeConverter(typeof(PropertiesDeluxeTypeConverter))]
    public class InputLimit : IMESSerialize, IMESCopy< InputLimit  >
    {
        private double minSewerLength;
        private double maxSewerLength;
        #region constructors

        public InputLimit()
        {
            LoadDefaults();
        }
        
        #endregion
		#region Load Defaults

		/// <summary>
		/// Assigns the length fields directly, because on a new object both start at 0 and setting
		/// MinSewerLength to 1 through its property would be rejected, since 1 is not below 0.
		/// </summary>
		public void LoadDefaults()
		{			
			NodeDisplaySize			= 1500;
			MinNodeSpacing			= 1;
			minSewerLength			= 1;
            maxSewerLength			= 100;		
		} 

		#endregion

        #region PROPERTIES
        
        [Category("Node")]
        [DisplayName("Display Size")]
        [PropertyOrder(1)]
        [Browsable(false)]
        public double NodeDisplaySize { get; set; }

        [Category("Node")]
        [DisplayName("Minimum Node Spacing, m")]
        [PropertyOrder(2)]
        public double MinNodeSpacing{ get; set;}
       

        [Category("Sewer")]
        [DisplayName("Minimum Sewer Length, m")]
        [PropertyOrder(1)]        
        public double MinSewerLength
        {
            get
            {
                return minSewerLength;
            }
            // Silently ignores values not strictly below the current maximum; with defaults 1 and
            // 100, setting 150 leaves 1, so moving the range to 150–300 means setting
            // MaxSewerLength first.
            set
            {
                if (value < maxSewerLength)
                {
                    minSewerLength = value;
                }
            }
        }
        
        [Category("Sewer")]
        [DisplayName("Maximum Sewer Length, m")]
        [PropertyOrder(2)]        
        public double MaxSewerLength
        {
            get
            {
                return maxSewerLength;
            }
            // Likewise ignores values not strictly above the current minimum; setting 0.5 while
            // the minimum is 1 keeps the old maximum.
            set
            {
                if(value > minSewerLength)
                {
                    maxSewerLength = value;
                }
            }
        }

        #endregion
        #region ISerialise (BinaryWriter) Write

        public void Serialize(BinaryWriter writer)
        {
            int intVersionCurr = 3;
            writer.Write(intVersionCurr);// Always write the latest version
            writer.Write(NodeDisplaySize);
			writer.Write(MinNodeSpacing);
            writer.Write(minSewerLength);
            writer.Write(maxSewerLength);
        }

        #endregion
        #region ISerialise (BinaryReader) Read & Write

        /// <summary>
        /// Each version is a full layout rather than a chain, and fields a version lacks keep their
        /// current values; for example, version 1 leaves NodeDisplaySize at 1500 and MinNodeSpacing
        /// at 1 on a new object. Reads set the length fields directly, so the min-below-max rule is
        /// not applied on load.
        /// </summary>
        public void Deserialize(BinaryReader reader)
        {
			int versionRead = reader.ReadInt32();
          
			switch(versionRead)
			{
				case 1: DeserializeVer1(reader);break;
				case 2: DeserializeVer2(reader);break;
			    case 3: DeserializeVer3(reader); break;

                default:
					throw new Exception("Invalid Version : DALSARIO.Parameters.SewNet.InputLimit.Deserialize");
			}
       }

		private void DeserializeVer1(BinaryReader reader)
		{
            minSewerLength = reader.ReadDouble();
            maxSewerLength = reader.ReadDouble();
        }

		private void DeserializeVer2(BinaryReader reader)
		{
            MinNodeSpacing = reader.ReadDouble();
            minSewerLength = reader.ReadDouble();
            maxSewerLength = reader.ReadDouble();
        }

        private void DeserializeVer3(BinaryReader reader)
        {
            NodeDisplaySize = reader.ReadDouble();
            MinNodeSpacing = reader.ReadDouble();
            minSewerLength = reader.ReadDouble();
            maxSewerLength = reader.ReadDouble();
        }
        #endregion


		#region IMESCopy<InputLimit   > Members

		/// <summary>
		/// Both copy methods delegate to Copy.CopyObject, with CopyFrom passing the arguments in
		/// reverse order so the two mirror each other.
		/// </summary>
		public void CopyTo(InputLimit target)
		{
			DALSARIO.Utilities.Interface.Copy.CopyObject(this,target);
		}

		public void CopyFrom(InputLimit  source)
		{
			DALSARIO.Utilities.Interface.Copy.CopyObject(source,this);
		}

		#endregion
    }
}
