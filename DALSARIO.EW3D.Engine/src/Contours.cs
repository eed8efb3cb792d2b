/*
 * Keeps the terrain's contour lines split into a major and a minor set, each filtered by its
 * interval setting, and raises Changed when they are refilled or cleared. The nested
 * ContourLinesCompute recomputes all lines in the background whenever an interval or the mesh data
 * changes. When its result turns available, Contours refills only the sets that are currently
 * empty. A change to one interval empties just that set, so the other set keeps its lines. When
 * the result turns unavailable, both sets are cleared.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using DALSARIO.EW3D.Data.Entities;
using DALSARIO.EW3D.Data.Parameters;
using DALSARIO.EW3D.EWEngine.Contours;
using DALSARIO.Library.Mvvm;
using DALSARIO.MiTS.Common.Data.Async;

namespace DALSARIO.EW3D.Engine
{


    public class Contours : ObservableObject
    {
        public IEnumerable<ContourLines> Major
        {
            get { return Get<IEnumerable<ContourLines>>(); }
            private set { Set(value); }
        }

        public IEnumerable<ContourLines> Minor
        {
            get { return Get<IEnumerable<ContourLines>>(); }
            private set { Set(value); }
        }

        private readonly ContourLinesCompute _calc;
        private readonly ContourSettings _settings;

        public Contours(ContourSettings settings, CurrentTerrainMeshContainer container, Data.Parameters.Model param,
            BackgroundTasksManager manager)
        {
            // Each interval change empties the matching set; OnCalcChanged refills only empty
            // sets, so this clearing is what lets the new interval take effect.
            PropertyChangedEventManager.AddHandler(settings, OnPropertyChanged, "MajorInterval");
            PropertyChangedEventManager.AddHandler(settings, OnPropertyChanged, "MinorInterval");

            // Both sets start empty so the first available result fills both.
            Major = Minor = Enumerable.Empty<ContourLines>();
            _settings = settings;
            _calc = new ContourLinesCompute(settings, container, param, manager);

            // The handler is attached before the first UpdateValueAsync, so the change in
            // availability from that first run is observed.
            _calc.PropertyChanged += OnCalcChanged;
            
            _calc.UpdateValueAsync();
        }

        public event EventHandler Changed;

        private void OnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "MajorInterval")
            {
                Major = Enumerable.Empty<ContourLines>();
            }
            else if (e.PropertyName == "MinorInterval")
            {
                Minor = Enumerable.Empty<ContourLines>();
            }
        }

        private void OnCalcChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsValueAvailable")
            {
                if (_calc.IsValueAvailable)
                {
                    var all = _calc.GetValue();
                    // Avoids enumerating the result twice when it is already an array, which
                    // Calculate returns on its non-empty path.
                    var contourLinesArray = all as ContourLines[] ?? all.ToArray();
                    // A set that still holds lines is kept as is; only a set emptied by an
                    // interval change or by the clearing below is rebuilt.
                    if (!Minor.Any())
                    {
                        // Keeps lines whose level is an exact multiple of the minor interval, e.g.
                        // with interval 2, levels 10 and 12 pass and 11 does not.
                        Minor =
                            contourLinesArray.Where(
                                l =>
                                    l.ZLevel % _settings.MinorInterval == 0)
                                .ToList();
                    }

                    if (!Major.Any())
                    {
                        Major =
                            contourLinesArray.Where(
                                l =>
                                    l.ZLevel %
                                    _settings.MajorInterval == 0)
                                .ToList();
                    }
                    Changed?.Invoke(this, EventArgs.Empty);
                }
                else
                {
                    // Clears and notifies only when either set holds lines, so an unavailable value
                    // while both sets are empty raises no event.
                    if (Minor.Any() || Major.Any())
                    {
                        Major = Minor = Enumerable.Empty<ContourLines>();
                        Changed?.Invoke(this, EventArgs.Empty);
                    }
                }
            }
        }

        /// <summary>
        /// Background calculation of every contour line at the levels built by GetDisplayList,
        /// restarted by interval or mesh-data changes.
        /// </summary>
        private class ContourLinesCompute : AsyncCalculation<IEnumerable<ContourLines>>
        {
            private readonly ContourSettings _settings;
            private readonly CurrentTerrainMeshContainer _meshContainer;
            private readonly Model _params;

            /// <summary>
            /// Last mesh data seen, used to skip a recompute when a MeshData notification carries
            /// the same available mesh.
            /// </summary>
            private CGAPINet.ElementCoordinate3D _prevMesh;

            public ContourLinesCompute(ContourSettings settings, CurrentTerrainMeshContainer container, Model param,
                BackgroundTasksManager manager) : base("Computing contour lines", manager)
            {
                _settings = settings;
                _meshContainer = container;
                _params = param;

                PropertyChangedEventManager.AddHandler(settings, OnResetRequired, "MajorInterval");
                PropertyChangedEventManager.AddHandler(settings, OnResetRequired, "MinorInterval");
                PropertyChangedEventManager.AddHandler(container, OnResetRequired, "MeshData");
            }

            private void OnResetRequired(object sender, System.ComponentModel.PropertyChangedEventArgs e)
            {
                if (e.PropertyName == "MeshData")
                {
                    var mesh = _meshContainer.Mesh;
                    // Returns early only when the mesh is available and MeshData is the very
                    // instance seen last; otherwise the new instance is stored and a recompute
                    // starts.
                    if (mesh?.IsValueAvailable == true && ReferenceEquals(_meshContainer.MeshData, _prevMesh))
                    {
                        return;
                    }

                    _prevMesh = _meshContainer.MeshData;
                }
                UpdateValueAsync();
            }

            protected override IEnumerable<ContourLines> Calculate(CalculationContext context)
            {
                var mesh = _meshContainer.Mesh;
                // With no active mesh, or one not yet computed, the result is empty rather than an
                // error.
                if (mesh == null || !mesh.TryGetValue(out var terrain))
                {
                    return Enumerable.Empty<ContourLines>();
                }

                var displayList = GetDisplayList(_meshContainer.MeshData.Coordinates);
                // Two or fewer levels yield no contours.
                if (displayList.Count <= 2)
                {
                    return Enumerable.Empty<ContourLines>();
                }

                // Contour heights are the Z value of each mesh coordinate, in the same order as
                // the coordinates.
                var calculation =
                    new EWEngine.Contours.Contour(terrain.Mesh.Coordinates,
                        terrain.Mesh.Elements,
                        terrain.Mesh.Coordinates.Select(coord => coord.Z).ToList(), true);
                calculation.GenerateContour(displayList);
                // Lines are grouped before being materialised as an array.
                return calculation.Data.GetGroupedLines().ToArray();
            }

            /// <summary>
            /// Builds the sorted list of levels from the lowest point up to, but not including, the
            /// highest, stepping by the minor and then the major interval. A level that is a
            /// multiple of both intervals is added twice.
            /// </summary>
            private List<double> GetDisplayList(List<Geometry.Point3D> pointCloud)
            {
                if (pointCloud == null || !pointCloud.Any())
                {
                    return new List<double>();
                }

                // NaN heights are left out of the range.
                double max = pointCloud.Where(pt=> !double.IsNaN(pt.Z))
                    .Max(point => point.Z);
                double min = pointCloud.Where(pt => !double.IsNaN(pt.Z))
                    .Min(point => point.Z);

                var list = new List<double>();

                // Rounds min down to a multiple of the interval, e.g. min 13.5, interval 5: 13.5 %
                // 5 is 3.5, so levels start at 10 and go 10, 15 while below max.
                var currentElevation = min - (min % _settings.MinorInterval);
                while (currentElevation < max)
                {
                    list.Add(currentElevation);
                    currentElevation += _settings.MinorInterval;
                }
                currentElevation = min - (min % _settings.MajorInterval);
                while (currentElevation < max)
                {
                    list.Add(currentElevation);
                    currentElevation += _settings.MajorInterval;
                }

                list.Sort();
                return list;
            }
        }
    }
}
