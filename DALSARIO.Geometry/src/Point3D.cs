using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Threading;
using DALSARIO.Utilities.Interface;

namespace DALSARIO.Geometry
{
    /// <summary>
    /// Value type whose coordinates live in a shared, interned Point3DData object. A default
    /// instance holds null data and reads as (0, 0, 0), but IsEmpty tells it apart from a
    /// constructed zero point.
    /// </summary>
    public struct Point3D : IMESSerialize, IMESCopy<Point3D>, IComparable<Point3D>, I0DGeometry, IGeometry
    {
        /// <summary>
        /// Empty Point3D
        /// </summary>
        public static readonly Point3D Empty;

        /// <summary>
        /// Null only for default or deserialized-empty instances. Otherwise it points to the single
        /// cached Point3DData for these exact coordinates, so equal points built separately share
        /// one object.
        /// </summary>
        private Point3DData _data;

        public Point3D(double x, double y, double z)
        {
            // Interns the coordinates. The returned object may be an older, equal instance already
            // in the cache rather than a new one.
            _data = Point3DDatabase.Get(x, y, z);
        }

        public Point3D(Point3D pt)
            : this(pt.X, pt.Y, pt.Z)
        {
        }

        public Point3D(PointD pt, double z)
            : this(pt.X, pt.Y, z)
        {
        }

        /// <summary>
        /// X Location
        /// </summary>
        public double X
        {
            get { return _data == null ? 0.0 : _data.X; }
            // Setting one coordinate swaps in a different interned data object and never mutates
            // the shared one. Other points with the same data are unaffected. Setting a coordinate
            // on a default instance also makes it non-empty.
            set { _data = Point3DDatabase.Get(value, Y, Z); }
        }

        /// <summary>
        /// Y Location
        /// </summary>
        public double Y
        {
            get { return _data == null ? 0.0 : _data.Y; }
            set { _data = Point3DDatabase.Get(X, value, Z); }
        }
        /// <summary>
        /// Z Location
        /// </summary>
        public double Z
        {
            get { return _data == null ? 0.0 : _data.Z; }
            set { _data = Point3DDatabase.Get(X, Y, value); }
        }

        /// <summary>
        /// The Z coordinate is set to 0, so converting back through ToPointD gives the same X and
        /// Y.
        /// </summary>
        public static explicit operator Point3D(PointD pt)
        {
            return new Point3D(pt.X, pt.Y, 0);
        }

        /// <summary>
        /// Compute Distance
        /// </summary>
        /// <param name="pt">Point3D</param>
        /// <returns>Returns distance between the given Point3D</returns>
        public double Distance(Point3D pt)
        {
            double dx = pt.X - X;
            double dy = pt.Y - Y;
            double dz = pt.Z - Z;

            // Calculate square root
            return Math.Sqrt(dx * dx + dy * dy + dz * dz);
        }
        /// <summary>
        /// Function to get distance between two Point3D
        /// </summary>
        /// <param name="pt1">Point3D 1</param>
        /// <param name="pt2">Point3D 2</param>
        /// <returns>Get Distance between two Point3D</returns>
        public static double Distance(Point3D pt1, Point3D pt2)
        {
            return pt1.Distance(pt2);
        }
        /// <summary>
        /// To get the Dot Product of two Point3D
        /// </summary>
        /// <param name="pt1">Point3D 1</param>
        /// <param name="pt2">Point3D 2</param>
        /// <returns>Returns the Dot Product of Point3D</returns>
        public static double Dot(Point3D pt1, Point3D pt2)
        {
            return (pt1.X * pt2.X) + (pt1.Y * pt2.Y) + (pt1.Z * pt2.Z);
        }
        public static double Dot(PointD pt1, PointD pt2)
        {
            return Dot(pt1.ToPoint3D(), pt2.ToPoint3D());
        }

        public static Point3D Cross(PointD pt1, PointD pt2)
        {
            return Cross(pt1.ToPoint3D(), pt2.ToPoint3D());
        }

        /// <summary>
        /// Right-handed cross product. For example, (1,0,0) x (0,1,0) gives (0,0,1). Swapping the
        /// arguments negates the result.
        /// </summary>
        public static Point3D Cross(Point3D v0, Point3D v1) // Reference - http://www.euclideanspace.com/maths/algebra/vectors/vecAlgebra/cross/
        {
            //Result( rx = 1*2 - 2*1 ; ry = 2*0 - 0*2 ; rz = 0*1 – 1*0 )
            return new Point3D(v0.Y * v1.Z - v0.Z * v1.Y, v0.Z * v1.X - v0.X * v1.Z, v0.X * v1.Y - v0.Y * v1.X);
        }

