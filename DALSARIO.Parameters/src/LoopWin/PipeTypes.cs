using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using DALSARIO.Utilities.Interface;

namespace DALSARIO.Parameters.LoopWin
{
    /// <summary>
    /// The ordered list of water pipe materials that pipes pick their type from by name.
    /// </summary>
    public class PipeTypes : IMESSerialize, IMESCopy<PipeTypes>
    {
        public PipeTypes()
        {
            LoadDefaults();
        }

        public List<PipeType> PipesList { get; private set; }

        /// <summary>
        /// Mild steel, uPVC, cast iron, ductile iron and HDPE, each drawn by layer.
        /// </summary>
        public void LoadDefaults()
        {
            PipesList = new List<PipeType>
            {
                new PipeType { Type = "MS", HWC = 100, DWC = 0.15, Colour = Color.Firebrick },
                new PipeType { Type = "UPVC", HWC = 120, DWC = 0.005, Colour = Color.DarkCyan },
                new PipeType { Type = "CI", HWC = 130, DWC = 0.85, Colour = Color.Coral },
                new PipeType { Type = "DI", HWC = 100, DWC = 0.5, Colour = Color.SeaGreen },
                new PipeType { Type = "HDPE", HWC = 120, DWC = 1, Colour = Color.Magenta },
            };
        }

        /// <summary>
        /// Writes version 1: the count, then each entry with its own version header.
        /// </summary>
        public void Serialize(BinaryWriter writer)
        {
            writer.Write(1);
            writer.Write(PipesList.Count);
            foreach (var pipeType in PipesList)
            {
                pipeType.Serialize(writer);
            }
        }

        /// <summary>
        /// Replaces the whole list with the one read.
        /// </summary>
        public void Deserialize(BinaryReader reader)
        {
            var version = reader.ReadInt32();
            if (version != 1)
            {
                throw new Exception("Invalid Version : DALSARIO.Parameters.LoopWin.PipeTypes.Deserialize");
            }
            var count = reader.ReadInt32();
            PipesList = new List<PipeType>();
            for (int i = 0; i < count; i++)
            {
                var pipeType = new PipeType();
                pipeType.Deserialize(reader);
                PipesList.Add(pipeType);
            }
        }

        public void CopyTo(PipeTypes target)
        {
            Copy.CopyObject(this, target);
        }

        public void CopyFrom(PipeTypes source)
        {
            Copy.CopyObject(source, this);
        }
    }
}
