/*
 * Holds three coefficient values for the left side, base and right side of a box section as
 * observable properties. It publishes them as name/value pairs through Coefficients, in the same
 * left, width, right order used for serialization. A change to any of the three also raises a
 * change notice for Coefficients, so views bound to the pair list refresh. The three subclasses at
 * the end add no members and share all of this behaviour under separate types.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace DALSARIO.DraNet.Data.Materials
{
    public class ManningCoeffBox : ObservableObject, IManningCoeff
    {
        /// <summary>
        /// The parameterless constructor starts every value at zero, so a new instance prints as
        /// "0".
        /// </summary>
        public ManningCoeffBox() : this(0, 0, 0) { }
        public ManningCoeffBox(double left, double basement, double right)
        {
            LeftHeight = left;
            Width = basement;
            RightHeight = right;
        }

        public override string ToString()
        {
            // Uses exact double equality. Left, width and right of 0.013 each print as "0.013",
            // while 0.013, 0.015, 0.013 prints as "{0.013, 0.015, 0.013}".
            if (LeftHeight == Width && Width == RightHeight) return LeftHeight.ToString();
            return "{" + LeftHeight.ToString() + ", " +
                    Width.ToString() + ", " +
                    RightHeight.ToString() + "}";
        }

        public double LeftHeight
        {
            get => Get<double>();
            set => Set<double>(value);
        }
        public double Width
        {
            get => Get<double>();
            set => Set<double>(value);
        }
        public double RightHeight
        {
            get => Get<double>();
            set => Set<double>(value);
        }

        /// <summary>
        /// The iterator builds fresh tuples on each enumeration, so it reflects the values current
        /// at that moment rather than those set at construction.
        /// </summary>
        public IEnumerable<Tuple<string, double>> Coefficients
        {
            get
            {
                yield return new Tuple<string, double>(nameof(LeftHeight), LeftHeight);
                yield return new Tuple<string, double>(nameof(Width), Width);
                yield return new Tuple<string, double>(nameof(RightHeight), RightHeight);
            }
        }

        protected override void OnMyPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            base.OnMyPropertyChanged(sender, args);
            // Forwards a change of any of the three values to Coefficients; other property names
            // only reach the base handler.
            switch (args.PropertyName)
            {
                case nameof(LeftHeight):
                case nameof(Width):
                case nameof(RightHeight):
                    RaisePropertyChanged(nameof(Coefficients));
                    break;
                default:
                    break;
            }
        }

        #region IMESSerializable Interface Implementation

        public uint Version => 1;

        /// <summary>
        /// Reads the three doubles in the order Serialize writes them; the version argument is not
        /// consulted, since Version is 1 here.
        /// </summary>
        public void Deserialize(IMESDeserializer reader, uint version)
        {
            LeftHeight = reader.ReadDouble();
            Width = reader.ReadDouble();
            RightHeight = reader.ReadDouble();
        }

        public void Serialize(IMESSerializer writer)
        {
            writer.Write(LeftHeight);
            writer.Write(Width);
            writer.Write(RightHeight);
        }
        #endregion
    }

    /// <summary>
    /// Same three-value layout and stream format as the base class; only the type differs.
    /// </summary>
    public class ManningCoeffSUDrain : ManningCoeffBox
    {
        public ManningCoeffSUDrain() : base() { }
        public ManningCoeffSUDrain(double left, double basement, double right) : base(left, basement, right) { }
    }

    public class ManningCoeffUDrainDWF : ManningCoeffBox
    {
        public ManningCoeffUDrainDWF() : base() { }
        public ManningCoeffUDrainDWF(double left, double basement, double right) : base(left, basement, right) { }
    }

    public class ManningCoeffUDrainStandard : ManningCoeffBox
    {
        public ManningCoeffUDrainStandard() : base() { }
        public ManningCoeffUDrainStandard(double left, double basement, double right) : base(left, basement, right) { }
    }
}