        /// <summary>
        /// To get the magnitude of Point3D
        /// </summary>
        /// <returns>Returns the magnitude of Point3D</returns>
        public double Norm()
        {
            return Norm(this);
        }

        /// <summary>
        /// To get the magnitude of Point3D
        /// </summary>
        /// <param name="Vector">Point3D</param>
        /// <returns>Returns the magnitude of Point3D</returns>
        public static double Norm(Point3D Vector)
        {
            return Math.Sqrt(Dot(Vector, Vector));
        }


        /// <summary>
        /// To Truncate Number to the number of specified places
        /// </summary>
        /// <param name="decimalPlaceKeep">Number of decimal places to keep</param>
        /// <returns>Returns truncated number with only the specified decimal places</returns>
        public Point3D Truncate(int decimalPlaceKeep)
        {
            // Truncation goes toward zero. For example, with 2 places, 1.239 becomes 1.23 and
            // -1.239 becomes -1.23. Large place counts can make X * pow overflow to infinity.
            var pow = Math.Pow(10, decimalPlaceKeep);
            return new Point3D(Math.Truncate(X * pow) / pow, Math.Truncate(Y * pow) / pow, Math.Truncate(Z * pow) / pow);
        }

        /// <summary>
        /// To round X, Y and Z to the specified decimal places
        /// </summary>
        /// <param name="decimalPlace">Number of decimal places to round to </param>
        public Point3D Round(int decimalPlace)
        {
            // Math.Round uses banker's rounding by default, so 0.125 rounded to 2 places gives
            // 0.12.
            return new Point3D(Math.Round(this.X, decimalPlace), Math.Round(this.Y, decimalPlace), Math.Round(this.Z, decimalPlace));
        }

        /// <summary>
        /// Normalize Vector
        /// </summary>
        /// <returns>Returns a normalized point3D</returns>
        public Point3D Normalize()
        {
            var normX = this.Norm();
            // A zero-length vector returns the origin instead of dividing by zero and producing
            // NaN components.
            if (normX == 0) return new Point3D(0, 0, 0);
            return new Point3D(X / normX, Y / normX, Z / normX);
        }

        /// <summary>
        /// Converts Point3D to PointD
        /// This function converts Point3D to PointD by truncating the Z axis value
        /// </summary>
        /// <returns>Returns PointD</returns>
        public PointD ToPointD()
        {
            return new PointD(this.X, this.Y);
        }

        public Point3D MidPoint(Point3D pt)
        {
            return new Point3D((X + pt.X) / 2, (Y + pt.Y) / 2, (Z + pt.Z) / 2);

        }

        /// <summary>
        /// Layout: int version, bool hasData, then three doubles. The doubles are always written,
        /// and an empty point writes zeros, so the record has a fixed size.
        /// </summary>
        public void Serialize(System.IO.BinaryWriter writer)
        {
            var version = 1;
            writer.Write(version);
            writer.Write(_data != null);
            writer.Write(X);
            writer.Write(Y);
            writer.Write(Z);
        }

        /// <summary>
        /// This mutates the struct in place. It only takes effect when called on a variable, not on
        /// a copy such as a property result.
        /// </summary>
        public void Deserialize(System.IO.BinaryReader reader)
        {
            var version = reader.ReadInt32();
            switch (version)
            {
                case 1:
                    DeserializeVer1(reader);
                    break;
                default:
                    throw new Exception("Invalid Version : " + this.GetType().ToString() + ".Deserialize");
            }
        }

        private void DeserializeVer1(System.IO.BinaryReader reader)
        {
            // When the flag is false, the coordinates are still read so the stream stays aligned,
            // but they are discarded and the point stays empty.
            bool hasDate = reader.ReadBoolean();
            double x, y, z;
            x = reader.ReadDouble();
            y = reader.ReadDouble();
            z = reader.ReadDouble();
            if (hasDate)
                _data = Point3DDatabase.Get(x, y, z);
            else
                _data = null;
        }

        public double Length()
        {
            return Math.Sqrt((this.X * this.X) + (this.Y * this.Y) + (this.Z * this.Z));
        }

        [Obsolete("Use a nullable variable instead")]
        [Browsable(false)]
        public bool IsEmpty
        {
            get { return _data == null; }
        }

