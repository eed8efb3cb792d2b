/*
 * Runs a hydraulic analysis through the EPANET toolkit and converts the solution into LoopWin
 * results. Analyse writes the nodes and pipes held in the public properties to a text input file
 * in a temporary folder, with invariant culture, then asks EpaNetFacade to open, solve and close
 * it. CreateResult then reads flows, headlosses, velocities, statuses and heads back by pipe and
 * node mark. Pumps and general-purpose valves refer to curves by number, so WriteCurves,
 * WritePumps and WriteValves must walk the same filtered sequences in the same order. If EPANET
 * reports an error, the report file is searched for input errors so that a more specific exception
 * can be thrown.
 */
using DALSARIO.Geometry;
using DALSARIO.LoopWin.Data;
using DALSARIO.LoopWin.Data.Pipes;
using DALSARIO.LoopWin.Engine.EpaNet;
using DALSARIO.Parameters.LoopWin;
using DALSARIO.LoopWin.Engine.ConnectionAnalysis;
using Vertex = DALSARIO.GraphAlgorithm.Vertex;
using Valve = DALSARIO.LoopWin.Data.Pipes.Valve;
using static DALSARIO.Parameters.LoopWin.Analysis;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Globalization;
using System.Threading;

namespace DALSARIO.LoopWin.Engine.EpaNet
{
    class EpaNetAnalyser
    {
        /// <summary>
        /// Shared by nodes and pipes so either can be addressed by its mark, which is also the id
        /// written to the EPANET file and used to read results back.
        /// </summary>
        public interface IMark
        {
            string Mark { get; set; }
        }

        /// <summary>
        /// Node input: a non-fixed-head node is written as a junction, and a fixed-head node is
        /// written as a reservoir at NodeHead.
        /// </summary>
        public class Junction : IMark
        {
            public string Mark { get; set; }
            public double GroundLevel { get; }
            public bool IsFixHead { get; }
            public double HigherSupplyLevel { get; }
            public bool HasAdditionalNodeHead { get; }
            public double AdditionalNodeHead { get; }
            public double NodeHead { get; }
            public double WaterDemand { get; set; }
            public bool Hydrant { get; }

            public Junction(string mark, double groundLevel, double waterDemand, bool hydrant, bool isFixHead, double higherSupplyLevel, bool hasAdditionalNodeHead, double additionalNodeHead, double nodeHead)
            {
                Mark = mark;
                GroundLevel = groundLevel;
                WaterDemand = waterDemand;
                IsFixHead = isFixHead;
                HigherSupplyLevel = higherSupplyLevel;
                HasAdditionalNodeHead = hasAdditionalNodeHead;
                AdditionalNodeHead = additionalNodeHead;
                NodeHead = nodeHead;
                Hydrant = hydrant;
            }
        }

        /// <summary>
        /// Link input between two Junction objects; Category decides whether it is written as a
        /// pipe, a pump or a valve.
        /// </summary>
        public class Pipe : IMark
        {
            public string Mark { get; set; }
            public PipeCategory Category { get; }
            public double Diameter { get; }
            public Junction StartNode { get; }
            public Junction EndNode { get; }
            public string FromNode => StartNode.Mark;
            public string ToNode => EndNode.Mark;
            public double Length { get; }
            /// <summary>
            /// Length is held in millimetres, which is why it is also reported as LengthMM; for
            /// example, 250000 gives 250 m.
            /// </summary>
            public double LengthInM => Length / 1000.0;
            public string PipeType { get; }

            public double HWC { get; } // hazen-williams  "C" coefficient.

            /// <summary>
            /// Used only under Darcy-Weisbach, to look up the DWC roughness of this PipeType in the
            /// project's pipe type list.
            /// </summary>
            public Project ProjectRef { get; }

            public Pipe(string mark, Junction startNode, Junction endNode, double length, double diameter, string pipeType,
                PipeCategory category, double hwc, Project projectRef)
            {
                Mark = mark;
                StartNode = startNode;
                EndNode = endNode;
                Length = length;
                Diameter = diameter;
                PipeType = pipeType;
                Category = category;
                HWC = hwc;
                ProjectRef = projectRef;
            }
        }

