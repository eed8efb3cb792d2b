/*
 * Holds a module and its visibility flag, both raising change notifications, and serializes the
 * module first, then the flag.
 */
using System;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;

namespace DALSARIO.MiTS.Data
{
    public class ModuleVisibility : ObservableObject, IMESSerializable
    {
        /// <summary>
        /// The parameterless form means Module.None and visible.
        /// </summary>
        public ModuleVisibility() : this(Module.None, true) { }
        public ModuleVisibility(Module module, bool isVisible = true)
        {
            Module = module;
            IsVisible = isVisible;
        }

        public Module Module
        {
            get => Get<Module>();
            set => Set(value);
        }

        public bool IsVisible
        {
            get => Get<bool>();
            set => Set(value);
        }

        /// <summary>
        /// Equality and hash use Module only, so two instances for the same module with different
        /// IsVisible values compare equal. Module should therefore not change while an instance
        /// sits in a hash-based collection.
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = obj as ModuleVisibility;
            return other != null && Module == other.Module;
        }

        public override int GetHashCode()
        {
            return Module.GetHashCode();
        }

        #region Implementation of IMESSerializable

        public uint Version => 1;

        public void Serialize(IMESSerializer writer)
        {
            writer.Write(Module);
            writer.Write(IsVisible);
        }

        public void Deserialize(IMESDeserializer reader, uint version)
        {
            Module = reader.ReadEnum<Module>();
            IsVisible = reader.ReadBoolean();
        }

        #endregion
    }
}