        /// <summary>
        /// To check if two Point3D are equal
        /// </summary>
        /// <param name="left">left of Point3D</param>
        /// <param name="right">right of Point3D</param>
        /// <returns>Returns true if X, Y & Z value of left is equal to that of right</returns>
        public static bool operator ==(Point3D left, Point3D right)
        {
            // Tolerance equality is not transitive: a==b and b==c does not imply a==c. An empty
            // point equals a constructed (0,0,0).
            if (Math.Abs(left.X - right.X) < Epsilon.Value && Math.Abs(left.Y - right.Y) < Epsilon.Value && Math.Abs(left.Z - right.Z) < Epsilon.Value)
                return true;
            else
                return false;
        }

        /// <summary>
        /// To check if two Point3D are not equal
        /// </summary>
        /// <param name="left">left of Point3D</param>
        /// <param name="right">right of Point3D</param>
        /// <returns>Returns true if X, Y or Z value of left is not equal to that of right</returns>
        public static bool operator !=(Point3D left, Point3D right)
        {
            return !(left == right);
        }

        /// <summary>
        /// To add two Point3D
        /// </summary>
        /// <param name="pt1">Point3D 1</param>
        /// <param name="pt2">Point3D 2</param>
        /// <returns>Returns the addition of X, Y and Z of Point3D</returns>
        public static Point3D operator +(Point3D pt1, Point3D pt2)
        {
            return new Point3D(pt1.X + pt2.X, pt1.Y + pt2.Y, pt1.Z + pt2.Z);
        }

        /// <summary>
        /// To subtract two Point3D
        /// </summary>
        /// <param name="pt1">Point3D 1</param>
        /// <param name="pt2">Point3D 2</param>
        /// <returns>Returns the subtraction of X, Y and Z of Point3D</returns>
        public static Point3D operator -(Point3D pt1, Point3D pt2)
        {
            return new Point3D(pt1.X - pt2.X, pt1.Y - pt2.Y, pt1.Z - pt2.Z);
        }

        /// <summary>
        /// Multiplies Point3D by a numeric value
        /// </summary>
        /// <param name="pt">Point3D</param>
        /// <param name="scale">Numeric Value</param>
        /// <returns>Returns multiplied value of Point3D by the value</returns>
        public static Point3D operator *(Point3D pt, double scale)
        {
            return new Point3D(pt.X * scale, pt.Y * scale, pt.Z * scale);
        }

        /// <summary>
        /// Multiplies numeric value by a Point3D
        /// </summary>
        /// <param name="scale">Numeric Value</param>
        /// <param name="pt">Point3D</param>
        /// <returns>Returns multiplied value of value by the Point3D</returns>
        public static Point3D operator *(double scale, Point3D pt)
        {
            return pt * scale;
        }

        /// <summary>
        /// Divides Point3D by a numeric value
        /// </summary>
        /// <param name="pt">Point3D</param>
        /// <param name="scale">Numeric Value</param>
        /// <returns>Returns divided value of Point3D by the value</returns>
        public static Point3D operator /(Point3D pt, double scale)
        {
            return new Point3D(pt.X / scale, pt.Y / scale, pt.Z / scale);
        }

        /// <summary>
        /// Converts Point3D into a PointD by dropping the Z value
        /// </summary>
        /// <param name="pt">Point3D</param>
        /// <returns>Returns a PointD</returns>
        public static explicit operator PointD(Point3D pt)
        {
            return new PointD(pt.X, pt.Y);
        }

        /// <summary>
        /// target is passed by value, so the assignment changes only the local copy and the caller
        /// sees no effect.
        /// </summary>
        public void CopyTo(Point3D target)
        {
            target = Copy.CreateClone(this);
        }


        public void CopyFrom(Point3D source)
        {
            // Assigning to this replaces the whole struct, which is only allowed because Point3D
            // is a struct.
            this = Copy.CreateClone(source);
        }

        /// <summary>
        /// To check of Point3D is equal to another Point3D
        /// </summary>
        /// <param name="Value">Point3D</param>
        /// <returns>Returns true if X, Y and Z of the Point3D obj are equal to that of Point3D</returns>
        public override bool Equals(object Value)
        {
            if (Value is Point3D)
            {
                var pt = (Point3D)Value;
                // Same tolerance test as operator ==. Any non-Point3D argument, including a boxed
                // null, returns false.
                if (Math.Abs(X - pt.X) < Epsilon.Value && Math.Abs(Y - pt.Y) < Epsilon.Value && Math.Abs(Z - pt.Z) < Epsilon.Value)
                    return true;
            }
            return false;
        }