        public IEnumerable<Junction> Nodes { get; set; }
        public IEnumerable<Pipe> Pipes { get; set; }
        public SupplyLevel SupplyLevel { get; set; }
        public HeadlossFormula HeadlossFormula { get; set; }
        public double MaxUnbalance { get; set; }

        /// <summary>
        /// Used with Density only to scale power-type pump ratings in WritePumps.
        /// </summary>
        public double Gravity { get; set; } // standard gravity
        public double Density { get; set; } // water density

        public AnalysisResult Analyse()
        {
            // All files go in a fixed LoopWinPlus subfolder of the temp path, so each run
            // overwrites the previous run's input and report.
            string tempFolder = Path.GetTempPath() + @"LoopWinPlus" + Path.DirectorySeparatorChar;
            string inputFile = tempFolder + "input.inp";
            string reportFile = tempFolder + "report.rpt";

            EpaNetFacade facade = new EpaNetFacade();
            // Remember the current directory.
            string currentDirectory = Directory.GetCurrentDirectory();
            try
            {
                if (!Directory.Exists(tempFolder))
                {
                    Directory.CreateDirectory(tempFolder);
                }
                Directory.SetCurrentDirectory(tempFolder);
                //Write the EPANET file for analysis

                if (!File.Exists(reportFile))
                {
                    // Makes sure a report file exists, so that FindRootCause can open it after a
                    // failure.
                    using (File.Create(reportFile)){}
                }

                using (FileStream stream = File.Create(inputFile))
                {
                    using (StreamWriter writer = new StreamWriter(stream))
                    {
                        CultureInfo previousCulture = Thread.CurrentThread.CurrentCulture;
                        // Invariant culture keeps a decimal point in every number written through
                        // string interpolation, whatever the user's locale.
                        Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
                        try
                        {
                            WriteInputFile(writer);
                        }
                        finally
                        {
                            Thread.CurrentThread.CurrentCulture = previousCulture;
                        }
                    }
                }

                // Open input file and generate report file
                facade.Open(inputFile, reportFile);
                // Solve hydraulics
                facade.SolveHydraulics();
                // Results are read before Close, because the values are fetched from the open
                // EPANET session.
                AnalysisResult result = CreateResult(facade);
                facade.Close();
                return result;

            }
            catch (EpaNetException)
            {
                // The EPANET session is closed first, so that the report file holds its messages
                // before FindRootCause reads it.
                facade.Close();
                // Throws a new EpaNetException if the report holds specific input errors;
                // otherwise it returns and the original exception is rethrown.
                FindRootCause(reportFile);

                // If no root cause found, rethrow original exception.
                throw;
            }
            finally
            {
                Directory.SetCurrentDirectory(currentDirectory);
            }
        }

        /// <summary>
        /// Collects each "Input Error" line from the report, except those with code 200, and
        /// rewrites two known message forms into LoopWin wording. It throws one exception listing
        /// every collected message as a "- " line, or returns quietly when none was found.
        /// </summary>
        private void FindRootCause(string reportFile)
        {
            StringBuilder builder = new StringBuilder();

            Regex regex = new Regex(@"^  Input Error (\d+): (.+)$");

            using (StreamReader reader = new StreamReader(reportFile))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    Match match = regex.Match(line);
                    if (match.Success && match.Groups[1].Value != "200")
                    {
                        string message = match.Groups[2].Value;

                        // Upper-cases only the first character; the regex needs at least one
                        // character after the colon, so the message is never empty.
                        string sanitized =  message.First().ToString().ToUpper() + String.Join("", message.Skip(1));
                        Regex r2 = new Regex(@"^Invalid head curve for Pump (.+)\.$");
                        Match m2 = r2.Match(sanitized);
                        if (m2.Success)
                        {
                            // For example, "invalid head curve for Pump P3." becomes "Invalid pump
                            // head curve for pipe [P3].".
                            sanitized = $"Invalid pump head curve for pipe [{m2.Groups[1].Value}].";
                        }
                        else
                        {
                            Regex r3 = new Regex(@"^Valve (.+) illegally connected to (.+)\.$");
                            Match m3 = r3.Match(sanitized);
                            if (m3.Success)
                            {
                                sanitized = $"Valve {m3.Groups[1].Value} can not be connected to {m3.Groups[2].Value}.";
                            }
                        }
                       
                        builder.AppendLine($"- {sanitized}");
                    }
                }
            }

