/*
 * Holds superelevation results for a road, per side and per entry kind, as lists of chainage and
 * slope items, and derives section breaks from them. Prepare replaces the data with the output of
 * a generator built from the current shoulder settings and MaxRollover, so those are set first.
 * SuperElevLaneIndexer reads a slope at any chainage by clamping or interpolating. GetSESections
 * walks the left and right carriageway chainages together, classifying each point from its slopes
 * and the previous section's type. Serialization writes the data, then the shoulder settings and
 * the rollover.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using DALSARIO.Geometry;
using DALSARIO.RenviTra.Engine.Superelevation;
using DALSARIO.Parameters.Road;
using DALSARIO.Utilities.Interface;

namespace DALSARIO.RenviTra.Engine
{
    public class SuperElevation : IMESCopy<SuperElevation>, IMESSerialize
    {
        private SuperEOutputs _superElavations;

        public ShoulderSuperelevationType HighShoulderCalculation { get; set; }

        public ShoulderSuperelevationType LowShoulderCalculation { get; set; }

        public double MaxRollover { get; set; }

        public SuperElevation()
            : this(new SuperEOutputs())
        {
        }

        /// <summary>
        /// Creates a new SuperElevation object with provided elevations on both lanes
        /// </summary>
        /// <param name="initialData"></param>
        public SuperElevation(SuperEOutputs initialData)
        {
            _superElavations = initialData;
        }

        public void ClearData()
        {
            _superElavations = new SuperEOutputs();
        }

        [Obsolete("Use GetData")]
        public IList<SuperElevationItem> GetLeftLane()
        {
            // ToList copies the carriageway items, so the returned read-only list does not follow
            // later changes.
            return _superElavations.LeftSide[SuperEEntries.CarriageWay].ToList().AsReadOnly();
        }

        [Obsolete("Use GetData")]
        public IList<SuperElevationItem> GetRightLane()
        {
            return _superElavations.RightSide[SuperEEntries.CarriageWay].ToList().AsReadOnly();
        }

        [Obsolete("Use GetIndexer")]
        public SuperElevLaneIndexer getLane(RoadOffsetDirection side)
        {
            return new SuperElevLaneIndexer(_superElavations.GetOutput(side == RoadOffsetDirection.Left)[SuperEEntries.CarriageWay]);
        }

        public IList<SuperElevationItem> GetData(RoadOffsetDirection side, SuperEEntries type)
        {
            return _superElavations.GetOutput(side)[type];
        }

        /// <summary>
        /// Gets a list of all unique chainages
        /// </summary>
        public IList<double> GetChainages()
        {
            // Union drops chainages repeated across sides and entry kinds, and the result is
            // sorted ascending; for example, left at 0 and 50 and right at 50 and 80 give 0, 50,
            // 80.
            IEnumerable<double> allChainages = new List<double>();
            foreach (RoadOffsetDirection dir in (RoadOffsetDirection[])Enum.GetValues(typeof(RoadOffsetDirection)))
            {
                foreach (SuperEEntries entry in (SuperEEntries[])Enum.GetValues(typeof(SuperEEntries)))
                {
                    allChainages = allChainages.Union(GetData(dir, entry).Select(d => d.Chainage));
                }
            }
            return allChainages.OrderBy(c => c).ToList();
        }

        public SuperElevLaneIndexer GetIndexer(RoadOffsetDirection side, SuperEEntries type)
        {
            return new SuperElevLaneIndexer(GetData(side, type));
        }

        public int Count
        {
            get
            {
                // Counts only carriageway items on both sides, while Any looks at every side and
                // entry kind.
                return _superElavations.LeftSide[SuperEEntries.CarriageWay].Count + _superElavations.RightSide[SuperEEntries.CarriageWay].Count;
            }
        }

        public Boolean Any
        {
            get
            {
                foreach (RoadOffsetDirection dir in (RoadOffsetDirection[])Enum.GetValues(typeof(RoadOffsetDirection)))
                {
                    foreach (SuperEEntries entry in (SuperEEntries[])Enum.GetValues(typeof(SuperEEntries)))
                    {
                        if (GetData(dir, entry).Any())
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
        }

        [Obsolete("Only used for serialization - should be replaced by a non-public alternative")]
        public void AddLeft(SuperElevationItem item)
        {
            // Items are appended in call order, and the indexer and GetSectionChainages read them
            // as ascending chainages, so they need to be added in ascending chainage.
            if (_superElavations.LeftSide[SuperEEntries.CarriageWay].Contains(item))
            {
                throw new InvalidOperationException("Duplicate item is not allowed");
            }

            if (_superElavations.LeftSide[SuperEEntries.CarriageWay].SingleOrDefault(x => x.Chainage == item.Chainage) != null)
            {
                throw new InvalidOperationException("Duplicate chainage is not allowed");
            }

            _superElavations.LeftSide[SuperEEntries.CarriageWay].Add(item);
        }

        [Obsolete("Only used for serialization - should be replaced by a non-public alternative")]
        public void AddRight(SuperElevationItem item)
        {
            if (_superElavations.RightSide[SuperEEntries.CarriageWay].Contains(item))
            {
                throw new InvalidOperationException("Duplicate item is not allowed");
            }
            if (_superElavations.RightSide[SuperEEntries.CarriageWay].SingleOrDefault(x => x.Chainage == item.Chainage) != null)
            {
                throw new InvalidOperationException("Duplicate chainage is not allowed");
            }
            _superElavations.RightSide[SuperEEntries.CarriageWay].Add(item);
        }

        public void Prepare(RoadString rs)
        {
            // The generator is rebuilt on each access of Generator, so it uses the shoulder
            // settings and MaxRollover as they are at this call; the previous data is replaced,
            // not merged.
            _superElavations = Generator.Generate(rs);
        }

        private List<Tuple<double, string>> GetSectionChainages(IList<SuperElevationItem> data)
        {
            List<Tuple<double, string>> chainages = new List<Tuple<double, string>>();
            // Collects the chainages of interior points plus any zero crossings. The first item is
            // never added because the loop starts at 1, and the last is skipped by the check
            // below, so fewer than two items give an empty list.
            for (int i = 1; i < data.Count; ++i)
            {
                SuperElevationItem prev = data[i - 1];
                SuperElevationItem next = data[i];

                // A negative product means the slope changes sign between the two items, and the
                // crossing is found by linear interpolation. For example, -2 at 100 and 3 at 120
                // give d = 2 / 5 = 0.4 and a crossing at 108, tagged with the later item's
                // CurveMark.
                if (prev.SuperE * next.SuperE < 0)
                {
                    //Zero crossing
                    double d = -prev.SuperE / (next.SuperE - prev.SuperE);
                    double c = prev.Chainage + d * (next.Chainage - prev.Chainage);
                    chainages.Add(new Tuple<double, string>(c, next.CurveMark));
                }

                //Chainages of all other points
                if (i != data.Count - 1)
                {
                    chainages.Add(new Tuple<double, string>(next.Chainage, next.CurveMark));
                }
            }

            return chainages;
        }

        public List<SuperESection> GetSESections()
        {
            List<SuperESection> sections = new List<SuperESection>();

            // NaN chainages are dropped so the comparisons below stay meaningful.
            List<Tuple<double, string>> rightChainages = GetSectionChainages(GetData(RoadOffsetDirection.Right, SuperEEntries.CarriageWay)).Where(d => !double.IsNaN(d.Item1)).ToList();
            List<Tuple<double, string>> leftChainages = GetSectionChainages(GetData(RoadOffsetDirection.Left, SuperEEntries.CarriageWay)).Where(d => !double.IsNaN(d.Item1)).ToList();
            if (!rightChainages.Any() && !leftChainages.Any())
                return sections;
            SuperElevLaneIndexer riExt = GetIndexer(RoadOffsetDirection.Right, SuperEEntries.CarriageWay);
            SuperElevLaneIndexer leExt = GetIndexer(RoadOffsetDirection.Left, SuperEEntries.CarriageWay);

            //First
            var next = new Tuple<double, string>(0, null);
            SuperEType lastType = SuperEType.NC;
            // This seed section at chainage 0, with the first slopes, only serves as the first
            // comparison and is never added to the result.
            SuperESection last = new SuperESection(next.Item2, next.Item1, lastType, leExt[0], riExt[0]);
            while (rightChainages.Any() || leftChainages.Any())
            {
                if (rightChainages.Any() && leftChainages.Any())
                {
                    // The lower head chainage is taken next; on a tie the left head is used, and
                    // the removal below then consumes both heads.
                    if (rightChainages.First().Item1 < leftChainages.First().Item1)
                        next = rightChainages.First();
                    else
                        next = leftChainages.First();
                }
                else if (rightChainages.Any())
                    next = rightChainages.First();
                else
                    next = leftChainages.First();

                var riS = riExt[next.Item1];
                var leS = leExt[next.Item1];

                SuperEType type;
                // Each point's type depends on the previous type and its slopes. From NC a point
                // stays NC only if both slopes equal the previous ones exactly; otherwise a zero
                // slope gives LC and anything else gives FullSuperE.
                switch (lastType)
                {
                    case SuperEType.NC:
                        if (riS == last.RightSlope && leS == last.LeftSlope)
                            type = SuperEType.NC;
                        else
                        if (Epsilon.IsValueZero(riS) || Epsilon.IsValueZero(leS))
                            type = SuperEType.LC;
                        else
                            type = SuperEType.FullSuperE;
                        break;
                    case SuperEType.LC:
                    {
                        // From LC, and from FullSuperE in the default case, a zero slope keeps LC,
                        // same-sign slopes give NC, opposite slopes of equal size give RC and
                        // others give FullSuperE; for example, left -2 and right 2 give RC, while
                        // left -2 and right 3 give FullSuperE.
                        if (Epsilon.IsValueZero(riS) || Epsilon.IsValueZero(leS))
                            type = SuperEType.LC;
                        else if (leS * riS > 0)
                            type = SuperEType.NC;
                        else
                        if (Epsilon.IsValueZero(leS + riS))
                            type = SuperEType.RC;
                        else
                            type = SuperEType.FullSuperE;
                    }
                    break;
                    case SuperEType.RC:
                    {
                        // From RC, unchanged slopes keep RC, a zero slope gives LC and any other
                        // change gives FullSuperE, so RC never leads straight to NC.
                        if (riS == last.RightSlope && leS == last.LeftSlope)
                            type = SuperEType.RC;
                        else if (Epsilon.IsValueZero(riS) || Epsilon.IsValueZero(leS))
                            type = SuperEType.LC;
                        else
                            type = SuperEType.FullSuperE;
                    }
                    break;
                    default:
                        if (Epsilon.IsValueZero(riS) || Epsilon.IsValueZero(leS))
                            type = SuperEType.LC;
                        else if (leS * riS > 0)
                            type = SuperEType.NC;
                        else if (Epsilon.IsValueZero(leS + riS))
                            type = SuperEType.RC;
                        else
                            type = SuperEType.FullSuperE;
                        break;
                }

                SuperESection item = new SuperESection(next.Item2, next.Item1, type, leS, riS);
                last = item;
                sections.Add(item);
                lastType = type;

                // Chainage comparison: every list whose head is at the chosen chainage is advanced,
                // which guarantees the loop ends.
                if (rightChainages.Any() && next.Item1 == rightChainages.First().Item1)
                    rightChainages.RemoveAt(0);
                if (leftChainages.Any() && next.Item1 == leftChainages.First().Item1)
                    leftChainages.RemoveAt(0);
            }
            return sections;
        }

        /// <summary>
        /// Immutable record of one section break: where it falls, its classified type and the left
        /// and right carriageway slopes there.
        /// </summary>
        public class SuperESection
        {
            public readonly double Chainage;
            public readonly SuperEType Type;
            public readonly double LeftSlope;
            public readonly double RightSlope;
            public readonly string CurveMark;

            public SuperESection(string curveMark, double chainage, SuperEType type, double leftSlope, double rightSlope)
            {
                CurveMark = curveMark;
                Chainage = chainage;
                Type = type;
                LeftSlope = leftSlope;
                RightSlope = rightSlope;
            }
        }


        /// <summary>
        /// Reads a slope at any chainage from one item list, which is taken to be sorted by
        /// ascending chainage.
        /// </summary>
        public sealed class SuperElevLaneIndexer
        {
            private IList<SuperElevationItem> l;

            internal SuperElevLaneIndexer(IList<SuperElevationItem> s)
            {
                l = s;
            }

            public double this[double index]
            {
                get
                {
                    // An empty or missing list reads as 0; chainages before the first or after the
                    // last item take that end item's slope rather than extrapolating.
                    if (l == null || l.Count == 0)
                        return 0;
                    if (index <= l[0].Chainage)
                        return l[0].SuperE;
                    if (index >= l.Last().Chainage)
                        return l.Last().SuperE;
                    return locate(index);
                }
            }

            private double locate(double chainage)
            {
                // Only a chainage strictly between the first and last reaches here, so the first
                // item with a larger chainage is at j >= 1 and j - 1 is valid; an exact match
                // returns the stored slope without interpolating.
                for (int j = 0; j < l.Count; j++)
                {
                    if (l[j].Chainage == chainage)
                        return l[j].SuperE;
                    if (l[j].Chainage > chainage)
                        return XMath.LinearInterpolate(l[j - 1].Chainage, l[j].Chainage, l[j - 1].SuperE, l[j].SuperE, chainage);
                }
                return 0;
            }
        }

        public void Deserialize(BinaryReader reader)
        {
            // Reads in the same order Serialize writes, with no version number of its own; the
            // data is read through the existing outputs object.
            _superElavations.Deserialize(reader);
            HighShoulderCalculation = (ShoulderSuperelevationType)reader.ReadInt32();
            LowShoulderCalculation = (ShoulderSuperelevationType)reader.ReadInt32();
            MaxRollover = reader.ReadDouble();
        }

        public void Serialize(BinaryWriter writer)
        {
            _superElavations.Serialize(writer);
            writer.Write((int)HighShoulderCalculation);
            writer.Write((int)LowShoulderCalculation);
            writer.Write(MaxRollover);
        }

        public void CopyFrom(SuperElevation source)
        {
            Copy.CopyObject(source, this);
        }

        public void CopyTo(SuperElevation target)
        {
            Copy.CopyObject(this, target);
        }

        private ISuperEGenerator Generator
        {
            get
            {
                // A new generator is built on every access, so it always reflects the current
                // settings.
                return new SuperEGenerator(HighShoulderCalculation, LowShoulderCalculation, MaxRollover);
            }
        }
    }
}
