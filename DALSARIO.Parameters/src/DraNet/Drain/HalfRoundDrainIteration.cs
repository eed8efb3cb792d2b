/*
 * Holds two ratio settings, both defaulting to 2.0, and stores them in a versioned binary format.
 * The public fields back the H1Ratio and W1Ratio properties. Their Category, DisplayName and
 * PropertyOrder attributes arrange them for a property grid through PropertiesDeluxeTypeConverter.
 * Serialize always writes version 2, while Deserialize also accepts version 1 data.
 */
using DALSARIO.Utilities;
using DALSARIO.Utilities.Interface;
using System;
using System.ComponentModel;
using System.IO;

namespace DALSARIO.Parameters.DraNet.Drain
{
    [TypeConverter(typeof(PropertiesDeluxeTypeConverter))]
    public class HalfRoundDrainIteration : IParameter<HalfRoundDrainIteration>, IOpenDrainIteration
    {
       
        public double h1Ratio;
        public double w1Ratio;

        public HalfRoundDrainIteration()
        {
            LoadDefaults();
        }

        /// <summary>
        /// Unlike the parameterless constructor, this one skips LoadDefaults and sets both ratios
        /// directly.
        /// </summary>
        public HalfRoundDrainIteration(double h1Ratio, double w1Ratio)
        {
            this.h1Ratio = h1Ratio;
            this.w1Ratio = w1Ratio;
        }

       

        public void LoadDefaults()
        {
            h1Ratio = 2.0;
            w1Ratio = 2.0;
        }

        [Category("Iteration")]
        [DisplayName("Maximum H1 / W1 Ratio")]
        [PropertyOrder(1)]
        public double H1Ratio
        {
            get
            {
                return h1Ratio;
            }
            set
            {
                h1Ratio = value;
            }
        }

        [Category("Iteration")]
        [DisplayName("W1 / W2 Ratio")]
        [PropertyOrder(2)]
        public double W1Ratio
        {
            get
            {
                return w1Ratio;
            }
            set
            {
                w1Ratio = value;
            }
        }

       

        /// <summary>
        /// Layout: int version 2, then h1Ratio and w1Ratio as doubles. Deserialize must read them
        /// in this order.
        /// </summary>
        public void Serialize(BinaryWriter writer)
        {
            int version = 2;
            writer.Write(version);          
            writer.Write(h1Ratio);
            writer.Write(w1Ratio);

        }

        public void Deserialize(BinaryReader reader)
        {
            int version = reader.ReadInt32();
            switch (version)
            {
                case 1:
                    DeserializeVer1(reader);
                    break;
                case 2:
                    DeserializeVer2(reader);
                    break;
                default:
                    {
                        throw new Exception("Invalid Version : DALSARIO.Parameters.DraNet.HalfRoundDrainIteration.Deserialize");
                    }
            }
        }

        /// <summary>
        /// Version 1 stored a third double after the ratios. It is read and discarded so that the
        /// reader ends past this object's data.
        /// </summary>
        private void DeserializeVer1(BinaryReader reader) 
        {
            h1Ratio = reader.ReadDouble();
            w1Ratio = reader.ReadDouble();
            double dummyReadMaximumH1 = reader.ReadDouble();
        }

        private void DeserializeVer2(BinaryReader reader)
        {
            h1Ratio = reader.ReadDouble();
            w1Ratio = reader.ReadDouble();
        }

        /// <summary>
        /// Both copy directions delegate to CopyObject, and the argument order decides which
        /// instance is overwritten.
        /// </summary>
        public void CopyTo(HalfRoundDrainIteration target)
        {
            Utilities.Interface.Copy.CopyObject<HalfRoundDrainIteration>(this, target);
        }

        public void CopyFrom(HalfRoundDrainIteration source)
        {
            Utilities.Interface.Copy.CopyObject<HalfRoundDrainIteration>(source, this);
        }       
    }
}
