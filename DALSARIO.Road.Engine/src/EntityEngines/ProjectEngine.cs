/*
 * ProjectEngine wraps a Project and builds one RoadStringEngine per RoadString and one
 * JunctionTEngine per JunctionT on demand, exposing them as read-only observable collections
 * mapped from the project's own collections. It keeps Project.EndAreaData.EndAreaDefinitions
 * aligned index for index with RoadStrings: it rebuilds the list at construction and on a reset,
 * splices it when roads are added or removed, and replaces one entry when a road's
 * EndAreaDefinition changes. Project.Outputs.Platforms is cleared whenever a registered engine
 * reports a geometry change, a platform parameter changes or the road collection changes. Junction
 * engines are attached when they enter the collection and detached when they leave it.
 */
using DALSARIO.EW3D.Data.Entities;
using DALSARIO.EW3D.Data.Volume;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Mvvm.DataStructures;
using DALSARIO.Library.Mvvm.Delegating;
using DALSARIO.MiTS.Common.Data.Parameters;
using DALSARIO.Road.Data;
using DALSARIO.Road.Data.Entities;
using DALSARIO.Road.Data.Entities.Junctions;
using DALSARIO.Road.Engine.EntityEngines.Junctions;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.CompilerServices;

namespace DALSARIO.Road.Engine.EntityEngines
{
    public class ProjectEngine : ObservableObject
    {
        #region Old Fields

        private readonly IReadOnlyObservableCollectionMapping<RoadStringEngine> _rsMapping;

        private readonly IReadOnlyObservableCollectionMapping<JunctionTEngine> _junctionMapping;
        /// <summary>
        /// Keyed weakly on the data object, so an engine stays cached only while its RoadString is
        /// still reachable, and the same RoadString always maps to the same engine.
        /// </summary>
        private readonly ConditionalWeakTable<RoadString, RoadStringEngine> _roadStringEngines
            = new ConditionalWeakTable<RoadString, RoadStringEngine>();
        private readonly ConditionalWeakTable<JunctionT, JunctionTEngine> _junctionEngines
            = new ConditionalWeakTable<JunctionT, JunctionTEngine>();

        private readonly RoadGroundLevelsFactory _groundLevelsFactory;
        private readonly IMasterParameter _masterParameter;

        #endregion

        #region Old Properties

        #region Project

        public Project Project { get; private set; }

        #endregion

        #region RoadStringEngines

        public ConditionalWeakTable<RoadString,RoadStringEngine> RoadStringEngines
        {
            get => _roadStringEngines;
        }

        #endregion

        #region RoadStrings

        public ReadOnlyObservableCollection<RoadStringEngine> RoadStrings
        {
            get => _rsMapping.Collection;
        }

        #endregion

        #region Junctions

        public ReadOnlyObservableCollection<JunctionTEngine> Junctions
        {
            get => _junctionMapping.Collection;
        }

        #endregion

        #region Boundaries

        public IEnumerable<Boundary> Boundaries => Project.Boundaries;

        #endregion

        #region SurveyorPoints

        public IEnumerable<SurveyPoint> SurveyorPoints => Project.ActiveSurveyPointGroup;

        #endregion

        #endregion

        #region Constructor
        /// <summary>
        /// GetEngine reads Project, _masterParameter and _groundLevelsFactory, so these are
        /// assigned before the mappings that take GetEngine as their selector are created.
        /// </summary>
        public ProjectEngine(Project project, IMasterParameter masterParameter, RoadGroundLevelsFactory groundLevelsFactory)
        {
            _groundLevelsFactory = groundLevelsFactory;

            Project = project;
            RaisePropertyChanged(nameof(Project));

            _masterParameter = masterParameter;

            _rsMapping = ObservableCollectionMapping.Create(project.RoadStrings.Wrap(), GetEngine);
            RaisePropertyChanged(nameof(RoadStrings));

            // Attach junctions
            _junctionMapping = ObservableCollectionMapping.Create(project.Junctions.Wrap(), GetEngine);
            ((INotifyCollectionChanged)Junctions).CollectionChanged += OnJunctionsChanged;
            foreach (var je in Junctions)
                je.AttachHandler();


            // Attach Road Changed Handler
            ((INotifyCollectionChanged)RoadStrings).CollectionChanged += OnRoadsChanged;
            foreach (var rs in RoadStrings)
                rs.PropertyChanged += OnRoadChanged;

            // After this rebuild, entry i of the definitions belongs to RoadStrings[i];
            // OnRoadsChanged and OnRoadChanged rely on that alignment when they remove or replace
            // entries by index.
            Project.EndAreaData.EndAreaDefinitions.Clear();

            foreach (var rs in RoadStrings)
            {
                Project.EndAreaData.EndAreaDefinitions.Add(rs.EndAreaDefinition);
            }

            // Any platform parameter change makes the stored platform outputs stale, so they are
            // cleared.
            Project.Parameters.Platform.PropertyChanged += OnPlatformPropertyChanged;

        }

        private void OnJunctionsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Remove the outside geometry change handler from the removed junctions
            if (e.OldItems != null)
            { 
                foreach (var je in e.OldItems.Cast<JunctionTEngine>())
                    je.DetachHandler();
            }

            // Add the outside geometry change handler to added junctions.
            if (e.NewItems != null)
            {
                foreach (var je in e.NewItems.Cast<JunctionTEngine>())
                    je.AttachHandler();
            }
        }

