/*
 * Pairs a module with a Show flag that raises change notifications, and serializes the module
 * first, then the flag.
 */
using System;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;

namespace DALSARIO.MiTS.Data
{
    public class ModuleContainer : ObservableObject, IMESSerializable
    {
        /// <summary>
        /// Leaves Module at the enum's default and Show unset, for Deserialize to fill in.
        /// </summary>
        public ModuleContainer()
        {

        }
        public ModuleContainer(Module module)
        {
            Module = module;
            Show = true;
        }

        public Module Module { get; private set; }

        public bool Show
        {
            get => Get<bool>();
            set => Set(value);
        }

        public uint Version => 1;

        public void Serialize(IMESSerializer writer)
        {
            writer.Write(Module);
            writer.Write(Show);
        }

        public void Deserialize(IMESDeserializer reader, uint version)
        {
            Module = reader.ReadEnum<Module>();
            Show = reader.ReadBoolean();
        }
    }
}
