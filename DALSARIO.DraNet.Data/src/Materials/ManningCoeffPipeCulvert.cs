/*
 * Defines five observable coefficient holders that differ only in how many named values they
 * carry. A pipe culvert has one Value; a box culvert has left, width, right and top cover; a V
 * shape has left and right; a trapezoid has left, width and right; and a half-round section has
 * left, width, right and bottom curve. Each follows one pattern: constructors set the properties,
 * Coefficients yields name/value pairs in declaration order, a change to any value re-raises
 * Coefficients, and Serialize and Deserialize move the same doubles in the same order. ToString
 * prints a single number when all values match and a braced list otherwise.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace DALSARIO.DraNet.Data.Materials
{
    public class ManningCoeffPipeCulvert : ObservableObject, IManningCoeff
    {
        /// <summary>
        /// The parameterless constructor starts at zero through the single-value constructor.
        /// </summary>
        public ManningCoeffPipeCulvert() : this(0) { }
        public ManningCoeffPipeCulvert(double val)
        {
            Value = val;
        }

        /// <summary>
        /// Always prints a single number, since this type carries only one value.
        /// </summary>
        public override string ToString()
        {
            return Value.ToString();
        }

        /// <summary>
        /// Manning coefficient
        /// </summary>
        public double Value
        {
            get => Get<double>();
            set => Set<double>(value);
        }

        protected override void OnMyPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            base.OnMyPropertyChanged(sender, args);
            // Re-raised so anything bound to Coefficients sees the new Value; other property names
            // pass through to the base handler only.
            if (args.PropertyName == nameof(Value)) RaisePropertyChanged(nameof(Coefficients));
        }

        /// <summary>
        /// Fresh tuple on each enumeration, so callers see the current Value.
        /// </summary>
        public IEnumerable<Tuple<string, double>> Coefficients
        {
            get
            {
                // Yields exactly one pair, named "Value".
                yield return new Tuple<string, double>(nameof(Value), Value);
            }
        }

        #region IMESSerializable Interface Implementation

        public uint Version => 1;

        /// <summary>
        /// Reads the one double Serialize writes; the version is ignored.
        /// </summary>
        public void Deserialize(IMESDeserializer reader, uint version)
        {
            Value = reader.ReadDouble();
        }

        public void Serialize(IMESSerializer writer)
        {
            writer.Write(Value);
        }
        #endregion
    }

    /// <summary>
    /// Four values: the three box sides plus TopCover, stored and streamed in that order.
    /// </summary>
    public class ManningCoeffBoxCulvert : ObservableObject, IManningCoeff
    {
        /// <summary>
        /// Defaults every value to zero, which ToString shows as "0" because all four match.
        /// </summary>
        public ManningCoeffBoxCulvert() : this(0, 0, 0, 0) { }
        public ManningCoeffBoxCulvert(double left, double basement, double right, double topCover)
        {
            LeftHeight = left;
            Width = basement;
            RightHeight = right;
            TopCover = topCover;
        }

        public override string ToString()
        {
            // All four must be exactly equal to collapse; for example, four 0.013 values print as
            // "0.013". If only TopCover differs, all four appear inside braces.
            if (LeftHeight == Width && Width == RightHeight && RightHeight == TopCover) return LeftHeight.ToString();
            return "{" + LeftHeight.ToString() + ", " +
                    Width.ToString() + ", " +
                    RightHeight.ToString() + ", " +
                    TopCover.ToString() + "}";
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
        public double TopCover
        {
            get => Get<double>();
            set => Set<double>(value);
        }

        /// <summary>
        /// Any of the four values re-raises Coefficients; other names are ignored after the base
        /// handler runs.
        /// </summary>
        protected override void OnMyPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            base.OnMyPropertyChanged(sender, args);
            switch (args.PropertyName)
            {
                case nameof(LeftHeight):
                case nameof(Width):
                case nameof(RightHeight):
                case nameof(TopCover):
                    RaisePropertyChanged(nameof(Coefficients));
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Four pairs in the same order the values are streamed, with TopCover last.
        /// </summary>
        public IEnumerable<Tuple<string, double>> Coefficients
        {
            get
            {
                yield return new Tuple<string, double>(nameof(LeftHeight), LeftHeight);
                yield return new Tuple<string, double>(nameof(Width), Width);
                yield return new Tuple<string, double>(nameof(RightHeight), RightHeight);
                yield return new Tuple<string, double>(nameof(TopCover), TopCover);
            }
        }

        #region IMESSerializable Interface Implementation

        public uint Version => 1;

        /// <summary>
        /// Reads four doubles in the order Serialize writes them. Reordering either method without
        /// the other would assign stored values to the wrong properties.
        /// </summary>
        public void Deserialize(IMESDeserializer reader, uint version)
        {
            LeftHeight = reader.ReadDouble();
            Width = reader.ReadDouble();
            RightHeight = reader.ReadDouble();
            TopCover = reader.ReadDouble();
        }

        /// <summary>
        /// Writes the four values in declaration order; this order is the stream layout for version
        /// 1.
        /// </summary>
        public void Serialize(IMESSerializer writer)
        {
            writer.Write(LeftHeight);
            writer.Write(Width);
            writer.Write(RightHeight);
            writer.Write(TopCover);
        }
        #endregion
    }

    /// <summary>
    /// Two values only, left and right, with no width.
    /// </summary>
    public class ManningCoeffVShape : ObservableObject, IManningCoeff
    {
        /// <summary>
        /// Both sides default to zero, so a new instance prints "0".
        /// </summary>
        public ManningCoeffVShape() : this(0,0) { }
        public ManningCoeffVShape(double left, double right)
        {
            LeftHeight = left;
            RightHeight = right;
        }

        public override string ToString()
        {
            // Equal sides print as one number, for example "0.02". Otherwise 0.02 and 0.03 print
            // as "{0.02,  0.03}", with a comma and two spaces between them.
            if (LeftHeight == RightHeight) return LeftHeight.ToString();
            return "{" + LeftHeight.ToString() + ",  " +
                    RightHeight.ToString() + "}";
        }

        public double LeftHeight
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
        /// Either side re-raises Coefficients.
        /// </summary>
        protected override void OnMyPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            base.OnMyPropertyChanged(sender, args);
            switch (args.PropertyName)
            {
                case nameof(LeftHeight):
                case nameof(RightHeight):
                    RaisePropertyChanged(nameof(Coefficients));
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Two pairs, left then right.
        /// </summary>
        public IEnumerable<Tuple<string, double>> Coefficients
        {
            get
            {
                yield return new Tuple<string, double>(nameof(LeftHeight), LeftHeight);
                yield return new Tuple<string, double>(nameof(RightHeight), RightHeight);
            }
        }

        #region IMESSerializable Interface Implementation

        public uint Version => 1;

        /// <summary>
        /// Reads left then right, mirroring Serialize.
        /// </summary>
        public void Deserialize(IMESDeserializer reader, uint version)
        {
            LeftHeight = reader.ReadDouble();
            RightHeight = reader.ReadDouble();
        }

        public void Serialize(IMESSerializer writer)
        {
            writer.Write(LeftHeight);
            writer.Write(RightHeight);
        }
        #endregion
    }

    /// <summary>
    /// Same three values and stream order as ManningCoeffBox, but declared separately rather than
    /// derived from it, so it is not a ManningCoeffBox.
    /// </summary>
    public class ManningCoeffTrapezoid : ObservableObject, IManningCoeff
    {
        /// <summary>
        /// Zero defaults on all three values.
        /// </summary>
        public ManningCoeffTrapezoid() : this(0, 0, 0) { }
        public ManningCoeffTrapezoid(double left, double basement, double right)
        {
            LeftHeight = left;
            Width = basement;
            RightHeight = right;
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

        public override string ToString()
        {
            // Collapses to one number only when left, width and right are exactly equal.
            if (LeftHeight == Width && Width == RightHeight) return LeftHeight.ToString();
            return "{" + LeftHeight.ToString() + ", " +
                    Width.ToString() + ", " +
                    RightHeight.ToString() + "}";
        }

        /// <summary>
        /// Re-raises Coefficients for any of the three values.
        /// </summary>
        protected override void OnMyPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            base.OnMyPropertyChanged(sender, args);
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

        public IEnumerable<Tuple<string, double>> Coefficients
        {
            get
            {
                yield return new Tuple<string, double>(nameof(LeftHeight), LeftHeight);
                yield return new Tuple<string, double>(nameof(Width), Width);
                yield return new Tuple<string, double>(nameof(RightHeight), RightHeight);
            }
        }

        #region IMESSerializable Interface Implementation

        public uint Version => 1;

        /// <summary>
        /// Reads left, width and right in the order Serialize writes them.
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
    /// Four values: left, width, right and BottomCurve.
    /// </summary>
    public class ManningCoeffHalfRound : ObservableObject, IManningCoeff
    {
        /// <summary>
        /// Zero defaults; a new instance prints "0".
        /// </summary>
        public ManningCoeffHalfRound() : this(0, 0, 0, 0) { }
        public ManningCoeffHalfRound(double left, double basement, double right, double bottomCurve)
        {
            LeftHeight = left;
            Width = basement;
            RightHeight = right;
            BottomCurve = bottomCurve;
        }

        public override string ToString()
        {
            // Collapses only if all four match; 0.013, 0.013, 0.013, 0.012 prints as "{0.013,
            // 0.013, 0.013, 0.012}".
            if (LeftHeight == Width && Width == RightHeight && RightHeight == BottomCurve) return LeftHeight.ToString();
            return "{" + LeftHeight.ToString() + ", " +
                    Width.ToString() + ", " +
                    RightHeight.ToString() + ", " +
                    BottomCurve.ToString() + "}";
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
        public double BottomCurve
        {
            get => Get<double>();
            set => Set<double>(value);
        }

        protected override void OnMyPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            base.OnMyPropertyChanged(sender, args);
            switch (args.PropertyName)
            {
                case nameof(LeftHeight):
                case nameof(Width):
                case nameof(RightHeight):
                case nameof(BottomCurve):
                    RaisePropertyChanged(nameof(Coefficients));
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Four pairs with BottomCurve last, matching the stream order.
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

        #region IMESSerializable Interface Implementation

        public uint Version => 1;

        /// <summary>
        /// Reads four doubles in Serialize's order; the version is ignored.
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
        #endregion
    }
}
