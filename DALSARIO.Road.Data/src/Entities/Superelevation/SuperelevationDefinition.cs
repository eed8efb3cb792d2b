/*
 * Describes the superelevation at a point as a type plus its inputs, and derives the left and
 * right crossfalls from them. CrossfallDefinition holds the normal left and right crossfall.
 * SuperelevationDefinition combines one CrossfallDefinition with a curve, whose turning direction
 * picks the high side, and a superelevation value. LeftSuperE and RightSuperE are computed on each
 * read from Type, CrossFallRateIn, Curve and SuperEValue, the properties their Delegator
 * attributes name. Serialization version 2 no longer stores the curve, so a definition read from
 * version 2 data has no curve from the stream.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;
using DALSARIO.RenviTra.Engine.Superelevation;
using DALSARIO.Road.Data.Parameters.Design;
using System;

namespace DALSARIO.Road.Data.Entities.Superelevation
{
    public class CrossfallDefinition : ObservableObject, IMESSerializable
    {
        double _left;
        double _right;

        public CrossfallDefinition()
        {
        }

        public CrossfallDefinition(RoadWidthParams param)
        {
            // Both sides start at the negated default cross slope; for example, a default of 0.025
            // gives -0.025 on each side.
            Left = Right = -param.DefaultCrossSlope;
        }

        /// <summary>
        /// Writes the backing field directly, so no Left or Right change notification is raised.
        /// </summary>
        public void SetCrossfallSilient(double value, bool isLeft)
        {
            if (isLeft)
                _left = value;
            else
                _right = value;
        }

        public double Left
        {
            get { return this._left; }
            set
            {
                this._left = value;
                RaisePropertyChanged("Left");
            }
        }

        public double Right
        {
            get { return this._right; }
            set
            {
                this._right = value;
                RaisePropertyChanged("Right");
            }
        }

        public override string ToString()
        {
            return String.Format("{0} | {1}", Left, Right);
        }

        #region IMESSerializable

        uint IMESSerializable.Version => 1;

        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(Left);
            writer.Write(Right);
        }

        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            Left = reader.ReadDouble();
            Right = reader.ReadDouble();
        }

        #endregion
    }

    public class SuperelevationDefinition : ObservableObject, IMESSerializable
    {
        public SuperelevationDefinition()
        {
        }

        /// <summary>
        /// Only the four inputs are copied; the derived left and right values follow from them.
        /// </summary>
        public SuperelevationDefinition(SuperelevationDefinition copyFrom) : this()
        {
            Type = copyFrom.Type;
            CrossFallRateIn = copyFrom.CrossFallRateIn;
            Curve = copyFrom.Curve;
            SuperEValue = copyFrom.SuperEValue;
        }

        public SuperelevationValueType Type
        {
            get { return Get<SuperelevationValueType>(); }
            set
            {
                if (Type != value)
                {
                    Set(value);
                }
            }
        }

        public CrossfallDefinition CrossFallRateIn 
        {
            get { return Get<CrossfallDefinition>(); }
            set
            {
                // The comparison is by reference because CrossfallDefinition does not override
                // equality, so an equal but distinct instance is still stored.
                if (CrossFallRateIn != value)
                {
                    Set(value);
                }
            }
        }

        public ISuperelevated Curve
        {
            get { return Get<ISuperelevated>(); }
            set
            {
                if (Curve != value)
                {
                    Set(value);
                }
            }
        }

        public double SuperEValue
        {
            get { return Get<double>(); }
            set
            {
                if (SuperEValue != value)
                {
                    Set(value);
                }
            }
        }

        /// <summary>
        /// Invalid gives NaN and NC returns the left crossfall as given. RC keeps the left
        /// crossfall on a left turn and negates it otherwise. Any other type makes the left side
        /// the high side (SuperEValue) on a right turn, and on a left turn takes the lower of
        /// -SuperEValue and the left crossfall. Example: with Value type, SuperEValue 0.06, a left
        /// crossfall of -0.025 and a left-turning curve, the result is min(-0.06, -0.025) = -0.06.
        /// RC and later types read Curve, so they need a curve assigned.
        /// </summary>
        [Delegator(nameof(Type))]
        [Delegator(nameof(CrossFallRateIn), nameof(CrossfallDefinition.Left))]
        [Delegator(nameof(Curve), nameof(ISuperelevated.IsLeftTurning))]
        [Delegator(nameof(SuperEValue))]
        public double LeftSuperE
        {
            get {
                if (Type == SuperelevationValueType.Invalid)
                    return double.NaN;

                if (Type == SuperelevationValueType.NC)
                    return CrossFallRateIn.Left;

                if (Type == SuperelevationValueType.RC)
                    return Curve.IsLeftTurning ? CrossFallRateIn.Left : -CrossFallRateIn.Left;

                return Curve.IsLeftTurning ? Math.Min(-SuperEValue, CrossFallRateIn.Left) : SuperEValue;
            }
        }

        /// <summary>
        /// Mirrors LeftSuperE with the sides swapped. RC negates the right crossfall on a left
        /// turn, and a right turn makes the right side the low side at min(-SuperEValue, right
        /// crossfall). Example: RC with a right crossfall of -0.025 on a left-turning curve gives
        /// 0.025.
        /// </summary>
        [Delegator(nameof(Type))]
        [Delegator(nameof(CrossFallRateIn), nameof(CrossfallDefinition.Right))]
        [Delegator(nameof(Curve), nameof(ISuperelevated.IsLeftTurning))]
        [Delegator(nameof(SuperEValue))]
        public double RightSuperE
        {
            get {
                if (Type == SuperelevationValueType.Invalid)
                    return double.NaN;

                if (Type == SuperelevationValueType.NC)
                    return CrossFallRateIn.Right;

                if (Type == SuperelevationValueType.RC)
                    return Curve.IsLeftTurning ? -CrossFallRateIn.Right : CrossFallRateIn.Right;

                return Curve.IsLeftTurning ? SuperEValue : Math.Min(-SuperEValue, CrossFallRateIn.Right);
            }
        }

        public override string ToString()
        {
            // Values are shown as percentages. Example: NC with both sides at -0.025 gives "NC
            // (-2.5, -2.5)", and Value with 0.06 gives "6.0". Invalid and any other type give an
            // empty string.
            switch (Type)
            {
                case SuperelevationValueType.NC:
                    return String.Format("NC (" + (LeftSuperE * 100).ToString("0.0#") + ", " + (RightSuperE * 100).ToString("0.0#") + ")");
                case SuperelevationValueType.RC:
                    return String.Format("RC (" + (LeftSuperE * 100).ToString("0.0#") + ", " + (RightSuperE * 100).ToString("0.0#") + ")");
                case SuperelevationValueType.Value:
                    return String.Format((SuperEValue * 100).ToString("0.0#"));
                default:
                    return String.Empty;
            }
        }

        /// <summary>
        /// Type and SuperEValue are compared by value; CrossFallRateIn and Curve are compared by
        /// reference.
        /// </summary>
        public override bool Equals(object obj)
        {
            var _obj = obj as SuperelevationDefinition;

            if (_obj == null)
                return false;

            return Type == _obj.Type && CrossFallRateIn == _obj.CrossFallRateIn && Curve == _obj.Curve && SuperEValue == _obj.SuperEValue;
        }

        public override int GetHashCode()
        {
            // A null crossfall or a null curve contributes 0 to the XOR.
            return Type.GetHashCode() ^ (CrossFallRateIn?.GetHashCode() ?? 0) ^ (Curve?.GetHashCode() ?? 0) ^ SuperEValue.GetHashCode();
        }

        #region IMESSerializable
        uint IMESSerializable.Version => 2;

        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            SerializeVer2(writer);
        }

        /// <summary>
        /// Version 1 layout, read back by Deserialize1: crossfall, curve, value, then type.
        /// </summary>
        private void SerializeVer1(IMESSerializer writer)
        {
            writer.Write(CrossFallRateIn);
            writer.Write(Curve);
            writer.Write(SuperEValue);
            writer.Write(Type);
        }
        
        /// <summary>
        /// Version 2 layout, read back by Deserialize2: the same order as version 1 without the
        /// curve.
        /// </summary>
        private void SerializeVer2(IMESSerializer writer)
        {
            writer.Write(CrossFallRateIn);
            // No Need to serialize curve. If this used in the Road Section Range, it couldn't reference to a superelevated curve. 
            writer.Write(SuperEValue);
            writer.Write(Type);
        }

        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            // Any version other than 1 or 2 throws NotImplementedException.
            switch (version)
            {
                case 1:
                    Deserialize1(reader);
                    break;
                case 2:
                    Deserialize2(reader);
                    break;
                default:
                    throw new NotImplementedException($"{version} not implemented");
            }
        }

        private void Deserialize1(IMESDeserializer reader)
        {
            CrossFallRateIn = reader.ReadObject<CrossfallDefinition>();
            Curve = reader.ReadObject<ISuperelevated>();
            SuperEValue = reader.ReadDouble();
            Type = reader.ReadEnum<SuperelevationValueType>();
        }
        
        /// <summary>
        /// Curve is not read here, so it keeps its current value.
        /// </summary>
        private void Deserialize2(IMESDeserializer reader)
        {
            CrossFallRateIn = reader.ReadObject<CrossfallDefinition>();
            SuperEValue = reader.ReadDouble();
            Type = reader.ReadEnum<SuperelevationValueType>();
        }

        #endregion
    }
}
