/*
 * Holds the observable length and depth limits used for network input, sets their defaults in the
 * constructor, and reads and writes them as one versioned block. Each value is stored through the
 * base class Get and Set, keyed by property name. Deserialize reads fields in the same order that
 * Serialize writes them. It stops early for older stream versions, so fields that were added later
 * keep their constructor defaults.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;
using DALSARIO.Networks.Data;

namespace DALSARIO.LoopWin.Data.Parameters
{
    public class InputLimit : ObservableObject, IMESSerializable, IInputLimit
    {
        #region Ctor

        public InputLimit()
        {
            // These defaults apply to new objects and to any field that an older stream does not
            // contain.
            MinNodeSpacing = 1;
            MinLength = 1;
            MaxLength = 1500;
            DefaultInvertDepth = 1.5;

            BreakLengthExceedLimit = true;
        }

        #endregion

        #region Properties

        public double MinNodeSpacing
        {
            get => Get<double>(nameof(MinNodeSpacing));
            set => Set(value, nameof(MinNodeSpacing));
        }

        public double MinLength
        {
            get => Get<double>(nameof(MinLength));
            set => Set(value, nameof(MinLength));
        }

        public bool BreakLengthExceedLimit
        {
            get => Get<bool>(nameof(BreakLengthExceedLimit));
            set => Set(value, nameof(BreakLengthExceedLimit));
        }

        public double MaxLength
        {
            get => Get<double>(nameof(MaxLength));
            set => Set(value, nameof(MaxLength));
        }

        public double DefaultInvertDepth
        {
            get => Get<double>(nameof(DefaultInvertDepth));
            set => Set(value, nameof(DefaultInvertDepth));
        }

        #endregion

        #region Serialization

        /// <summary>
        /// Raise this when a field is appended to Serialize, and add a matching early return for
        /// the previous version in Deserialize.
        /// </summary>
        uint IMESSerializable.Version => 3;

        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            // The field order here is the wire format and must match Deserialize read for read,
            // which is why DefaultInvertDepth comes before MinLength.
            writer.Write(MinNodeSpacing);
            writer.Write(DefaultInvertDepth);
            writer.Write(MinLength);
            writer.Write(MaxLength);
            writer.Write(BreakLengthExceedLimit);
        }

        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            MinNodeSpacing = reader.ReadDouble();

            // A version 1 stream holds only MinNodeSpacing, so the other four values stay at the
            // constructor's 1.5, 1, 1500 and true.
            if (version == 1)
                return;

            DefaultInvertDepth = reader.ReadDouble();
            MinLength = reader.ReadDouble();
            MaxLength = reader.ReadDouble();

            // A version 2 stream ends after MaxLength, so BreakLengthExceedLimit keeps its default
            // of true.
            if (version == 2)
                return;

            BreakLengthExceedLimit = reader.ReadBoolean();
        }

        #endregion Serialization
    }
}