            if (builder.Length > 0)
            {
                throw new EpaNetException(builder.ToString());
            }
        }

        private AnalysisResult CreateResult(EpaNetFacade facade)
        {
            AnalysisResult result = new AnalysisResult();
            List<PipeOutput> pipeOutputs = new List<PipeOutput>();
            foreach (Pipe pipe in Pipes)
            {
                // Flow is read in the units set by UNITS LPS in WriteOptions, that is litres per
                // second.
                float flow = facade.GetPipeValue(pipe.Mark, EpaNetFacade.PipeValues.Flow);
                
                PipeOutput output = new PipeOutput
                {
                    ZDifferenceLevel = (pipe.StartNode.GroundLevel - pipe.EndNode.GroundLevel) * 1000,
                    DiameterMM = pipe.Diameter,
                    FLOWls = flow,
                    FromNode = pipe.FromNode,
                    ToNode = pipe.ToNode,
                    LengthMM = pipe.Length,
                    PipeNo = pipe.Mark,
                    PipePostFix = PostFix(pipe),
                    VelocityPostFix = "",
                    PipeType = pipe.PipeType  
                };

                // Reports whichever roughness value was written to the input file: HWC under
                // Hazen-Williams, otherwise the DWC of the matching project pipe type.
                output.HazenWilliamConstant = HeadlossFormula == HeadlossFormula.HazenWilliams ? pipe.HWC : pipe.ProjectRef.Parameter.LoopWinPipeTypes.PipesList.Find(p => p.Type == pipe.PipeType).DWC;

                // These categories are the ones written to the [Pipes] section, so EPANET gives
                // them a true friction headloss.
                if (pipe.Category is RegularPipe ||
                    (pipe.Category is Valve && ((pipe.Category as Valve).Type == ValveType.NonReturn ||
                                                (pipe.Category as Valve).Type == ValveType.Sluice)))
                {
                    float headloss = facade.GetPipeValue(pipe.Mark, EpaNetFacade.PipeValues.Headloss);
                    // The first value is headloss per kilometre; for example, 2 m over a 500 m
                    // pipe gives 2 * 1000 / 500 = 4.
                    output.HeadLoss = new HeadLoss(headloss * 1000 / pipe.LengthInM, headloss, "");
                }
                else
                {
                    // Pumps and control valves have no friction gradient, so NaN is stored and the
                    // loss is taken as the head difference between the two end nodes.
                    output.HeadLoss = new HeadLoss(double.NaN, CalcAdHocHeadloss(facade, pipe), "");
                }

                output.Velocity = facade.GetPipeValue(pipe.Mark, EpaNetFacade.PipeValues.Velocity);
                
                if (pipe.Category is Pump)
                {
                    PumpState state = PumpState.Working;
                    // The status value is 0 when EPANET turns the pump off.
                    if (facade.GetPipeValue(pipe.Mark, EpaNetFacade.PipeValues.Status) == 0)
                    {
                        state = PumpState.Closed;
                    }
                    
                    output.AdditionalOutput = new PumpOutput(pipe.Category as Pump, state);
                }
                else if (pipe.Category is Valve)
                {
                    ValveState state = ValveState.Active;
                    Valve valve = (Valve) pipe.Category;
                    if (facade.GetPipeValue(pipe.Mark, EpaNetFacade.PipeValues.Status) == 0)
                    {
                        state = ValveState.Closed;
                    }
                    else if (valve.Type == ValveType.FlowControl)
                    {
                        if (output.FLOWls < valve.Flow)  
                        {
                            state = ValveState.Open;
                        }
                    }
                    else
                    {
                        // For the other valve types, a setting of 0 reads as Closed, a setting of
                        // 100 reads as Open, and any other value leaves the valve Active.
                        float settings = facade.GetPipeValue(pipe.Mark, EpaNetFacade.PipeValues.Setting);
                        if (settings == 0)
                        {
                            state = ValveState.Closed;
                        }
                        else if (settings == 100)
                        {
                            state = ValveState.Open;
                        }
                    }
                    output.AdditionalOutput = new ValveOutput((pipe.Category as Valve).Type, state);
                }
                else
                {
                    output.AdditionalOutput = new RegularPipeOutput();
                }
                pipeOutputs.Add(output);
            }
            result.Pipes = pipeOutputs;

            List<NodeOutput> nodeOutputs = new List<NodeOutput>();
            foreach (Junction node in Nodes)
            {
                NodeOutput output = new NodeOutput
                {
                    FixHead = node.IsFixHead,
                    Elevation = node.HigherSupplyLevel,
                    GroundLevel = node.GroundLevel,
                    NodeNo = node.Mark,
                    NodePostFix = node.IsFixHead ? "R" : "",
                    AvailableHead = facade.GetNodeValue(node.Mark, EpaNetFacade.NodeValues.Head),
                    AdditionalHead = node.HasAdditionalNodeHead ? node.AdditionalNodeHead : 0.0
                };
                // Net outflow, that is flow leaving minus flow arriving, summed over the pipe
                // outputs by mark; for example, 5 l/s in and 3 l/s out gives -2.
                output.Flow = -(pipeOutputs.Where(p => p.ToNode == node.Mark).Sum(p => p.FLOWls) - pipeOutputs.Where(p => p.FromNode == node.Mark).Sum(p=>p.FLOWls));
                nodeOutputs.Add(output);
            }
            result.Nodes = nodeOutputs;
            
            return result;
        }

        /// <summary>
        /// Returns the head at the start node minus the head at the end node, so a pump that raises
        /// head gives a negative value.
        /// </summary>
        private double CalcAdHocHeadloss(EpaNetFacade facade, Pipe pipe)
        {
            float startHead = facade.GetNodeValue(pipe.FromNode, EpaNetFacade.NodeValues.Head);
            float endHead = facade.GetNodeValue(pipe.ToNode, EpaNetFacade.NodeValues.Head);
            return startHead - endHead;
        }

        /// <summary>
        /// Returns null for regular pipes, an EPANET-style code for each listed valve type, and
        /// "Pump" for pumps. Any other category, or a valve type not listed, ends in the exception.
        /// </summary>
        private string PostFix(Pipe pipe)
        {
            if (pipe.Category is RegularPipe)
            {
                return null;
            }

            if (pipe.Category is Valve) 
            {
                switch ((pipe.Category as Valve).Type)
                {
                    case ValveType.PressureSustaining:
                        return "PSV";
                    case ValveType.PressureReducing:
                        return "PRV";
                    case ValveType.Sluice:
                        return "SV";
                    case ValveType.NonReturn:
                        return "NRV";
                    case ValveType.PressureBreaker:
                        return "PBV";
                    case ValveType.FlowControl:
                        return "FCV";
                    case ValveType.ThrottleControl:
                        return "TCV";
                    case ValveType.GeneralPurpose:
                        return "GPV";
                }
            }

            if (pipe.Category is Pump)
            {
                return "Pump";
            }

            throw new ArgumentException("Unable to determine pipe type postfix");
        }

        /// <summary>
        /// Writes the sections in a fixed order: nodes first, then links and curves, then options.
        /// </summary>
        private void WriteInputFile(StreamWriter writer)
        {
            WriteNodes(writer);
            WritePipes(writer);
            WriteOptions(writer);
        }

        private void WriteNodes(StreamWriter writer)
        {
            // Fixed-head nodes become reservoirs and all others become junctions.
            WriteJunctions(writer, Nodes.Where(n => !n.IsFixHead));
            WriteReservoirs(writer, Nodes.Where(n => n.IsFixHead));
        }

        private void WriteJunctions(StreamWriter writer, IEnumerable<Junction> nodes)
        {
            writer.WriteLine("[Junctions]");

            foreach (Junction node in nodes)
            {
                // The junction elevation is either the ground level or the higher supply level,
                // depending on SupplyLevel.
                double mark = SupplyLevel == SupplyLevel.GL ? node.GroundLevel : node.HigherSupplyLevel;
                // Demands must be specified as negative values (-1 x the withdrawal rate)
                writer.WriteLine($"{node.Mark} {mark} {-node.WaterDemand}");
            }
        }

        private static void WriteReservoirs(StreamWriter writer, IEnumerable<Junction> nodes)
        {
            writer.WriteLine("[Reservoirs]");
            foreach (Junction node in nodes)
            {
                writer.WriteLine($"{node.Mark} {node.NodeHead}");
            }
        }

        private void WritePipes(StreamWriter writer)
        {
            // Only regular pipes and sluice or non-return valves go to [Pipes]; pumps and control
            // valves get their own sections.
            WriteLinks(writer, Pipes.Where(IsPipe));

            WriteCurves(writer, Pipes);

            // Pump curves are numbered first, valve curves continue the same counter.
            int additionalCounter = 0;

            WritePumps(writer, Pipes.Where(p => p.Category is Pump), ref additionalCounter);

            WriteValves(writer, Pipes.Where(IsValve), ref additionalCounter);
        }

        /// <summary>
        /// True for valves written to the [Valves] section, meaning every valve type except sluice
        /// and non-return.
        /// </summary>
        private bool IsValve(Pipe p)
        {
            Valve valve = p.Category as Valve;
            return valve != null && valve.Type != ValveType.Sluice && valve.Type != ValveType.NonReturn;
        }

        private bool IsPipe(Pipe p)
        {
            return p.Category is RegularPipe || (p.Category is Valve && !IsValve(p));
        }

        private void WriteCurves(StreamWriter writer, IEnumerable<Pipe> pipes)
        {
            // These filters match the ones used later in WritePumps and GetValveSetting, so each
            // curve number lines up with the link that uses it.
            IEnumerable<Pipe> curvePumps =
                pipes.Where(p => p.Category is Pump).Where(p => ((Pump) p.Category).Type == PumpType.Curve);
            IEnumerable<Pipe> curveValves = pipes.Where(IsValve).Where(v => ((Valve) v.Category).Type == ValveType.GeneralPurpose);

            // The [Curves] header is written only when at least one curve exists.
            if (!curvePumps.Any() && !curveValves.Any())
            {
                return;
            }
            writer.WriteLine("[Curves]");

            int counter = 0;
            foreach (Pipe curvePump in curvePumps)
            {
                foreach (PointD point in ((Pump) curvePump.Category).Curve)
                {
                    // Every point of one curve shares the same id, and the id goes up by one per
                    // curve.
                    writer.WriteLine($"{counter} {point.X} {point.Y}");
                }
                counter++;
            }

            foreach (Pipe curveValve in curveValves)
            {
                foreach (KeyValuePair<double, double> point in ((Valve)curveValve.Category).HeadLossCurve)
                {
                    writer.WriteLine($"{counter} {point.Key} {point.Value}");
                }
                counter++;
            }
        }

        private void WriteLinks(StreamWriter writer, IEnumerable<Pipe> pipes)
        {
            writer.WriteLine("[Pipes]");
            foreach (Pipe pipe in pipes)
            {
                string status = "Open";
                Valve valve = pipe.Category as Valve;
                if (valve != null)
                {
                    // A non-return valve is written as a check-valve pipe; a closed sluice valve
                    // becomes a closed pipe, and an open one stays open.
                    if (valve.Type == ValveType.NonReturn)
                    {
                        status = "CV";
                    } 
                    else if (valve.IsClosed)
                    {
                        status = "Closed";
                    }
                }

                double hwc = HeadlossFormula == HeadlossFormula.HazenWilliams ? pipe.HWC : pipe.ProjectRef.Parameter.LoopWinPipeTypes.PipesList.Find(p => p.Type == pipe.PipeType).DWC;

                // The fields are id, start node, end node, length in metres, diameter, roughness,
                // a minor loss of 0, and status.
                writer.WriteLine($"{pipe.Mark} {pipe.FromNode} {pipe.ToNode} {pipe.LengthInM} {pipe.Diameter} {hwc} {0} {status}");
            }
        }

        private void WritePumps(StreamWriter writer, IEnumerable<Pipe> pumps, ref int curveCounter)
        {
            writer.WriteLine("[Pumps]");
            foreach (Pipe pump in pumps)
            {
                if (((Pump) pump.Category).Type == PumpType.Curve)
                {
                    // The post-increment hands out the next curve number only to curve pumps, so
                    // power pumps do not consume one.
                    writer.WriteLine($"{pump.Mark} {pump.FromNode} {pump.ToNode} HEAD {curveCounter++}");
                    
                }
                else
                {
                    // The rating is multiplied by a fixed constant divided by Gravity * Density,
                    // so it passes unchanged only when that product equals the constant. A Gravity
                    // or Density of zero gives an infinite power.
                    double power = ((Pump)pump.Category).Power * (9802.3166757 / (Gravity * Density));
                    writer.WriteLine($"{pump.Mark} {pump.FromNode} {pump.ToNode} POWER {power}");
                }
                
            }
        }

        private void WriteValves(StreamWriter writer, IEnumerable<Pipe> valves, ref int curveCounter)
        {
            writer.WriteLine("[Valves]");
            foreach (Pipe pipe in valves)
            {
                Valve valve = (Valve) pipe.Category;
                string type = GetValveType(valve.Type);
                double setting = GetValveSetting(valve, ref curveCounter);
                // The fields are id, start node, end node, diameter, valve type, setting, and a
                // minor loss of 0.
                writer.WriteLine($"{pipe.Mark} {pipe.FromNode} {pipe.ToNode} {pipe.Diameter} {type} {setting} {0}");
            }
        }

        /// <summary>
        /// Picks the setting field for each valve type; for a general-purpose valve it takes the
        /// next shared curve number and advances the counter.
        /// </summary>
        private double GetValveSetting(Valve valve, ref int curveCounter)
        {
            switch (valve.Type)
            {
                case ValveType.PressureReducing: 
                case ValveType.PressureSustaining:
                case ValveType.PressureBreaker:
                    return valve.Pressure;
                case ValveType.FlowControl:
                    return valve.Flow;
                case ValveType.ThrottleControl:
                    return valve.LossCoefficient;
                case ValveType.GeneralPurpose:
                    return curveCounter++;
                default:
                    throw new ArgumentException("Unknown Valve Type: " + valve.Type);
            }
        }

        private string GetValveType(ValveType type)
        {
            switch (type)
            {
                case ValveType.PressureReducing:
                    return "PRV";
                case ValveType.PressureSustaining:
                    return "PSV";
                case ValveType.PressureBreaker:
                    return "PBV";
                case ValveType.FlowControl:
                    return "FCV";
                case ValveType.ThrottleControl:
                    return "TCV";
                case ValveType.GeneralPurpose:
                    return "GPV";
                default:
                    throw new ArgumentException("Unknown Valve Type: " + type);
            }
        }

        private void WriteOptions(StreamWriter writer)
        {
            writer.WriteLine("[Options]");
            writer.WriteLine("UNITS LPS");
            string headlossFormula = HeadlossFormula == HeadlossFormula.HazenWilliams ? "H-W" : "D-W";  
            writer.WriteLine("HEADLOSS " + headlossFormula);
            // ACCURACY is written only for a positive MaxUnbalance; zero or a negative value
            // leaves the line out.
            if (MaxUnbalance > 0)
            {
                writer.WriteLine("ACCURACY " + MaxUnbalance.ToString());
            }
        }
    }
}
