/*
 * Holds integer dimension sets for two kerb shapes, a container that owns one of each, and
 * conversions between KerbType values and display strings. The parameterless constructors load
 * fixed defaults, and GetWidth adds the horizontal values. Each class writes an Int32 version and
 * then its fields to a binary stream, and reads them back in the same order. KerbTypes creates
 * both dimension objects before loading defaults, looks one up by KerbType, and nests their
 * versioned blocks inside its own, A before B.
 */
namespace DALSARIO.Parameters.Road.Kerb
{
    using DALSARIO.Parameters;
    using DALSARIO.Utilities;
    using DALSARIO.Utilities.Interface;
    using System;
    using System.Collections.Generic;
    using System.IO;

    /// <summary>
    /// Kerb Type A
    /// </summary>
    public class KerbTypeA : IParameter<KerbTypeA>, IMESSerialize, IMESCopy<KerbTypeA>, IKerbDimension
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="KerbTypeA"/> class.
        /// </summary>
        public KerbTypeA() { LoadDefaults(); }
        /// <summary>
        /// Stores the values as given with no range check, so zero or negative values are accepted
        /// and flow straight into GetWidth.
        /// </summary>
        public KerbTypeA(int x, int h1, int h2, int w1, int w2)
        {
            X = x;
            H1 = h1;
            H2 = h2;
            W1 = w1;
            W2 = w2;
        }

        /// <summary>
        /// Called by the parameterless constructor and by KerbTypes.LoadDefaults, so these numbers
        /// are what both a fresh object and a reset hold.
        /// </summary>
        public void LoadDefaults()
        {
            X = 600;
            H1 = 125;
            H2 = 175;
            W1 = 200;
            W2 = 50;
        }

        /// <summary>
        /// Gets or sets the x.
        /// </summary>
        /// <value>
        /// The x.
        /// </value>
        public int X { get; set; }

        /// <summary>
        /// Gets or sets the h1.
        /// </summary>
        /// <value>
        /// The h1.
        /// </value>
        public int H1 { get; set; }

        /// <summary>
        /// Gets or sets the h2.
        /// </summary>
        /// <value>
        /// The h2.
        /// </value>
        public int H2 { get; set; }

        /// <summary>
        /// Gets or sets the w1.
        /// </summary>
        /// <value>
        /// The w1.
        /// </value>
        public int W1 { get; set; }

        /// <summary>
        /// Gets or sets the w2.
        /// </summary>
        /// <value>
        /// The w2.
        /// </value>
        public int W2 { get; set; }

        /// <summary>
        /// Adds X, W1 and W2 in int arithmetic and then widens to double; with the defaults 600 +
        /// 200 + 50 gives 850. H1 and H2 take no part.
        /// </summary>
        public double GetWidth()
        {
            return X + W1 + W2;
        }

        public override string ToString()
        {
            return "DIMENSIONS: X= " + X.ToString() + ", W1 = " + W1.ToString() + ", W2 = " + W2.ToString() + ", H1 = " + H1.ToString() + ", H2 = " + H2.ToString();
        }

        /// <summary>
        /// Writes version 1 and then five Int32 values in the order X, H1, H2, W1, W2;
        /// DeserializeVer1 must read them in exactly this order, so a new field needs a new version
        /// number and a new reader.
        /// </summary>
        public void Serialize(BinaryWriter writer)
        {
            int ver = 1;
            writer.Write(ver);
            writer.Write(X);
            writer.Write(H1);
            writer.Write(H2);
            writer.Write(W1);
            writer.Write(W2);
        }
        /// <summary>
        /// Only version 1 is known, and any other number throws before a property changes; a stream
        /// that ends inside the block raises from BinaryReader after some properties have already
        /// been overwritten.
        /// </summary>
        public void Deserialize(BinaryReader reader)
        {
            int ver = reader.ReadInt32();
            switch (ver)
            {
                case 1: { DeserializeVer1(reader); break; }
                default: throw new Exception("Invalid Version : DALSARIO.Parameters.Road.KerbTypeA.Deserialize");
            }
        }
        void DeserializeVer1(BinaryReader reader)
        {
            X = reader.ReadInt32();
            H1 = reader.ReadInt32();
            H2 = reader.ReadInt32();
            W1 = reader.ReadInt32();
            W2 = reader.ReadInt32();
        }
        #region Copy
        /// <summary>
        /// Delegates to the shared Copy.CopyObject helper with this object as source; CopyFrom is
        /// the same call with the roles swapped.
        /// </summary>
        public void CopyTo(KerbTypeA target)
        {
            Copy.CopyObject(this, target);
        }