        public static bool Equals(Point3D Point1, Point3D Point2)
        {
            return Point1.Equals(Point2);
        }

        /// <summary>
        /// The hash uses exact coordinate values, while Equals uses a tolerance. Two points that
        /// are Equal but differ by less than Epsilon can hash differently, so hashed collections
        /// may not find them as matches.
        /// </summary>
        public override int GetHashCode()
        {
            var hc = 17;
            hc = hc * 29 + X.GetHashCode();
            hc = hc * 29 + Y.GetHashCode();
            hc = hc * 29 + Z.GetHashCode();
            return hc;
        }

        /// <summary>
        /// To print Point3D in a beautiful fashion
        /// </summary>
        /// <returns>Returns {X, Y, Z} when called</returns>
        public override string ToString()
        {
            return "{" + this.X + ", " + this.Y + ", " + this.Z + "}";
        }

        public string ToString(string NoOfDec)
        {
            return "{" + X.ToString(NoOfDec) + ", " + Y.ToString(NoOfDec) + ", " + Z.ToString(NoOfDec) + "}";
        }

        /// <summary>
        /// Orders by Z, then Y, then X, using exact values. This ordering can disagree with the
        /// tolerance-based ==.
        /// </summary>
        public int CompareTo(Point3D other)
        {
            var result = this.Z.CompareTo(other.Z);
            if (result != 0) return result;

            result = this.Y.CompareTo(other.Y);
            if (result != 0) return result;

            return this.X.CompareTo(other.X);
        }

        #region Point3D Data
        /// <summary>
        /// Thread-safe set of weakly held objects, used to look up an existing equal instance. The
        /// directory _buckets maps the top hash bits to HashBuckets, and several adjacent slots may
        /// share one bucket until it splits.
        /// </summary>
        public class WeakFetchableSet<T> where T : class
        {
            private HashBucket[] _buckets;
            private uint _mask;
            private int _shift;

            /// <summary>
            /// Initialize
            /// </summary>
            /// <param name="powOfTwo">size of hash bucket will be 2^(powOfTwo)</param>
            public WeakFetchableSet(int powOfTwo)
            {
                // The range 5..25 bounds each bucket's table between 32 and about 33 million
                // entries. 32 is the hop neighbourhood size (AREA).
                if (powOfTwo < 5 || powOfTwo > 25)
                    throw new System.ArgumentException("Unreasonable size (should be set between 2^5 and 2^25)");
                _buckets = new HashBucket[] { new HashBucket(powOfTwo) };
                // Starting with a shift of 32 and a mask of 0 makes BucketIndex return 0 for every
                // hash, so the single bucket serves everything.
                _shift = 32;
                _mask = 0;
            }

            private class CannotAddException : System.Exception
            {
                public CannotAddException() : base() { }
            }

            public T TryGet(T obj)
            {
                return TryGet(obj, (uint)obj.GetHashCode());
            }

            public void Add(T obj)
            {
                Add(obj, (uint)obj.GetHashCode());
            }

            public T GetOrAdd(T obj)
            {
                return GetOrAdd(obj, (uint)obj.GetHashCode());
            }

            public System.Collections.Generic.IEnumerable<T> GetItems()
            {
                // Distinct is needed because several directory slots can reference the same
                // bucket. Without it, items would be listed and counted more than once.
                return Enumerable.Distinct(_buckets).SelectMany(b => b.GetItems());
            }

            public int Count
            {
                get { return Enumerable.Distinct(_buckets).Sum(b => b.Count); }
            }

