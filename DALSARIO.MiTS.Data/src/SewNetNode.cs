/*
 * Represents a sewer network node whose ground level follows a ground level provider unless the
 * user has fixed it. Setting a provider subscribes weakly to its LevelChanged event and recomputes
 * the level; position changes and provider level changes recompute it too. Toggling
 * UserDefinedGroundLevel swaps between the user's value, held in _userGL, and the provider's
 * value. Only the flag and the saved user level are serialized here.
 */
using System;
using System.ComponentModel;
using System.Windows;
using DALSARIO.EW3D.Engine.Inquiry.ZValueProviders;
using DALSARIO.Library.Serialization;
using DALSARIO.SewNet.Data.Entities;

namespace DALSARIO.MiTS.Data
{
    public class SewNetNode : Node, IMESSerializable, IGroundLevelEntity
    {
        #region Constructors

        /// <summary>
        /// Both constructors start with the provider in control and no saved user level.
        /// </summary>
        public SewNetNode()
        {
            UserDefinedGroundLevel = false;
            _userGL = null;
        }

        public SewNetNode(Node copyFrom) : base(copyFrom)
        {
            UserDefinedGroundLevel = false;
            _userGL = null;
        }

        #endregion

        #region Properties

        private IGroundLevelProvider _groundLevelProvider;

        public IGroundLevelProvider GroundLevelProvider
        {
            get { return _groundLevelProvider; }
            set
            {
                _groundLevelProvider = value;

                if (_groundLevelProvider != null)
                {
                    // The weak handler means the subscription held by the provider does not keep
                    // this node alive.
                    WeakEventManager<IGroundLevelProvider, EventArgs>.AddHandler(_groundLevelProvider, "LevelChanged", OnLevelChanged);
                }

                UpdateGroundLevel();
            }
        }

        public bool UserDefinedGroundLevel
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        #endregion

        #region Event Handler

        protected override void OnMyPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            base.OnMyPropertyChanged(sender, args);

            // Turning the flag off saves the current, user-entered GroundLevel before
            // UpdateGroundLevel overwrites it; turning it on restores the saved value. With 12.5
            // entered, switching off stores 12.5 and takes the provider's level, and switching on
            // brings 12.5 back.
            if (args.PropertyName == nameof(UserDefinedGroundLevel))
            {
                if (!UserDefinedGroundLevel)
                    _userGL = GroundLevel;
                else if (_userGL != null)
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

        #endregion

        #region Data Member

        /// <summary>
        /// The user's ground level, kept while the provider is in control; null when none has been
        /// saved.
        /// </summary>
        private double? _userGL;
        #endregion

        /// <summary>
        /// Leaves GroundLevel unchanged when there is no provider, the level is user-defined, or
        /// the provider is not available; otherwise takes the highest surface level at Position.
        /// </summary>
        private void UpdateGroundLevel()
        {
            if (_groundLevelProvider == null) return;

            if (UserDefinedGroundLevel) return;

            if (!_groundLevelProvider.IsAvailable) return;

            GroundLevel = _groundLevelProvider.LevelAt(Position, HeightPreference.Highest);
        }

        #region IMESSerializable

        uint IMESSerializable.Version => 1;

        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(UserDefinedGroundLevel);
            // A presence flag precedes the optional value, so Deserialize knows whether a double
            // follows.
            writer.Write(_userGL != null);
            if (_userGL != null)
                writer.Write(_userGL.Value);
        }

        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            UserDefinedGroundLevel = reader.ReadBoolean();
            if (reader.ReadBoolean())
                _userGL = reader.ReadDouble();
            else
                _userGL = null;
        }

        #endregion
    }
}
