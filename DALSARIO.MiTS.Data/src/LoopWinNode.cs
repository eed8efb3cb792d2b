/*
 * A LoopWin node whose ground level is read from a level provider at the node's position, taking
 * the highest level, unless UserDefinedGroundLevel is set. The level is recomputed on a new
 * provider, a position change, a flag toggle and the provider's LevelChanged event. No recompute
 * happens while the provider is null or unavailable. _userGL carries the user's level across
 * toggles and is written after the flag.
 */
using System;
using System.ComponentModel;
using System.Windows;
using DALSARIO.Library.Serialization;
using DALSARIO.LoopWin.Data.Entities;
using DALSARIO.EW3D.Engine.Inquiry.ZValueProviders;

namespace DALSARIO.MiTS.Data
{
    public class LoopWinNode : Node, IMESSerializable, IGroundLevelEntity
    {
        public LoopWinNode()
        {
            UserDefinedGroundLevel = false;
            _userGL = null;
        }

        public LoopWinNode(INode copyFrom) : base(copyFrom)
        {
            UserDefinedGroundLevel = false;
            _userGL = null;
        }

        private IGroundLevelProvider _groundLevelProvider;
        private double? _userGL;
        /// <summary>
        /// Setting null stores the provider without subscribing; a non-null provider is subscribed
        /// through a weak event manager. Either way the level is recomputed at once.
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
            // Turning the flag off saves the current level before the provider overwrites it, and
            // turning it on puts that saved level back. For example, 8.0 is saved, the provider
            // sets 7.2, and turning the flag on gives 8.0 again.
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

        uint IMESSerializable.Version => 1;
        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(UserDefinedGroundLevel);
            writer.Write(_userGL != null);
            if (_userGL != null)
                writer.Write(_userGL.Value);
        }

        /// <summary>
        /// Reads the flag, then a presence marker and, only when that marker is true, the stored
        /// level, matching the order written by Serialize; the version argument is not checked.
        /// </summary>
        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            UserDefinedGroundLevel = reader.ReadBoolean();
            if (reader.ReadBoolean() == true)
                _userGL = reader.ReadDouble();
            else
                _userGL = null;
        }
    }
}
