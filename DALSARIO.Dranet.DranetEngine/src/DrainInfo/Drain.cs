/*
 * Models a gravity drain between two sumps and derives its hydraulic design values: plan and
 * sloped length, gradient, Manning velocity and capacity, time of concentration, rainfall
 * intensity, rational-method peak flow, water depth and the least gradient that carries that flow.
 * Nested types group each end's sump with its invert-level settings, the catchments draining into
 * the pipe, and the intensity source, and each writes its own versioned binary block. Peak flow
 * depends on intensity, intensity on Tc, and Tc on the drain's own travel time and so on its
 * velocity; these are expression properties recomputed on each read. Subclasses supply the
 * cross-section through the abstract size, area, perimeter and flow-function members. Serialize
 * always writes layout 10, while Deserialize dispatches on the stored version to chained or
 * standalone readers.
 */
using DALSARIO.Utilities;
using DALSARIO.Geometry;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using DALSARIO.NodeBranchCompute.Data;
using DALSARIO.Utilities.Interface;

namespace DALSARIO.Dranet.DranetEngine.DrainInfo
{
    /// <summary>
    /// Branch of a gravity network whose nodes are Sump objects; the explicit IBranch members near
    /// the end expose the same two sumps as INode.
    /// </summary>
    public abstract class Drain : IGravityBranch<Sump>, IMESSerialize
    {

        /// <summary>
        /// Inputs that drive Tc, intensity and CA for one drain: the intensity source, the
        /// catchments, the method that picks the travel-time velocity, the fixed velocity for that
        /// method and a lower bound on Tc.
        /// </summary>
        public class RainfallInfo : IMESSerialize
        {
            public RainfallIntensity RainfallIntensity { get; }
            public List<CatchmentInfo> CatchmentInfos { get; private set; }
            public DALSARIO.Parameters.DraNet.DrainFlowMethod DrainFlowMethod { get; private set; }
            public double AverageDrainVelocity { get; private set; }
            public double MinTc { get; private set; }

            /// <summary>
            /// Defaults are a user-defined zero intensity, no catchments, the enum value 0, an
            /// average velocity of 1.0 and a MinTc of 0.
            /// </summary>
            public RainfallInfo() : this(new RainfallIntensity(), new List<CatchmentInfo>(), 0, 1.0, 0.0)
            {
            }

            public RainfallInfo(RainfallIntensity rainfallIntensity, List<CatchmentInfo> catchmentInfos, DALSARIO.Parameters.DraNet.DrainFlowMethod drainFlowMethod, double averageDrainVelocity, double minTc)
            {
                RainfallIntensity = rainfallIntensity;
                CatchmentInfos = catchmentInfos;
                DrainFlowMethod = drainFlowMethod;
                AverageDrainVelocity = averageDrainVelocity;
                MinTc = minTc;
            }

            public void Serialize(System.IO.BinaryWriter writer)
            {
                // Layout 2 appends MinTc after the average velocity; Deserialize stops before it
                // for layout 1.
                int version = 2;
                writer.Write(version);
                RainfallIntensity.Serialize(writer);
                IMESSerializeHelper.Write(writer, CatchmentInfos);
                IMESSerializeHelper.WriteEnum(writer, DrainFlowMethod);
                writer.Write(AverageDrainVelocity);
                writer.Write(MinTc);
            }

            public void Deserialize(System.IO.BinaryReader reader)
            {
                int version = reader.ReadInt32();
                // Reads into the existing RainfallIntensity instance because that property has no
                // setter, so it must be non-null before Deserialize is called.
                RainfallIntensity.Deserialize(reader);
                CatchmentInfos = IMESSerializeHelper.ReadList<CatchmentInfo>(reader);
                DrainFlowMethod = IMESSerializeHelper.ReadEnum<DALSARIO.Parameters.DraNet.DrainFlowMethod>(reader);
                AverageDrainVelocity = reader.ReadDouble();
                // Layout 1 streams end here, leaving MinTc at whatever the instance already held,
                // 0.0 for a default-constructed one.
                if (version == 1) return;
                MinTc = reader.ReadDouble();
            }
        }

        /// <summary>
        /// Pairs one end's sump with its invert-level settings; Drain reads its invert levels,
        /// depths and geometric gradient through these.
        /// </summary>
        public class SumpInfo : IMESSerialize
        {
            public Sump Sump { get; }
            public InvertLevelIterateConfig ILevelIterateConfig { get; }

            public SumpInfo() : this(new Sump(), new InvertLevelIterateConfig())
            {
            }

            public SumpInfo(Sump sump, InvertLevelIterateConfig levelIterateConfig)
            {
                Sump = sump;
                ILevelIterateConfig = levelIterateConfig;
            }

            public void Serialize(System.IO.BinaryWriter writer)
            {
                int version = 1;
                writer.Write(version);
                Sump.Serialize(writer);
                ILevelIterateConfig.Serialize(writer);
            }

            public void Deserialize(System.IO.BinaryReader reader)
            {
                // The version is read and ignored because only one layout exists; both nested
                // objects are filled in place.
                reader.ReadInt32();
                Sump.Deserialize(reader);
                ILevelIterateConfig.Deserialize(reader);
            }
        }

