/*
 * Pairs a pipe input with its computed output. The input goes through the regular serializer and
 * the output through LegacySerialization.
 */
extern alias Engine;

using System;
using System.Linq;
using DALSARIO.LoopWin.Data.Entities;
using Engine::DALSARIO.LoopWin.Data;
using DALSARIO.Library.Serialization;
using DALSARIO.MiTS.Common.Data.Serialization;

namespace DALSARIO.LoopWin.Data
{
    public class PipeResult : IMESSerializable
    {
        public Pipe Input { get; private set; }
        public PipeOutput Output { get; private set; }

        private PipeResult()
        {
        }

        public PipeResult(Pipe input, PipeOutput output)
        {
            this.Input = input;
            this.Output = output;
            // When the dimension is iterated, the input pipe itself is changed to the pipe type's
            // diameter whose inner size exactly equals the output DiameterMM. SingleOrDefault
            // gives null when none matches and throws when several do. Deserialize does not repeat
            // this step.
            if (input.IterateDimension)
            {
                //need to get the diameter that the new diameter so report can using the diameter from user input
                input.Diameter = input.PipeType.Diameters.SingleOrDefault(d => d.InnerDiameter == output.DiameterMM);
            }
        }

        #region IMESSerializable Members

        uint IMESSerializable.Version => 1;

        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(this.Input);
            LegacySerialization.Write(writer, this.Output);
        }

        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            this.Input = reader.ReadObject<Pipe>();
            this.Output = LegacySerialization.Read<PipeOutput>(reader);
        }

        #endregion
    }
}