            /// <summary>
            /// Finds the run of directory slots [first, last] that share the full bucket me. It
            /// then replaces the first half of that run with a split bucket keeping hashes whose
            /// new filter bit is 0, and the second half with one keeping hashes whose bit is 1.
            /// </summary>
            private void Expand(HashBucket me)
            {
                int first = -1;
                int last = _buckets.Length - 1;
                for (int i = 0; i < _buckets.Length; i++)
                {
                    if (_buckets[i] == me)
                    {
                        if (first == -1)
                            first = i;
                    }
                    else if (first != -1)
                    {
                        last = i - 1;

                        break;
                    }
                }
                // 1. Delve the bucket if the bucket cannot be delved any more
                if (first == last)
                {
                    // When only one slot points to the bucket, the directory is doubled first, so
                    // that slot becomes the pair 2*first and 2*first+1.
                    Grow();
                    first *= 2;
                    last = first + 1;
                }

                // 2. Get parameters to create new buckets
                uint newfilter = (uint)1 << (_shift + (int)Math.Log(last - first + 1, 2) - 1);
                HashBucket left = new HashBucket(me, newfilter, 0);
                HashBucket right = new HashBucket(me, newfilter, newfilter);

                // 3. Assign new buckets
                int index = first;
                for (; index < (last + first + 1) / 2; index++)
                    _buckets[index] = left;
                for (; index <= last; index++)
                    _buckets[index] = right;
            }

            /// <summary>
            /// Grow in size by 2^1. Only for small buckets (e.g. length=4)
            /// </summary>
            private void Grow()
            {
                // Each old slot is duplicated into two adjacent new slots, so every hash still
                // resolves to the same bucket after one more hash bit is used.
                HashBucket[] buckets = new HashBucket[_buckets.Length * 2]; // A table that is being doubled is full, so we don't need to keep each bucket 2^(shift - 1)
                for (int i = 0; i < _buckets.Length; i++)
                    buckets[2 * i] = buckets[(2 * i) + 1] = _buckets[i];
                _buckets = buckets;
                _shift--;
                // The mask keeps the top (32 - _shift) bits. For example, with _shift 30 the mask
                // is 0xC0000000.
                _mask = unchecked((uint)-1 << _shift);
            }

            private T TryGet(T obj, uint hashCode)
            {
                uint index = BucketIndex(hashCode);
                return _buckets[index].TryGet(obj, hashCode);
            }

            private void Add(T obj, uint hashCode)
            {
                uint index = BucketIndex(hashCode);
                try { _buckets[index].Add(obj, hashCode); }
                catch (CannotAddException) { Expand(_buckets[index]); Add(obj, hashCode); }
            }

            private T GetOrAdd(T obj, uint hashCode)
            {
                uint index = BucketIndex(hashCode);
                try { return _buckets[index].GetOrAdd(obj, hashCode); }
                catch (CannotAddException) { Expand(_buckets[index]); return GetOrAdd(obj, hashCode); }
            }

            private uint BucketIndex(uint hashCode)
            {
                // The directory is indexed by the top bits of the hash, while buckets use the low
                // bits. Using separate bits keeps them independent.
                return (hashCode & _mask) >> _shift;
            }

            /// <summary>
            /// uint filter, filterResult; (hashCode & filter) == filterResult
            /// </summary>
            private class HashBucket
            {
                /// <summary>
                /// Hopscotch slot. table is a 32-bit bitmap, set only on a home slot, where the
                /// most significant bit means the item is in the home slot itself and each next bit
                /// means one slot further. reference is the item stored at this physical slot.
                /// </summary>
                struct Entry
                {
                    public uint table;
                    public System.WeakReference reference;
                }
                private const int AREA = 32;

                public readonly int Size;

                private readonly Entry[] _data;
                private readonly int _mask;

                public int Count { get; private set; }

                private readonly System.Threading.ReaderWriterLock _lock = new System.Threading.ReaderWriterLock();

                public HashBucket(int powOfTwo)
                {
                    Size = (int)System.Math.Pow(2, powOfTwo);
                    _data = new Entry[Size];
                    _mask = 0;
                    for (int i = 0; i < powOfTwo; i++)
                        _mask = (_mask << 1) | 1;
                }

                /// <summary>
                /// The split copy starts as a clone of the full bucket. Entries that are dead or
                /// that fail the filter are then removed, leaving about half, which gives room for
                /// new inserts.
                /// </summary>
                public HashBucket(HashBucket splitting, uint filter, uint filterResult)
                {
                    this.Size = splitting.Size;
                    this.Count = splitting.Count;

                    this._data = new Entry[this.Size];
                    this._mask = splitting._mask;

                    Array.Copy(splitting._data, _data, Size);

                    for (int i = 0; i < Size; i++)
                    {
                        System.WeakReference reference = _data[i].reference;

                        if (reference == null)
                        {
                            continue;
                        }
                        var tar = reference.Target;
                        // A dead reference has a null Target, and the IsAlive check comes first so
                        // the GetHashCode call is skipped. Target is read before IsAlive so that a
                        // live result keeps the object reachable.
                        if (!reference.IsAlive || (tar.GetHashCode() & filter) != filterResult)         // If the object is dead or belongs to the other bucket, remove it from this bucket.
                            Remove(i);
                    }

                }