        /// <summary>
        /// Area is stored in square millimetres and converted on read to hectares and square
        /// kilometres.
        /// </summary>
        public class CatchmentInfo : IMESSerialize
        {
            public double Ccoefficient { get; private set; }
            public double Areamm2 { get; private set; }
            public double OverlandTime { get; private set; }
            /// <summary>
            /// One hectare is 10^4 m², i.e. 10^10 mm², so 5e9 mm² gives 0.5 ha.
            /// </summary>
            public double AreaHecatere => Areamm2 * 1e-10;
            public double Areakm2 => Areamm2 * 1e-12;
            /// <summary>
            /// Runoff coefficient times hectares; for example C 0.8 on 0.5 ha gives 0.4, and
            /// Drain.CA sums these over all catchments.
            /// </summary>
            public double CA => Ccoefficient * AreaHecatere;
            public string CAMark { get; }
            public CatchmentInfo() : this(0, 0, 0, "")
            {
            }

            public CatchmentInfo(double ccoefficient, double areamm2, double overlandTime, string mark = "")
            {
                Ccoefficient = ccoefficient;
                Areamm2 = areamm2;
                OverlandTime = overlandTime;
                CAMark = mark;
            }

            /// <summary>
            /// Only coefficient, area and overland time are written; CAMark has no setter and is
            /// not in the stream, so a deserialized instance keeps the mark it was constructed
            /// with.
            /// </summary>
            public void Serialize(System.IO.BinaryWriter writer)
            {
                int version = 1;
                writer.Write(version);
                writer.Write(Ccoefficient);
                writer.Write(Areamm2);
                writer.Write(OverlandTime);
            }

            public void Deserialize(System.IO.BinaryReader reader)
            {
                reader.ReadInt32();
                Ccoefficient = reader.ReadDouble();
                Areamm2 = reader.ReadDouble();
                OverlandTime = reader.ReadDouble();
            }
        }

        /// <summary>
        /// Supplies an intensity either as a fixed stored value or, when not user-defined, from an
        /// IDF calculator re-run on each request.
        /// </summary>
        public class RainfallIntensity : IMESSerialize
        {
            bool IsUserDefined { get; set; }
            double Value { get; set; }
            DALSARIO.PondCAD.Engine.IIDFCalculator IDFCalculator { get; } //no need serialize, should input through constructor

            /// <summary>
            /// Default is user-defined with value 0 and no calculator, so GetValue returns 0
            /// without touching the calculator.
            /// </summary>
            public RainfallIntensity() : this(true, 0.0, null)
            {
            }

            public RainfallIntensity(bool isUserDefined, double userDefineValue, DALSARIO.PondCAD.Engine.IIDFCalculator idfCalculator)
            {
                IsUserDefined = isUserDefined;
                Value = userDefineValue;
                IDFCalculator = idfCalculator;
            }

            /// <summary>
            /// dt is the storm duration in minutes (Drain passes its Tc) and catchmentkm2 the
            /// contributing area; when not user-defined both are pushed into the calculator,
            /// Analyze is run and the result is cached in Value, which is also what Serialize
            /// writes, so the calculator must be non-null on that path.
            /// </summary>
            public double GetValue(double dt, double catchmentkm2)
            {
                if (!IsUserDefined)
                {
                    IDFCalculator.StormDurationMinutes = dt;
                    IDFCalculator.CatchmentArea = catchmentkm2;
                    IDFCalculator.Analyze();
                    Value = IDFCalculator.EffectiveRainfallIntensity;
                }

                return Value;
            }

            public void Serialize(System.IO.BinaryWriter writer)
            {
                int version = 1;
                writer.Write(version);
                // Only Value is written; the user-defined flag and the calculator are not part of
                // the stream.
                writer.Write(Value);
            }

            public void Deserialize(System.IO.BinaryReader reader)
            {

                reader.ReadInt32();
                // Any deserialized intensity becomes user-defined, so afterwards GetValue returns
                // the stored value and never calls a calculator.
                IsUserDefined = true;
                Value = reader.ReadDouble();
            }
        }

        /// <summary>
        /// Highest layout Deserialize understands; Serialize writes it ahead of the Serialize10
        /// block.
        /// </summary>
        public int Version => 10;
        public DALSARIO.Parameters.DraNet.Drain.DrainConfigBase DrainConfig { get; private set; }

        public string PartFamilyName { get; private set; }

        /// <summary>
        /// The base ignores both arguments and returns MinH; a subclass may override it to tie the
        /// minimum height to gradient and target velocity.
        /// </summary>
        public virtual double MinHDueToConstraint(double gradient, double targetV)
        {
            return MinH;
        }

        /// <summary>
        /// Readonly reference whose contents are changed in place by Deserialize10 and
        /// DeserializeCA.
        /// </summary>
        private readonly RainfallInfo _rainfallInfo;
        private double _freeBoard;

        public InvertLevelIterateConfig StartNodeIL => StartNodeInfo.ILevelIterateConfig;

        public InvertLevelIterateConfig EndNodeIL => EndNodeInfo.ILevelIterateConfig;

        /// <summary>
        /// Ground level minus start invert, 0 when there is no start sump; for example ground 10500
        /// and invert 9000 give 1500.
        /// </summary>
        public double StartNodeDepth => StartNode != null ? StartNode.GroundLevel - this.StartNodeIL.InvertLevel : 0;

        public double EndNodeDepth => EndNode != null ? EndNode.GroundLevel - this.EndNodeIL.InvertLevel : 0;


