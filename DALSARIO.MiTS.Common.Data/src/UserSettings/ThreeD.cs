/*
 * Holds 3D rendering options and serializes them in a format that grew across three versions. The
 * reader skips the fields a given version lacks, which leaves the constructor values in place.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;

namespace DALSARIO.MiTS.Common.Data.UserSettings
{
    public class ThreeD : ObservableObject, IMESSerializable
    {
        public ThreeD()
        {
            LegacyDirect3D = false;
            // ForceHardwareAcceleration is not set here and keeps whatever Get returns for a
            // property that has not been set.
            RenderType = RendererType.Native;
        }

        public bool LegacyDirect3D
        {
            get { return Get<bool>("LegacyDirect3D"); }
            set { Set(value, "LegacyDirect3D"); }
        }

        public bool ForceHardwareAcceleration
        {
            get { return Get<bool>("ForceHardwareAcceleration"); }
            set { Set(value, "ForceHardwareAcceleration"); }
        }

        public RendererType RenderType
        {
            get { return Get<RendererType>("RenderType"); }
            set { Set(value, "RenderType"); }
        }

        uint IMESSerializable.Version { get { return 3; } }

        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(LegacyDirect3D);
            writer.Write(ForceHardwareAcceleration);
            writer.Write(RenderType);
        }

        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {

            // Version 1 data has no fields, version 2 has only LegacyDirect3D, and version 3 has
            // all three. For example, a version 2 record leaves RenderType at the constructor's
            // Native.
            if (version == 1)
                return;

            LegacyDirect3D = reader.ReadBoolean();

            if (version == 2)
                return;

            ForceHardwareAcceleration = reader.ReadBoolean();
            RenderType = reader.ReadEnum<RendererType>();
        }

        public enum RendererType
        {
            OpenGL,
            Direct3D,
            Native
        }
    }
}
