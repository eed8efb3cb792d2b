/*
 * Reports platforms whose snap-rounded polygons fall partly outside the bounds of the active base
 * terrain mesh. The nested Calculation recomputes asynchronously when the platform collection
 * changes, when a platform's Shape changes, or when the mesh bounds or IsRelevant change. Each
 * pass pairs the i-th snap-rounded polygon with the i-th platform. When PlatformOutputs changes,
 * the outer verification collects every platform whose containment has a non-empty Outside, with
 * its collection index. It then replaces its outputs with the single output built from that list.
 */
using DALSARIO.EW3D.Data;
using DALSARIO.EW3D.Data.Entities;
using DALSARIO.EW3D.Data.Operation;
using DALSARIO.Geometry;
using DALSARIO.MiTS.Common.Data.Async;
using DALSARIO.MiTS.Common.Data.Verification;
using DALSARIO.Utilities.Logs;
using Platform = DALSARIO.EW3D.Data.Entities.Platform;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace DALSARIO.EW3D.Engine.Verifiers {
	public partial class SurveyPointContainmentVerification : VerificationBase {
		/// <summary>
		/// Builds one verification output from the (index, platform) pairs of every platform found
		/// outside.
		/// </summary>
		private readonly Func<IEnumerable<Tuple<int, Platform>>, IVerificationOutput> _outputFactory;

		private Calculation Calc { get; set; }
		private PlatformCollection Platforms { get; }

		public SurveyPointContainmentVerification(PlatformCollection platformCollection,
			AnalysisSurfaceProvider surfaces, Func<IEnumerable<PolygonD>> snapRounded, TerrainMeshPool meshContainer,
			Func<IEnumerable<Tuple<int, Platform>>, IVerificationOutput> outputFactory, ILogger logger,
			BackgroundTasksManager tskManager) {
			Platforms = platformCollection;
			_outputFactory = outputFactory;
			Calc = new Calculation(platformCollection, surfaces, snapRounded, meshContainer, logger, tskManager);
			RaisePropertyChanged(nameof(Calc));
		}

		protected override void OnMyPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs args) {
			base.OnMyPropertyChanged(sender, args);
			if (args.PropertyName == nameof(PlatformOutputs) && PlatformOutputs != null) {
				// Indexes come from the platform collection; for example, if only platforms 0 and
				// 2 have Outside entries, the factory receives (0, p0) and (2, p2).
				var errorIndex = PlatformOutputs.Where(o => o.Value.Outside.Any()).Select(o => new Tuple<int, Platform>(Platforms.IndexOf(o.Key), o.Key))
					.ToList();
				// Outputs are cleared on each result, so an error disappears once no platform lies
				// outside, and nothing is added in that case.
				ClearOutputs();
				if (errorIndex.Any())
					AddOutput(_outputFactory(errorIndex));
				// IsComputing is read from Calc.IsValueAvailable, so it is raised again whenever a
				// new result arrives.
				RaisePropertyChanged(nameof(IsComputing));
			}
		}

		[Delegator(nameof(Calc), nameof(Calc.IsValueAvailable))]
		public Dictionary<Platform, PlatformContainment> PlatformOutputs =>
			Calc.TryGetValue(out var val) ? val : new Dictionary<Platform, PlatformContainment>();

		public override bool IsComputing => !Calc.IsValueAvailable;

		private partial class Calculation : AsyncCalculation<Dictionary<Platform, PlatformContainment>> {
			private static readonly object _lock = new object();
			/// <summary>
			/// Set as the last field in the constructor; the handlers and the property change
			/// override check it, so events raised while fields are still being assigned start no
			/// calculation.
			/// </summary>
			private readonly bool _isInitialized;
			private readonly ILogger _logger;
			private readonly Func<IEnumerable<PolygonD>> _snapRounded;
			private AnalysisSurfaceProvider Surfaces { get; }
			private TerrainMeshPool MeshContainer { get; }
			private PlatformCollection Platforms { get; set; }

			[Delegator(nameof(Surfaces), nameof(Surfaces.ComparisonSurface))]
			private bool IsRelevant => Surfaces?.ComparisonSurface == "Platform";

			[Delegator(nameof(MeshContainer))]
			[Delegator(nameof(Surfaces), nameof(Surfaces.ActiveBaseSurface))]
			private TerrainMesh Mesh => MeshContainer?.GetMesh(Surfaces?.ActiveBaseSurface);

			[Delegator(nameof(Mesh), nameof(Mesh.IsValueAvailable))]
			private PolyHoles Bounds => Mesh?.GetValue().Bounds;

			public Calculation(PlatformCollection platforms, AnalysisSurfaceProvider surfaces, Func<IEnumerable<PolygonD>> snapRounded,
				TerrainMeshPool meshContainer,
				ILogger logger, BackgroundTasksManager tskManager) : base("Checking for points outside of survey point boundary", tskManager) {
				_logger = logger;
				Platforms = platforms;
				RaisePropertyChanged(nameof(Platforms));
				_snapRounded = snapRounded;
				// Weak event managers keep the collection's events from holding this calculation
				// alive.
				WeakEventManager<PlatformCollection, PlatformChangedEventArgs>.AddHandler(platforms, nameof(PlatformCollection.PlatformPropertyChanged), OnPlatformsChanged);
				System.Collections.Specialized.CollectionChangedEventManager.AddHandler(platforms, OnPlatformCollectionChanged);
				Surfaces = surfaces;
				RaisePropertyChanged(nameof(Surfaces));
				MeshContainer = meshContainer;
				RaisePropertyChanged(nameof(MeshContainer));
				_isInitialized = true;
				UpdateValueAsync();
			}

			private void OnPlatformCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e) {
				if (_isInitialized) UpdateValueAsync();
			}

			private void OnPlatformsChanged(object sender, PlatformChangedEventArgs e) {
				// Only changes that originate from a platform or from the collection itself, and
				// only to Shape, trigger a recalculation.
				if (!_isInitialized || !(e.RootSource is Platform || e.RootSource is PlatformCollection))
					return;
				if (e.PropertyName == nameof(Platform.Shape)) {
					UpdateValueAsync();
				}
			}

			protected override void OnMyPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs args) {
				base.OnMyPropertyChanged(sender, args);
				if (args.PropertyName == nameof(Bounds) ||
				    args.PropertyName == nameof(IsRelevant)) {
					if (_isInitialized) UpdateValueAsync();
				}
			}

			protected override Dictionary<Platform, PlatformContainment> Calculate(CalculationContext context) {
				var c = new Dictionary<Platform, PlatformContainment>();
				// The loop count comes from the polygon list, so Platforms needs at least as many
				// items, in the same order; a platform appearing twice makes Dictionary.Add throw.
				var project = _snapRounded().ToList();
				for (int i = 0; i < project.Count; i++) {
					var platform = Platforms[i];
					var poly = project[i];
					c.Add(platform, Handle(poly, Bounds));
				}

				return c;
			}
		}
	}
}