        /// <summary>
        /// Builds empty sump infos and rainfall with a null DrainConfig, so paths reading
        /// DrainConfig need it set first, for example by Deserialize.
        /// </summary>
        protected Drain() : this(new SumpInfo(), new SumpInfo(), null, new RainfallInfo(), string.Empty)
        {

        }
        protected Drain(SumpInfo firstNode, SumpInfo secondNode, DALSARIO.Parameters.DraNet.Drain.DrainConfigBase drainConfig, RainfallInfo rainfall, string partFamilyName)
        {
            this.StartNodeInfo = firstNode;
            this.EndNodeInfo = secondNode;
            Properties = new DrainPhysicalProperties();
            IntermediatePoints = new List<PointD>();
            Mark = "";
            this.PrevFlowRatio = 1;
            this.DrainConfig = drainConfig;
            _rainfallInfo = rainfall;
            this.PartFamilyName = partFamilyName;
            // Hooks UpdateWallExtension to both sumps, both invert configs and this drain's own
            // PropertyChanged, so DrainWallExtension reruns after any notification; the invert
            // configs are used without a null check, so both SumpInfo arguments must be non-null.
            if (StartNode != null)
                StartNode.PropertyChanged += UpdateWallExtension;
            if (EndNode != null)
                EndNode.PropertyChanged += UpdateWallExtension;
            this.StartNodeIL.PropertyChanged += UpdateWallExtension;
            this.EndNodeIL.PropertyChanged += UpdateWallExtension;
            this.PropertyChanged += UpdateWallExtension;
        }

        /// <summary>
        /// Manning's equation Q = A·(A/P)^(2/3)·√S / n with S the geometric GradientReal and each
        /// delegate evaluated once; for example A 0.2, P 1.0, S 0.01, n 0.02 give about
        /// 0.342·0.1/0.02·0.2 ≈ 0.342 m³/s.
        /// </summary>
        protected double ComputeFlow(Func<double> wettedPerimeterFunc, Func<double> wettedAreaFunc)
        {
            double wettedPerimeter = wettedPerimeterFunc();
            double wettedArea = wettedAreaFunc();
            return Math.Pow(wettedArea / wettedPerimeter, 2 / 3.0) *
                   Math.Sqrt(this.GradientReal) / this.Properties.ManningCoefficient(this) * wettedArea;

        }

        public abstract double HeightDimension { get; }

        public abstract double Width { get; }

        public abstract double MinH { get; }
        public abstract double FlowAreaM2 { get; }
        public abstract double WettedPerimeterM { get; }
        /// <summary>
        /// Maps a depth in metres to a flow; WaterDepth inverts it by bisection between 0 and the
        /// section height.
        /// </summary>
        protected internal abstract Func<double, double> FlowFunction { get; }
        public abstract bool IsDimensionOK();
        public abstract string DimensionNotOKMessage();

        /// <summary>
        /// Sender and property name are ignored; every notification reruns the same wall extension
        /// step.
        /// </summary>
        private void UpdateWallExtension(object sender, PropertyChangedEventArgs e)
        {
            DrainWallExtension();
        }

        public double PrevFlowRatio { get; set; }
        INode IBranch.EndNode => EndNode;

        public string Mark { get; set; }

        public List<PointD> IntermediatePoints { get; set; }
        public bool FixGradient { get; set; }
        public bool FixBranchSizeBecauseOK { get; set; }

        public bool FixBranchSize { get; set; }

        public DrainPhysicalProperties Properties { get; set; }

        public double MaterialThickness => 0;

        /// <summary>
        /// Builds a new list on each read: start position, intermediate points, then end position;
        /// both sumps must be set.
        /// </summary>
        public List<PointD> AllPoints
        {
            get
            {
                var returnList = new List<PointD>() { this.StartNode.Position };
                returnList.AddRange(this.IntermediatePoints);
                returnList.Add(this.EndNode.Position);
                return returnList;
            }
        }

        public double Length3D
        {
            get
            {
                // Without a cascade, or with zero steps, the slope length comes from plan length
                // and invert drop, e.g. 3000 plan and 400 drop give about 3026.5; otherwise the
                // cascade's accumulated slope length is used.
                if (CascadeDrainInfo == null || CascadeDrainInfo.StepNumber == 0)
                {
                    return Math.Sqrt(Math.Pow(Length, 2) + Math.Pow(this.StartNodeIL.InvertLevel - this.EndNodeIL.InvertLevel, 2));
                }
                else
                {
                    return CascadeDrainInfo.AccumulateSlopeLength;
                }
            }
        }

