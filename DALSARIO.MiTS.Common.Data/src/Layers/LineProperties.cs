/*
 * Describes pen style, weight, scale and arrow size for line drawing as observable properties. The
 * binary format has two versions, and version 2 adds the arrow size.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;
using DALSARIO.Parameters;

namespace DALSARIO.MiTS.Common.Data.Layers;

public class LineProperties : ObservableObject, IMESSerializable
{
        /// <summary>
        /// Defaults are zero-valued pen style and weight, a scale of 2500, an arrow size of 200,
        /// and the arrow size marked unavailable.
        /// </summary>
        public LineProperties()
        {
                PenStyle = default;
                Weight = default;
                Scale = 2500;
                ArrowSize = 200;
                IsArrowSizeAvailable = false;
        }

        /// <summary>
        /// This flag is not serialized; SerializationHelper.EnsureProperties takes it from the
        /// matching default layer.
        /// </summary>
        public bool IsArrowSizeAvailable
        {
                get => Get<bool>();
                set => Set(value);
        }

        public double ArrowSize
        {
                get => Get<double>();
                set => Set(value);
        }

        public LineEnum.PenStyleConstant PenStyle
        {
                get => Get<LineEnum.PenStyleConstant>();
                set => Set(value);
        }

        public LineEnum.ConstLineWeight Weight
        {
                get => Get<LineEnum.ConstLineWeight>();
                set => Set(value);
        }

        public double Scale
        {
                get => Get<double>();
                set => Set(value);
        }

        uint IMESSerializable.Version => 2;

        /// <summary>
        /// The field order here defines the format. ArrowSize must stay last because version 1 data
        /// ends before it.
        /// </summary>
        void IMESSerializable.Serialize(IMESSerializer writer)
        {
                writer.Write(PenStyle);
                writer.Write(Weight);
                writer.Write(Scale);
                writer.Write(ArrowSize);
        }

        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
                PenStyle = reader.ReadEnum<LineEnum.PenStyleConstant>();
                Weight = reader.ReadEnum<LineEnum.ConstLineWeight>();
                Scale = reader.ReadDouble();

                // Version 1 data holds no arrow size, so ArrowSize keeps its current value, which
                // is 200 on a freshly constructed instance.
                if (version == 1)
                        return;

                ArrowSize = reader.ReadDouble();
        }
}
