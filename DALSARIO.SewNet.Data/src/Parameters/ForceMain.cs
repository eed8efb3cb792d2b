/*
 * Holds the design limits for a force main: a minimum remaining head, velocity and pumping-cycle
 * ranges, maximum pipe and well retention times, a minimum end increment and a receiving-pipe
 * check flag. The constructor sets defaults for most of them. Serialization stores eight doubles
 * followed by one boolean.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;

namespace DALSARIO.SewNet.Data.Parameters
{
    public class ForceMain : ObservableObject, IMESSerializable
    {
        /// <summary>
        /// Defaults give a velocity range of 0.8 to 3 and a pumping-cycle range of 6 to 15;
        /// MinEndIncrement and CheckReceivingPipe are not assigned here.
        /// </summary>
        public ForceMain()
        {
            MinRemainingHead = 0.5;
            MinVelocity = 0.8;
            MaxVelocity = 3;
            MinPumpingCycle = 6;
            MaxPumpingCycle = 15;
            MaxPipeRetentionTime = 120;
            MaxWellRetentionTime = 30;
        }

        public double MinRemainingHead
        {
            get => Get<double>();
            set => Set(value);
        }

        public double MinVelocity
        {
            get => Get<double>();
            set => Set(value);
        }

        public double MaxVelocity
        {
            get => Get<double>();
            set => Set(value);
        }

        public double MinPumpingCycle
        {
            get => Get<double>();
            set => Set(value);
        }

        public double MaxPumpingCycle
        {
            get => Get<double>();
            set => Set(value);
        }

        public double MaxPipeRetentionTime
        {
            get => Get<double>();
            set => Set(value);
        }

        public double MaxWellRetentionTime
        {
            get => Get<double>();
            set => Set(value);
        }

        /// <summary>
        /// The only double in this class with no constructor default, so a fresh instance keeps
        /// whatever the property store returns for an unset value.
        /// </summary>
        public double MinEndIncrement
        {
            get => Get<double>();
            set => Set(value);
        }

        public bool CheckReceivingPipe
        {
            get => Get<bool>();
            set => Set(value);
        }

        uint IMESSerializable.Version => 1;

        /// <summary>
        /// The boolean goes last, after all eight doubles; Deserialize reads in exactly this order,
        /// so a new field placed anywhere else would shift every later read.
        /// </summary>
        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(MinRemainingHead);
            writer.Write(MinVelocity);
            writer.Write(MaxVelocity);
            writer.Write(MinPumpingCycle);
            writer.Write(MaxPumpingCycle);
            writer.Write(MaxPipeRetentionTime);
            writer.Write(MaxWellRetentionTime);
            writer.Write(MinEndIncrement);
            writer.Write(CheckReceivingPipe);
        }

        /// <summary>
        /// Version is not checked. Every field is read on top of the constructor defaults, so after
        /// loading, none of the defaults survive.
        /// </summary>
        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            MinRemainingHead = reader.ReadDouble();
            MinVelocity = reader.ReadDouble();
            MaxVelocity = reader.ReadDouble();
            MinPumpingCycle = reader.ReadDouble();
            MaxPumpingCycle = reader.ReadDouble();
            MaxPipeRetentionTime = reader.ReadDouble();
            MaxWellRetentionTime = reader.ReadDouble();
            MinEndIncrement = reader.ReadDouble();
            CheckReceivingPipe = reader.ReadBoolean();
        }
    }
}
