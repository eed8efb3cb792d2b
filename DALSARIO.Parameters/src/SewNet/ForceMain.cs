/*
 * Holds design limits for force mains: minimum end pressure head, velocity range, pumping cycles
 * per hour, retention times in the well and in the pipe, an upward outlet increment and a
 * receiving-pipe pressure check. These limits are shown in a property grid and saved as a
 * single-version binary record. The constructor applies LoadDefaults. Serialize writes version 1
 * followed by the nine values, and Deserialize accepts only version 1 and reads them back in the
 * same order.
 */
using System.ComponentModel;
using System.IO;
using DALSARIO.Parameters.Converter;
using DALSARIO.Utilities;
using DALSARIO.Utilities.Interface;

namespace DALSARIO.Parameters.SewNet
{
    [TypeConverter(typeof(PropertiesDeluxeTypeConverter))]
    public class ForceMain : IMESSerialize
    {		
        #region constructors

        public ForceMain()
        {
            LoadDefaults();            
        }
        
        #endregion         
        #region Load Defaults
        
        /// <summary>
        /// Resets seven of the nine values; MinEndIncrement and CheckReceivingPipe are not touched,
        /// so a new instance has 0 and false, which per its description leaves the upward-increment
        /// feature off.
        /// </summary>
        public void LoadDefaults()
        {
            MinRemainingHead = 0.5;

            // Velocities are in m/s, with 0.8 to 3.0 as the default band.
            MinVelocity = 0.8;
            MaxVelocity = 3.0;

            // The pumping cycle band is in starts per hour, 6 to 15 by default.
            MinPumpingCycle = 6.0;
            MaxPumpingCycle = 15.0;

            // Retention times are in minutes: 120 for the force main and 30 for the storage well.
            MaxPipeRetentionTime = 120.0;
            MaxWellRetentionTime = 30.0;
        }
        
        #endregion
        #region PROPERTIES
        
        // MinRemainingHead (m)
        [Category("General")]
		[DisplayName("Min remaining head at end (m)")]
        [PropertyOrder(1)]
		[Description("Determines the minimum pressure head at the end of the force main; A value of more than zero is recommended as a safety factor")]
        public double MinRemainingHead           {  get; set;   }
                        
        // MinVelocity (m/s)
        [Category("General")]
		[DisplayName("Min. Velociy (m/s)")]
        [PropertyOrder(5)]
		[Description("Minimum velocity of sewage flow within force main")]
        public double MinVelocity                {  get; set;   }
                       
        // MaxVelocity (m/s)
        [Category("General")]
		[DisplayName("Max. Velociy (m/s)")]
        [PropertyOrder(6)]
		[Description("Maximum velocity of sewage flow within force main")]
        public double MaxVelocity                {  get; set;   }
                       
        // Max Retention Time (min)
        [Category("General")]
		[DisplayName("Max. Retention Time (Storage Well) (min)")]
        [PropertyOrder(7)]
		[Description("Maximum period in which sewage can stay within the storage well")]
        public double MaxWellRetentionTime       {  get; set;   }
                       
        // Max Retention Time (min)
        [Category("General")]
		[DisplayName("Max. Retention Time (Force Main) (min)")]
        [PropertyOrder(8)]
		[Description("Maximum period in which sewage can stay within the force main")]
        public double MaxPipeRetentionTime       {  get; set;   }

        [Category("General")]
		[DisplayName("Min. Pumping Cycle (start/hr)")]
        [PropertyOrder(9)]
		[Description("Minimum number of times a pump has to be activated within an hour")]
        public double MinPumpingCycle         {  get; set;   }

        [Category("General")]
		[DisplayName("Max. Pumping Cycle (start/hr)")]
        [PropertyOrder(10)]
		[Description("Maximum number of times a pump can activate within an hour")]
        public double MaxPumpingCycle            {  get; set;   }
        
        /// <summary>
        /// Metres; a new instance starts at 0 because LoadDefaults skips it.
        /// </summary>
        [Category("General")]
		[DisplayName("Min upwards increment from force main (m)")]
        [PropertyOrder(11)]
		[Description("Positive values forces the outlet of a receiving manhole to be placed higher than incoming force main; Providing a value of zero deactivates this feature")]
        public double MinEndIncrement{get;set;}


		/// <summary>
		/// Shown as Yes/No through YesNoConverter and stored as the last value of the record.
		/// </summary>
		[Category("General")]
		[DisplayName("Receiving Pipe Pressure Calculation")]
		[PropertyOrder(12)]
        [Description("Provides check on design pressure of outlet in a receiving manhole")]
		[TypeConverter(typeof(YesNoConverter))]
        public bool CheckReceivingPipe { get; set; }
        #endregion

        #region IMESSerialise (BinaryWriter) Write

        /// <summary>
        /// This write order, which puts well retention before pipe retention unlike LoadDefaults,
        /// is the record layout; any change to it needs a new version number and a matching read
        /// method.
        /// </summary>
        public void Serialize(BinaryWriter writer)
        {
            int version = 1;

            writer.Write(version);// Always write the latest version
            writer.Write(MinRemainingHead);

            writer.Write(MinVelocity);
            writer.Write(MaxVelocity);

            writer.Write(MinPumpingCycle);
            writer.Write(MaxPumpingCycle);

            writer.Write(MaxWellRetentionTime);
            writer.Write(MaxPipeRetentionTime);

            writer.Write(MinEndIncrement);
            writer.Write(CheckReceivingPipe);
        }

        #endregion
        #region IMESSerialise (BinaryReader) Read & Write

        public void Deserialize(BinaryReader reader)
        {
            var versionRead = reader.ReadInt32();
            // Any other version number, including one newer than 1, throws before anything else is
            // read.
            if (versionRead == 1)
            {
                Deserialize1(reader);
            }
            else
            {
                throw new SerializeVersionNotFound(versionRead);
            }
        }

        /// <summary>
        /// Reads the nine values by position, in exactly Serialize's order.
        /// </summary>
        private void Deserialize1(BinaryReader reader)
        {
            MinRemainingHead = reader.ReadDouble();

            MinVelocity = reader.ReadDouble();
            MaxVelocity = reader.ReadDouble();

            MinPumpingCycle = reader.ReadDouble();
            MaxPumpingCycle = reader.ReadDouble();

            MaxWellRetentionTime = reader.ReadDouble();
            MaxPipeRetentionTime = reader.ReadDouble();

            MinEndIncrement = reader.ReadDouble();
            CheckReceivingPipe = reader.ReadBoolean();
        }

        #endregion
    }
}