        public void CopyFrom(KerbTypeA source)
        {
            Copy.CopyObject(source, this);
        }
        #endregion
    }

    public class KerbTypeB : IParameter<KerbTypeB>, IMESSerialize, IMESCopy<KerbTypeB>, IKerbDimension
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="KerbTypeB"/> class.
        /// </summary>
        public KerbTypeB() { LoadDefaults(); }
        public KerbTypeB(int x, int h1, int h2, int h3, int w1, int w2, int w3)
        {
            X = x;
            H1 = h1;
            H2 = h2;
            H3 = h3;
            W1 = w1;
            W2 = w2;
            W3 = w3;
        }
        /// <summary>
        /// Same role as KerbTypeA.LoadDefaults, with the extra H3 and W3 values.
        /// </summary>
        public void LoadDefaults()
        {
            X = 600;
            H1 = 125;
            H2 = 175;
            H3 = 115;
            W1 = 200;
            W2 = 50;
            W3 = 250;
        }

        /// <summary>
        /// Gets or sets the x.
        /// </summary>
        /// <value>
        /// The x.
        /// </value>
        public int X { get; set; }

        /// <summary>
        /// Gets or sets the h1.
        /// </summary>
        /// <value>
        /// The h1.
        /// </value>
        public int H1 { get; set; }

        /// <summary>
        /// Gets or sets the h2.
        /// </summary>
        /// <value>
        /// The h2.
        /// </value>
        public int H2 { get; set; }

        /// <summary>
        /// Gets or sets the h3.
        /// </summary>
        /// <value>
        /// The h3.
        /// </value>
        public int H3 { get; set; }

        /// <summary>
        /// Gets or sets the w1.
        /// </summary>
        /// <value>
        /// The w1.
        /// </value>
        public int W1 { get; set; }

        /// <summary>
        /// Gets or sets the w2.
        /// </summary>
        /// <value>
        /// The w2.
        /// </value>
        public int W2 { get; set; }

        /// <summary>
        /// Gets or sets the w3.
        /// </summary>
        /// <value>
        /// The w3.
        /// </value>
        public int W3 { get; set; }

        /// <summary>
        /// Sums all four horizontal values in int arithmetic; with the defaults 600 + 200 + 50 +
        /// 250 gives 1100.
        /// </summary>
        public double GetWidth()
        {
            return X + W1 + W2 + W3;
        }

        public override string ToString()
        {
            return "DIMENSIONS: X= " + X.ToString() + ", W1 = " + W1.ToString() + ", W2 = " + W2.ToString() + ", W3 = " + W3.ToString() + ", H1 = " + H1.ToString() + ", H2 = " + H2.ToString() + ", H3 = " + H3.ToString();
        }

        /// <summary>
        /// The version 1 layout is seven Int32 values X, H1, H2, H3, W1, W2, W3, so H3 sits between
        /// H2 and W1 rather than at the end; DeserializeVer1 mirrors this order.
        /// </summary>
        public void Serialize(BinaryWriter writer)
        {
            int ver = 1;
            writer.Write(ver);
            writer.Write(X);
            writer.Write(H1);
            writer.Write(H2);
            writer.Write(H3);
            writer.Write(W1);
            writer.Write(W2);
            writer.Write(W3);
        }
        public void Deserialize(BinaryReader reader)
        {
            int ver = reader.ReadInt32();
            switch (ver)
            {
                case 1: { DeserializeVer1(reader); break; }
                default: throw new Exception("Invalid Version : DALSARIO.Parameters.Road.KerbTypeB.Deserialize");
            }
        }
        void DeserializeVer1(BinaryReader reader)
        {
            X = reader.ReadInt32();
            H1 = reader.ReadInt32();
            H2 = reader.ReadInt32();
            H3 = reader.ReadInt32();
            W1 = reader.ReadInt32();
            W2 = reader.ReadInt32();
            W3 = reader.ReadInt32();
        }
        #region Copy
        public void CopyTo(KerbTypeB target)
        {
            Copy.CopyObject(this, target);
        }

        public void CopyFrom(KerbTypeB source)
        {
            Copy.CopyObject(source, this);
        }

        #endregion
    }

    /// <summary>
    /// Owns one KerbTypeA and one KerbTypeB, reached through the properties or through
    /// GetDimension.
    /// </summary>
    public class KerbTypes : IParameter<KerbTypes>, IMESSerialize, IMESCopy<KerbTypes>
    {
        /// <summary>
        /// Both children are created before LoadDefaults runs, because LoadDefaults, Serialize and
        /// Deserialize call into them and would throw on null.
        /// </summary>
        public KerbTypes()
        {
            TypeA = new KerbTypeA();
            TypeB = new KerbTypeB();
            LoadDefaults();
        }
        public void LoadDefaults()
        {
            TypeA.LoadDefaults();
            TypeB.LoadDefaults();
        }

        public KerbTypeA TypeA { get; set; }
        public KerbTypeB TypeB { get; set; }

        /// <summary>
        /// Returns the stored object itself, so changes made through the returned interface alter
        /// this container; a KerbType other than TypeA or TypeB throws ArgumentException.
        /// </summary>
        public IKerbDimension GetDimension(KerbType kerb)
        {
            switch (kerb)
            {
                case KerbType.TypeA: return TypeA;
                case KerbType.TypeB: return TypeB;
                default: throw new ArgumentException("Unknown kerb type: " + kerb.ToString());
            }
        }
        /// <summary>
        /// Writes its own version 1 and then each child's complete versioned block, so the stream
        /// holds three version numbers; the children decode their own blocks in the same A-then-B
        /// order.
        /// </summary>
        public void Serialize(BinaryWriter writer)
        {
            int ver = 1;
            writer.Write(ver);
            TypeA.Serialize(writer);
            TypeB.Serialize(writer);
        }
        public void Deserialize(BinaryReader reader)
        {
            int ver = reader.ReadInt32();
            switch (ver)
            {
                case 1: { DeserializeVer1(reader); break; }
                default: throw new Exception("Invalid Version : DALSARIO.Parameters.Road.KerbTypes.Deserialize");
            }
        }
        /// <summary>
        /// Reads into the existing children rather than new ones, so TypeA and TypeB must be
        /// non-null when this runs.
        /// </summary>
        void DeserializeVer1(BinaryReader reader)
        {
            TypeA.Deserialize(reader);
            TypeB.Deserialize(reader);
        }
        #region Copy
        public void CopyTo(KerbTypes target)
        {
            Copy.CopyObject(this, target);
        }

        public void CopyFrom(KerbTypes source)
        {
            Copy.CopyObject(source, this);
        }

        #endregion

    }

    /// <summary>
    /// Maps KerbType values to the display strings "Kerb Type A" and "Kerb Type B" and back; both
    /// directions use the same literals, so a change in one switch must be matched in the other and
    /// in KerbStr.
    /// </summary>
    public class DrainTypeStringConverter
    {
        public static string ToString(KerbType type)
        {
            switch (type)
            {
                case KerbType.TypeA: { return "Kerb Type A"; }
                case KerbType.TypeB: { return "Kerb Type B"; }

                default: throw new Exception("Kerb type not found!");
            }
        }
        /// <summary>
        /// The match is exact and case-sensitive; any other text, including null or text with
        /// surrounding spaces, falls to the default case and throws.
        /// </summary>
        public static KerbType FromString(string str)
        {
            switch (str)
            {
                case "Kerb Type A": { return KerbType.TypeA; }
                case "Kerb Type B": { return KerbType.TypeB; }

                default: throw new Exception("Kerb type not found!");
            }
        }


        /// <summary>
        /// Each get builds a new list, so a caller may change it without affecting others; its
        /// order matches KerbStr, so index 0 pairs TypeA with "Kerb Type A" and index 1 pairs TypeB
        /// with "Kerb Type B".
        /// </summary>
        public static List<KerbType> DrainEnum
        {
            get
            {
                return new List<KerbType>()
                {
                    KerbType.TypeA,
                    KerbType.TypeB
                };
            }
        }

        public static List<string> KerbStr
        {
            get
            {
                return new List<string>()
                {
                    "Kerb Type A" ,
                    "Kerb Type B"
                };
            }
        }
    }
}
