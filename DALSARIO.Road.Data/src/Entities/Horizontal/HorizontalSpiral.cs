/*
 * Holds the two lengths for one end of a horizontal curve, the spiral runoff length and the
 * user-defined runout length, and raises property changes when either changes. The curve type is
 * derived from the runoff length. The two Silent methods write the fields without raising any
 * notification. Version 1 data stores only the runoff length.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;
using System;
using System.Diagnostics;

namespace DALSARIO.Road.Data.Entities.Horizontal
{
    /// <summary>
    /// Additional data about a spiral and runoff associted with a horizontal curve.
    /// </summary>
    [DebuggerDisplay("Spiral Length = {" + nameof(SpiralRunoffLength) + "}")]
    public class HorizontalSpiral : ObservableObject, IMESSerializable
    {
        private double _spiralRunoffLength;
        private double _userDefinedRunoutLength;
        /// <summary>
        /// Length of the spiral transitioning from the circular curve to the full superelevation
        /// </summary>
        public double SpiralRunoffLength
        {
            get => _spiralRunoffLength;
            set
            {
                // The comparison is exact, so only a different double value raises a change.
                if (_spiralRunoffLength != value)
                {
                    _spiralRunoffLength = value;
                    RaisePropertyChanged(nameof(SpiralRunoffLength));
                }
            }
        }

        public double UserDefineRunoutLength
        {
            get => _userDefinedRunoutLength;
            set
            {
                if (_userDefinedRunoutLength != value)
                {
                    _userDefinedRunoutLength = value;
                    RaisePropertyChanged(nameof(UserDefineRunoutLength));
                }
            }
        }

        public HorizontalCurveType HorizontalCurveType
        {
            get
            {
                // Any non-zero runoff length, including a negative one, counts as a spiral;
                // exactly 0 means a circular curve.
                if (SpiralRunoffLength != 0)
                {
                    return HorizontalCurveType.Spiral;
                }

                return HorizontalCurveType.Circular;
            }
        }

        /// <summary>
        /// Writes the runoff length field directly, so no SpiralRunoffLength change is raised and
        /// listeners are not told.
        /// </summary>
        public void SetUserDefinedRunoffLengthSilent(double userDefinedLength)
        {
            _spiralRunoffLength = userDefinedLength;
        }

        public void SetUserDefineRunoutLengthSilent(double userDefinedLength)
        {
            _userDefinedRunoutLength = userDefinedLength;
        }

        uint IMESSerializable.Version => 2;

        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(SpiralRunoffLength);
            writer.Write(UserDefineRunoutLength);
        }

        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            SpiralRunoffLength = reader.ReadDouble();
            // Version 1 records end after the runoff length, so UserDefineRunoutLength keeps
            // whatever value it had before.
            if (version == 1)
            {
                return;
            }
            UserDefineRunoutLength = reader.ReadDouble();
        }
    }

    
}
