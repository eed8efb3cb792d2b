/*
 * Splits a drain run into equal sloped steps, each followed by a vertical drop, so the invert
 * falls from StartIL towards EndMaxIL. StepNumber and StepLength are set only by Compute or
 * Deserialize, so one of these must run before CurrIL, CurrILLength, LastIL or the slope lengths
 * are read. Serialization has a single format, version 1.
 */
using System;
using System.IO;
using DALSARIO.Utilities;
using DALSARIO.Utilities.Interface;

namespace DALSARIO.Dranet.DranetEngine.DrainInfo
{
    public class CascadingDrain : IMESSerialize
    {
        public int StepNumber { get; private set; }
        public double Drop { get; set; }
        public double StepLength { get; private set; }
        public double Length { get; set; }
        public double Gradient { get; set; }
        public double StartIL { get; set; }
        public double EndMaxIL { get; set; }
        public int Version => 1;

        public CascadingDrain()
        {
        }

        public CascadingDrain(double drop, double length, double gradient, double startIL, double endMaxIL)
        {
            Drop = drop;
            Length = length;
            Gradient = gradient;
            StartIL = startIL;
            EndMaxIL = endMaxIL;
        }

        /// <summary>
        /// Example: StartIL 100, EndMaxIL 97, Length 50, Gradient 0.01 and Drop 0.5 give depth 3, a
        /// slope fall of 0.5, ceil(2.5 / 0.5) = 5 steps and a StepLength of 10.
        /// </summary>
        public void Compute()
        {
            // Compute number of cascading steps in total
            var depth = StartIL - EndMaxIL;
            var ilShift = Length * Gradient;
            // When the slope alone covers the depth, the count is clamped to zero, and for a
            // positive Length the StepLength below then becomes infinite.
            StepNumber = Math.Max(0, (int) Math.Ceiling((depth - ilShift) / Drop));

            StepLength = Length / StepNumber;
        }

        public double CurrIL(int n)
        {
            if (Double.IsInfinity(StepLength))
            {
                return StartIL - Length * Gradient;
            }

            // Each step lowers the invert by its slope fall plus one drop: in the example
            // CurrIL(2) = 100 − 2 × (0.1 + 0.5) = 98.8 and LastIL = 97.
            return StartIL - n * (StepLength * Gradient + Drop);
        }

        /// <summary>
        /// Finds the step containing xLength, subtracts the slope within that step and never
        /// returns less than EndMaxIL; xLength 23 in the example gives step 2 and 98.8 − 0.03 =
        /// 98.77.
        /// </summary>
        public double CurrILLength(double xLength)
        {
            if (StepNumber == 0)
            {
                return StartIL - xLength * Gradient;
            }

            var currStep = (int) (xLength / StepLength);
            var currIL = CurrIL(currStep);
            var restLength = (xLength - currStep * StepLength) * Gradient;
            return Math.Max(currIL - restLength, EndMaxIL);
        }

        /// <summary>
        /// With no steps StepLength is infinite, so the whole length is taken as one slope.
        /// </summary>
        public double AccumulateSlopeLength => StepNumber == 0
            ? Math.Sqrt(Length * Length + (Length * Gradient) * (Length * Gradient))
            : UnitSlopeLength * StepNumber;

        /// <summary>
        /// Slope length (hypotenuse)
        /// </summary>
        public double UnitSlopeLength
        {
            get
            {
                // Uses one step's horizontal length and its fall, so the result depends on Compute
                // having set StepLength.
                var l = StepLength;
                var l1 = l * Gradient;
                var l2 = Math.Sqrt(l * l + l1 * l1);

                return l2;
            }
        }

        public double LastIL()
        {
            return CurrIL(StepNumber);
        }

        public void Serialize(BinaryWriter writer)
        {
            writer.Write(Version);
            if (Version == 1)
            {
                SerializeVer1(writer);
            }
            else
            {
                throw new SerializeVersionNotFound(Version);
            }
        }

        private void SerializeVer1(BinaryWriter writer)
        {
            // The field order must match DeserializeVer1 exactly.
            writer.Write(StepNumber);
            writer.Write(Drop);
            writer.Write(StepLength);
            writer.Write(Length);
            writer.Write(Gradient);
            writer.Write(StartIL);
            writer.Write(EndMaxIL);
        }

        public void Deserialize(BinaryReader reader)
        {
            var version = reader.ReadInt32();
            if (version == 1)
            {
                DeserializeVer1(reader);
            }
            else
            {
                throw new SerializeVersionNotFound(version);
            }
        }

        private void DeserializeVer1(BinaryReader reader)
        {
            StepNumber = reader.ReadInt32();
            Drop = reader.ReadDouble();
            StepLength = reader.ReadDouble();
            Length = reader.ReadDouble();
            Gradient = reader.ReadDouble();
            StartIL = reader.ReadDouble();
            EndMaxIL = reader.ReadDouble();
        }
    }
}
