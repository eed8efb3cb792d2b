/*
 * Supplies IPondVolumeCalculator implementations for rectangular, circular and irregular ponds and
 * for rectangular and circular pipes. Each one computes its full storage volume from its
 * dimensions and, through GetDepthOfWater, the depth or size that holds a given volume
 * requiredSsr. Most of them invert their volume formula directly. The sloped rectangle solves a
 * cubic instead. The irregular pond builds a stage–storage table in 0.05 slices and interpolates
 * within it. Inputs hands back the dimensions each calculator was built with.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.PondCAD.Engine.sedBasin;

namespace DALSARIO.PondCAD.Engine.OSD
{
    public abstract class RectangularPondVolume : IPondVolumeCalculator
    {
        public abstract double GetVolume();

        public abstract double GetDepthOfWater(double requiredSsr);

        public abstract double[] Inputs { get; }
    }

    /// <summary>
    /// _len and _wid are the top outline. Every side shrinks inwards by _side times the depth, so
    /// the base is _wid − 2·_side·_dep by _len − 2·_side·_dep.
    /// </summary>
    public sealed class AboveGroundRectangularPondVolume : RectangularPondVolume
    {
        readonly double _len, _wid, _dep, _side;
        public AboveGroundRectangularPondVolume(double len, double wid, double dep, double side) : base()
        {
            this._len = len;
            this._wid = wid;
            this._dep = dep;
            this._side = side;
        }
        public override double GetVolume()
        {
            var a1 = _wid - 2 * _side * _dep;
            var b1 = _len - 2 * _side * _dep;
            var a2 = a1 * b1;
            var a0 = _wid * _len;
            // am is the area at mid-depth, which is the product of the averaged top and base
            // widths and lengths.
            var am = ((_wid + a1) * 0.5) * ((_len + b1) * 0.5);

            //V = d/6 * (A1 + 4A2 + A3)
            var volume = _dep / 6.0 * (a0 + 4 * am + a2);

            return volume;
        }

        /// <summary>
        /// inv is a height above the base. Example: _wid 10, _len 20, _side 1, _dep 2 and inv 1
        /// shrink each side by 2·1·1, giving 8 × 18 = 144.
        /// </summary>
        public double GetArea(double inv)
        {
            var a1 = _wid - 2 * _side * (_dep - inv);
            var b1 = _len - 2 * _side * (_dep - inv);
            return a1 * b1;
        }

        public override double GetDepthOfWater(double requiredSsr)
        {
            // With a nonzero slope, the cubic gives the volume of the slab that lies between the
            // top outline and a depth d below it.
            if (_side != 0)
            {
                var returnValue = 0.0;
                //x = d/6 * (A1 + 4A2 + A3)
                //1.33(d^3) + d^2(-side*len - side*wid) + d(len*wid) = x(3)
                var wid = _wid;
                var side = _side;
                var len = _len;
                var a = 4.0 / 3 * Math.Pow(side, 2);
                var b = -(side * len + side * wid);
                var c = (len * wid);
                var d = -requiredSsr;

                // The cubic solver gives the real roots and NaN in place of complex ones. Keeps
                // the smallest positive real root and returns 0 when there is none.
                var roots = new Polynomial().solve(new double[] { a, b, c, d });
                for (int i = 0; i < 3; i++)
                {
                    if (!double.IsNaN(roots[i]) && roots[i] > 0)
                    {
                        if (returnValue == 0.0)
                        {
                            returnValue = roots[i];
                        }
                        else
                        {
                            if (returnValue > roots[i])
                            {
                                returnValue = roots[i];
                            }
                        }
                    }
                }

                return returnValue;
            }
            else
            {
                // Vertical sides make volume grow linearly with depth, so depth = volume / plan
                // area.
                return (requiredSsr / (_wid * _len));
            }
        }

        public override double[] Inputs => new double[] { _len, _wid, _dep, _side };
    }

    public sealed class BelowGroundRectangularPondVolume : RectangularPondVolume
    {
        readonly double _len, _wid, _dep;
        public BelowGroundRectangularPondVolume(double len, double wid, double dep) : base()
        {
            this._len = len;
            this._wid = wid;
            this._dep = dep;
        }
        public override double GetVolume()
        {
            // Walls are vertical, so the volume is a plain box.
            return _wid * _dep * _len;
        }

        public override double GetDepthOfWater(double requiredSsr)
        {
            return (requiredSsr / (_wid * _len));
        }

        public override double[] Inputs => new double[] { _len, _wid, _dep };
    }

    public class BelowGroundCircularPondVolume : IPondVolumeCalculator
    {
        readonly double _diameter, _depth;
        public BelowGroundCircularPondVolume(double diameter, double depth) : base()
        {
            this._diameter = diameter;
            this._depth = depth;
        }

        /// <summary>
        /// Both diameters in the frustum formula are equal, so the result reduces to π·d²·h/4.
        /// </summary>
        public double GetVolume()
        {
            // V = (πd/12)(a²+ab+b²)
            double volume = Math.PI * _depth / 12.0 * (_diameter * _diameter + _diameter * _diameter + _diameter * _diameter);
            return volume;
        }

        public double GetDepthOfWater(double requiredSsr)
        {
            // Inverts GetVolume for a straight-walled cylinder. Example: volume π, diameter 1
            // gives 12π/π/3 = 4.
            return ((requiredSsr * 12) / Math.PI / (Math.Pow(_diameter, 2) + (_diameter * _diameter) + Math.Pow(_diameter, 2)));
        }

        /// <summary>
        /// The diameter appears twice to match the top/bottom/depth layout of the above-ground
        /// circular calculator.
        /// </summary>
        public double[] Inputs => new double[] { _diameter, _diameter, _depth };
    }

    public sealed class AboveGroundCircularPondVolume : IPondVolumeCalculator
    {
        readonly double _dtop, _dbot, _dep;
        public AboveGroundCircularPondVolume(double dtop, double dbot, double dep) : base()
        {
            this._dtop = dtop;
            this._dbot = dbot;
            this._dep = dep;
        }

        public double GetVolume()
        {
            // V = (πd/12)(a²+ab+b²)
            double volume = Math.PI * _dep / 12.0 * (_dbot * _dbot + _dbot * _dtop + _dtop * _dtop);
            return volume;
        }

        /// <summary>
        /// Divides by the frustum factor of the full-height diameters, so depth is taken as
        /// proportional to volume.
        /// </summary>
        public double GetDepthOfWater(double requiredSsr)
        {
            return ((requiredSsr * 12) / Math.PI / (Math.Pow(_dtop, 2) + (_dtop * _dbot) + Math.Pow(_dbot, 2)));
        }

        public double[] Inputs => new double[] { _dtop, _dbot, _dep };
    }

    public sealed class IrregularPondVolume : IPondVolumeCalculator
    {
        /// <summary>
        /// Layout: index 1 holds the point count n, indices 2…n+1 hold the stages, and indices
        /// n+2…2n+1 hold the matching areas. Index 0 is not read here.
        /// </summary>
        readonly double[] _param;
        /// <summary>
        /// Each instance owns one IrregularPond, which GetVolume and GetDepthOfWater reload from
        /// _param before they compute.
        /// </summary>
        internal Dictionary<PondDetailingType, DetPond.IPondAreaProvider> areaProviders = new Dictionary<PondDetailingType, DetPond.IPondAreaProvider>()
        {
            { PondDetailingType.Irregular, new DetPond.IrregularPond()},
        };

        public IrregularPondVolume(double[] param) => _param = param;

        public double GetVolume()
        {
            DetPond.IrregularPond pond = (areaProviders[PondDetailingType.Irregular] as DetPond.IrregularPond);
            int noOfPntPairs = (int)_param[1];
            double[] stages = new double[noOfPntPairs];
            double[] areas = new double[noOfPntPairs];

            for (int i = 0; i < noOfPntPairs; i++)
            {
                stages[i] = _param[2 + i];
                areas[i] = _param[2 + i + noOfPntPairs];
            }
            // PondDepth must be set before the table is built, because it bounds the slice loop.
            pond.PondDepth = stages.Max() - stages.Min();
            pond.SetValues(stages, areas);
            pond.PondInvertLevel = stages.Min();

            List<DetPond.StorageRelation> storageRelations = null;
            ComputeStageStorageRelationship(0.05, ref storageRelations);
            // Storage is cumulative, so the maximum is the total storage of the last slice row.
            return storageRelations.Max(x => x.TotalStorage);
        }

        public double GetDepthOfWater(double requiredSsr)
        {
            DetPond.IrregularPond pond = (areaProviders[PondDetailingType.Irregular] as DetPond.IrregularPond);
            int noOfPntPairs = (int)_param[1];
            double[] stages = new double[noOfPntPairs];
            double[] areas = new double[noOfPntPairs];

            for (int i = 0; i < noOfPntPairs; i++)
            {
                stages[i] = _param[2 + i];
                areas[i] = _param[2 + i + noOfPntPairs];
            }
            pond.PondDepth = stages.Max() - stages.Min();
            pond.SetValues(stages, areas);
            pond.PondInvertLevel = stages.Min();

            List<DetPond.StorageRelation> storageRelations = null;
            ComputeStageStorageRelationship(0.05, ref storageRelations);

            int counter = 0;
            double totalA = 0;
            // Sums slice storage from the first row forwards. requiredSsr must not exceed the
            // total storage, or the index runs past the last row.
            while (totalA < requiredSsr)
            {
                counter++;
                totalA += storageRelations[counter].Storage;
            }
            // Linear interpolation back inside the slice that passed the target. Example: slices
            // of 2 each with requiredSsr 3 stop at row 2 (depth 0.1, total 4), giving 0.1 −
            // 0.05·(4 − 3)/2 = 0.075.
            return storageRelations[counter].Depth - (storageRelations[counter].Deltad * (totalA - requiredSsr) / storageRelations[counter].Storage);
        }

        public double[] Inputs => _param;

        /// <summary>
        /// Row 0 sits at depth 0 with no storage. Each later row stores the volume of the slice
        /// below it, found as the mean of the two bounding areas times Deltad. Example: areas 100
        /// and 120 across 0.05 give 110 × 0.05 = 5.5. Slices stop at the last multiple of deltaD
        /// not above PondDepth.
        /// </summary>
        public void ComputeStageStorageRelationship(double deltaD, ref List<DetPond.StorageRelation> storageRelations)
        {

            List<DetPond.StorageRelation> lstStRel = new List<DetPond.StorageRelation>();
            //First line zero point
            lstStRel.Add(new DetPond.StorageRelation()
            {
                Area = areaProviders[PondDetailingType.Irregular].GetArea(0),
                Length = areaProviders[PondDetailingType.Irregular].AreaLength(0),
                Width = areaProviders[PondDetailingType.Irregular].AreaWidth(0),
                PreviousArea = 0.0
            });
            for (double d = deltaD; d <= areaProviders[PondDetailingType.Irregular].PondDepth; d += deltaD)
            {
                lstStRel.Add(new DetPond.StorageRelation()
                {
                    Depth = Math.Round(d, 4),
                    Deltad = Math.Round(deltaD, 4),
                    Area = areaProviders[PondDetailingType.Irregular].GetArea(d),
                    Length = areaProviders[PondDetailingType.Irregular].AreaLength(d),
                    Width = areaProviders[PondDetailingType.Irregular].AreaWidth(d)
                });
                // Rounding to two decimals before each increment stops floating-point drift from
                // dropping the final slice, as when 0.1 + 0.05 lands just past 0.15.
                d = Math.Round(d, 2);
            }

            for (int i = 1; i < lstStRel.Count; i++)
            {
                DetPond.StorageRelation t0 = lstStRel[i - 1], t1 = lstStRel[i];
                t1.MiddleArea = (t0.Area + t1.Area) / 2.0;
                t1.PreviousArea = t0.Area;
                t1.Storage = t1.MiddleArea * t1.Deltad;
                t1.TotalStorage = t0.TotalStorage + t1.Storage;
            }
            // The caller's reference is replaced with a new list, so any list passed in is not
            // filled.
            storageRelations = new List<DetPond.StorageRelation>(lstStRel);
        }
    }

    public class RectanglePipeVolume : IPondVolumeCalculator
    {

        readonly double _width, _height, _length;
        readonly uint _nos;

        public RectanglePipeVolume(double width, double height, double length, uint nos) : base()
        {
            this._width = width;
            this._height = height;
            this._length = length;
            this._nos = nos;

        }
        public double GetVolume()
        {
            // _nos identical pipes are counted, but Inputs does not include the pipe count.
            return _nos * (_height * _length * _width);
        }

        public double GetDepthOfWater(double requiredSsr)
        {
            // The depth is the fill height that is shared by all pipes lying flat.
            return requiredSsr / (_nos * _length * _width);
        }
        public double[] Inputs => new double[] { _width, _height, _length };
    }

    public sealed class CircularPipeVolume : IPondVolumeCalculator
    {
        readonly double _diameter, _length;
        readonly uint _nos;
        public CircularPipeVolume(double diameter, double length, uint nos) : base()
        {
            this._diameter = diameter;
            this._length = length;
            this._nos = nos;
        }

        public double GetVolume()
        {
            //V = ΠR²L
            return (_nos) * Math.PI * ((_diameter * _diameter) / 4.0) * _length;
        }

        /// <summary>
        /// Returns the diameter at which _nos pipes of _length hold requiredSsr. Example: volume π,
        /// one pipe of length 1 gives sqrt(4) = 2.
        /// </summary>
        public double GetDepthOfWater(double requiredSsr)
        {
            //d = SQRT(4*Volume/(nos*ΠL))
            var koota = requiredSsr / _nos / (Math.PI * _length) * 4;
            return Math.Sqrt(koota);
        }

        public double[] Inputs => new double[] { _diameter, _length };
    }
}
