/*
 * Holds two observable, serializable value types: an accessory placed on a pipe, and a pair of
 * inner and outer diameters. Every property value is stored and change-notified through the
 * ObservableObject Get and Set helpers. Each type writes its fields in a fixed order, and its
 * Deserialize must read them back in exactly that order.
 */
namespace DALSARIO.LoopWin.Data.Entities
{
    using Library.Mvvm;
    using Library.Serialization;
    using System;

    /// <summary>
    /// Stores the Accessory
    /// </summary>
    public class Accessory : ObservableObject, IMESSerializable
    {
        #region Constructors

        public Accessory() {}
        #endregion

        #region Properties

        /// <summary>
        /// Written as a nested object and read back with ReadObject&lt;Pipe&gt;(), so after loading
        /// the accessory holds whatever instance the reader returns.
        /// </summary>
        public Pipe Pipe
        {
            get => this.Get<Pipe>();
            set => this.Set(value);
        }

        /// <summary>
        /// Offset along the pipe. Positive is towards the +ve end of the pipe
        /// </summary>
        public double Offset
        {
            get => this.Get<double>();
            set => this.Set(value);
        }

        public double Rotation
        {
            get => this.Get<double>();
            set => this.Set(value);
        }

        public AccessoryType Type
        {
            get => this.Get<AccessoryType>();
            set => this.Set(value);
        }
        #endregion

        #region IMESSerializable
        uint IMESSerializable.Version => 1;

        /// <summary>
        /// Field order here defines the stream layout: Pipe, Offset, Rotation, Type. Deserialize
        /// reads them in the same order, so any change must be made in both methods.
        /// </summary>
        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(this.Pipe);
            writer.Write(this.Offset);
            writer.Write(this.Rotation);
            writer.Write(this.Type);
        }

        /// <summary>
        /// The version argument is ignored because only layout 1 exists.
        /// </summary>
        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            this.Pipe       = reader.ReadObject<Pipe>();
            this.Offset     = reader.ReadDouble();
            this.Rotation   = reader.ReadDouble();
            this.Type       = reader.ReadEnum<AccessoryType>();
        }
        #endregion
    }

    public class DiameterSet : ObservableObject, IMESSerializable
    {
        #region Properties
        //This is a DN
        public double InnerDiameter 
        {
            get => this.Get<double>();
            set => this.Set(value);
        }
        public double OuterDiameter 
        {
            get => this.Get<double>();
            set => this.Set(value);
        }
        /// <summary>
        /// Half the difference of the two diameters. For example, inner 90 and outer 110 give (110
        /// - 90) / 2 = 10, and the result is negative if InnerDiameter exceeds OuterDiameter.
        /// </summary>
        public double Thickness => (OuterDiameter - InnerDiameter) / 2;
        #endregion

        #region Constructors
        public DiameterSet() {}
        public DiameterSet(double inner, double outer)
        {
            this.InnerDiameter = inner;
            this.OuterDiameter = outer;
        }
        #endregion

        #region Overrides
        public override int GetHashCode()
        {
            return InnerDiameter.GetHashCode();
        }

        /// <summary>
        /// Equality and the hash both use only InnerDiameter. Sets 90/110 and 90/125 therefore
        /// compare equal and collapse to one key in a dictionary or hash set. Null or any other
        /// type returns false.
        /// </summary>
        public override bool Equals (object obj)
        {
            if (!(obj is DiameterSet))
                return false;
            return InnerDiameter == ((DiameterSet)obj).InnerDiameter;
        }
        #endregion

        #region IMESSerializable
        uint IMESSerializable.Version => 1;

        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(this.InnerDiameter);
            writer.Write(this.OuterDiameter);
        }
        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            this.InnerDiameter = reader.ReadDouble();
            this.OuterDiameter = reader.ReadDouble();
        }
        #endregion
    }
}
