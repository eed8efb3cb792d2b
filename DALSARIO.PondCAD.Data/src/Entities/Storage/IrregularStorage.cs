/*
 * Models a pond as stacked horizontal layers, each an ILArea with a level and an area, listed from
 * the highest level down to the invert. SanityCheck validates that list against the Depth and
 * InvertLevel inherited from StorageBase. Volume runs the check first and returns NaN on failure;
 * otherwise it sums frustum volumes between consecutive layers up to the requested level.
 * Serialization here writes only Areas.
 */
using System;
using System.Linq;
using DALSARIO.Geometry;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Mvvm.DataStructures;
using DALSARIO.Library.Serialization;
using DALSARIO.PondCAD.Data.Engines.VolProvider;
namespace DALSARIO.PondCAD.Data.Entities.Storage
{
    public class IrregularStorage : StorageBase, IMESSerializable
    {
        public ObservableCollectionEx<ILArea> Areas { get; }

        public IrregularStorage() : this(0, 1) { }

        [Delegator("Areas", "**items**", "")]
        public object AreaChangedMonitor => null;

        public IrregularStorage(double il, double depth)
            : base(il, depth)
        {
            Areas = new ObservableCollectionEx<ILArea>();
            // Starts with one default layer, so a new instance fails SanityCheck until a second
            // layer is added.
            Areas.Add(new ILArea());
            RaisePropertyChanged("Areas");
        }

        uint IMESSerializable.Version => 1;

        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(Areas);
        }
        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            reader.ReadListIntoCollection(Areas);
        }

        public override bool SanityCheck()
        {
            if (Areas.Count <= 1)
            {
                this.ErrorMessage = "Pond must have two layer of area at least";
                return false;
            }

            // First level minus last level, rounded to 3 decimals, must equal Depth exactly; for
            // example, layers at 10.0 and 8.5 match a Depth of 1.5.
            if (Math.Round(Areas.First().IL - Areas.Last().IL, 3) != Depth)
            {
                this.ErrorMessage = "Total depth must be the same with all the depth defined in the list";
                return false;
            }

            // Exact double comparison: the bottom layer's level must equal InvertLevel.
            if (Areas.Last().IL != InvertLevel)
            {
                this.ErrorMessage = "The specified IL must be the same with the last Pond IL";
                return false;
            }

            if (!CheckILIsOrdered())
            {
                this.ErrorMessage = "The IL must be ordered in descending order";
                return false;
            }

            ErrorMessage = string.Empty;
            return true;
        }

        bool CheckILIsOrdered()
        {
            // OrderByDescending is a stable sort, so layers with equal IL keep their order and
            // still pass. Only a pair whose level rises down the list fails.
            var ordered = Areas.OrderByDescending(area => area.IL);
            return Areas.SequenceEqual(ordered);
        }

        public override double Volume(double currIL)
        {
            if (!SanityCheck())
            {
                return double.NaN;
            }

            var maxIL = Areas.First().IL;
            var minIL = Areas.Last().IL;

            double sum = 0;

            // Walks layer pairs from the bottom up: area0 is the lower layer at i+1 and area1 the
            // upper layer at i.
            for (int i = Areas.Count - 2; i >= 0; i--)
            {
                var area1 = Areas[i];
                var area0 = Areas[i + 1];

                if (currIL < area0.IL)
                {
                    continue; // this loop has no meaning as the currIL calculated is below this range
                }
                // Partial layer: the area at currIL is interpolated linearly between the two
                // layers, and the frustum runs from the lower layer up to currIL. For example,
                // layers 8.0/100 and 9.0/200 at currIL 8.5 give an area of 150 and a height of
                // 0.5.
                if (currIL >= area0.IL && currIL <= area1.IL)
                {
                    double h = currIL - area0.IL;
                    double tradeArea = XMath.LinearInterpolate(area0.IL, area1.IL, area0.Area, area1.Area, currIL);
                    sum += VolumeCalHelper.PyramidFrustrum(tradeArea, area0.Area, h);
                }
                // Adds the whole frustum of a layer lying fully below currIL. When currIL equals
                // area1.IL, the partial branch has already added this layer, and the strict test
                // stops it being counted twice.
                if (currIL > area1.IL)
                {
                    sum += VolumeCalHelper.PyramidFrustrum(area1.Area, area0.Area, area1.IL - area0.IL);
                }
            }

            // Levels below the bottom layer give 0, and levels above the top layer give the full
            // pond volume, because no layer is extrapolated.
            return sum;
        }
    }
}
