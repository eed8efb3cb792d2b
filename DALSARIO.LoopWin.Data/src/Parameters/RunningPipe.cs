/*
 * Holds the settings of a running network as observable properties: its name, where its text is
 * shown, whether it uses the layer colour or a custom one, and the node and edge prefixes. These
 * settings are written and read in a version 2 layout, where version 1 data ends before the
 * prefixes.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;
using DALSARIO.MiTS.Common.Data.Entities;
using DALSARIO.MiTS.Common.Data.Serialization;
using DALSARIO.Networks.Parameters;
using System.ComponentModel;
using System.Windows.Media;
using System.Xml.Serialization;

namespace DALSARIO.LoopWin.Data.Parameters
{
    public class RunningPipe : ObservableObject, IMESSerializable, ICustomColor, IRunningNetwork
    {
        /// <summary>
        /// Only this constructor sets ColorByLayer to true; the two-argument constructor leaves it
        /// at its unset value.
        /// </summary>
        public RunningPipe()
            : this(RunningNetworkInfo.DefaultName, DisplayOption.NotDisplay)
        {
            ColorByLayer = true;
        }

        public RunningPipe(string name, DisplayOption displayTextOption)
        {
            Name = name;
            DisplayTextOption = displayTextOption;
        }

        public string Name { get => Get<string>(); set => Set(value); }
        public Color CustomColor { get => Get<Color>(); set => Set(value); }
        public bool ColorByLayer { get => Get<bool>(); set => Set(value); }
        public DisplayOption DisplayTextOption { get => Get<DisplayOption>(); set => Set(value); }
        public enum DisplayOption {
            [Description("Not displayed")]
            NotDisplay,
            [Description("Prefix")]
            Prefix,
            [Description("Postfix")]
            Postfix
        }
        /// <summary>
        /// The getters return an empty string when nothing is set, so Serialize never writes null
        /// for either prefix.
        /// </summary>
        public string NodePrefix { get => Get<string>() ?? string.Empty; set => Set(value); }
        public string EdgePrefix { get => Get<string>() ?? string.Empty; set => Set(value); }

        public uint Version => 2;

        public void Serialize(IMESSerializer writer)
        {
            writer.Write(Name);
            writer.Write(DisplayTextOption);
            writer.Write(CustomColor);
            writer.Write(ColorByLayer);

            writer.Write(NodePrefix);
            writer.Write(EdgePrefix);
        }

        public void Deserialize(IMESDeserializer reader, uint version)
        {
            Name = reader.ReadString();
            DisplayTextOption = reader.ReadEnum<DisplayOption>();
            CustomColor = reader.ReadColor();
            ColorByLayer = reader.ReadBoolean();

            // Version 2
            if (version == 1) return;
            // Version 1 data stops after ColorByLayer, so the prefixes keep their current values,
            // which are empty on a fresh instance.
            NodePrefix = reader.ReadString();
            EdgePrefix = reader.ReadString();
        }

        /// <summary>
        /// The hash uses only Name, so two instances with the same name hash alike whatever their
        /// colour, display option or prefixes.
        /// </summary>
        public override int GetHashCode()
        {
            return Name.GetHashCode();
        }
    }
}
