using System.ComponentModel;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;

namespace DALSARIO.PondCAD.Data.Entities.Storage
{
    /// <summary>
    /// The storage system of the pond
    /// </summary>
    public abstract class StorageBase : ObservableObject, IVolumeCalculator, IMESSerializable
    {
        /// <summary>
        /// Sanity check of the pond
        /// </summary>
        /// <returns>should not proceed if false</returns>
        public abstract bool SanityCheck();

        #region Basic Pond Properties
        /// <summary>
        /// Invert level
        /// </summary>
        public double InvertLevel { get { return Get<double>(); } set { Set(value); } }
        /// <summary>
        /// The depth of the pond, MaxILOfPond - IL
        /// </summary>
        public double Depth { get { return Get<double>(); } set { Set(value); } }

        /// <summary>
        /// Max IL of the pond
        /// </summary>
        /// <returns></returns>
        public double MaxIL => InvertLevel + Depth;
        #endregion

        /// <summary>
        /// Default constructor with the initialization
        /// </summary>
        /// <param name="il">invert level</param>
        /// <param name="depth">depth of the pond</param>
        public StorageBase(double il, double depth)
        {
            InvertLevel = il;
            Depth = depth;
            ErrorMessage = string.Empty;
        }

        /// <summary>
        /// Storage volume when the level has reach max. depth
        /// </summary>
        public double FullVolume => Volume(MaxIL);

        /// <summary>
        /// Any property change also raises FullVolume, since it depends on every shape input; the
        /// name check keeps it from raising itself again.
        /// </summary>
        protected override void OnMyPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            base.OnMyPropertyChanged(sender, args);
            if (args.PropertyName != nameof(FullVolume))
            {
                RaisePropertyChanged(nameof(FullVolume));
            }
        }

        /// <summary>
        /// Holds the last SanityCheck message, empty when the check passed.
        /// </summary>
        public string ErrorMessage { get { return Get<string>(); } protected set { Set(value); } }

        /// <summary>
        /// Return the capacity of the storage
        /// </summary>
        /// <param name="currIL">currIL</param>
        /// <returns></returns>
        public abstract double Volume(double currIL);

        /// <summary>
        /// Subclasses implement IMESSerializable explicitly, so calls through the interface reach
        /// their own members rather than these.
        /// </summary>
        public uint Version => 1;

        public void Serialize(IMESSerializer writer)
        {
            writer.Write(InvertLevel);
            writer.Write(Depth);
            // ErrorMessage is saved and restored along with the geometry.
            writer.Write(ErrorMessage);
        }

        public void Deserialize(IMESDeserializer reader, uint version)
        {
            InvertLevel = reader.ReadDouble();
            Depth = reader.ReadDouble();
            ErrorMessage = reader.ReadString();
        }
    }
}
