/*
 * Holds the limits applied to input geometry: minimum node spacing, minimum and maximum length, an
 * inlet/outlet angle and a flag for breaking lengths that exceed the limit. All are stored in a
 * versioned layout in which the flag was added in version 2.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;
using DALSARIO.Networks.Data;
using System;

namespace DALSARIO.SewNet.Data.Parameters
{
    public class InputLimit: ObservableObject, IMESSerializable, IInputLimit
    {
        public Double MinNodeSpacing
        {
            get => Get<double>();
            set => Set(value);
        }
        public Double MinLength
        {
            get => Get<double>();
            set => Set(value);
        }

        /// <summary>
        /// Defaults allow lengths from 1 to 100 with a node spacing of 1 and an angle of 90; the
        /// flag starts as true.
        /// </summary>
        public InputLimit()
        {
            MinNodeSpacing = 1;
            MinLength = 1;
            MaxLength = 100;
            InletOutletAngle = 90;
            BreakLengthExceedLimit =  true;
        }

        public Boolean BreakLengthExceedLimit
        {
            get => Get<bool>();
            set => Set(value);
        }

        public Double MaxLength
        {
            get => Get<double>();
            set => Set(value);
        }

        public double InletOutletAngle
        {
            get => Get<double>();
            set => Set(value);
        }

        uint IMESSerializable.Version => 2;

        /// <summary>
        /// The boolean is appended after the four doubles, which lets version 1 streams stop after
        /// InletOutletAngle.
        /// </summary>
        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(MinNodeSpacing);
            writer.Write(MinLength);
            writer.Write(MaxLength);
            writer.Write(InletOutletAngle);
            writer.Write(BreakLengthExceedLimit);
        }

        /// <summary>
        /// A version 1 stream has no flag, so reading returns early and BreakLengthExceedLimit
        /// keeps the constructor value true.
        /// </summary>
        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            MinNodeSpacing = reader.ReadDouble();
            MinLength = reader.ReadDouble();
            MaxLength = reader.ReadDouble();
            InletOutletAngle = reader.ReadDouble();
            if(version == 1) return;
            BreakLengthExceedLimit = reader.ReadBoolean();
        }
    }
}
