/*
 * Models one pipe between a start and an end manhole. Hydraulic queries such as velocity, area,
 * wetted perimeter and gradient limits go to a replaceable SewerType object that is built with
 * this sewer passed to it. Flows come from the start node's cumulative PE and pump flow. Invert
 * levels sit in two iterate-config objects, and changes to the end one are raised again through
 * PropertyChanged for UI binding. Analysis results build up by storing whatever state the current
 * AnalysisState returns. Serialize writes format version 9, and Deserialize reads versions 1 to 9
 * into the existing node and property objects.
 */
using DALSARIO.Geometry;
using DALSARIO.NodeBranchCompute.Constraints;
using DALSARIO.NodeBranchCompute.Data;
using DALSARIO.Parameters;
using DALSARIO.Parameters.SewNet;
using DALSARIO.SewNet.SewNetEngine.AnalysisStates;
using DALSARIO.Utilities;
using DALSARIO.Utilities.Interface;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;

namespace DALSARIO.SewNet.SewNetEngine
{
    public class Sewer : IGravityBranch<ManHole>, ISewer, INotifyPropertyChanged, IMESSerialize
    {
        public enum SewerTypes { Gravity = 1, ForceMain = 2 }
        /// <summary>
        /// Updated by storing the object each AnalysisState method returns, so every warning, error
        /// or completion may leave a different state object in place.
        /// </summary>
        public AnalysisState AnalysisState { get; private set; }
        /// <summary>
        /// 用为UI绑定
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        public void AnalysisCompleted()
        {
            AnalysisState = AnalysisState.AnalysisCompleted();
        }

        public void AddWarning(WarningItem message)
        {
            AnalysisState = AnalysisState.AddWarning(message);
        }

        public void AddError(ErrorItem message)
        {
            AnalysisState = AnalysisState.AddError(message);
        }

        public InvertLevelIterateConfig StartNodeIL { get; private set; }

        public InvertLevelIterateConfig EndNodeIL { get; private set; }

