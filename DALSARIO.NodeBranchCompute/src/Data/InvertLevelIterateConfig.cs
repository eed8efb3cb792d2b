/*
 * Holds the invert level and whether it may iterate, and maps that flag onto a node fix option. It
 * also reads and writes itself in a small versioned binary form.
 */
using System.ComponentModel;
using System.IO;
using DALSARIO.NodeBranchCompute.Algorithm;
using DALSARIO.Utilities.Interface;

namespace DALSARIO.NodeBranchCompute.Data
{
    public class InvertLevelIterateConfig : INotifyPropertyChanged, IMESSerialize
    {
        /// <summary>
        /// By default the level starts at 0 and is free to iterate.
        /// </summary>
        public InvertLevelIterateConfig() : this(true, 0)
        {
        }

        public InvertLevelIterateConfig(bool iterate, double invertLevel)
        {
            Iterate = iterate;
            InvertLevel = invertLevel;
        }

        public bool Iterate { get; set; }

        private double _invertLevel;

        public double InvertLevel
        {
            get => _invertLevel;
            set
            {
                _invertLevel = value;
                // Raised on every assignment, even of an unchanged value; Iterate raises no
                // notification.
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("InvertLevel"));
            }
        }

        public NodeFixOption FixCondition
        {
            get
            {
                // Not iterating means the level is fixed hard; iterating leaves it free.
                if (!Iterate)
                {
                    return NodeFixOption.HardFix;
                }

                return NodeFixOption.Free;
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public void Serialize(BinaryWriter writer)
        {
            // version
            int version = 2;
            // Writes version, InvertLevel and Iterate in that order, and Deserialize reads them
            // back in the same order.
            writer.Write(version);

            writer.Write(InvertLevel);
            writer.Write(Iterate);
        }

        public void Deserialize(BinaryReader reader)
        {
            int version = reader.ReadInt32();

            // Version 1 data carries one trailing int after the flag, which is read and discarded.
            // Any other version number is read as the current layout.
            if (version == 1)
            {
                InvertLevel = reader.ReadDouble();
                Iterate = reader.ReadBoolean();
                reader.ReadInt32();
            }
            else
            {
                InvertLevel = reader.ReadDouble();
                Iterate = reader.ReadBoolean();
            }
        }
    }
}
