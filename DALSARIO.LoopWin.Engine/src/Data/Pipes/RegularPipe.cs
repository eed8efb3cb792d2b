/*
 * Gives plain pipes and their results a binary form that carries only an int version marker, since
 * neither class declares fields of its own.
 */
using System;
using System.IO;
using DALSARIO.Utilities;
using DALSARIO.Utilities.Interface;

// ReSharper disable once CheckNamespace

namespace DALSARIO.LoopWin.Data.Pipes
{
    public class RegularPipe : PipeCategory, IMESSerialize
    {
        public void Serialize(BinaryWriter writer)
        {
            writer.Write(1); // Version
        }

        public void Deserialize(BinaryReader reader)
        {
            // Only version 1 is accepted; any other marker throws FormatException.
            var version = reader.ReadInt32(); //Version
            switch (version)
            {
                case 1:
                    return;
                default:
                    throw new FormatException("Unable to detect serialized version");
            }
        }
    }

    public class RegularPipeOutput : PipeCategoryOutput, IMESSerialize
    {
        public void Serialize(BinaryWriter writer)
        {
            writer.Write(1); // Version
        }

        public void Deserialize(BinaryReader reader)
        {
            // Reads the marker to keep the stream position in step, but does not check its value.
            var version = reader.ReadInt32(); //Version
        }
    }
}
