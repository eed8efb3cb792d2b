/*
 * Observable, serializable settings for where a node's mark sits and how its text is justified.
 * Each axis has a positioning setting plus an explicit justification value. The defaults are best
 * position, with horizontal centre and vertical baseline. The five values are stored as enums in
 * one fixed order.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;
using DALSARIO.MiTS.Common.Data.Rendering;
using static DALSARIO.Parameters.TextEnum;

namespace DALSARIO.Networks.Data
{
    public class NodeMarkDisplaySetting : ObservableObject, IMESSerializable
    {
        public NodeMarkDisplaySetting()
        {
            MarkPosition = NodeMarkPosition.Center;
            HorzJustifySetting = TextPositionSetting.BestPosition;
            HorzJustify = ConstHorJust.VdTextHorCenter;
            VerticalJustifySetting = TextPositionSetting.BestPosition;
            VerticalJustify = ConstVerJust.VdTextVerBaseLine;
        }

        public NodeMarkPosition MarkPosition {
            get => Get<NodeMarkPosition>();
            set => Set(value);
        }

        public TextPositionSetting HorzJustifySetting {
            get => Get<TextPositionSetting>();
            set => Set(value);
        }

        public ConstHorJust HorzJustify {
            get => Get<ConstHorJust>();
            set => Set(value);
        }

        public TextPositionSetting VerticalJustifySetting {
            get => Get<TextPositionSetting>();
            set => Set(value);
        }

        public ConstVerJust VerticalJustify {
            get => Get<ConstVerJust>();
            set => Set(value);
        }
        /// <summary>
        /// Unlike DisplaySettings, the serialization members here are public rather than explicit
        /// interface implementations, so callers can reach them directly.
        /// </summary>
        public uint Version => 1;

        /// <summary>
        /// The reader takes values by position, so this order must match Deserialize exactly: mark
        /// position, horizontal setting, horizontal justify, vertical setting, vertical justify.
        /// </summary>
        public void Serialize(IMESSerializer writer)
        {
            writer.Write(MarkPosition);
            writer.Write(HorzJustifySetting);
            writer.Write(HorzJustify);
            writer.Write(VerticalJustifySetting);
            writer.Write(VerticalJustify);
        }

        /// <summary>
        /// The version argument is never consulted, so any stored data is read as the five-value
        /// layout of version 1.
        /// </summary>
        public void Deserialize(IMESDeserializer reader, uint version)
        {
            MarkPosition = reader.ReadEnum<NodeMarkPosition>();
            HorzJustifySetting = reader.ReadEnum<TextPositionSetting>();
            HorzJustify = reader.ReadEnum<ConstHorJust>();
            VerticalJustifySetting = reader.ReadEnum<TextPositionSetting>();
            VerticalJustify = reader.ReadEnum<ConstVerJust>();
        }
    }
}
