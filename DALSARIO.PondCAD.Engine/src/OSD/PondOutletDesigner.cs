/*
 * Sizes an outlet pipe and keeps a list of the pipe sizes on offer. PondOutletDesigner takes
 * PipeSize, Gradient and the roughness-style coefficient PipeCulvert, and Evaluate derives R, V
 * and Q from them, putting a text hint in Message when the design fails. ValidateQ then checks the
 * stored Q against a required flow, so Evaluate must succeed first. Serialize and Deserialize
 * store the inputs and results in a binary format that starts with a version number.
 * OutletPipeSizes holds the size list that the static PipeList shares across all designers.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using DALSARIO.PondCAD.Engine.Properties;
using DALSARIO.Utilities.Interface;
using System.IO;
using System.Linq;

namespace DALSARIO.PondCAD.Engine.OSD
{
    public class PondOutletDesigner : IMESSerialize, IMESCopy<PondOutletDesigner>
    {
        public int PipeSize { get; set; }
        public int Gradient { get; set; }
        public double PipeCulvert { get; set; }

        /// <summary>
        /// Defaults are a pipe of 1500, a gradient of 1 and a coefficient of 0.012.
        /// </summary>
        public PondOutletDesigner()
        {
            PipeCulvert = 0.012;
            Gradient = 1;
            PipeSize = 1500;
        }

        /// <summary>
        /// Returns false and sets Message when PipeSize is 0 or V comes out below 4. R and V are
        /// updated even on that second failure, but Q is assigned only on success. Message is never
        /// cleared here, so it can still hold an old hint after a success.
        /// </summary>
        public bool Evaluate()
        {
            if (PipeSize == 0)
            {
                Message = $"Increase the pipe size.";
                return false;
            }

            double pd = PipeSize;

            double alpha = 0.6435;

            // Example: the default PipeSize of 1500 gives b = 60.
            double b = pd / 25.0;
            var cosAlpha = Math.Sin(alpha);
            var A = Math.Pow(b / 12.0, 2) * 0.25 * 0.09290304 * (Math.PI - alpha + cosAlpha - (0.2 * cosAlpha));
            var P = 0.025400000000000002 * ((Math.PI * b) - (alpha * b));
            R = A / P;

            // The slope is taken as 1/Gradient, so a Gradient of 100 gives sqrt(0.01) = 0.1.
            V = (1 / PipeCulvert) * Math.Pow(R, 2.0 / 3.0) * Math.Sqrt((1.0 / Gradient));

            if (V < 4)
            {
                Message = $"Increase the pipe size or gradient.";
                return false;
            }
            Q = V * A;
            return true;
        }

        /// <summary>
        /// Compares the Q left by the last successful Evaluate, so calling it earlier tests a stale
        /// or zero flow.
        /// </summary>
        public bool ValidateQ(double secondaryFlow)
        {
            if (Q < secondaryFlow)
            {
                Message = $"Increase the pipe size or gradient.";
                return false;
            }
            return true;
        }

        public double Q
        {
            get; internal set;
        }

        public double V { get; internal set; }
        public double R { get; internal set; }
        public string Message { get; set; }

        /// <summary>
        /// Always writes version 2, which is the version tag followed by every input and every
        /// result.
        /// </summary>
        public void Serialize(BinaryWriter writer)
        {
            var version = 2;
            writer.Write(version);
            SerializeVer2(writer);
        }
        private void SerializeVer2(BinaryWriter writer)
        {
            writer.Write(this.PipeSize);
            writer.Write(this.Gradient);
            writer.Write(this.PipeCulvert);
            writer.Write(this.V);
            writer.Write(this.R);
            writer.Write(this.Q);
        }

        /// <summary>
        /// Version 1 holds only the results, so PipeSize, Gradient and PipeCulvert keep the values
        /// they already had.
        /// </summary>
        private void DeserializeVer1(BinaryReader reader)
        {
            this.V = reader.ReadDouble();
            this.R = reader.ReadDouble();
            this.Q = reader.ReadDouble();
        }
        private void DeserializeVer2(BinaryReader reader)
        {
            this.PipeSize = reader.ReadInt32();
            this.Gradient = reader.ReadInt32();
            this.PipeCulvert = reader.ReadDouble();
            this.V = reader.ReadDouble();
            this.R = reader.ReadDouble();
            this.Q = reader.ReadDouble();
        }

        /// <summary>
        /// An unknown version number reads nothing more and leaves every value unchanged.
        /// </summary>
        public void Deserialize(BinaryReader reader)
        {
            var version = reader.ReadInt32();
            switch (version)
            {
                case 1:
                    DeserializeVer1(reader);
                    break;
                case 2:
                    DeserializeVer2(reader);
                    break;
            }
        }

        /// <summary>
        /// Built once from the embedded resource and shared by every designer, so AddPipe and
        /// RemovePipe affect them all.
        /// </summary>
        public static OutletPipeSizes PipeList { get; } = new OutletPipeSizes();

        public void CopyTo(PondOutletDesigner target)
        {
            Utilities.Interface.Copy.CopyObject<PondOutletDesigner>(this, target);
        }

        public void CopyFrom(PondOutletDesigner source)
        {
            Utilities.Interface.Copy.CopyObject<PondOutletDesigner>(source, this);
        }
    }

    public class OutletPipeSizes
    {
        List<int> pipes = new List<int>();
        /// <summary>
        /// Reads the size attribute of each pipe element in the embedded XML resource. Any failure
        /// is swallowed, so the list keeps whatever was added before the failure, possibly nothing.
        /// </summary>
        public OutletPipeSizes()
        {
            try
            {
                var sizes = from x in XDocument.Parse(Resources.pipes).Descendants("pipe").Cast<XElement>()
                            select Convert.ToInt32(x.Attribute("size").Value);
                pipes.AddRange(sizes);
            }
            catch { }
        }
        /// <summary>
        /// Duplicates in the list are kept, because only AddPipe checks for them.
        /// </summary>
        public OutletPipeSizes(IEnumerable<int> pipeList)
        {
            pipes.AddRange(pipeList);
        }
        public OutletPipeSizes(string xmlFile)
        {
            try
            {
                var sizes = from x in XDocument.Load(xmlFile).Descendants("pipe").Cast<XElement>()
                            select Convert.ToInt32(x.Attribute("size").Value);
                pipes.AddRange(sizes);
            }
            catch { }
        }
        /// <summary>
        /// Returns a new array on each call, so editing it does not change the list.
        /// </summary>
        public int[] Items { get { return pipes.ToArray(); } }

        public void AddPipe(int size)
        {
            if (!pipes.Contains(size))
            {
                pipes.Add(size);
            }
        }

        /// <summary>
        /// Removes only the first occurrence and does nothing if the size is absent.
        /// </summary>
        public void RemovePipe(int size)
        {
            pipes.Remove(size);
        }
    }
}
