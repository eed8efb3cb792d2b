/*
 * Describes a cut-side drain profile as five horizontal segment widths X0 to X4 plus four R
 * values, all observable doubles. A segment whose width is zero is reported as a dummy layer. The
 * class can reset to defaults, clone itself and serialize its nine values in a fixed order.
 */
using DALSARIO.Library.Mvvm;
using System;
using DALSARIO.Library.Serialization;

namespace DALSARIO.Road.Data.Entities.RoadWidth.Parameters
{
    public class CutDrainDimension : ObservableObject, IMESSerializable
    {
        public uint Version => 1;
        public double X0 { get { return Get<double>(); } set { Set(value); } }
        public double X1 { get { return Get<double>(); } set { Set(value); } }
        public double X2 { get { return Get<double>(); } set { Set(value); } }
        public double X3 { get { return Get<double>(); } set { Set(value); } }
        public double X4 { get { return Get<double>(); } set { Set(value); } }

        /// <summary>
        /// Adds up the five segment widths. With the defaults this is 0 + 0.5 + 2 + 0.5 + 1.5 =
        /// 4.5.
        /// </summary>
        public double sumX()
        {
            return X0 + X1 + X2 + X3 + X4;
        }

        /// <summary>
        /// The value is fixed at 5, matching the cases handled by IsLayerDummy.
        /// </summary>
        public int TotalLayer { get => 5; }

        /// <summary>
        /// A layer counts as a dummy when its width is exactly 0. With the defaults, only layer 0
        /// (X0 = 0) is a dummy. Any index outside 0 to 4 also returns true.
        /// </summary>
        public bool IsLayerDummy(int layerIndex)
        {
            switch (layerIndex)
            {
                case 0: return X0 == 0;
                case 1: return X1 == 0;
                case 2: return X2 == 0;
                case 3: return X3 == 0;
                case 4: return X4 == 0;
                default: return true;
            }
        }

        public double R0 { get { return Get<double>(); } set { Set(value); } }
        public double R1 { get { return Get<double>(); } set { Set(value); } }
        public double R3 { get { return Get<double>(); } set { Set(value); } }
        public double R4 { get { return Get<double>(); } set { Set(value); } }

        /// <summary>
        /// The constructor first runs LoadDefault, and the object initializer then overwrites all
        /// nine values. The clone is independent of this instance afterwards.
        /// </summary>
        public CutDrainDimension CreateClone()
        {
            return new CutDrainDimension()
            {
                X0 = X0,
                X1 = X1,
                X2 = X2,
                X3 = X3,
                X4 = X4,
                R0 = R0,
                R1 = R1,
                R3 = R3,
                R4 = R4,
            };
        }
        public CutDrainDimension()
        {
            LoadDefault();
        }
        /// <summary>
        /// The R values carry no relation to the X values here. Each one is set on its own.
        /// </summary>
        public void LoadDefault()
        {
            X0 = 0;
            X1 = 0.5;
            X2 = 2;
            X3 = 0.5;
            X4 = 1.5;
            R0 = 0.5;
            R1 = 1.0;
            R3 = 1.0;
            R4 = 0.05;
        }

        /// <summary>
        /// The read order must match Serialize: X0 to X4, then R0, R1, R3, R4. The version argument
        /// is ignored.
        /// </summary>
        public void Deserialize(IMESDeserializer reader, uint version)
        {
            X0 = reader.ReadDouble();
            X1 = reader.ReadDouble();
            X2 = reader.ReadDouble();
            X3 = reader.ReadDouble();
            X4 = reader.ReadDouble();
            R0 = reader.ReadDouble();
            R1 = reader.ReadDouble();
            R3 = reader.ReadDouble();
            R4 = reader.ReadDouble();
        }

        public void Serialize(IMESSerializer writer)
        {
            writer.Write(X0);
            writer.Write(X1);
            writer.Write(X2);
            writer.Write(X3);
            writer.Write(X4);
            writer.Write(R0);
            writer.Write(R1);
            writer.Write(R3);
            writer.Write(R4);
        }
    }
}