        /// <summary>
        /// Ground level minus invert plus the manhole's extra depth below invert; e.g. ground 10.0,
        /// invert 8.5 and DepthBelowInvert 0.3 give 1.8. EndNodeDepth below does the same for the
        /// end manhole.
        /// </summary>
        public double StartNodeDepth { get { return this.StartNode.GroundLevel - this.StartNodeIL.InvertLevel + this.StartNode.DepthBelowInvert; } }
        public double EndNodeDepth { get { return this.EndNode.GroundLevel - this.EndNodeIL.InvertLevel + this.EndNode.DepthBelowInvert; } }
        public string PipeType { get; set; }
        public ISewerType SewerType { get; private set; }
        /// <summary>
        /// Replaces the hydraulic object and passes this sewer to its constructor; an enum value
        /// that is not defined falls to default and leaves SewerType unchanged.
        /// </summary>
        public void SetSewerType(SewerTypes type)
        {
            switch(type)
            {
                case SewerTypes.Gravity:
                    this.SewerType = new GravitySewerType(this);
                    break;
                case SewerTypes.ForceMain:
                    this.SewerType = new ForceMainSewerType(this);
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Ignores both arguments and returns MinH, which is the diameter plus wall thickness.
        /// </summary>
        public double MinHDueToConstraint(double gradient, double targetV) => MinH;

        public bool IsGravitySewer => this.SewerType is GravitySewerType;
        public SewerPhysicalProperties SewerProperties { get; }
        public ManHole StartNode { get; }
        INode IBranch.EndNode => this.EndNode;
        public ManHole EndNode { get; }

        public VelocityEquation VelocityEq { get; private set; }
        public Design pipeDesign { get; private set; }
        public bool FixBranchSize { get; set; }
        public bool FixGradient { get; set; }
        public string Mark { get; set; }
        public bool FixGradientByFixInvertLevel { get; set; }
        public bool FixBranchSizeBecauseOK { get; set; }
        /// <summary>
        /// Multiplier used by CalculatePeakFlowFactor; defaults to 4.7.
        /// </summary>
        public double PeakFlowCoef { get; set; } = 4.7;


        /// <summary>
        /// Builds fresh nodes, IL configs and properties, with the Manning equation and an empty
        /// Design.
        /// </summary>
        public Sewer() : this(new ManHole(), new ManHole(), new InvertLevelIterateConfig(), new InvertLevelIterateConfig(),
                              new SewerPhysicalProperties(), VelocityEquation.Manning, new Design(new PipeTypes()))
        { }

        /// <summary>
        /// Order matters: the IL configs and all fields are assigned before SetSewerType hands this
        /// sewer to the new hydraulic object. Only EndNodeIL is subscribed to, so a change to the
        /// start invert raises no event here. The initial state is Unanalyzed.
        /// </summary>
        public Sewer(ManHole startHole, ManHole endHole, InvertLevelIterateConfig startNodeIL, InvertLevelIterateConfig endNodeIL,
                     SewerPhysicalProperties physicalProperties, VelocityEquation velocityEquation, Design pipe)
        {
            this.StartNodeIL = startNodeIL;
            this.EndNodeIL = endNodeIL;
            this.EndNodeIL.PropertyChanged += this.EndNodeILChanged;
            this.StartNode = startHole;
            this.EndNode = endHole;
            this.SewerProperties = physicalProperties;
            this.VelocityEq = velocityEquation;
            this.FixGradientByFixInvertLevel = false;
            this.Mark = "";
            this.PipeType = "";
            this.pipeDesign = pipe;
            this.SetSewerType(SewerTypes.Gravity);
            this.AnalysisState = new Unanalyzed();
        }
        /// <summary>
        /// Always null; its name is the property name that SetIncomingILAction's event reports.
        /// </summary>
        public object IncomingILMonitor { get { return null; } }
        /// <summary>
        /// Raises PropertyChanged with a SetIncomingILEvent that carries the end manhole's Mark and
        /// the proposed invert level; nothing is stored on the sewer.
        /// </summary>
        public void SetIncomingILAction(double nextIL)
        {
            PropertyChanged?.Invoke(this, new SetIncomingILEvent(EndNode.Mark, nextIL, nameof(IncomingILMonitor)));
        }
        /// <summary>
        /// Passes on end-invert changes with the config object, not this sewer, as sender, and tags
        /// the event with the end manhole's Mark and the changed property name.
        /// </summary>
        private void EndNodeILChanged(object sender, PropertyChangedEventArgs e)
        {
            PropertyChanged?.Invoke(sender, new SewerILChangedEvent(EndNode.Mark, e.PropertyName));
        }
        /// <summary>
        /// Constant 0, separate from the settable Thickness that MinH uses.
        /// </summary>
        public double MaterialThickness { get { return 0.0; } }

        /// <summary>
        /// Builds a new two-point list on every access, so SkeletonLine and Length rebuild it each
        /// time they index it.
        /// </summary>
        public List<PointD> AllPoints { get { return new List<PointD> { StartNode.Position, EndNode.Position }; } }
        public double OldPipeCapacity() => Capacity(OldPipeVelocity());

        public double NewPipeCapacity() => Capacity(NewPipeVelocity());
        /// <summary>
        /// The smaller of the new-pipe and old-pipe capacities, so the result holds for either pipe
        /// condition.
        /// </summary>
        public double Capacity()
        {
            return Math.Min(NewPipeCapacity(), OldPipeCapacity());
        }
        /// <summary>
        /// Velocity times flow area in mm² divided by 1000; e.g. velocity 1.0 in a full 300 mm pipe
        /// (70686 mm²) gives about 70.7.
        /// </summary>
        private double Capacity(double velocity) => velocity * AreaMM2 / 1000;

        /// <summary>
        /// Format number that Serialize writes; Deserialize also accepts 1 to 8.
        /// </summary>
        public int Version { get { return 9; } }

        public double PE { get; set; }
        public double CumulativePEUpstream => this.StartNode.CumulativePE;
        /// <summary>
        /// Adds this sewer's own PE to the start node's cumulative PE, so the value passed
        /// downstream includes this pipe's catchment.
        /// </summary>
        public double CumulativePE { get { return this.StartNode.CumulativePE + this.PE; } }
        /// <summary>
        /// Flow area in mm². With PartFullCircularPipeFlow it is a circular segment at depth ratio
        /// ProportionalDepth: above 0.5 the dry segment above the water (central angle theta) is
        /// taken off the full circle, otherwise the wet segment is computed directly. The two
        /// branches meet at 0.5: with D=300 and r=150, theta=π gives 22500·π/2 ≈ 35343, half of the
        /// full-bore 70686.
        /// </summary>
        protected double AreaMM2
        {
            get
            {
                if (pipeDesign.PartFullCircularPipeFlow)
                {
                    if (pipeDesign.ProportionalDepth > 0.5)
                    {
                        double theta = 2 * Math.Acos(2 * pipeDesign.ProportionalDepth - 1);
                        return Math.Pow(DiameterInMM / 2, 2) * (Math.PI - 0.5 * (theta - Math.Sin(theta)));
                    }
                    else
                    {
                        // Equivalent to 2·acos(1 − 2·ProportionalDepth); a ratio below 0 makes
                        // Acos return NaN.
                        double theta = 2 * Math.Acos((DiameterInMM / 2 - DiameterInMM * pipeDesign.ProportionalDepth) / (DiameterInMM / 2));
                        return Math.Pow(DiameterInMM / 2, 2) / 2 * (theta - Math.Sin(theta));
                    }
                }
                else
                {
                    return Math.PI * DiameterInMM * DiameterInMM / 4;
                }
            }
        }
        /// <summary>
        /// The parameterless forms use the stored design Gradient, not GradientReal; Velocity()
        /// forwards to Velocity(double), which always throws.
        /// </summary>
        public double Velocity() => Velocity(Gradient);
        public double MaxVelocity() => MaxVelocity(Gradient);
        public double MinVelocity() => MinVelocity(Gradient);
        public double OldPipeVelocity() => OldPipeVelocity(Gradient);
        public double NewPipeVelocity() => NewPipeVelocity(Gradient);
        public double CrossSecArea() => SewerType.CrossSecArea(Gradient);
        public double WettedPerimeter() => SewerType.WettedPerimeter(Gradient);
        public double HydraulicRadius() => SewerType.HydraulicRadius(Gradient);

        /// <summary>
        /// Slope length from plan length and invert drop; plan length 40 with a 3 drop gives √1609
        /// ≈ 40.11.
        /// </summary>
        public double Length3D { get { return Math.Sqrt(Math.Pow(Length, 2) + Math.Pow(StartNodeIL.InvertLevel - EndNodeIL.InvertLevel, 2)); } }
        /// <summary>
        /// Passes −∞ as the gradient constraint so only the velocity limit sets the result; the key
        /// tells whether the solver converged.
        /// </summary>
        public KeyValuePair<DALSARIO.Geometry.EquationSolver.SolutionCondition, double> ComputeMinGradient(double minVelocity) =>
            SewerType.ComputeMinGradient(Double.NegativeInfinity, minVelocity);
        /// <summary>
        /// Takes the larger of the constrained minimum from SewerType and the gradient needed to
        /// carry PeakFlow.
        /// </summary>
        public double MinGradientGiven(double minGradientConstraint, double minVelocityConstraint) =>
            Math.Max(SewerType.ComputeMinGradient(minGradientConstraint, minVelocityConstraint).Value, MinGradientDueToCapacity());
        /// <summary>
        /// Passes +∞ as the gradient constraint so only the velocity limit applies.
        /// </summary>
        public KeyValuePair<DALSARIO.Geometry.EquationSolver.SolutionCondition, double> ComputeMaxGradient(double maxVelocity) =>
            SewerType.ComputeMaxGradient(Double.PositiveInfinity, maxVelocity);
        public double MaxGradientGiven(double maxGradientConstraint, double maxVelocityConstraint) =>
            SewerType.ComputeMaxGradient(maxGradientConstraint, maxVelocityConstraint).Value;
        public DoubleRange GetValidGradientRange(DoubleRange gradientConstraint, DoubleRange velocityConstraint) => SewerType.GetValidGradientRange(gradientConstraint, velocityConstraint);

        /// <summary>
        /// Turns PeakFlow into the velocity the current area needs (Capacity run backwards), then
        /// solves for the gradient that reaches it; e.g. PeakFlow 35.3 in a 70686 mm² pipe needs
        /// about 0.5. A solve that does not converge yields 0, so MinGradientGiven then takes the
        /// other limit whenever that limit is positive.
        /// </summary>
        public double MinGradientDueToCapacity()
        {
            var q = PeakFlow * 1000 / AreaMM2;
            var res = ComputeMinGradient(q);
            if (res.Key == DALSARIO.Geometry.EquationSolver.SolutionCondition.Converge)
            {
                return res.Value;
            }
            else
            {
                return 0;
            }
        }
        /// <summary>
        /// Always throws NotSupportedException, because old-pipe and new-pipe velocities can
        /// differ; MinVelocity and MaxVelocity give the two bounds.
        /// </summary>
        public double Velocity(double gradient)
        {
            throw new NotSupportedException("Min. Velocity different from Max. Velocity");
        }
        public double MaxVelocity(double gradient)
        {
            return Math.Max(OldPipeVelocity(gradient), NewPipeVelocity(gradient));
        }
        public double MinVelocity(double gradient)
        {
            return Math.Min(OldPipeVelocity(gradient), NewPipeVelocity(gradient));
        }
        public double OldPipeVelocity(double gradient)
        {
            return SewerType.OldPipeVelocity(gradient);
        }
        public double NewPipeVelocity(double gradient)
        {
            return SewerType.NewPipeVelocity(gradient);
        }
        public double DiameterM { get { return DiameterInMM * 0.001; } }
        public List<LineD> SkeletonLine()
        {
            List<LineD> res = new List<LineD>();

            for (int i = 0; i < AllPoints.Count - 1; i++)
                res.Add(new LineD(AllPoints[i], AllPoints[i + 1]));
            return res;
        }

        /// <summary>
        /// Finds the opposite end by comparing Marks, not references; if both ends share the mark,
        /// EndNode is returned, and a manhole matching neither end throws.
        /// </summary>
        public ManHole GetNextNode(ManHole manHole)
        {
            if (this.StartNode.Mark == manHole.Mark)
            {
                return EndNode;
            }
            else if (EndNode.Mark == manHole.Mark)
            {
                return StartNode;
            }
            else
                throw new Exception("Not connected");
        }

        public double Gradient { get; set; }
        /// <summary>
        /// Slope from the actual invert levels, unlike the settable Gradient; e.g. 10.0 to 9.8 over
        /// 40 gives 0.005. A zero Length gives an infinite or NaN result rather than an exception.
        /// </summary>
        public double GradientReal
        {
            get { return (StartIL - EndIL) / Length; }
        }
        public double DiameterInMM { get; set; }
        public double Thickness { get; set; }
        /// <summary>
        /// Plan length summed segment by segment over AllPoints, which here is the straight
        /// distance between the two manholes.
        /// </summary>
        public virtual double Length
        {
            get
            {
                List<PointD> polyLine = AllPoints;
                double sum = 0;
                for (int i = 0; i < polyLine.Count - 1; i++)
                    sum += PointD.Distance(polyLine[i], polyLine[i + 1]);
                return sum;
            }
        }


        /// <summary>
        /// Vertical room the pipe takes up: bore plus wall thickness.
        /// </summary>
        public double MinH { get { return DiameterInMM + Thickness; } }
        public double HeightDimension { get { return DiameterInMM; } }


        /// <summary>
        /// Spreads the daily total over 86400 seconds; e.g. 1000 PE at a density of 200 gives about
        /// 2.31.
        /// </summary>
        public double AverageGravityFlow
        {
            get
            {
                return CumulativePE * SewerProperties.AverageFlowDensity / 86400;
            }
        }
        /// <summary>
        /// Adds the start node's pump flow, unscaled, to the gravity average.
        /// </summary>
        public double AverageFlow
        {
            get
            {
                return AverageGravityFlow + StartNode.PumpFlow;
            }
        }


        /// <summary>
        /// Combines exactly the fields that Equals compares, so equal sewers hash alike; PE, Mark,
        /// invert levels and Thickness are left out of both.
        /// </summary>
        public override int GetHashCode()
        {
            return
            this.VelocityEq.GetHashCode()
            ^ this.Gradient.GetHashCode()
            ^ this.DiameterInMM.GetHashCode()
            ^ (this.SewerProperties == null ? 0 : this.SewerProperties.GetHashCode())
            ^ (StartNode == null ? 0 : StartNode.GetHashCode())
            ^ (EndNode == null ? 0 : EndNode.GetHashCode());
        }

        public override bool Equals(object obj)
        {
            Sewer item = (Sewer)obj;

            if (this.Gradient != item.Gradient) return false;
            if (this.VelocityEq != item.VelocityEq) return false;
            if (this.DiameterInMM != item.DiameterInMM) return false;
            if (!object.Equals(this.SewerProperties, item.SewerProperties)) return false;
            if (!object.Equals(this.StartNode, item.StartNode)) return false;
            if (!object.Equals(this.EndNode, item.EndNode)) return false;

            return true;
        }

        public double PeakFlowFactor => CalculatePeakFlowFactor(this.CumulativePE);
        /// <summary>
        /// Zero or negative PE gives 0, so there is no peak gravity flow; otherwise
        /// PeakFlowCoef·(PE/1000)^−0.11, e.g. 1000 PE gives 4.7 and 10000 PE gives about 3.65. The
        /// negative exponent makes the factor fall as population grows.
        /// </summary>
        private double CalculatePeakFlowFactor(double cumulativePE)
        {
            if (cumulativePE <= 0)
            {
                return 0;
            }
            return PeakFlowCoef * Math.Pow(cumulativePE / 1000, -0.11);
        }
        public double PeakGravityFlow => PeakFlowFactor * AverageGravityFlow;
        /// <summary>
        /// Only gravity flow is peaked, and the start-node pump flow is added unscaled; PumpFlow
        /// below comes from SewerType rather than from the start node.
        /// </summary>
        public double PeakFlow => PeakGravityFlow + this.StartNode.PumpFlow;
        public double StartNodePumpFlow => this.StartNode.PumpFlow;
        public double PumpFlow => SewerType.PumpFlow;

        /// <summary>
        /// Writes the version number first so that Deserialize can choose the matching reader.
        /// </summary>
        public void Serialize(BinaryWriter writer)
        {
            writer.Write(Version);
            switch (Version)
            {
                case 9:
                    SerializeVer9(writer);
                    return;
                default:
                    throw new SerializeVersionNotFound(Version);
            }
        }

        /// <summary>
        /// Field order must match DeserializeVer9 exactly; the IsGravitySewer flag comes before
        /// SewerType's own data so the reader can build the right type before reading it.
        /// </summary>
        private void SerializeVer9(BinaryWriter writer)
        {

            writer.Write((Int32)VelocityEq);
            writer.Write(Gradient);
            writer.Write(DiameterInMM);

            SewerProperties.Serialize(writer);

            StartNode.Serialize(writer);
            EndNode.Serialize(writer);

            writer.Write(PE);
            writer.Write(Mark);
            pipeDesign.Serialize(writer);

            SerializeHelper.SerializeWithType(AnalysisState, writer);

            writer.Write(PipeType);
            writer.Write(IsGravitySewer);
            SewerType.Serialize(writer);

            writer.Write(Thickness);

            StartNodeIL.Serialize(writer);
            EndNodeIL.Serialize(writer);
        }
        /// <summary>
        /// Version 1 layout, with no stored state, so AnalysisState becomes Unknown. Versions 1 to
        /// 8 read no invert-level configs, so those keep their current values.
        /// </summary>
        private void deserialize1(BinaryReader reader)
        {
            VelocityEq = (VelocityEquation)reader.ReadInt32();
            Gradient = reader.ReadDouble();

            DiameterInMM = reader.ReadDouble();

            SewerProperties.Deserialize(reader);

            StartNode.Deserialize(reader);
            EndNode.Deserialize(reader);
            AnalysisState = new Unknown();
        }
        private void DeserializeVer2(BinaryReader reader)
        {
            this.deserialize1(reader);
            PE = reader.ReadDouble();
        }
        private void DeserializeVer3(BinaryReader reader)
        {
            this.DeserializeVer2(reader);
            // Reads and discards one double that version 3 to 8 streams hold at this point, so
            // that the fields after it line up.
            reader.ReadDouble();
        }
        private void DeserializeVer4(BinaryReader reader)
        {
            this.DeserializeVer3(reader);
            this.Mark = reader.ReadString();
        }
        private void DeserializeVer5(BinaryReader reader)
        {
            this.DeserializeVer4(reader);
            this.pipeDesign.Deserialize(reader);
        }
        private void DeserializeVer6(BinaryReader reader)
        {
            this.DeserializeVer5(reader);

            this.AnalysisState = SerializeHelper.DeserializeWithType<AnalysisState>(reader);
        }
        private void DeserializeVer7(BinaryReader reader)
        {
            DeserializeVer6(reader);
            this.PipeType = reader.ReadString();
            var isGravitySewer = reader.ReadBoolean();
            // A new hydraulic object replaces the one built in the constructor before its data is
            // read.
            this.SewerType = isGravitySewer ? new GravitySewerType(this) : new ForceMainSewerType(this);
            this.SewerType.Deserialize(reader);
        }
        private void DeserializeVer8(BinaryReader reader)
        {
            this.DeserializeVer7(reader);
            this.Thickness = reader.ReadDouble();
        }
        /// <summary>
        /// Reads the whole layout directly instead of chaining to DeserializeVer8, because version
        /// 9 streams lack the double that DeserializeVer3 discards.
        /// </summary>
        private void DeserializeVer9(BinaryReader reader)
        {

            VelocityEq = (VelocityEquation)reader.ReadInt32();
            Gradient = reader.ReadDouble();

            DiameterInMM = reader.ReadDouble();

            SewerProperties.Deserialize(reader);

            StartNode.Deserialize(reader);
            EndNode.Deserialize(reader);
            PE = reader.ReadDouble();
            Mark = reader.ReadString();
            this.pipeDesign.Deserialize(reader);
            this.AnalysisState = SerializeHelper.DeserializeWithType<AnalysisState>(reader);
            this.PipeType = reader.ReadString();
            var isGravitySewer = reader.ReadBoolean();
            this.SewerType = isGravitySewer ? new GravitySewerType(this) : new ForceMainSewerType(this);
            this.SewerType.Deserialize(reader);
            Thickness = reader.ReadDouble();

            StartNodeIL.Deserialize(reader);
            EndNodeIL.Deserialize(reader);
        }
        /// <summary>
        /// SewerProperties and both nodes have no setter, so they are filled in place; an unknown
        /// version throws SerializeVersionNotFound.
        /// </summary>
        public void Deserialize(BinaryReader reader)
        {
            int version = reader.ReadInt32();
            switch (version)
            {
                case 1:
                    deserialize1(reader);
                    return;
                case 2:
                    DeserializeVer2(reader);
                    return;
                case 3:
                    DeserializeVer3(reader);
                    return;
                case 4:
                    DeserializeVer4(reader);
                    return;
                case 5:
                    DeserializeVer5(reader);
                    return;
                case 6:
                    DeserializeVer6(reader);
                    return;
                case 7:
                    DeserializeVer7(reader);
                    return;
                case 8:
                    DeserializeVer8(reader);
                    return;
                case 9:
                    DeserializeVer9(reader);
                    return;
                default:
                    throw new SerializeVersionNotFound(version);
            }
        }

        IManHole ISewer.StartNode => StartNode;
        IManHole ISewer.EndNode => EndNode;
        public double StartIL => StartNodeIL.InvertLevel;
        public double EndIL => EndNodeIL.InvertLevel;
        INode IBranch.StartNode => StartNode;
    }
}
