/*
 * Holds a named 2D position with change notification. X and Y read from Position, and setting
 * either one builds a new PointD, so every change goes through the Position setter. Serialization
 * writes Mark, X and Y in that order and reads them back in the same order.
 */
using System.Collections.Generic;
using System.Diagnostics;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;
using DALSARIO.Geometry;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.Data.Entities;

namespace DALSARIO.Road.Data.Entities
{
    [DebuggerDisplay("{" + nameof(Mark) + ",nq} {" + nameof(Position) + "}")]
    public class Point : ObservableObject, IMarkedEntity, IPointEntity, IMESSerializable
    {
        [Delegator(nameof(Position))] public double X { get => Position.X; set => Position = new PointD(value, Y); }
        [Delegator(nameof(Position))] public double Y { get => Position.Y; set => Position = new PointD(X, value); }

        public PointD Position
        {
            get => Get<PointD>();
            // The comparer decides whether a new value counts as a change. It compares both
            // coordinates with exact ==, so any difference counts, however small.
            set => Set(nameof(Position), value, new ExactPositionComparer());
        }

        public void Move(PointD offset)
        {
            // Adds offset and stores the sum through the Position setter.
            Position += offset;
        }

        public override string ToString()
        {
            return Mark;
        }

        #region Implementation of IMarkedEntity

        public string Mark
        {
            get => Get<string>();
            set => Set(value);
        }

        #endregion

        #region Nested types

        private class ExactPositionComparer : EqualityComparer<PointD>
        {
            /// <inheritdoc />
            public override bool Equals(PointD x, PointD y)
            {
                return x.X == y.X && x.Y == y.Y;
            }

            /// <inheritdoc />
            public override int GetHashCode(PointD obj)
            {
                return obj.GetHashCode();
            }
        }

        #endregion

        #region IMESSerializable

        uint IMESSerializable.Version => 1;

        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(Mark);
            writer.Write(X);
            writer.Write(Y);
        }

        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            // Reads in the order Serialize writes. Setting X builds a position from the new X and
            // the old Y, and Y is then replaced.
            Mark = reader.ReadString();
            X = reader.ReadDouble();
            Y = reader.ReadDouble();
        }

        #endregion
    }
}
