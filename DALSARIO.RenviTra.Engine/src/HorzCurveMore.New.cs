/*
 * Models one horizontal road curve at the intersection point of two construction lines, with an
 * entry spiral, a circular arc and an exit spiral. Design inputs such as speed, radius,
 * superelevation and widening are clamped against values looked up from a road standards provider,
 * and many derived values are cached through GetCached. Derived values also list, in Delegator
 * attributes, the properties they are computed from. For geometry, getArc first finds the arc
 * centre from the two spiral end points. GetPoint then maps a chainage through in-spiral, arc and
 * out-spiral to a coordinate, and IsPointOnSegment maps a coordinate back to a chainage. Serialize
 * and Deserialize share one fixed field order.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.Geometry;
using DALSARIO.RenviTra.Engine.Standards;
using DALSARIO.Utilities.Interface;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;

namespace DALSARIO.RenviTra.Engine
{
    /// <summary>
    /// Most state lives in the base class's keyed store through Get and Set by property name. Only
    /// the design speed, the entered radius and the centripetal acceleration rate are plain fields,
    /// and those are read and written raw during serialization.
    /// </summary>
    public class HorzCurve : CachingObservableObject, IHorzCurve, IHorzOutput, IGetGeometry, IRoadSpec, INamedEntity, ISuperElevationSpec, INotifyPropertyChanged, IMESCopy<HorzCurve>, IMESSerialize
    {
        #region property name strings

        /// <summary>
        /// These keys are shared by the widening getters and setters and by the Delegator
        /// attributes on ActualCurveWidening, so a changed value must stay the same in all of those
        /// places.
        /// </summary>
        public const string ApplyCurveWideningProperty = "ApplyCurveWidening";
        public const string MinWideningProperty = "MinWidening";
        public const string CurveWideningProperty = "CurveWidening";
        public const string UserDefinedCurveWideningProperty = "UserDefinedCurveWidening";
        public const string ActualCurveWideningProperty = "ActualCurveWidening";
        #endregion

        /// <summary>
        /// The radius as entered, where 0 means not set. DesignRadius applies the standards minimum
        /// when it is read, so this raw value can sit below the minimum.
        /// </summary>
        private double customRadius;
        /// <summary>
        /// The setter stores this already capped at MaxDesignSpeed and rounded to tens.
        /// UserDesignSpeed caps it again on read, because the maximum can change later.
        /// DesignRadius tests this raw field rather than UserDesignSpeed.
        /// </summary>
        private int _designSpeed;
        /// <summary>
        /// Starts at 1, and the property setter keeps it within 1 to 3.
        /// </summary>
        private double _rateCA = 1;

        #region updating

        /// <summary>
        /// The standards provider is set before the parent road. Both spirals are created with this
        /// curve as owner, so the LineIn and LineOut setters can always reach a spiral to connect.
        /// </summary>
        public HorzCurve(RoadString parent, IRoadStandards stds)
        {
            StandardsProvider = stds;
            ParentRoad = parent;
            this.SpiralIn = new HorzSpiral(this);
            this.SpiralOut = new HorzSpiral(this);
        }

        /// <summary>
        /// Reads the mark of the intersection point, which needs LineIn to be set. The setter
        /// discards its value.
        /// </summary>
        public string Mark
        {
            get
            {
                return SecondPoint.Mark;
            }

            set
            {
            }
        }

        public RoadString ParentRoad
        {
            get { return Get<RoadString>("ParentRoad"); }
            set { Set(value, "ParentRoad"); }
        }

        public ConstructionLine LineIn
        {
            get { return Get<ConstructionLine>("LineIn"); }
            // The spiral is linked to the new line before the value is stored, so it sees the new
            // line from the moment the property changes.
            set
            {
                this.SpiralIn.ConnectedLine = value;
                Set(value, "LineIn");
            }
        }

        public ConstructionLine LineOut
        {
            get { return Get<ConstructionLine>("LineOut"); }
            set
            {
                SpiralOut.ConnectedLine = value;
                Set(value, "LineOut");                
            }
        }

        /// <summary>
        /// The code treats LineIn's second point as the intersection point that the curve rounds.
        /// FirstPoint is the start of the incoming tangent and ThirdPoint is the end of the
        /// outgoing one. Each returns null while its line is unset.
        /// </summary>
        [Delegator("LineIn", "FirstPoint")]
        public IPPoint FirstPoint { get { return this.LineIn?.FirstPoint; } }

        [Delegator("LineIn", "SecondPoint")]
        public IPPoint SecondPoint { get { return this.LineIn?.SecondPoint; } }
        [Delegator("LineOut", "SecondPoint")]
        public IPPoint ThirdPoint { get { return this.LineOut?.SecondPoint; } }

        public IRoadStandards StandardsProvider
        {
            get { return Get<IRoadStandards>("StandardsProvider"); }
            set { Set(value, "StandardsProvider"); }
        }

        public HorzSpiral SpiralIn { get { return Get<HorzSpiral>("SpiralIn"); } private set { Set(value, "SpiralIn"); } }

        public HorzSpiral SpiralOut { get { return Get<HorzSpiral>("SpiralOut"); } private set { Set(value, "SpiralOut"); } }



        public bool IsCurve { get { return true; } }

        public TypeOfLocation LocationType
        {
            get { return Get<TypeOfLocation>("LocationType"); }
            set { Set(value, "LocationType"); }
        }

        public AreaTerrainType TerrainType { get { return Get<AreaTerrainType>("TerrainType"); } set { Set(value, "TerrainType"); } }

        public string DesignStandardID
        {
            get { return Get<string>("DesignStandardID"); }
            set { Set(value, property: "DesignStandardID"); }
        }

        public RoadCategory Category
        {
            get { return Get<RoadCategory>("Category"); }
            set { Set(value, "Category"); }
        }

        /// <summary>
        /// Builds a fresh DesignType snapshot on every read, so changing the returned object does
        /// not change this curve.
        /// </summary>
        public DesignType Design
        {
            get
            {
                return new DesignType()
                {
                    Category = Category,
                    DesignStandardID = DesignStandardID,
                    LocationType = LocationType,
                    TerrainType = TerrainType
                };
            }

        }

        /// <summary>
        /// Returns 0 when there is no standards provider. Otherwise it asks the provider's minimum
        /// radius calculator, using the capped user design speed and the location type. The result
        /// is cached.
        /// </summary>
        [Delegator("StandardsProvider")]
        [Delegator("UserDesignSpeed")]
        [Delegator("MaxSuperElevationRate")]
        public int MinRadius
        {
            get
            {
                return GetCached(() => StandardsProvider == null ? 0 : StandardsProvider.MinRadiusCalc.GetMinRadius(UserDesignSpeed, LocationType));
            }

        }

        public double DesignRadius
        {
            // Above 20, a radius that is unset or below the minimum yields MinRadius. For example,
            // with a minimum of 120, an entered 0 returns 120 and an entered 150 returns 150. At
            // 20 or below, the entered value is returned unchanged, and that can be 0.
            get
            {
                if (_designSpeed > 20)
                {
                    int minR = MinRadius;

                    if (customRadius == 0 && minR != 0 || customRadius < minR)
                    {
                        return minR;
                    }
                }
                return customRadius;
            }
            // Above 20, values below MinRadius are raised to it first. Then any value of 0 or less
            // becomes 1, so a radius stored through this setter is at least 1. For example, at
            // speed 10 an input of -5 stores 1.
            set
            {
                if (_designSpeed > 20)
                {
                    int minR = this.MinRadius;

                    if (value < minR)
                    {
                        value = minR;
                    }
                }
                if (value <= 0)
                {
                    value = 1;
                }
                customRadius = value;
                RaisePropertyChanged("DesignRadius");
            }
        }

        public double RateOfIncreaseOfCentripetalAcceleration
        {
            get { return _rateCA; }
            // Keeps the rate within 1 to 3: an input of 0.5 stores 1, and 4 stores 3.
            set
            {
                if (value < 1)
                    value = 1;
                if (value > 3)
                    value = 3;
                _rateCA = value;
                RaisePropertyChanged("RateOfIncreaseOfCentripetalAcceleration");
            }
        }

        /// <summary>
        /// Looks up the spiral run-off length in the standards table for the capped speed and the
        /// design radius. The radius is floored at MinRadius here as well, which matters at speeds
        /// of 20 or below, where DesignRadius does not apply the minimum. Any exception, including
        /// a missing provider, yields 0.
        /// </summary>
        [Delegator("MinRadius")]
        [Delegator("DesignRadius")]
        [Delegator("StandardsProvider")]
        [Delegator("LocationType")]
        [Delegator("UserDesignSpeed")]
        public double MinLengthRunoffSpiralCurve
        {
            get
            {
                return GetCached(() =>
                {
                    try
                    {
                        int minR = MinRadius;
                        double Radius = DesignRadius;

                        if (Radius < minR)
                        {
                            Radius = minR;
                        }

                        return StandardsProvider.MinLengthRSCCalc.Table(StandardsProvider.SuperETableStandards).GetSpiralLength(UserDesignSpeed, Radius);

                    }
                    catch { return 0; }
                });
            }

        }

        /// <summary>
        /// Indexes the speed table of the standard item, found by DesignStandardID and Category,
        /// with the terrain ID. A null terrain or any lookup failure gives 0, and UserDesignSpeed
        /// then caps to 0.
        /// </summary>
        [Delegator("StandardsProvider")]
        [Delegator("DesignStandardID")]
        [Delegator("Category")]
        [Delegator("TerrainType")]
        public int MaxDesignSpeed
        {
            get
            {
                return GetCached(() =>
                {
                    int ans = 0;

                    try
                    {
                        if (TerrainType != null)
                        {
                            ans = StandardsProvider.StandardsProvider.GetItem(DesignStandardID, Category).AllSpeeds[TerrainType.ID];
                        }
                    }
                    catch { ; }
                    return ans;
                });
            }
        }

        [Delegator("MaxDesignSpeed")]
        public int UserDesignSpeed
        {
            // The stored speed is capped at the current maximum on every read, because the maximum
            // depends on standard, category and terrain that can change after the speed was set.
            get
            {
                var maxSpeed = MaxDesignSpeed;
                if (this._designSpeed > maxSpeed)
                    return maxSpeed;

                return _designSpeed;
            }
            set
            {
                int maxSpeed = MaxDesignSpeed;
                if (value > maxSpeed)
                {
                    value = maxSpeed;
                }

                // Rounds to the nearest ten using Math.Round's default round-half-to-even rule.
                // For example, 64 becomes 60, 65 becomes 60 because 6.5 rounds to 6, and 75
                // becomes 80 because 7.5 rounds to 8.
                value = ((int)Math.Round(value * 0.1, 0)) * 10;

                _designSpeed = value;
                RaisePropertyChanged("UserDesignSpeed");
            }
        }

        [Delegator("StandardsProvider")]
        [Delegator("LocationType")]
        public double MaxSuperElevationRate
        {
            get
            {
                // Unlike the cached properties above, this is computed on each read and returns 0
                // without a provider.
                if (StandardsProvider == null)
                    return 0.0;
                return StandardsProvider.DefaultMaxSuperelevationRate(LocationType);
            }
        }

        [Delegator("LineIn")]
        [Delegator("StandardsProvider")]
        [Delegator("LocationType")]
        [Delegator("UserDesignSpeed")]
        [Delegator("DesignRadius")]
        public Superelevation.SuperElevationDefinition ProposedSuperElevation
        {
            get
            {
                // The standards table is queried twice, once for the value type and once for the
                // rate. Either result falls back independently if its call throws.
                return GetCached(() =>
                {
                    // Stays Invalid if the first lookup throws.
                    Superelevation.SuperelevationValueType s = Superelevation.SuperelevationValueType.Invalid;
                    try
                    {
                        double superev;
                        s = StandardsProvider.MinLengthRSCCalc.Table(StandardsProvider.SuperETableStandards).GetSuperelevation(UserDesignSpeed, DesignRadius, out superev);

                    }
                    catch { }
                    // The rate defaults to RoadString.DefaultSuperERate when the lookup reports a
                    // type other than Value, and becomes 0 when the lookup throws.
                    var val = RoadString.DefaultSuperERate;
                    try
                    {
                        double superev;
                        if (StandardsProvider.MinLengthRSCCalc.Table(StandardsProvider.SuperETableStandards).GetSuperelevation(UserDesignSpeed, DesignRadius, out superev) == Superelevation.SuperelevationValueType.Value)
                        {
                            val = superev;
                        }
                    }
                    catch { val = 0; }

                    // A Value result whose rate is less than the negated crossfall of the incoming
                    // line is changed to RC. Left turns compare against the left crossfall and
                    // right turns against the right crossfall.
                    if (s == Superelevation.SuperelevationValueType.Value)
                    {
                        if (this.IsLeftTurning && val < -LineIn.CrossfallRateLeft ||
                            !this.IsLeftTurning && val < -LineIn.CrossfallRateRight)
                        {
                            s = Superelevation.SuperelevationValueType.RC;
                        }

                    }

                    return new Superelevation.SuperElevationDefinition() { HorzCurve = this, CrossFallRateIn = LineIn, Type = s, SuperEValue = val };
                });
            }
        }

        [Delegator("ProposedSuperElevation")]
        public DALSARIO.RenviTra.Engine.Superelevation.SuperElevationDefinition SuperElevation
        {
            get
            {
                // Wraps the proposal in a new definition through that type's constructor and
                // caches it. This cached instance is the one written by Serialize and filled by
                // Deserialize.
                return GetCached(() => new Superelevation.SuperElevationDefinition(ProposedSuperElevation));
            }
        }

        #region widening properties

        public bool ApplyCurveWidening
        {
            get { return Get<bool>(ApplyCurveWideningProperty); }
            set { Set(value, ApplyCurveWideningProperty); }
        }


        public double MinWidening
        {
            get { return Get<double>(MinWideningProperty); }
            set { Set(value, MinWideningProperty); }
        }

        public double CurveWidening
        {
            get { return Get<double>(CurveWideningProperty); }
            set { Set(value, CurveWideningProperty); }
        }

        public bool UserDefinedCurveWidening
        {
            get { return Get<bool>(UserDefinedCurveWideningProperty); }
            set { Set(value, UserDefinedCurveWideningProperty); }
        }

        [Delegator(MinWideningProperty)]
        [Delegator(CurveWideningProperty)]
        [Delegator(ApplyCurveWideningProperty)]
        public double ActualCurveWidening
        {
            
            get
            {
                // Gives 0 when widening is off. Otherwise it takes the larger of the looked-up and
                // minimum widening, so CurveWidening 0.4 with MinWidening 0.6 gives 0.6.
                if (!ApplyCurveWidening)
                    return 0;

                return Math.Max(CurveWidening, MinWidening);
            }
        }

        /// <summary>
        /// Leaves a user-entered widening untouched. Otherwise it looks up a new value from the
        /// parent road's design vehicle, lane count and width, together with the capped speed and
        /// the radius, so ParentRoad must be set.
        /// </summary>
        public void UpdateWidening(Parameters.Road.CurveWideningData table)
        {
            if (this.UserDefinedCurveWidening)
                return;

            CurveWidening = table.LookUp(this.ParentRoad.DesignVehicle, this.ParentRoad.NrOfLanes, this.ParentRoad.GeneralizedWidth, this.UserDesignSpeed, this.Radius);
        }
        #endregion

        /// <summary>
        /// Passes MinLengthRunoffSpiralCurve for both the entry and the exit spiral length, and the
        /// entry spiral's curvature as the single curvature value. Every argument is evaluated at
        /// call time, so ExternalDistance can throw here when the two spirals have different
        /// nonzero lengths.
        /// </summary>
        public IHorzOutput Calculate()
        {
            return new HorzCurveOutput
            (
                SecondPoint.N,
                SecondPoint.E,
                TangentBearingIn,
                TangentBearingOut,
                DeviationAngle,
                IPLengthIn,
                IPLengthOut,
                DesignRadius,
                MinLengthRunoffSpiralCurve,
                MinLengthRunoffSpiralCurve,
                DegreeOfCurvature,
                SpiralCurvature,
                ArcLength,
                ArcAngle,
                SpiralIn.TangentLength,
                SpiralOut.TangentLength,
                ExternalDistance,
                ChordDistance,
                MiddleOrdinate
            );
        }


        #endregion

        #region variables and properties

        public double Dc
        {
            get
            {
                // With a radius of 500 this gives about 11.459. A zero radius gives infinity here,
                // whereas DegreeOfCurvature returns 0 for the same case.
                return 5729.578 / Radius;
            }
        }

        [Obsolete]
        public double P
        {
            // Takes the larger of the two spirals' values, so a curve with unequal spirals reports
            // the bigger shift.
            get 
            {
                return Math.Max(SpiralIn.P, SpiralOut.P);
            }
        }
        
        [System.Obsolete]
        public double K
        {
            get 
            {
                return Math.Max(SpiralIn.K, SpiralOut.K);
            }
        }


        /// <summary>
        /// Computes the clothoid series for the distance along the tangent, for a point len along a
        /// spiral of length spiralLen that ends at radius. For example, len = spiralLen = 50 and
        /// radius 200 give 50 - 0.078125 + 0.0000565, which is about 49.92193. A zero spiral length
        /// returns 0.
        /// </summary>
        private static double CalcSpiralX(double len, double spiralLen, double radius)
        {
            if (spiralLen == 0)
                return 0;
            
            return len - Math.Pow(len, 5) / (40 * Math.Pow(spiralLen, 2) * Math.Pow(radius, 2)) + Math.Pow(len, 9) / (3456 * Math.Pow(spiralLen, 4) * Math.Pow(radius, 4));
        }

        /// <summary>
        /// Computes the matching series for the offset from the tangent. With the same inputs (50,
        /// 50, 200) it gives 2.08333 - 0.00233, which is about 2.0810. A zero spiral length returns
        /// 0.
        /// </summary>
        private static double CalcSpiralY(double len, double spiralLen, double radius)
        {
            if (spiralLen == 0)
                return 0;

            return Math.Pow(len, 3) / (6 * spiralLen * radius) - Math.Pow(len, 7) / (336 * Math.Pow(spiralLen, 3) * Math.Pow(radius, 3)) + Math.Pow(len, 11) / (42240 * Math.Pow(spiralLen, 5) * Math.Pow(radius, 5));
        }

        /// <summary>
        /// Scales len by a power series in a single curvature argument, with no term for the
        /// spiral's total length.
        /// </summary>
        [Obsolete("Incorrect for intermediate points")]
        internal static double CalcSpiralX(double len, double curvature)
        {
            return len * (1 - Math.Pow(curvature, 2) / 10 + Math.Pow(curvature, 4) / 216 + Math.Pow(curvature, 6) / 9360 + Math.Pow(curvature, 8) / 685440);
        }

        [Obsolete("Incorrect for intermediate points")]
        internal static double CalcSpiralY(double len, double curvature)
        {
            return len * ((curvature / 3.0) - Math.Pow(curvature, 3) / 42.0 + Math.Pow(curvature, 5) / 1320.0 + Math.Pow(curvature, 7) / 75600.0 + Math.Pow(curvature, 9) / 6894720.0);
        }

        /// <summary>
        /// N and E are the coordinates of the intersection point.
        /// </summary>
        public double N
        {
            get { return this.SecondPoint.N; }
        }

        public double E
        {
            get { return this.SecondPoint.E; }
        }

        [Delegator("FirstPoint")]
        [Delegator("SecondPoint")]
        public double TangentBearingIn
        {
            // Returns 0 when either point is missing, so a curve with no lines has both bearings
            // at 0.
            get
            {
                if (SecondPoint == null || FirstPoint == null)
                    return 0;
                return this.TangentBearing(this.SecondPoint.E - this.FirstPoint.E, this.SecondPoint.N - this.FirstPoint.N);
            }
        }

        [Delegator("ThirdPoint")]
        [Delegator("SecondPoint")]
        public double TangentBearingOut
        {
            get
            {
                if (SecondPoint == null || ThirdPoint == null)
                    return 0;
                return this.TangentBearing(this.ThirdPoint.E - this.SecondPoint.E, this.ThirdPoint.N - this.SecondPoint.N);
            }
        }

        /// <summary>
        /// Returns a whole-circle bearing in radians, clockwise from north, within 0 to 2π. For
        /// example, (dE, dN) of (1, 1) gives π/4, (-1, 1) gives 7π/4, (1, -1) gives 3π/4 and (-1,
        /// -1) gives 5π/4. When dN is 0, east gives π/2, west gives 3π/2 and coincident points give
        /// 0.
        /// </summary>
        private double TangentBearing(double dE, double dN)
        {
            

            if (dN == 0)
            {
                if (dE < 0)
                    return Math.PI * 1.5;
                else if (dE > 0)
                    return Math.PI * 0.5;
                else
                    return 0;
            }

            double answer;

            if (dN > 0)
            {
                answer = Math.Atan(dE / dN);
                if (dE >= 0)
                    return answer;
                return answer + Math.PI * 2;
            }
            else
                return Math.Atan(dE / dN) + Math.PI;

        }

        
               
        [Delegator("TangentBearingIn")]
        [Delegator("TangentBearingOut")]
        public double DeviationAngle
        {
            // Returns the unsigned turn, always within 0 to π, while the turning direction comes
            // from IsLeftTurning. For example, a bearing in of 350° and out of 10° gives d =
            // -340°, which wraps to -20° and returns 20°.
            get
            {
                double bi = this.TangentBearingIn;
                double bo = this.TangentBearingOut;

                Double d = bo - bi;

                if (Math.Abs(d) > 3.1415926535898)
                {
                    d = Math.Abs(d) - 6.2831853071796;
                }
                else if (DALSARIO.Geometry.XMath.IsWithinRange(bo, 3.1415926535898, 4.7123889803844) && bi == 0)
                {
                    d -= 6.2831853071796;
                }
                else if (DALSARIO.Geometry.XMath.IsWithinRange(bi, 3.1415926535898, 4.7123889803844) && bo == 0)
                {
                    d += 6.2831853071796;
                }

                return Math.Abs(d);
            }
        }

        public double IPLengthIn
        {
            // Reads the incoming construction line's length, so LineIn must be set. IPLengthOut
            // does the same with LineOut.
            get { return this.LineIn.Length; }
        }

        public double IPLengthOut
        {
            get { return this.LineOut.Length; }
        }

        [Delegator("DesignRadius")]
        public double Radius
        {
            get { return DesignRadius; }
        }


        /// <summary>
        /// Computes width × |superelevation change in percent| × lane adjustment ÷ maximum relative
        /// gradient. The adjustment uses the entry for 2 lanes unless the table has the road's own
        /// lane count. The gradient is looked up at the speed clamped to 20 to 130, so that table
        /// needs an entry for the clamped speed. For example, width 7, change 0.05, factor 1 and
        /// gradient 0.5 give 70.
        /// </summary>
        public double ComputeTransitionLength(double supereDiff)
        {
            var width = ParentRoad.GeneralizedWidth;
            var diff = Math.Abs(supereDiff * 100);
            var adjustment = (double)RoadString.AdjustmentFactors[2];
            if (RoadString.AdjustmentFactors.ContainsKey(ParentRoad.NrOfLanes))
            {
                adjustment = (double) RoadString.AdjustmentFactors[ParentRoad.NrOfLanes];
            }

            var relMax = (double)RoadString.MaxRelativeGradient[XMath.Clamp(this.UserDesignSpeed, 20, 130)];
            return width*diff* adjustment/relMax;
        }

        public double SpiralLengthIn
        {
            get
            {
                return this.SpiralIn.Length;
            }

        }

        public double SpiralLengthOut
        {
            get
            {
                return this.SpiralOut.Length;
            }

        }

        [Delegator("Radius")]
        public double DegreeOfCurvature
        {
            get
            {
                // Guards against a zero radius, which DesignRadius can return at speeds of 20 or
                // below. Radius 500 gives 0.2.
                if (this.Radius == 0)
                    return 0;
                return 100 / this.Radius;
            }
        }

        /// <summary>
        /// Reports only the entry spiral, so it differs from the curve's shape when the spirals are
        /// unequal.
        /// </summary>
        [Obsolete]
        public double SpiralCurvature
        {
            get { return this.SpiralIn.Curvature; }
        }

        public double SpiralCurvatureIn
        {
            get { return this.SpiralIn.Curvature; }
        }

        public double SpiralCurvatureOut
        {
            get { return this.SpiralOut.Curvature; }
        }

        [Delegator("ArcAngle")]
        [Delegator("Radius")]
        public double ArcLength
        {
            get
            {
                // For example, an arc angle of 0.3 rad at radius 500 gives 150.
                return this.GetCached(()=> {
                    return this.ArcAngle * this.Radius;
                });
            }
        }

        [Delegator("DeviationAngle")]
        [Delegator("SpiralIn", "Curvature")]
        [Delegator("SpiralOut", "Curvature")]
        public double ArcAngle
        {
            get
            {
                // DeviationAngle is already within 0 to π, so the two wrap steps leave it
                // unchanged. The subtraction removes the angle turned through by both spirals: a
                // deviation of 0.5 with spiral curvatures of 0.1 each gives 0.3. If the spirals
                // turn through more than the deviation, the result is negative, and ArcLength and
                // Length follow it.
                var deviateAngle = this.DeviationAngle;
                if (deviateAngle < -Math.PI)
                {
                    deviateAngle = Math.PI * 2 + deviateAngle;
                }
                if (deviateAngle > Math.PI)
                {
                    deviateAngle = Math.PI * 2 - deviateAngle;
                }

                return Math.Abs(deviateAngle) - (this.SpiralIn.Curvature + this.SpiralOut.Curvature);
            }
        }

        public double TangentLengthIn
        {
            get { return this.SpiralIn.TangentLength; }
        }

        public double TangentLengthOut
        {
            get { return this.SpiralOut.TangentLength; }
        }

        public double ExternalDistance
        {
            get
            {
                // The spiral formula applies only when both spirals have length. With a single
                // spiral, or none, it uses R(sec(Δ/2) - 1). For example, R 500 and Δ 60° give 500
                // × (1.1547 - 1), which is about 77.35. Equal spirals add the shift P to R before
                // the same secant.
                if (this.SpiralIn.Length > 0 && this.SpiralOut.Length > 0)
                {
                    if (this.SpiralIn.Length == this.SpiralOut.Length)
                        return (this.Radius + this.SpiralIn.P) / Math.Abs(Math.Cos((this.DeviationAngle) * 0.5d)) - this.Radius;
                    else
                        throw new NotSupportedException("External Distance not defined for different spiral lengths");
                }
                else
                    return this.Radius * (1d / Math.Abs(Math.Cos((this.DeviationAngle) * 0.5d)) - 1d);
            }
        }

        public double ChordBearing
        {
            get { throw new NotSupportedException(); }
        }

        public double ChordDistance
        {
            get
            {
                // Spans only the circular arc, between the two spiral ends. Radius 500 and arc
                // angle 0.3 give 1000 × sin(0.15), which is about 149.44.
                return 2 * this.Radius * Math.Sin(this.ArcAngle / 2);

            }
        }

        public double MiddleOrdinate
        {
            get
            {
                // With the same radius 500 and angle 0.3, this gives 500 × (1 - cos 0.15), which
                // is about 5.61.
                return this.Radius * (1 - Math.Cos(this.ArcAngle / 2));

            }
        }

        public double TransKIn
        {
            get { throw new NotSupportedException(); }
        }

        public double TransKOut
        {
            get { throw new NotSupportedException(); }
        }

        [Delegator("ArcLength")]
        [Delegator("SpiralIn", "Length")]
        [Delegator("SpiralOut", "Length")]
        public double Length
        {
            // This is the chainage range that GetGeometryChainages and GetPoint work over, from 0
            // to Length.
            get
            {
                return this.ArcLength + this.SpiralIn.Length + this.SpiralOut.Length;
            }
        }

        [Delegator("FirstPoint")]
        [Delegator("SecondPoint")]
        [Delegator("ThirdPoint")]
        public bool IsLeftTurning
        {
            get
            {
                // Defaults to left-turning while any of the three points is missing. Otherwise it
                // tests which side of the first-to-second line the third point lies on.
                if (this.FirstPoint == null || this.SecondPoint == null || this.ThirdPoint == null)
                    return true;

                var line = new LineD(this.FirstPoint.ToPointD(), this.SecondPoint.ToPointD());

                var pt = this.ThirdPoint.ToPointD();
                if (line.IsPtOnLeftSide(pt))
                    return true;
                else
                    return false;
            }
        }

        #endregion

        #region geometry

        /// <summary>
        /// Both lines start at the intersection point, one heading back toward FirstPoint and the
        /// other toward ThirdPoint, so tangent lengths are measured from the intersection point
        /// along them.
        /// </summary>
        public LineD GetLineIn()
        {
            return new LineD(this.SecondPoint.ToPointD(), FirstPoint.ToPointD());
        }
        public LineD GetLineOut()
        {
            return new LineD(this.SecondPoint.ToPointD(), ThirdPoint.ToPointD());
        }

        /// <summary>
        /// This interval is static and shared by every curve. The setter floors it at 1, so the
        /// chainage loop below always advances.
        /// </summary>
        static int _curveInterval = 5;
        public static int CurveApproximationInterval
        {
            get
            {
                return _curveInterval;
            }
            set
            {
                _curveInterval = Math.Max(1, value);
            }
        }

        public List<double> GetGeometryChainages(int rounding = 3, bool includeCurveSegments = true)
        {
            // With segments enabled and Length above the interval, the list holds every interval
            // step below Length plus Length itself. For example, Length 12.3 with interval 5 gives
            // 0, 5, 10 and 12.3. The first step is added before the loop test, which is only valid
            // because Length exceeds the interval.
            var chainages = new List<double>();
            chainages.Add(0);
            if (includeCurveSegments && Length > HorzCurve.CurveApproximationInterval)
            {
                double curvePtOffset = HorzCurve.CurveApproximationInterval;
                do
                {
                    chainages.Add(Math.Round(curvePtOffset, rounding));
                    curvePtOffset += HorzCurve.CurveApproximationInterval;
                } while (curvePtOffset < this.Length);
                chainages.Add(Math.Round(this.Length, rounding));
            }
            else
            {
                // A short curve, or a request without segments, gets just the key points: 0, the
                // end of the in-spiral, the end of the arc and the end of the out-spiral. Spirals
                // of zero length are left out.
                if (SpiralIn.Length > 0)
                    chainages.Add(Math.Round(SpiralIn.Length, rounding));
                chainages.Add(Math.Round(SpiralIn.Length + ArcLength, rounding));
                if (SpiralOut.Length > 0)
                    chainages.Add(Math.Round(SpiralIn.Length + ArcLength + SpiralOut.Length, rounding));
            }
            return chainages;
        }

        public PointD[] GetGeometry()
        {
            // Samples the centreline at zero offset on the segmented chainages, rounded to 3
            // decimals.
            var chainages = GetGeometryChainages(3, true);
            return GetGeometry(chainages); ;
        }

        public PointD[] GetGeometry(List<double> chainages)
        {
            return chainages.Select(c => this.GetPoint(c, 0)).ToArray();
        }

        /// <summary>
        /// Angles are taken counterclockwise with X as east and Y as north, and normalised to 0 to
        /// 2π. The end angle is lifted by 2π when it lies behind the start, so 350° to 10° counts
        /// as 20° times the radius.
        /// </summary>
        private double GetLength(Arc arc, PointD pt)
        {
            var center = arc.CenterPoint;

            var a1 = Math.Atan2(arc.StartPoint.Y - center.Y, arc.StartPoint.X - center.X);
            if (a1 < 0)
                a1 += 6.2831853071796;
            var a2 = Math.Atan2(pt.Y - center.Y, pt.X - center.X);
            if (a2 < 0)
                a2 += 6.2831853071796;
            if (a1 > a2)
                a2 += 6.2831853071796;

            return Math.Abs(a2 - a1) * this.Radius;
        }

        public bool IsPointOnSegment(PointD pt, out double len)
        {
            len = 0;

            
            // The box around the three defining points, padded by 1 unit on every side, is a quick
            // reject before any spiral or arc work is done.
            var EMin = Math.Min(this.FirstPoint.E, Math.Min(this.SecondPoint.E, this.ThirdPoint.E));
            var EMax = Math.Max(this.FirstPoint.E, Math.Max(this.SecondPoint.E, this.ThirdPoint.E));
            
            if (!pt.X.IsWithinRange(EMin - 1.0, EMax + 1.0))
            {                
                return false;
            }

            var NMin = Math.Min(this.FirstPoint.N, Math.Min(this.SecondPoint.N, this.ThirdPoint.N));
            var NMax = Math.Max(this.FirstPoint.N, Math.Max(this.SecondPoint.N, this.ThirdPoint.N));

            if (!pt.Y.IsWithinRange(NMin - 1.0, NMax + 1.0))
            {
                return false;
            }
            

            PointD tngPt1, tngPt2, ctrPt;
            bool swappedEnds;
            var arc = this.getArc(out tngPt1, out tngPt2, out ctrPt, out swappedEnds);
            bool leftTurning = this.IsLeftTurning;

            if (this.SpiralIn.Length > 0)
            {
                var dLen = 0.0;
                // The in-spiral is approximated by 10 chords through 11 points spaced
                // SpiralIn.Length/10 apart. A match returns the chord lengths walked so far plus
                // the matched fraction of the current chord, within a tolerance of 1.
                var delLen = this.SpiralIn.Length / 10;

                var pts = new PointD[11];
                var line = new LineD(tngPt1, this.SecondPoint.ToPointD());
                for (int i = 0; i < 11; i++)
                {
                    pts[i] = this.InSpiralPoint(dLen);
                    dLen += delLen;
                }
                dLen = 0.0;
                for (int i = 0; i < 10; i++)
                {
                    line = new LineD(pts[i], pts[i + 1]);
                    double pos;
                    if (line.IsPointOnLine(pt, 1 /*Tolerance*/, out pos))
                    {
                        len = dLen + pos * line.Length;
                        return true;
                    }

                    dLen += line.Length;
                }
                // len is still 0 at this point, so this sets it to the exact spiral length rather
                // than the sum of the chords.
                len += this.SpiralIn.Length;
            }

            var circ = arc;

            if (circ.IsPointOnArc(pt, 1))
            {
                double dLen = this.GetLength(circ, pt);
                // For right turns getArc swaps the arc's ends, so its start sits at the out-spiral
                // end. Measuring the remainder from the arc end turns that back into distance from
                // the in-spiral end.
                if (swappedEnds)
                {
                    double dLast = this.GetLength(circ, circ.EndPoint);
                    len = len + (dLast - dLen);
                }
                else
                {
                    len = len + dLen;
                }
                return true;
            }

            // When the arc does not match, the search moves on with len at the in-spiral plus the
            // arc, the chainage where the out-spiral starts.
            len += this.ArcLength;

            if (this.SpiralOut.Length > 0)
            {
                var st = Math.Round(SpiralOut.Length + ArcLength,4);
                var dLen = 0.0;
                var delLen = this.SpiralOut.Length / 10;

                var line = new LineD(tngPt2, this.SecondPoint.ToPointD());
                var pts = new PointD[11];
                // Points run from the out-spiral's start, at SpiralOut.Length from its end, down
                // to its end, so chord distance grows with chainage. Unlike the in-spiral chords,
                // a match here must also fall within the chord's ends, with a small margin of
                // 0.001.
                for (int i = 0; i < 11; i++)
                {
                    double off = SpiralOut.Length - dLen;
                    pts[i] = this.OutSpiralPoint(off);
                    dLen += delLen;
                }

                var del = 0.001;
                dLen = 0.0;
                for (int i = 0; i < 10; i++)
                {
                    line = new LineD(pts[i], pts[i + 1]);
                    double pos;
                    if (line.IsPointOnLine(pt, 1 /*Tolerance*/, out pos) 
                        && pos >= 0 - del && pos <= 1 + del)
                    {
                        len = len + (dLen + pos * line.Length);
                        return true;
                    }

                    dLen += line.Length;
                }
                // When nothing matches, len ends at the whole curve length and the method returns
                // false.
                len = len + this.SpiralOut.Length;
            }
            return false;
        }

        public Arc getArc(out PointD tngPt1, out PointD tngPt2, out PointD cntPt, out bool swappedEnds)
        {
            var lineIn = GetLineIn();
            var lineOut = GetLineOut();

            // These tangent points lie at each spiral's tangent length from the intersection
            // point, and are returned for callers even though the centre is found from the spiral
            // ends.
            tngPt1 = lineIn.Interpolate_Abs(SpiralIn.TangentLength);
            tngPt2 = lineOut.Interpolate_Abs(SpiralOut.TangentLength);

            // These are the points where each spiral meets the arc. Each is taken at its spiral's
            // full length, the out-spiral being measured back from its own end.
            var spPt1 = InSpiralPoint(SpiralIn.Length);
            var spPt2 = OutSpiralPoint(SpiralOut.Length);

            var circle1 = new Circle(spPt1, Radius);
            var circle2 = new Circle(spPt2, Radius);

            // The centre lies at distance Radius from both spiral ends, so it is found by
            // intersecting two circles of that radius around them, with the intersection run under
            // an Epsilon of 1e-6.
            var pts = Epsilon.WithValue(1e-6, () => circle1.circleIntersection(circle2));
            // When the two circles do not give exactly two points, both spirals' DefinedLength is
            // set to 0 temporarily so that the points can be recomputed at zero distance. The
            // original lengths are then restored before the circles are rebuilt.
            if (pts.Count != 2)
            {
                var dIn = this.SpiralIn.DefinedLength;
                var dOut = this.SpiralOut.DefinedLength;

                this.SpiralIn.DefinedLength = 0;
                this.SpiralOut.DefinedLength = 0;

                spPt1 = InSpiralPoint(0);
                spPt2 = OutSpiralPoint(0);

                this.SpiralIn.DefinedLength = dIn;
                this.SpiralOut.DefinedLength = dOut;

                circle1 = new Circle(spPt1, Radius);
                circle2 = new Circle(spPt2, Radius);

                pts = Epsilon.WithValue(1e-6, () => circle1.circleIntersection(circle2));
            }

            var line = new LineD(spPt1, spPt2);
            
            // Of the two candidates, the centre is the one on the turning side of the line between
            // the spiral ends. First throws InvalidOperationException when no candidate lies on
            // that side.
            cntPt = IsLeftTurning
                ? pts.First(p => line.IsPtOnLeftSide(p))
                : pts.First(p => !line.IsPtOnLeftSide(p));

            double startRad = Arc.GetRadian(cntPt, spPt1);
            double endRad = Arc.GetRadian(cntPt, spPt2);

            var result = new Arc(startRad, endRad, cntPt, this.Radius);

            // For right turns the arc runs from the out-spiral end back to the in-spiral end.
            // Callers use swappedEnds to measure from RadEnd in that case.
            swappedEnds = !IsLeftTurning;

            if (swappedEnds)
            {
                return new Arc(endRad, startRad, cntPt, this.Radius);
            }

            return result;
        }

        #region spiral points

        private PointD InSpiralPoint(double lengthFromStart, double offset = 0.0)
        {
            // The point is measured from the start of the spiral on the incoming tangent. The side
            // flag is the opposite of IsLeftTurning, so the spiral bends toward the turn.
            return SpiralPoint(this.GetLineIn(), SpiralIn.TangentLength, lengthFromStart, offset, SpiralIn.Length, Radius, !this.IsLeftTurning);
        }

        private PointD OutSpiralPoint(double lengthFromEnd, double offset = 0.0)
        {
            // The point is measured back from the spiral's far end along the outgoing tangent.
            // Because that direction is reversed, both the side flag and the offset sign are
            // flipped relative to the in-spiral.
            return SpiralPoint(this.GetLineOut(), SpiralOut.TangentLength, lengthFromEnd, -offset, SpiralOut.Length, Radius, this.IsLeftTurning);    
        }

        
        private static PointD SpiralPoint(LineD line, double totalLengthAlongLine, double length, double offset, double spiralLength, double radius, bool rightHandSide)
        {
            // A nonzero offset is applied perpendicular to the short chord through points 0.1
            // before and after, at that chord's midpoint. At length 0 this samples just before the
            // spiral start.
            var pt = PointOnSpiral(line, totalLengthAlongLine, length, spiralLength, radius, rightHandSide);
            if (offset == 0)
                return pt;

            var delLen = 0.1;   // 100mm
            var pt1 = PointOnSpiral(line, totalLengthAlongLine, length - delLen, spiralLength, radius, rightHandSide);
            var pt2 = PointOnSpiral(line, totalLengthAlongLine, length + delLen, spiralLength, radius, rightHandSide);
            var spiralLine = new LineD(pt1, pt2);
            var perPt = spiralLine.PerpendicularPoint(offset, 0.5);
            
            return perPt;
        }

        private static PointD PointOnSpiral(LineD line, double totalLengthAlongLine, double length, double spiralLength, double radius, bool rightHandSide)
        {
            // The tangent point lies at the tangent length from the intersection point along the
            // line. The reversed line starts there and heads back toward the intersection point,
            // giving the direction in which the spiral coordinates are laid out.
            var tangPt = line.UnitVector().Multiply(totalLengthAlongLine);
            var tngLine = new LineD(line.StartPoint, line.StartPoint + tangPt).Reverse();
            var spX = CalcSpiralX(length, spiralLength, radius);
            var spY = CalcSpiralY(length, spiralLength, radius);
            // The sign flips the lateral coordinate so that the point lands on the side the turn
            // requires.
            int sign = rightHandSide ? 1 : -1;
            var spPt = tngLine.PerpendicularPoint_Abs(spY * sign, spX);
            return spPt;
        }

        #endregion

        #region get point

        public PointD GetPoint(double pos, double offset)
        {
            PointD tngPt1, tngPt2, ctrPt;
            bool swappedEnds;
            // The arc is rebuilt on every call, so sampling many chainages repeats the
            // circle-intersection work each time.
            var arc = this.getArc(out tngPt1, out tngPt2, out ctrPt, out swappedEnds);

            // Positions and boundaries are compared at 4 decimals, so a chainage that is a tiny
            // rounding error off a spiral end still lands in the intended segment.
            var roundPos = Math.Round(pos,4);
            var roundEndOfArc = Math.Round(this.SpiralIn.Length + this.ArcLength,4);

            if (this.SpiralIn.Length > 0 && roundPos < Math.Round(this.SpiralIn.Length,4))
            {
                return this.InSpiralPoint(pos, offset);
            }
            else if (this.SpiralOut.Length > 0 && roundPos >= roundEndOfArc)
            {
                // This converts chainage into distance back from the out-spiral's end. For
                // example, an in-spiral of 40, an arc of 100, an out-spiral of 40 and pos 150 give
                // 40 - 10 = 30.
                var offset2 = SpiralOut.Length - (pos - roundEndOfArc);
                return this.OutSpiralPoint(offset2, offset);
                
            }
            
            // On the arc, the distance past the in-spiral divided by the radius gives the angle
            // swept. For example, pos 90 with an in-spiral of 40 and radius 500 gives 0.1 rad.
            // With no out-spiral, positions past the arc end keep going around the circle.
            pos -= this.SpiralIn.Length;
            var len = pos / this.Radius;
            
            if (swappedEnds)
            {
                // For right turns the angle is walked back from RadEnd and the offset shrinks the
                // radius. For left turns it advances from RadStart and the offset grows the
                // radius. Both change only the local arc built by this call.
                arc.Radius -= offset;
                var endPoint = arc.PointOnCircle(arc.RadEnd - len);
                arc.IsPointOnArc(endPoint);
                return arc.PointOnCircle(arc.RadEnd - len);
            }
            else
            {
                arc.Radius += offset;
                return arc.PointOnCircle(arc.RadStart + len);
            }
        }
        #endregion
        #endregion

        #region serialise

        public void Serialize(BinaryWriter writer)
        {
            // The order below must match Deserialize exactly. DesignStandardID and TerrainType
            // must be non-null, because BinaryWriter rejects a null string and TerrainType is
            // serialized through its own method.
            writer.Write((Int32)this.LocationType);
            writer.Write(this.DesignStandardID);
            writer.Write((Int32)this.Category);
            this.TerrainType.Serialize(writer);

            // The raw fields are written, not the clamped properties, so the entered speed and
            // radius survive a round trip unchanged.
            writer.Write(_designSpeed);
            writer.Write(customRadius);
            writer.Write(this._rateCA);

            SpiralIn.Serialize(writer);
            SpiralOut.Serialize(writer);
            
            LineIn.Serialize(writer);
            LineOut.Serialize(writer);
            
            writer.Write(this.ApplyCurveWidening);
            writer.Write(this.UserDefinedCurveWidening);
            writer.Write(this.CurveWidening);
            writer.Write(this.MinWidening);

            this.SuperElevation.Serialize(writer);
        }

        public void Deserialize(BinaryReader reader)
        {
            // Reads back in the same order Serialize wrote, so any change to the field list must
            // be made in both methods.
            this.LocationType = (TypeOfLocation)reader.ReadInt32();
            this.DesignStandardID = reader.ReadString();
            this.Category = (RoadCategory)reader.ReadInt32();
            this.TerrainType = new AreaTerrainType(reader);

            // Assigning the fields directly skips the setters' clamping, the rounding to tens and
            // the change notifications.
            this._designSpeed = reader.ReadInt32();
            this.customRadius = reader.ReadDouble();
            _rateCA = reader.ReadDouble();
            
            SpiralIn.Deserialize(reader);
            SpiralOut.Deserialize(reader);

            // New lines are built with the current StandardsProvider, so the provider must already
            // be set. Assigning through LineIn and LineOut also reconnects the spirals to the new
            // lines.
            this.LineIn = new ConstructionLine(StandardsProvider);
            this.LineIn.Deserialize(reader);

            this.LineOut = new ConstructionLine(StandardsProvider);
            this.LineOut.Deserialize(reader);
            
            this.ApplyCurveWidening = reader.ReadBoolean();
            this.UserDefinedCurveWidening = reader.ReadBoolean();
            this.CurveWidening = reader.ReadDouble();
            this.MinWidening = reader.ReadDouble();

            // Fills the cached instance that the SuperElevation getter returns, creating it from
            // ProposedSuperElevation first if nothing is cached yet.
            this.SuperElevation.Deserialize(reader);

        }

        public void CopyTo(HorzCurve target)
        {
            // Both copy directions go through Copy.CopyObject, with the source passed first and
            // the target second.
            Copy.CopyObject(this, target);
        }

        public void CopyFrom(HorzCurve source)
        {
            Copy.CopyObject(source, this);
        }

        #endregion
    }
}
