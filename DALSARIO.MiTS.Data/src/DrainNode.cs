/*
 * A drainage node whose ground level follows a level provider at the node's position unless the
 * user fixes the level. A new provider, a position change, a toggle of UserDefinedGroundLevel and
 * the provider's LevelChanged event each lead to UpdateGroundLevel. UpdateGroundLevel takes the
 * highest level at the position. It does nothing while the level is user-defined or the provider
 * is missing or unavailable. _userGL keeps a level across toggles and is serialized with the flag.
 */
using System;
using System.ComponentModel;
using System.Windows;
using DALSARIO.DraNet.Data;
using DALSARIO.EW3D.Engine.Inquiry.ZValueProviders;
using DALSARIO.Library.Serialization;

namespace DALSARIO.MiTS.Data
{
    public class DrainNode : Node, IMESSerializable, IGroundLevelEntity
    {
        public DrainNode()
        {
            UserDefinedGroundLevel = false;
            _userGL = null;
        }

        public DrainNode(INode copyFrom) : base(copyFrom)
        {
            UserDefinedGroundLevel = false;
            _userGL = null;
        }

        private IGroundLevelProvider _groundLevelProvider;
        private double? _userGL;
        /// <summary>
        /// A null provider is stored without subscribing, and UpdateGroundLevel then leaves the
        /// level unchanged. A non-null provider is subscribed weakly, so it does not keep the node
        /// alive.
        /// </summary>
        public IGroundLevelProvider GroundLevelProvider
        {
            get => _groundLevelProvider;
            set
            {
                _groundLevelProvider = value;
                if (value != null)
                    WeakEventManager<IGroundLevelProvider, EventArgs>.AddHandler(_groundLevelProvider, "LevelChanged", OnLevelChanged);
                UpdateGroundLevel();
            }
        }

        public bool UserDefinedGroundLevel
        {
            get => Get<bool>();
            set => Set(value);
        }

        protected override void OnMyPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            base.OnMyPropertyChanged(sender, args);
            // Turning the flag off stores the current level in _userGL before UpdateGroundLevel
            // overwrites it from the provider. Turning the flag on restores the stored level. For
            // example, a user level of 12.0 is stored when the flag goes off, the provider then
            // sets 10.5, and turning the flag back on restores 12.0.
            if (args.PropertyName == nameof(UserDefinedGroundLevel))
            {
                if (!UserDefinedGroundLevel)
                    _userGL = GroundLevel;
                else if (_userGL.HasValue)
                    GroundLevel = _userGL.Value;
            }

            if (args.PropertyName == nameof(Position) || args.PropertyName == nameof(UserDefinedGroundLevel))
            {
                UpdateGroundLevel();
            }
        }

        private void OnLevelChanged(object sender, EventArgs e)
        {
            UpdateGroundLevel();
        }

        private void UpdateGroundLevel()
        {
            if (_groundLevelProvider != null && !UserDefinedGroundLevel && _groundLevelProvider.IsAvailable)
                GroundLevel = _groundLevelProvider.LevelAt(Position, preference: HeightPreference.Highest);
        }

        uint IMESSerializable.Version => 2;

        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(UserDefinedGroundLevel);
            writer.Write(_userGL != null);
            if (_userGL!=null)
                writer.Write(_userGL.Value);
        }

        /// <summary>
        /// Version 1 data holds only the flag, so _userGL keeps the null set by the constructor.
        /// </summary>
        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            UserDefinedGroundLevel = reader.ReadBoolean();
            if (version == 1)
                return;
            if (reader.ReadBoolean() == true)
                _userGL = reader.ReadDouble();
            else
                _userGL = null;
        }
    }
}
