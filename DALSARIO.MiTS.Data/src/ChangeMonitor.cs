/*
 * Builds the six module change monitors and keeps the project's PondPlatforms list matched to the
 * earthwork platforms whose type is Pond. The constructor fills the bridge from the current
 * platforms and then subscribes to changes. A type change on a platform adds or removes its bridge
 * entry, and platforms added to or removed from the collection do the same. Removing a pond
 * sub-module clears the matching platforms' pond names and drops bridge entries with that pond
 * name. Every platform property change ends with all bridge entries raising their shape-changed
 * event.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using DALSARIO.EW3D.Data.ChangeMonitors;
using DALSARIO.EW3D.Data.Entities;
using DALSARIO.Library.Mvvm.DataStructures;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.PondCAD.Project;
using EventManager = System.Windows.EventManager;

namespace DALSARIO.MiTS.Data
{
    /// <summary>
    /// Keeps the pond-platform bridge in step with the marching-grid earthwork platforms and with
    /// the pond sub-modules, and holds the six modules' monitors, which report each edit to the
    /// project's monitor data.
    /// </summary>
    public class ChangeMonitor : IProjectChangedMonitor
    {
        #region fields
        private readonly PlatformCollection _platforms;
        private readonly ObservableCollectionEx<IPMProject> _ponds;
        private readonly ObservableCollectionEx<PondPlatform> _pondPlatformBridge;
        private readonly IProjectChangedMonitor[] _modules;
        #endregion

        public ChangeMonitor(Project project, IProjectMonitorData data, IActionMonitor actionMonitor)
        {
            // Kept in a field, so they live as long as this monitor, which the project's events hold.
            _modules = new IProjectChangedMonitor[]
            {
                new EW3D.Data.ChangeMonitors.ProjectChangedMonitor(project.EarthWorks, data,
                    (p, r, d) => new EffectivePlatformsChangedMonitor(p, r, d, actionMonitor),
                    (p, r, d) => new PlatformsChangedMonitor(p, r, d, actionMonitor),
                    (p, r, d) => new BoundariesChangedMonitor(p, r, d, actionMonitor)),
                new Road.Data.ProjectChangedMonitor(project.Road, data),
                new DraNet.Data.ProjectChangedMonitor(project.Drainage, data),
                new LoopWin.Data.ProjectChangedMonitor(project.LoopWin, data),
                new SewNet.Data.ProjectChangedMonitor(project.SewNet, data),
                new PondCAD.Data.ProjectChangedMonitor(project.Pond, data),
            };
            _platforms = project.EarthWorks.Platforms;
            _ponds = project.Pond.SubModules;
            _pondPlatformBridge = project.PondPlatforms;
            // Runs before the handlers below are attached, so platforms already present are
            // bridged here and later changes are handled one notification at a time.
            PopulatePondPlatformBridge();
            // Both platform subscriptions go through weak event managers, so the platform
            // collection does not keep this monitor alive. The pond collection and project
            // subscriptions are ordinary strong handlers.
            WeakEventManager<PlatformCollection, PlatformChangedEventArgs>.AddHandler(_platforms, "PlatformPropertyChanged", OnPlatformsChanged);
            CollectionChangedEventManager.AddHandler(_platforms, OnPlatformCollectionChanged);
            _ponds.CollectionChanged += OnPondModuleChanged;
            project.PropertyChanged += OnPropChanged;
        }

        private void PopulatePondPlatformBridge()
        {
            foreach (var pp in _platforms.Where(plat=>plat.Type == PlatformType.Pond))
            {
                _pondPlatformBridge.Add(new PondPlatform(pp));
            }
        }

        /// <summary>
        /// Acts only on removed sub-modules; Add and Reset notifications carry no OldItems and
        /// change nothing. Matching is by name: removing a sub-module named X blanks PondPrjName on
        /// every pond platform pointing at X and removes each bridge entry whose PondName is X.
        /// </summary>
        private void OnPondModuleChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
            {
                foreach (var oldItem in e.OldItems)
                {
                    var pmProject = (IPMProject)oldItem;
                    foreach (var mg in _platforms.Where(plat => plat.Type == PlatformType.Pond && plat.PondPrjName == pmProject.Name))
                    {
                        mg.PondPrjName = string.Empty;
                    }

                    // ToList copies the matches first, because removing from the collection while
                    // enumerating the live query would throw.
                    foreach (var p in _pondPlatformBridge.Where(pond=>pond!=null).Where(pond=>pond.PondName==pmProject.Name).ToList())
                    {
                        _pondPlatformBridge.Remove(p);
                    }
                }
            }
        }

        private void OnPropChanged(object sender, PropertyChangedEventArgs e)
        {
        }

        private void OnPlatformsChanged(object sender, PlatformChangedEventArgs e)
        {
            // Only a change to the Type property adds or removes a bridge entry. A platform
            // becoming Pond gets an entry if none wraps it yet, and a platform leaving Pond loses
            // every entry that wraps it.
            Platform changedPlatform = e.Source as Platform;
            if (changedPlatform != null && e.PropertyName == "Type")
            {
                var pondPlatform = _pondPlatformBridge.Where(pond => pond.Platform == changedPlatform);
                if (changedPlatform.Type == PlatformType.Pond)
                {
                    if (pondPlatform.Count() == 0)
                    {
                        _pondPlatformBridge.Add(new PondPlatform(changedPlatform));
                    }
                }
                else
                {
                    foreach (var p in pondPlatform.ToList())
                    {
                        _pondPlatformBridge.Remove(p);
                    }
                }
            }

            // Runs for every platform property change, type or not, so each pond shape is
            // refreshed even when the changed platform is not a pond.
            foreach (var pondPlatform in _pondPlatformBridge)
            {
                pondPlatform.RaiseShapeChangedEvent();
            }
        }

        /// <summary>
        /// A Replace notification passes through both branches: old pond platforms lose their
        /// entries, then new pond platforms gain one each. A Reset notification has neither list
        /// and changes nothing.
        /// </summary>
        private void OnPlatformCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
            {
                foreach (Platform oldItem in e.OldItems)
                {
                    if (oldItem.Type == PlatformType.Pond)
                    {
                        foreach (var p in _pondPlatformBridge.Where(pond=>pond.Platform == oldItem).ToList())
                        {
                            _pondPlatformBridge.Remove(p);
                        }
                    }
                }
            }

            if (e.NewItems != null)
            {
                foreach (Platform item in e.NewItems)
                {
                    if (item.Type == PlatformType.Pond)
                    {
                        _pondPlatformBridge.Add(new PondPlatform(item));
                    }
                }
            }
        }
    }
}