                public T TryGet(T obj, uint hash)
                {
                    // The home slot comes from the low hash bits. For example, with 14 bits the
                    // mask is 0x3FFF.
                    int index = (int)(hash & _mask);
                    try
                    {
                        _lock.AcquireReaderLock(int.MaxValue);

                        uint table = _data[index].table;
                        if (table == 0)
                            return default(T);  // Early termination

                        uint bit = 0x80000000;
                        for (int hop = 0; hop < AREA; hop++)
                        {
                            if ((table & bit) != 0)     // Check if the bucket at (index + hop) contains a key at the limit of this hopping bucket
                            {
                                int i = (index + hop) & _mask;

                                var tar = _data[i].reference?.Target;

                                if (_data[i].reference?.IsAlive != true)  // The object is dead. We need to edit the data. Save some time and remove dead objects found while iterating
                                {
                                    // Dead entries are purged during lookup. This requires
                                    // upgrading the lock temporarily because Remove writes to the
                                    // bitmap and Count.
                                    var dead = _data[i].reference;
                                    var lq = _lock.UpgradeToWriterLock(int.MaxValue);
                                    if (dead != null && _data[i].reference == dead)
                                        Remove(i);
                                    _lock.DowngradeFromWriterLock(ref lq);
                                }
                                else if (tar.Equals(obj))
                                    return (T)tar;
                            }
                            bit >>= 1;
                        }
                        return default(T);
                    }
                    finally
                    {
                        _lock.ReleaseReaderLock();
                    }
                }

                /// <summary>
                /// Clears the bitmap bit in the item's home slot as well as the reference, so
                /// lookups stop checking this position.
                /// </summary>
                private void Remove(int index)
                {
                    if (_data[index].reference == null)
                        return;
                    _data[index].reference = null;
                    int bucket = BucketOf(index);
                    // The bit position is the distance from the home slot. A distance of 0 maps to
                    // 0x80000000.
                    int hop = 1 << (AREA - (index - bucket) - 1);
                    _data[bucket].table &= ~(uint)hop;
                    Count--;
                }

                /// <summary>
                /// Scans back up to 31 slots, wrapping around, to find a home slot whose bitmap
                /// claims this index. It returns -1 if none does.
                /// </summary>
                private int BucketOf(int index)
                {
                    uint flag = 1u << AREA - 1;
                    for (int hop = 0; hop < AREA; hop++)
                    {
                        var i = index - hop;
                        if (i < 0) i += Size;
                        uint table = _data[i].table;
                        if ((table & flag) != 0) return i;
                        flag >>= 1;
                    }
                    return -1;
                }

                // Insert an entry to an existing bucket
                public T GetOrAdd(T obj, uint hash)
                {
                    // Lookup and insert use separate locks, so between them another thread may add
                    // an equal object. Within one bucket, duplicates are possible under concurrent
                    // use.
                    var r = TryGet(obj, hash);
                    if (r != null)
                        return r;

                    _lock.AcquireWriterLock(int.MaxValue);
                    try
                    {
                        // A full bucket forces a split by the owning set. The exception unwinds
                        // through the finally block, so the writer lock is released.
                        if (Count == Size)
                        {
                            throw new CannotAddException();
                        }
                        int bucket = (int)(hash & _mask);

                        int dest = FirstEmptySlot(bucket);
                        // The free slot is beyond the 32-slot neighbourhood, so nearer entries are
                        // moved forward until the gap lies within reach of the home slot. If no
                        // move is possible, the bucket is treated as full.
                        while (dest >= AREA)
                        {
                            int lastDest = dest;
                            dest = TryHop(bucket, dest);

                            if (dest == lastDest)
                            {
                                throw new CannotAddException();
                            }
                        }

                        int i = (bucket + dest) & _mask;
                        _data[i].reference = new System.WeakReference(obj);
                        var k = 1 << (AREA - dest - 1);
                        _data[bucket].table |= (uint)k;

                        Count++;
                    }
                    finally
                    {
                        _lock.ReleaseWriterLock();
                    }


                    return obj;
                }

