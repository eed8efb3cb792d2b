/*
 * Keeps the road module's output platforms in step with the earthworks master platform list.
 * IsRoadPlatformChanged records whether those road platforms were edited or removed from the
 * master list after they appeared. The constructor subscribes to both collections and to each road
 * platform. _currPlatforms records which road platforms have been seen, so a reset can remove
 * exactly those from the master list. The flag latches true on the first edit or removal and
 * clears only when the road collection resets or gains items, or when a saved value is read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.Specialized;
using System.ComponentModel;
using DALSARIO.EW3D.Data.Entities;
using DALSARIO.Library.Serialization;
using DALSARIO.Road.Data;

namespace DALSARIO.MiTS.Data
{
    public class Platforms : IMESSerializable
    {
        #region Properties

        public PlatformCollection MasterPlatforms { get; }
        public RoadPlatforms RoadPlatforms { get; }

        #endregion

        #region Data members

        /// <summary>
        /// Road platforms seen so far; a Reset of the road collection removes exactly these from
        /// MasterPlatforms.
        /// </summary>
        private List<Platform> _currPlatforms = new List<Platform>();

        #endregion

        #region Constructor

        public Platforms(PlatformCollection ewPlatforms, RoadPlatforms roadPlatforms)
        {
            MasterPlatforms = ewPlatforms;
            RoadPlatforms = roadPlatforms;

            // Copies the road platforms present now, so a later Reset also removes these from the
            // master list.
            _currPlatforms = new List<Platform>(roadPlatforms);

            MasterPlatforms.CollectionChanged += OnEWCollectionChanged;
            RoadPlatforms.CollectionChanged += OnRoadCollectionChanged;

            foreach (Platform platform in RoadPlatforms)
            {
                platform.PropertyChanged += OnRoadPlatformChanged;
            }
        }

        #endregion

        #region Event Handler

        /// <summary>
        /// Detaches from the two collections and from the platforms currently in RoadPlatforms;
        /// Project calls this before building a replacement while loading.
        /// </summary>
        public void Dispose()
        {
            MasterPlatforms.CollectionChanged -= OnEWCollectionChanged;
            RoadPlatforms.CollectionChanged -= OnRoadCollectionChanged;

            foreach (Platform platform in RoadPlatforms)
            {
                platform.PropertyChanged -= OnRoadPlatformChanged;   
            }
        }

        private void OnRoadCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                // The EW handler is detached around the removal, so taking the road platforms out
                // of the master list is not read as a deletion that would set the flag.
                MasterPlatforms.CollectionChanged -= OnEWCollectionChanged;
                MasterPlatforms.RemoveRange(_currPlatforms);
                MasterPlatforms.CollectionChanged += OnEWCollectionChanged;

                _currPlatforms = new List<Platform>();
                IsRoadPlatformChanged = false;
            }
            else if (e.NewItems != null)
            {
                // Added platforms are watched and recorded, and the flag clears, treating the new
                // set as unedited.
                foreach (Platform platform in e.NewItems.Cast<Platform>())
                {
                    platform.PropertyChanged += OnRoadPlatformChanged;
                    _currPlatforms.Add(platform);
                }

                IsRoadPlatformChanged = false;
            }
        }

        /// <summary>
        /// Any property change on a road platform sets the flag and then detaches this handler from
        /// all of them, so the flag latches; only platforms added afterwards are watched again.
        /// </summary>
        private void OnRoadPlatformChanged(object sender, PropertyChangedEventArgs e)
        {
            IsRoadPlatformChanged = true;
            foreach (Platform platform in RoadPlatforms)
            {
                platform.PropertyChanged -= OnRoadPlatformChanged;
            }
        }


        private void OnEWCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (IsRoadPlatformChanged)
                return;

            // Removing from the master list any platform that is also a road platform counts as a
            // change; Intersect compares by Platform's own equality.
            if (e.OldItems != null)
                if (e.OldItems.Cast<Platform>().Intersect(RoadPlatforms).Any())
                    IsRoadPlatformChanged = true;
        }

        #endregion

        #region Properties

        public bool IsRoadPlatformChanged { get; private set; }

        #endregion

        #region Implementation of IMESSerializable

        uint IMESSerializable.Version
        {
            get { return 1; }
        }

        /// <summary>
        /// Only the flag is stored; the platform collections are not written here.
        /// </summary>
        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(IsRoadPlatformChanged);
        }

        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            IsRoadPlatformChanged = reader.ReadBoolean();
        }

        #endregion
    }
}
