/*
 * Holds the time of concentration as an overland flow part, a drain flow part and a total Time.
 * SetDefault sets Time to the sum of the two part times when both parts exist. It runs on a
 * TimeChangeMonitor notification, whose Delegator attributes name each part's Time, and after the
 * parts are loaded. Time stays settable, so a later notification overwrites a typed value.
 */
using DALSARIO.Library.Serialization;
using DALSARIO.Library.Mvvm;

namespace DALSARIO.PondCAD.Data.Entities.IDF
{
    /// <summary>
    /// Class 'TimeOfConcentration' for Entities.IDF.
    /// </summary>
    public class TimeOfConcentration : ObservableObject, IFlowTime, IMESSerializable
    {
        /// <summary>
        /// Gets or sets the 'Overland' of enity TimeOfConcentration.
        /// </summary>
        public OverlandFlowTime Overland
        {
            get { return Get<OverlandFlowTime>(); }
            private set { Set(value); }
        }

        /// <summary>
        /// Gets or sets the 'Drain' of enity TimeOfConcentration.
        /// </summary>
        public DrainFlowTime Drain
        {
            get { return Get<DrainFlowTime>(); }
            private set { Set(value); }
        }

        /// <summary>
        /// Both parts start null, so SetDefault leaves Time alone until both are set.
        /// </summary>
        public TimeOfConcentration() : this(null, null)
        {
        }

        public TimeOfConcentration(OverlandFlowTime overland, DrainFlowTime drain)
        {
            Overland = overland;
            Drain = drain;
        }

        public void SetDefault()
        {
            if (Drain == null || Overland == null)
            {
                return;
            }

            // Example: overland 12 and drain 8 give a Time of 20.
            Time = Drain.Time + Overland.Time;
        }
        
        /// <summary>
        /// Dummy property, when change will trigger recalculation fo time
        /// </summary>
        [Delegator("Overland", "Time")]
        [Delegator("Drain", "Time")]
        public object TimeChangeMonitor => null;
        
        public double Time
        {
            get { return Get<double>(); }
            set { Set(value); }
        }

        protected override void OnMyPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs args)
        {
            base.OnMyPropertyChanged(sender, args);

            if (args.PropertyName == "TimeChangeMonitor")
                SetDefault();
        } 

        
        #region Implementation of IMESSerializable

        public uint Version
        {
            get
            {
                return 2;
            }
        }

        public void Serialize(IMESSerializer writer)
        {
            writer.Write(Overland);
            writer.Write(Drain);
            writer.Write(Time);
        }

        public void Deserialize(IMESDeserializer reader, uint version)
        {
            Overland = reader.ReadObject<OverlandFlowTime>();
            Drain = reader.ReadObject<DrainFlowTime>();
            
            // Time is derived first, so version 1 data, which stops after the two parts, gets the
            // summed time. Version 2 data then replaces it with the stored Time, which keeps a
            // value that differs from the sum.
            SetDefault();
            if (version == 1)
                return;

            Time = reader.ReadDouble();
        }

        #endregion
    }
}