        /// <summary>
        /// Sums the polyline segments through AllPoints; with no intermediate points it is the
        /// straight start-to-end distance, and CurrentDrainTime treats it as millimetres.
        /// </summary>
        public double Length
        {
            get
            {
                var pointList = AllPoints;
                double returnVal = 0.0;
                for (int i = 0; i < pointList.Count - 1; i++)
                {
                    returnVal = returnVal + PointD.Distance(pointList[i], pointList[i + 1]);
                }

                return returnVal;
            }
        }


        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Notifies subscribers of the property change
        /// </summary>
        protected void RaisePropertyChanged(string propertyName)
        {
            // Besides outside listeners this also reaches UpdateWallExtension through the
            // constructor's subscription.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// First node (node1) of connection point
        /// </summary>
        public SumpInfo StartNodeInfo { get; }

        /// <summary>
        /// Second node (node2) of connection point
        /// </summary>
        public SumpInfo EndNodeInfo { get; }

        public Sump StartNode => StartNodeInfo?.Sump;
        public Sump EndNode => EndNodeInfo?.Sump;

        /// <summary>
        /// Gradient of the connection use in Dra-Net computation
        /// </summary>
        public double Gradient { get; set; }
        /// <summary>
        /// Geometric gradient as invert drop over plan length, e.g. 50 over 10000 gives 0.005, or
        /// the cascade's gradient when one exists; it can differ from the design Gradient that
        /// Velocity() uses.
        /// </summary>
        public double GradientReal => CascadeDrainInfo == null
            ? (this.StartNodeIL.InvertLevel - this.EndNodeIL.InvertLevel) / Length
            : CascadeDrainInfo.Gradient;

        public bool FixGradientByFixInvertLevel { get; set; }

        /// <summary>
        /// Area over wetted perimeter as given by the subclass section.
        /// </summary>
        public double HydraulicRadiusM => FlowAreaM2 / WettedPerimeterM;


        /// <summary>
        /// The pipe free board for overland flow
        /// </summary>
        public double FreeBoard
        {
            get => _freeBoard;
            set
            {
                // Raises PropertyChanged even when the value is unchanged, which reruns
                // DrainWallExtension.
                _freeBoard = value;
                this.RaisePropertyChanged(nameof(FreeBoard));
            }
        }
        /// <summary>
        /// Produces "Key=value," pairs, each value rounded to a whole number with a trailing comma;
        /// FreeBoard 150.4 gives "FB=150,".
        /// </summary>
        public override string ToString()
        {
            var kvPairs = PropValues;
            string returnString = "";
            returnString = kvPairs.Aggregate(returnString,
                (str, prop1) => str += prop1.Key + "=" + prop1.Value.ToString("0") + ",");
            return returnString;

        }

        /// <summary>
        /// Subclasses extend this dictionary to add their own dimensions to ToString.
        /// </summary>
        internal virtual Dictionary<string, double> PropValues => new Dictionary<string, double>()
        {
            {"FB", FreeBoard}
        };

        /// <summary>
        /// To store the cascade drain information, number of drops and the pipe
        /// height to provide for the cascade.
        /// </summary>
        public CascadingDrain CascadeDrainInfo { get; set; }



        /// <summary>
        /// Full-section capacity at the design Gradient, not at GradientReal.
        /// </summary>
        public double DrainCapacity => this.FlowAreaM2 * this.Velocity();


        /// <summary>
        ///The culmulative impervious area;
        /// </summary>
        public double CulmulativeCA { get; set; }

        /// <summary>
        /// Raw Tc is raised to MinTc when shorter; MinTc 5 and raw 3.2 give 5.
        /// </summary>
        public double Tc => Math.Max(this._rainfallInfo.MinTc, this.RawTc);
        public double RawTc => this.PreviousTc() + CurrentDrainTime;

        /// <summary>
        /// The larger of the upstream concentration time and the longest overland time, with 0 for
        /// overland when there are no catchments; upstream 8 and overland times 10 and 6 give 10.
        /// </summary>
        private double PreviousTc()
        {
            return Math.Max(this.PreviousConcentrationTime, this._rainfallInfo.CatchmentInfos.Any() ? this._rainfallInfo.CatchmentInfos.Max(ca => ca.OverlandTime) : 0);
        }

        public double PreviousConcentrationTime { get; internal set; }



        public bool PeakFlowCummulativeMethod { get; set; }

        /// <summary>
        /// For cummulative method, Peak flow designed to pass throught this connection
        /// </summary>
        public double PerviousPeakFlowM3s { get; set; }

        /// <summary>
        /// Depth in metres at which the section carries PeakFlowM3s, or NaN when the solver does
        /// not converge.
        /// </summary>
        public double MaxWaterDepth()
        {
            return this.WaterDepth(PeakFlowM3s);
        }

        public double MaxWaterElevationStartIL()
        {
            // Depth is converted to millimetres before being added to the invert level.
            return MaxWaterDepth() * 1000 + this.StartIL;
        }

        public double MaxWaterElevationEndIL()
        {
            return MaxWaterDepth() * 1000 + this.EndIL;
        }

        /// <summary>
        /// Searches depths between 0 and the height converted to metres for the one where
        /// FlowFunction matches flowM3, with tolerance 0.00001 and half the height as the starting
        /// value.
        /// </summary>
        internal double WaterDepth(double flowM3)
        {
            var topHMax = this.HeightDimension / 1000;
            var solutionSetting = new DALSARIO.Geometry.EquationSolver.BisectionSolver(FlowFunction, tolerance: 0.00001)
            {
                topX = topHMax,
                bottomX = 0.0
            };

            var solution = solutionSetting.Solve(flowM3, topHMax / 2);
            // A non-converged search yields NaN, which carries through MaxWaterDepth and both
            // water elevation methods.
            if (solution.Value == DALSARIO.Geometry.EquationSolver.SolutionCondition.Converge) return solution.Key;
            return double.NaN;
        }


        /// <summary>
        /// Rational method Q = C·i·A/360 with A in hectares; CA 2 and intensity 180 give 1 m³/s.
        /// The cumulative method adds this drain's own CA flow to PerviousPeakFlowM3s, the other
        /// applies intensity to CulmulativeCA.
        /// </summary>
        public double PeakFlowM3s => PeakFlowCummulativeMethod ? PerviousPeakFlowM3s + CA * Intensity / 360.0 : CulmulativeCA * Intensity / 360.0;

        public Sump GetNextNode(Sump oneNode)
        {
            // Sumps are matched by Mark; a match on the start returns the end, a match on the end
            // returns the start, and neither throws.
            if (this.StartNode.Mark == oneNode.Mark)
                return this.EndNode;
            else if (this.EndNode.Mark == oneNode.Mark)
                return this.StartNode;
            else
                throw new Exception("Not connected");
        }

        public List<LineD> SkeletonLine()
        {
            var lines = new List<LineD>();
            // AllPoints is rebuilt on each access inside the loop; n points give n-1 lines.
            for (int i = 0; i < this.AllPoints.Count - 1; i++)
            {
                lines.Add(new LineD(this.AllPoints[i], this.AllPoints[i + 1]));
            }

            return lines;
        }

        /// <summary>
        /// Least gradient at which the drain carries PeakFlowM3s: open-end drains run a bisection
        /// on the end invert level, other drains use Manning directly with the configured
        /// coefficient.
        /// </summary>
        public double MinGradientDueToCapacity()
        {
            if (this is IOpenEndDrain)
            {
                // Starts from the Manning gradient (nQ / (A·R^(2/3)))² and steps it up by 1e-8
                // until Velocity(g)·A reaches the peak flow; a near-zero area with positive flow
                // returns infinity.
                Func<double> getGradient = () =>
                {
                    if (FlowAreaM2 < 0.000001 && this.PeakFlowM3s > 0) return double.PositiveInfinity;
                    double m = this.Properties.ManningCoefficient(this) * this.PeakFlowM3s;
                    double n = this.FlowAreaM2 * Math.Pow(this.HydraulicRadiusM, 2 / 3.0);

                    double g = Math.Pow(m / n, 2);
                    while (this.PeakFlowM3s > this.Velocity(g) * this.FlowAreaM2) g += 0.00000001;
                    return g;
                };
                double v2BInterMinG = getGradient();
                // The end invert is moved during the search and restored at the end, because the
                // required gradient is recomputed after each move and the section values it reads
                // are evaluated again.
                var originalEndNodeInvertLevel = EndNodeIL.InvertLevel;

                // First trial lowers the end invert to the required gradient, never raising it
                // above its current level.
                EndNodeIL.InvertLevel = Math.Min(originalEndNodeInvertLevel, StartNodeIL.InvertLevel - Length * v2BInterMinG);
                // This is the drain's existing gradient (StartIL minus original EndIL over
                // Length), which becomes the lower bound when larger than the recomputed
                // requirement.
                var minGradientDueToEndAreaIL = -(originalEndNodeInvertLevel - StartNodeIL.InvertLevel) / Length;

                var v2BInvert = Math.Max(getGradient(), minGradientDueToEndAreaIL);
                // Bisection between the lower bound v2BInvert and upper bound v2BInterMinG until
                // they differ by at most 0.00001.
                while (v2BInterMinG - v2BInvert > 0.00001)
                {
                    double avgGradient = (v2BInvert + v2BInterMinG) / 2;
                    EndNodeIL.InvertLevel = StartNodeIL.InvertLevel - Length * avgGradient;
                    // If the geometry at the trial gradient needs less than that gradient, the
                    // trial is enough and becomes the new upper bound; otherwise it becomes the
                    // new lower bound.
                    if (getGradient() < avgGradient)
                    {
                        v2BInterMinG = avgGradient;
                    }
                    else
                    {
                        v2BInvert = avgGradient;
                    }
                }

                // Restores the original end invert before returning the larger bound.
                EndNodeIL.InvertLevel = originalEndNodeInvertLevel;
                return Math.Max(v2BInterMinG, v2BInvert);
            }

            {
                // S = (Q / ((1/n)·A·R^(2/3)))²; Q 0.5, n 0.013, A 0.25, R 0.125 give about
                // (0.5/4.808)² ≈ 0.0108. Requires DrainConfig to be set.
                double manning = this.DrainConfig.Manning;

                double areaM2 = this.FlowAreaM2;
                double hydraulicRm = this.HydraulicRadiusM;
                return Math.Pow(this.PeakFlowM3s / (1.0 / manning * areaM2 * Math.Pow(hydraulicRm, 2 / 3.0)), 2);
            }

        }


        /// <summary>
        /// Sum of runoff coefficient times hectares over all catchments, 0 when there are none.
        /// </summary>
        public double CA
        {
            get
            {
                return this._rainfallInfo.CatchmentInfos.Sum(cc => cc.CA);
            }
        }

        /// <summary>
        /// Marks of all catchments joined with ", ", including empty ones.
        /// </summary>
        public string CAMark => string.Join(", ", this._rainfallInfo.CatchmentInfos.Select(cc => cc.CAMark));

        public double CurrentDrainTime
        {
            get
            {
                // With the constant average velocity method the stored average velocity is used.
                // Any other method uses the Manning velocity at the design Gradient.
                double usedDrainVelocity = _rainfallInfo.DrainFlowMethod == DALSARIO.Parameters.DraNet.DrainFlowMethod.ConstantAverageVelocity
                    ? _rainfallInfo.AverageDrainVelocity
                    : Velocity();
                // A zero or NaN velocity gives a travel time of 0 so Tc stays finite.
                if (usedDrainVelocity == 0 || double.IsNaN(usedDrainVelocity)) return 0; //0 to avoid calculation error such as NaN
                // Millimetres to metres, divided by velocity in m/s and by 60 for minutes; 60000
                // mm at 1 m/s gives 1 minute.
                var t = Length / 1000 / (60 * usedDrainVelocity);
                return t;
            }
        }


        /// <summary>
        /// Uses Tc as storm duration and the total catchment area in km²; for a calculator-backed
        /// intensity each read re-runs the calculator.
        /// </summary>
        public double Intensity => this._rainfallInfo.RainfallIntensity.GetValue(Tc, this._rainfallInfo.CatchmentInfos.Sum(ca => ca.Areakm2));


        /// <summary>
        /// Velocity at the design Gradient, used by capacity and by travel time unless the constant
        /// average velocity method is chosen.
        /// </summary>
        public double Velocity()
        {
            return this.Velocity(this.Gradient);
        }

        /// <summary>
        /// Velocity at the geometric gradient from invert levels or the cascade.
        /// </summary>
        public double VelocityReal()
        {
            return this.Velocity(this.GradientReal);
        }

        /// <summary>
        /// Base does nothing; subclasses override it to react after each change notification wired
        /// in the constructor.
        /// </summary>
        protected virtual void DrainWallExtension()
        {

        }

        /// <summary>
        /// Uses exact type checks, so only HalfRound and BlockDrain instances themselves are
        /// tested; an empty string means the ratio is within limits or the type is not one of
        /// these.
        /// </summary>
        public string MaxH1RatioNotOKMessage()
        {
            if (GetType() == typeof(HalfRound))
            {
                if (((HalfRound)this).H1 > ((HalfRound)this).H1Ratio * ((HalfRound)this).W1)
                    return "Drain " + Mark + " has exceed maximum H1/W1 ratio ";
            }
            else if (GetType() == typeof(BlockDrain))
            {
                if (((BlockDrain)this).H1 > ((BlockDrain)this).H1Ratio * ((BlockDrain)this).W1)
                    return "Drain " + Mark + " has exceed maximum H1/W1 ratio ";
            }

            return "";
        }

        /// <summary>
        /// Field order here must match Deserialize10 exactly.
        /// </summary>
        private void Serialize10(System.IO.BinaryWriter writer)
        {
            this.Properties.Serialize(writer);
            this.StartNodeInfo.Serialize(writer);
            this.EndNodeInfo.Serialize(writer);

            writer.Write(Gradient);
            writer.Write(FreeBoard);
            writer.Write(CulmulativeCA);
            var hasCascade = CascadeDrainInfo != null;
            writer.Write(hasCascade);
            if (hasCascade)
            {
                CascadeDrainInfo.Serialize(writer);
            }

            IntermediatePoints.SerializeWithTypes(writer);
            writer.Write(Mark);
            writer.Write(PerviousPeakFlowM3s);
            writer.Write(PeakFlowCummulativeMethod);



            // Nullable values are preceded by a presence flag so the reader knows whether to read
            // them.
            writer.Write(PartFamilyName != null);
            if (PartFamilyName != null) writer.Write(PartFamilyName);
            writer.Write(DrainConfig != null);
            if (DrainConfig != null) SerializeHelper.SerializeWithType(DrainConfig, writer);
            writer.Write(this.PreviousConcentrationTime);
            // Rainfall data is written last, with its own version number.
            this._rainfallInfo.Serialize(writer);
        }

        public virtual void Serialize(System.IO.BinaryWriter writer)
        {
            writer.Write(Version);
            Serialize10(writer);
        }



        /// <summary>
        /// Layouts 1 to 7 are read by chaining, each reader calling the previous one and then
        /// reading what that layout appended; layout 7 appends part family name and drain config.
        /// </summary>
        private void Deserialize7(System.IO.BinaryReader reader)
        {
            Deserialize6(reader);
            if (reader.ReadBoolean()) PartFamilyName = reader.ReadString();
            if (reader.ReadBoolean()) this.DrainConfig = SerializeHelper.DeserializeWithType<DALSARIO.Parameters.DraNet.Drain.DrainConfigBase>(reader);
        }
        private void Deserialize6(System.IO.BinaryReader reader)
        {
            Deserialize5(reader);
            // Layout 6 added an integer that is read and discarded to keep the stream aligned.
            int gradientConstraint = reader.ReadInt32();
        }

        private void Deserialize5(System.IO.BinaryReader reader)
        {
            Deserialize4(reader);
            PerviousPeakFlowM3s = reader.ReadDouble();
            PeakFlowCummulativeMethod = reader.ReadBoolean();
        }

        private void Deserialize4(System.IO.BinaryReader reader)
        {
            Deserialize3(reader);
            Mark = reader.ReadString();

        }

        private void Deserialize3(System.IO.BinaryReader reader)
        {
            Deserialize2(reader);
            IntermediatePoints = reader.DeserializeListWithTypes<PointD>();

        }
        private void Deserialize2(System.IO.BinaryReader reader)
        {
            Deserialize1(reader);


            bool hasCascadeInfo = reader.ReadBoolean();
            if (hasCascadeInfo)
            {
                CascadeDrainInfo = new CascadingDrain();
                CascadeDrainInfo.Deserialize(reader);
            }


        }

        /// <summary>
        /// Layout 1 deserializes the sumps directly, leaving the invert configs untouched, and
        /// carries a single CA value; its last two doubles are read and discarded.
        /// </summary>
        private void Deserialize1(System.IO.BinaryReader reader)
        {
            this.Properties.Deserialize(reader);
            StartNode.Deserialize(reader);
            EndNode.Deserialize(reader);
            Gradient = reader.ReadDouble();
            FreeBoard = reader.ReadDouble();
            CulmulativeCA = reader.ReadDouble();
            DeserializeCA(reader);
            double p_MaxV = reader.ReadDouble();
            double p_MinV = reader.ReadDouble();
        }
        /// <summary>
        /// Mirrors Serialize10, reading each SumpInfo with its invert config and the rainfall block
        /// at the end.
        /// </summary>
        private void Deserialize10(System.IO.BinaryReader reader)
        {
            this.Properties.Deserialize(reader);
            this.StartNodeInfo.Deserialize(reader);
            this.EndNodeInfo.Deserialize(reader);
            Gradient = reader.ReadDouble();
            FreeBoard = reader.ReadDouble();
            CulmulativeCA = reader.ReadDouble();

            bool hasCascadeInfo = reader.ReadBoolean();
            if (hasCascadeInfo)
            {
                CascadeDrainInfo = new CascadingDrain();
                CascadeDrainInfo.Deserialize(reader);
            }




            IntermediatePoints = reader.DeserializeListWithTypes<PointD>();
            Mark = reader.ReadString();
            PerviousPeakFlowM3s = reader.ReadDouble();
            PeakFlowCummulativeMethod = reader.ReadBoolean();

            if (reader.ReadBoolean()) this.PartFamilyName = reader.ReadString();
            if (reader.ReadBoolean()) this.DrainConfig = SerializeHelper.DeserializeWithType<DALSARIO.Parameters.DraNet.Drain.DrainConfigBase>(reader);
            this.PreviousConcentrationTime = reader.ReadDouble();
            this._rainfallInfo.Deserialize(reader);

        }
        /// <summary>
        /// Same as layout 8 without the integer before the part family name; invert configs are
        /// read separately at the end.
        /// </summary>
        private void Deserialize9(System.IO.BinaryReader reader)
        {
            Properties.Deserialize(reader);
            StartNode.Deserialize(reader);
            EndNode.Deserialize(reader);
            Gradient = reader.ReadDouble();
            FreeBoard = reader.ReadDouble();
            CulmulativeCA = reader.ReadDouble();
            DeserializeCA(reader);
            // Discarded double kept for stream alignment.
            reader.ReadDouble();

            bool hasCascadeInfo = reader.ReadBoolean();
            if (hasCascadeInfo)
            {
                CascadeDrainInfo = new CascadingDrain();
                CascadeDrainInfo.Deserialize(reader);
            }




            IntermediatePoints = reader.DeserializeListWithTypes<PointD>();
            Mark = reader.ReadString();
            PerviousPeakFlowM3s = reader.ReadDouble();
            PeakFlowCummulativeMethod = reader.ReadBoolean();

            if (reader.ReadBoolean()) this.PartFamilyName = reader.ReadString();
            if (reader.ReadBoolean()) this.DrainConfig = SerializeHelper.DeserializeWithType<DALSARIO.Parameters.DraNet.Drain.DrainConfigBase>(reader);
            this.StartNodeIL.Deserialize(reader);
            this.EndNodeIL.Deserialize(reader);
        }


        /// <summary>
        /// Layout 8 has the same fields as layout 9 plus an integer before the part family name.
        /// </summary>
        private void Deserialize8(System.IO.BinaryReader reader)
        {
            Properties.Deserialize(reader);
            StartNode.Deserialize(reader);
            EndNode.Deserialize(reader);
            Gradient = reader.ReadDouble();
            FreeBoard = reader.ReadDouble();
            CulmulativeCA = reader.ReadDouble();
            DeserializeCA(reader);
            reader.ReadDouble();

            bool hasCascadeInfo = reader.ReadBoolean();
            if (hasCascadeInfo)
            {
                CascadeDrainInfo = new CascadingDrain();
                CascadeDrainInfo.Deserialize(reader);
            }




            IntermediatePoints = reader.DeserializeListWithTypes<PointD>();
            Mark = reader.ReadString();
            PerviousPeakFlowM3s = reader.ReadDouble();
            PeakFlowCummulativeMethod = reader.ReadBoolean();

            // Read and discarded to keep the stream aligned.
            int gradientConstraint = reader.ReadInt32();

            if (reader.ReadBoolean()) this.PartFamilyName = reader.ReadString();
            if (reader.ReadBoolean()) this.DrainConfig = SerializeHelper.DeserializeWithType<DALSARIO.Parameters.DraNet.Drain.DrainConfigBase>(reader);
            this.StartNodeIL.Deserialize(reader);
            this.EndNodeIL.Deserialize(reader);
        }

        /// <summary>
        /// Turns a stored CA into a catchment with coefficient 1 and area CA·1e10 mm², so CA comes
        /// back unchanged: 2.5 becomes 2.5e10 mm², 2.5 ha, CA 2.5. It appends to the existing
        /// catchment list.
        /// </summary>
        private void DeserializeCA(System.IO.BinaryReader reader)
        {
            double ca = reader.ReadDouble();
            this._rainfallInfo.CatchmentInfos.Add(new CatchmentInfo(1, ca * 1e+10, 0));//no use for overland time
        }

        /// <summary>
        /// Layouts 8 to 10 have standalone readers, earlier ones chain; an unknown version throws
        /// SerializeVersionNotFound.
        /// </summary>
        public virtual void Deserialize(System.IO.BinaryReader reader)
        {
            var version = reader.ReadInt32();
            switch (version)
            {
                case 1:
                    Deserialize1(reader);
                    break;
                case 2:
                    Deserialize2(reader);
                    break;
                case 3:
                    Deserialize3(reader);
                    break;
                case 4:
                    Deserialize4(reader);
                    break;
                case 5:
                    Deserialize5(reader);
                    break;
                case 6:
                    Deserialize6(reader);
                    break;
                case 7:
                    Deserialize7(reader);
                    break;
                case 8:
                    Deserialize8(reader);
                    break;
                case 9:
                    Deserialize9(reader);
                    break;
                case 10:
                    Deserialize10(reader);
                    break;
                default:
                    throw new SerializeVersionNotFound(version);
            }
        }

        /// <summary>
        /// Manning velocity from the subclass's wetted perimeter, flow area and the coefficient
        /// given by the physical properties.
        /// </summary>
        public double Velocity(double gradient)
        {
            var manningVelocity = new VelocityCompute.ManningVelocity(WettedPerimeterM, FlowAreaM2, Properties.ManningCoefficient(this));
            return manningVelocity.Compute(gradient);
        }
        /// <summary>
        /// Finds the gradient giving the requested velocity with the same bisection on the end
        /// invert as MinGradientDueToCapacity, but with no lower bound from the existing gradient;
        /// the end invert is restored and the result is always reported as converged.
        /// </summary>
        public KeyValuePair<DALSARIO.Geometry.EquationSolver.SolutionCondition, double> ComputeGradient(double velocity)
        {


            Func<double> getGradient = () =>
            {
                var gradienManning = new GradientCompute.ManningGradient(WettedPerimeterM, FlowAreaM2, this.Properties.ManningCoefficient(this));
                return gradienManning.ComputeGradient(velocity);
            };
            double gInterMin = getGradient();


            var orginalEndNodeInvertLevel = EndNodeIL.InvertLevel;

            // First trial lowers the end invert to the Manning gradient, never raising it above
            // its current level.
            EndNodeIL.InvertLevel = Math.Min(orginalEndNodeInvertLevel, StartNodeIL.InvertLevel - Length * gInterMin);

            double gInvert = getGradient();

            // If the first upper bound is not above the recomputed value by more than 0.00001, the
            // loop is skipped and that first gradient is returned.
            while (gInterMin - gInvert > 0.00001)
            {
                double avgGradient = (gInvert + gInterMin) / 2;
                EndNodeIL.InvertLevel = StartNodeIL.InvertLevel - Length * avgGradient;
                if (getGradient() < avgGradient)
                {
                    gInterMin = avgGradient;
                }
                else
                {
                    gInvert = avgGradient;
                }


            }

            EndNodeIL.InvertLevel = orginalEndNodeInvertLevel;
            return
                new KeyValuePair<DALSARIO.Geometry.EquationSolver.SolutionCondition, double>(
                    DALSARIO.Geometry.EquationSolver.SolutionCondition.Converge, gInterMin);


        }

        /// <summary>
        /// With zero peak flow there is no velocity requirement, so the minimum gradient is 0.
        /// </summary>
        public KeyValuePair<DALSARIO.Geometry.EquationSolver.SolutionCondition, double> ComputeMinGradient(double minVelocity)
        {
            if (this.PeakFlowM3s == 0)
                return new KeyValuePair<DALSARIO.Geometry.EquationSolver.SolutionCondition, double>(
                    DALSARIO.Geometry.EquationSolver.SolutionCondition.Converge, 0.0);

            return this.ComputeGradient(minVelocity);
        }

        /// <summary>
        /// With zero peak flow the maximum gradient is unbounded, reported as double.MaxValue.
        /// </summary>
        public KeyValuePair<DALSARIO.Geometry.EquationSolver.SolutionCondition, double> ComputeMaxGradient(double maxVelocity)
        {
            if (this.PeakFlowM3s == 0)
                return new KeyValuePair<DALSARIO.Geometry.EquationSolver.SolutionCondition, double>(
                    DALSARIO.Geometry.EquationSolver.SolutionCondition.Converge, double.MaxValue);

            return this.ComputeGradient(maxVelocity);
        }

        public double StartIL => StartNodeIL.InvertLevel;
        public double EndIL => EndNodeIL.InvertLevel;

        INode IBranch.StartNode => StartNode;

        /// <summary>
        /// Both copy directions delegate to Copy.CopyObject with this drain as source or target.
        /// </summary>
        public void CopyTo(IMESSerialize target)
        {
            Copy.CopyObject(this, target);
        }

        public void CopyFrom(IMESSerialize source)
        {
            Copy.CopyObject(source, this);
        }
    }
}