        /// <summary>
        /// Keeps the definitions list in step with RoadStrings and moves the OnRoadChanged
        /// subscription along with the roads. For a Replace, OldItems and NewItems are both set, so
        /// the old entries are removed before the new ones are inserted at the same place.
        /// </summary>
        private void OnRoadsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                // A reset carries no items, so the definitions are rebuilt from the current roads.
                Project.EndAreaData.EndAreaDefinitions.Clear();
                foreach (var rs in RoadStrings)
                {
                    // Removing first means a road that was already subscribed before the reset
                    // ends up with exactly one subscription, not two.
                    rs.PropertyChanged -= OnRoadChanged;
                    rs.PropertyChanged += OnRoadChanged;
                    Project.EndAreaData.EndAreaDefinitions.Add(rs.EndAreaDefinition);
                }
            }

            if (e.OldItems != null)
            {
                // Each RemoveAt shifts the later entries down, so repeating it at the same index
                // removes the whole block; removing 2 roads starting at index 3 deletes
                // definitions 3 and 4.
                for (int i = 0; i < e.OldItems.Count; i++)
                    Project.EndAreaData.EndAreaDefinitions.RemoveAt(e.OldStartingIndex);

                var oldRoads = e.OldItems.Cast<RoadStringEngine>();

                foreach (var rs in oldRoads)
                    rs.PropertyChanged -= OnRoadChanged;
            }


            if (e.NewItems != null)
            {
                var newRoads = e.NewItems.Cast<RoadStringEngine>().ToList();

                // Offsetting by i keeps the new roads in order; adding 2 roads at index 1 puts
                // their definitions at 1 and 2.
                for (int i = 0; i < e.NewItems.Count; i++)
                    Project.EndAreaData.EndAreaDefinitions.Insert(e.NewStartingIndex + i,
                                                                  newRoads[i].EndAreaDefinition);

                foreach (var rs in newRoads)
                    rs.PropertyChanged += OnRoadChanged;
            }

            // Any change to the set of roads invalidates the stored platforms.
            ClearPlatforms();
        }
        /// <summary>
        /// Only EndAreaDefinition changes matter here; the entry at the road's index is swapped for
        /// the new definition.
        /// </summary>
        private void OnRoadChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(RoadStringEngine.EndAreaDefinition))
            {
                var eng = (RoadStringEngine)sender;
                var ead = eng.EndAreaDefinition;

                // The lookup, removal and insertion run under a lock on Project, so the index
                // found stays valid for the replacement as long as other code also locks Project.
                lock (Project)
                {
                    var idx = RoadStrings.IndexOf(eng);
                    if (idx < 0)
                    {
                        // The road left the project during a reset; drop its subscription.
                        eng.PropertyChanged -= OnRoadChanged;
                        return;
                    }
                    Project.EndAreaData.EndAreaDefinitions.RemoveAt(idx);
                    Project.EndAreaData.EndAreaDefinitions.Insert(idx, ead);
                }
            }
        }

        #endregion

        #region CurrentRoad

        /// <summary>
        /// Returns the engine for the project's current road, or null when there is none, and
        /// creates that engine on first use.
        /// </summary>
        [Delegator(nameof(Project),
                   nameof(Project.CurrentRoad))]
        public RoadStringEngine CurrentRoad => GetEngine(Project.CurrentRoad);
        #endregion
        #region Old Class Definitions
        #region Engines


        /// <summary>
        /// Returns null for a null road. Otherwise it returns the cached engine, or builds one from
        /// the project's parameter sections, caches it and subscribes to its geometry changes so
        /// that platforms are cleared.
        /// </summary>
        public RoadStringEngine GetEngine(RoadString rs)
        {
            if (rs == null)
                return null;
            else
            {
                if (!_roadStringEngines.TryGetValue(rs, out RoadStringEngine engine))
                {
                    engine = new RoadStringEngine(rs, _masterParameter, Project.Parameters.Design, Project.Parameters.Platform,
                                                  Project.Parameters.Output.CrossSection.Parameters, Project.Parameters.Design.Vertical,
                                                  this, _groundLevelsFactory, Project.Parameters.Output.Horizontal.Parameters);

                    _roadStringEngines.Add(rs, engine);
                    engine.Geometries.GeometryChanged += OnGeometryChanged;
                }

                return engine;
            }
        }


        public JunctionTEngine GetEngine(JunctionT junction)
        {
            if (junction == null)
                return null;
            else
            {
                if (!_junctionEngines.TryGetValue(junction, out JunctionTEngine engine))
                {
                    engine = new JunctionTEngine(junction, this);

                    // The following code is needed to handle potential raciness created by adding the junction engine from the Junctions collection
                    // Otherwise, it is possible that we could add junction engines to this while those engines may not yet be linked to the junction.
                    if (!_junctionEngines.TryGetValue(junction, out JunctionTEngine activeEngine))
                    {
                        _junctionEngines.Add(junction, engine);
                        engine.GeometryChanged += OnGeometryChanged;
                    }
                    else { engine = activeEngine; }
                }
                return engine;
            }
        }

        #endregion
        #endregion

        #region Handlers

        private void OnGeometryChanged(object sender, EventArgs e)
        {
            ClearPlatforms();
        }

        private void OnPlatformPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            ClearPlatforms();
        }

        /// <summary>
        /// The single place where platform outputs are invalidated; Clear is only called when at
        /// least one platform exists.
        /// </summary>
        private void ClearPlatforms()
        {
            if (Project.Outputs.Platforms.Any())
                Project.Outputs.Platforms.Clear();
        }
        #endregion
    }
}
