/*
 * Holds four Manning coefficients, one each for LeftHeight, Width, RightHeight and BottomCurve, as
 * observable values. A change to any of them also raises a change for Coefficients, so views bound
 * to that name-value list refresh. Serialization writes and reads the four doubles in the fixed
 * order left, width, right, bottom.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;

namespace DALSARIO.DraNet.Data.Materials
{
    public class ManningCoeffBlock : ObservableObject, IManningCoeff, IMESSerializable
    {
        public ManningCoeffBlock() : this (0.0, 0.0, 0.0, 0.0) { }

        /// <summary>
        /// The second argument, basement, sets Width.
        /// </summary>
        public ManningCoeffBlock(double left, double basement, double right, double bottomCurve)
        {
            LeftHeight = left;
            Width = basement;
            RightHeight = right;
            BottomCurve = bottomCurve;
        }

        public override string ToString()
        {
            // Exact comparison. If all four are equal, e.g. 0.015, only 0.015 is printed;
            // otherwise the form is {0.013, 0.015, 0.013, 0.02}. double.ToString uses the current
            // culture's decimal separator.
            if (LeftHeight == Width && Width == RightHeight && RightHeight == BottomCurve)
            {
                return LeftHeight.ToString();
            }

            return "{" + LeftHeight.ToString() + ", " + Width.ToString() + ", " + RightHeight.ToString() + ", " + BottomCurve.ToString() + "}";
        }

        public double LeftHeight { get => Get<double>(); set => Set(value); }
        public double Width { get => Get<double>(); set => Set(value); }
        public double RightHeight { get => Get<double>(); set => Set(value); }
        public double BottomCurve { get => Get<double>(); set => Set(value); }

        protected override void OnMyPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            base.OnMyPropertyChanged(sender, args);

            if (args.PropertyName == nameof(LeftHeight) ||
                args.PropertyName == nameof(Width) ||
                args.PropertyName == nameof(RightHeight) ||
                args.PropertyName == nameof(BottomCurve))
            {
                RaisePropertyChanged(nameof(Coefficients));
            }
        }

        /// <summary>
        /// Built lazily on each enumeration, so it always reflects the current values, in the same
        /// order as serialization.
        /// </summary>
        public IEnumerable<Tuple<string, double>> Coefficients
        {
            get
            {
                yield return new Tuple<string, double>(nameof(LeftHeight), LeftHeight);
                yield return new Tuple<string, double>(nameof(Width), Width);
                yield return new Tuple<string, double>(nameof(RightHeight), RightHeight);
                yield return new Tuple<string, double>(nameof(BottomCurve), BottomCurve);
            }
        }

        public uint Version => 1;

        /// <summary>
        /// The version is not consulted; the layout is always four doubles.
        /// </summary>
        public void Deserialize(IMESDeserializer reader, uint version)
        {
            LeftHeight = reader.ReadDouble();
            Width = reader.ReadDouble();
            RightHeight = reader.ReadDouble();
            BottomCurve = reader.ReadDouble();
        }

        public void Serialize(IMESSerializer writer)
        {
            writer.Write(LeftHeight);
            writer.Write(Width);
            writer.Write(RightHeight);
            writer.Write(BottomCurve);
        }
    }
}