                /// <summary>
                /// Searches from the farthest candidate, 31 slots before the gap, for an entry
                /// whose own home slot can still reach the gap. That entry moves into the gap, its
                /// old slot becomes the new gap, and the new distance is returned. If nothing can
                /// move, dest is returned unchanged.
                /// </summary>
                private int TryHop(int bucket, int dest)
                {
                    for (int i = AREA - 1; i > 0; i--)
                    {
                        var d = (bucket + dest) & _mask;

                        var max = d - i;
                        if (max < 0) max += Size;
                        var currentBucket = BucketOf(max);
                        var destInCurrent = (d - currentBucket);
                        if (destInCurrent < 0) destInCurrent += Size;

                        if (destInCurrent < AREA)
                        {
                            _data[d].reference = _data[max].reference;

                            var hopFlag = 1 << (AREA - destInCurrent - 1);
                            var replaceFlag = 1 << (AREA - (max - currentBucket) - 1);

                            _data[currentBucket].table |= (uint)hopFlag;
                            _data[currentBucket].table &= ~(uint)replaceFlag;

                            _data[max].reference = null;

                            dest = max - bucket;
                            if (dest < 0) dest += Size;
                            break;
                        }
                    }
                    return dest;
                }

                public void Add(T obj, uint hash)
                {
                    GetOrAdd(obj, hash);
                }

                /// <summary>
                /// Returns the distance from bucket to the first free slot. A dead entry also
                /// counts as free once it is removed, and nearby dead entries are cleared too.
                /// </summary>
                private int FirstEmptySlot(int bucket)
                {
                    int i = 0;
                    int index = bucket + i;
                    var last = Size;

                    while (i < last)
                    {
                        index &= _mask;

                        var refType = _data[index].reference;

                        if (refType == null)
                        {
                            break;
                        }

                        if (!refType.IsAlive)
                        {
                            Remove(index);
                            // Purges dead entries in the rest of the neighbourhood so later
                            // inserts find space.
                            CheckRemove(AREA - i, index);
                            break;
                        }

                        i++;
                        index++;
                    }
                    return i;
                }

                private void CheckRemove(int count, int startIdx)
                {
                    for (int i = 0; i < count; i++)
                    {
                        startIdx += 1;
                        startIdx &= _mask;
                        var reference = _data[startIdx].reference;
                        if (reference != null && !reference.IsAlive)
                            Remove(startIdx);
                    }
                }

                public System.Collections.Generic.IEnumerable<T> GetItems()
                {
                    for (int i = 0; i < Size; i++)
                    {
                        System.WeakReference reference = _data[i].reference;
                        if (reference == null) continue;
                        // Dead entries are removed while enumerating without taking the lock.
                        if (!reference.IsAlive) Remove(i);
                        else yield return (T)reference.Target;
                    }
                }
            }
        }

        private static class Point3DDatabase
        {
            /// <summary>
            /// A shared cache of 2^14 slots per bucket. It grows by splitting as the number of live
            /// points increases.
            /// </summary>
            private static readonly WeakFetchableSet<Point3DData> _data = new WeakFetchableSet<Point3DData>(14);

            public static Point3DData Get(double x, double y, double z)
            {
                var dat = new Point3DData(x, y, z);
                return _data.GetOrAdd(dat);
            }
        }

        private class Point3DData
        {
            public readonly double X;
            public readonly double Y;
            public readonly double Z;

            public Point3DData(double x, double y, double z)
            { this.X = x; this.Y = y; this.Z = z; }

            public Point3DData(Point3D pt)
                : this(pt.X, pt.Y, pt.Z)
            {
            }

            public Point3DData(PointD pt, double z)
                : this(pt.X, pt.Y, z)
            {
            }

            public override bool Equals(System.Object obj)
            {
                var data = obj as Point3DData;
                if (data == null) return false;
                return X.Equals(data.X) && Y.Equals(data.Y) && Z.Equals(data.Z);
            }

            public override int GetHashCode()
            {
                // The hash divides by Z, or by Y when Z is near zero. This makes scaled vectors
                // hash alike in their ratio terms. Equality is still exact, so this only affects
                // how entries spread across buckets.
                if (System.Math.Abs(this.Z) > 1e-06) return 8191 * (X / Z).GetHashCode() + 127 * (Y / Z).GetHashCode() + Z.GetHashCode();
                if (System.Math.Abs(this.Y) > 1e-06) return 8191 * (X / Y).GetHashCode() + 127 * Y.GetHashCode() + Z.GetHashCode();
                return 8191 * X.GetHashCode() + 127 * Y.GetHashCode() + Z.GetHashCode();
            }
        }
        #endregion
    }
    /// <summary>
    /// Point3D Comparer 
    /// </summary>
    public class Point3D2DTruncateComparer : IEqualityComparer<Point3D>
    {
        /// <summary>
        /// No of Decimal Places to Truncate
        /// </summary>
        public int RoundNumber
        {
            get;
            set;
        }

