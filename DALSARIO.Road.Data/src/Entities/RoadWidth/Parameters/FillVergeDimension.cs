/*
 * Holds a fill-side verge's X0 and R0 as observable doubles, with defaults of 1.0 and 0.2. It can
 * reset to those defaults, clone itself, and serialize both values in a fixed order.
 */
using DALSARIO.Library.Mvvm;
using System;
using DALSARIO.Library.Serialization;

namespace DALSARIO.Road.Data.Entities.RoadWidth.Parameters
{
    public class FillVergeDimension : ObservableObject, IMESSerializable
    {
        public uint Version => 1;
        public double X0 { get { return Get<double>(); } set { Set(value); } }
        
        public double R0 { get { return Get<double>(); } set { Set(value); } }


        /// <summary>
        /// The constructor loads the defaults, and the initializer then replaces both values with
        /// this instance's values.
        /// </summary>
        public FillVergeDimension CreateClone()
        {
            return new FillVergeDimension()
            {
                X0 = X0,
                R0 = R0,
            };
        }
        public FillVergeDimension()
        {
            LoadDefault();
        }
        public void LoadDefault()
        {
            X0 = 1.0;
            R0 = 0.2;
        }

        /// <summary>
        /// The read order X0 then R0 must match Serialize. The version argument is ignored.
        /// </summary>
        public void Deserialize(IMESDeserializer reader, uint version)
        {
            X0 = reader.ReadDouble();
            R0 = reader.ReadDouble();
        }

        public void Serialize(IMESSerializer writer)
        {
            writer.Write(X0);
            writer.Write(R0);
        }
    }

}