        /// <summary>
        /// Initialize New Equality Comparer
        /// </summary>
        /// <param name="roundNumber">No of Decimal Places to Truncate</param>
        public Point3D2DTruncateComparer(int roundNumber)
        {
            this.RoundNumber = roundNumber;
        }
        /// <summary>
        /// Equal 
        /// </summary>
        /// <param name="x">Point3D X</param>
        /// <param name="y">Point3D Y</param>
        /// <returns>Return true if truncated Point3D are same</returns>
        public bool Equals(Point3D x, Point3D y)
        {
            // Only X and Y are compared, so Z is ignored. For example, (1.239, 2, 5) and (1.231,
            // 2, 9) match with 2 places.
            var ptX = ((PointD)x).Truncate(RoundNumber);
            var ptY = ((PointD)y).Truncate(RoundNumber);
            return ptX.X == ptY.X && ptX.Y == ptY.Y;
        }
        /// <summary>
        /// Returns the Hash Code of the truncated Point3D
        /// </summary>
        /// <param name="obj">Point3D</param>
        /// <returns>Hash Code of the truncated Point3D</returns>
        public int GetHashCode(Point3D obj)
        {
            var pt = (PointD)obj;
            pt = pt.Truncate(RoundNumber);
            return pt.GetHashCode();
        }
    }

    /// <summary>
    /// Point3D Comparer 
    /// </summary>
    public class Point3D2DComparer : IEqualityComparer<Point3D>
    {
        /// <summary>
        /// No of Decimal Places to Round
        /// </summary>
        public int RoundNumber
        {
            get;
            set;
        }

        /// <summary>
        /// Initialize New Equality Comparer
        /// </summary>
        /// <param name="roundNumber">No of Decimal Places to round</param>
        public Point3D2DComparer(int roundNumber)
        {
            this.RoundNumber = roundNumber;
        }
        /// <summary>
        /// Equal 
        /// </summary>
        /// <param name="x">Point3D X</param>
        /// <param name="y">Point3D Y</param>
        /// <returns>Return true if rounded Point3D are same</returns>
        public bool Equals(Point3D x, Point3D y)
        {
            // Uses PointD ==, so whether a tolerance applies depends on PointD. Z is ignored.
            return ((PointD)x).Round(RoundNumber) == ((PointD)y).Round(RoundNumber);
        }
        /// <summary>
        /// Returns the Hash Code of the rounded Point3D
        /// </summary>
        /// <param name="obj">Point3D</param>
        /// <returns>Hash Code of the rounded Point3D</returns>
        public int GetHashCode(Point3D obj)
        {
            var pt = (PointD)obj;
            pt = pt.Round(RoundNumber);
            return pt.GetHashCode();
        }
    }

    /// <summary>
    /// Point3D Comparer
    /// </summary>
    public class Point3DEqualityComparer : IEqualityComparer<Point3D>
    {

        /// <summary>
        /// No of Decimal Places to Round
        /// </summary>
        public int RoundNumber
        {
            get;
            set;
        }

        /// <summary>
        /// Initialize New Equality Comparer
        /// </summary>
        /// <param name="roundNumber">No of Decimal Places to round</param>
        public Point3DEqualityComparer(int roundNumber)
        {
            this.RoundNumber = roundNumber;
        }
        /// <summary>
        /// Equal 
        /// </summary>
        /// <param name="x">Point3D X</param>
        /// <param name="y">Point3D Y</param>
        /// <returns>Return true if rounded Point3Ds are same</returns>
        public bool Equals(Point3D x, Point3D y)
        {
            // Rounding is followed by the tolerance-based ==. The hash, however, comes from the
            // exact rounded values.
            return x.Round(RoundNumber) == y.Round(RoundNumber);
        }
        /// <summary>
        /// Returns the Hash Code of the rounded Point3D
        /// </summary>
        /// <param name="obj">Point3D</param>
        /// <returns>Hash Code of the rounded Point3D</returns>
        public int GetHashCode(Point3D obj)
        {
            return obj.Round(RoundNumber).GetHashCode();
        }
    }
}
