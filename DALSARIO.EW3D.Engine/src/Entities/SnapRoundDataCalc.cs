/*
 * Keeps a snap-rounded copy of the project's platforms, boundaries and effective platforms cached
 * in Results.SnapRounded, and, as an async calculation, maps each platform to its sub-platforms.
 * The constructor subscribes to project, parameter and result changes. Edits to geometry, marks,
 * heights or tolerance drop the cache and reschedule the calculation, while a new Results.Slopes
 * only reschedules it. Calculate prefers the slope result's map and otherwise falls back to
 * snap-rounded platforms with empty lists. Every snap-rounded accessor goes through
 * EnsureSnapRound, which rebuilds the cache under a lock on the results object.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using DALSARIO.EW3D.Data;
using DALSARIO.EW3D.EWData;
using DALSARIO.EW3D.Data.Entities;
using DALSARIO.EW3D.Data.Parameters;
using DALSARIO.EW3D.Data.Result;
using DALSARIO.EW3D.Engine.Compatibility;
using DALSARIO.Library.Mvvm.DataStructures;
using DALSARIO.MiTS.Common.Data.Async;
using Platform = DALSARIO.EW3D.EWData.Platform;
using Boundary = DALSARIO.EW3D.Data.Entities.Boundary;

namespace DALSARIO.EW3D.Engine.Entities
{
	/// <summary>
	/// Класс, занимающийся расчётом и поддержанием данных для стягивания
	/// </summary>
	public class SnapRoundDataCalc : AsyncCalculation<Dictionary<Platform, List<SubPlatform2>>>
	{
		public SnapRoundDataCalc(IEW3DProject project, IEW3DResults results, string description,
			BackgroundTasksManager manager)
			: base(description, manager)
		{
			Proj = project;
			Results = results;
			WeakEventManager<PlatformCollection, PlatformChangedEventArgs>.AddHandler(Proj.Platforms,
				nameof(PlatformCollection.PlatformPropertyChanged), OnPlatformsChanged);
			CollectionChangedEventManager.AddHandler(Proj.Platforms, OnCollectionChanged);
			Proj.EffectivePlatforms.PropertyChanged += OnEffPlatformChanged;
			CollectionChangedEventManager.AddHandler(Proj.EffectivePlatforms, OnCollectionChanged);
			Proj.Boundaries.PropertyChanged += OnBoundaryChanged;
			CollectionChangedEventManager.AddHandler(Proj.Boundaries, OnCollectionChanged);
			// An empty property name subscribes to every Input change; OnParamChanged then reacts
			// only to Tolerance.
			PropertyChangedEventManager.AddHandler(EWParam.Input, OnParamChanged, string.Empty); //tolerance
			PropertyChangedEventManager.AddHandler(Results, OnProjectChanged, string.Empty);
		}

		/// <summary>
		/// Короткий путь для доступа к параметрам расчётов
		/// </summary>
		public EW3DParameters EWParam => Proj.Parameters;

		public IEW3DProject Proj { get; }
		public IEW3DResults Results { get; }

		private void OnEffPlatformChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == nameof(Data.Entities.EffectivePlatform.Shape))
				ClearAndUpdate();
		}

		private void OnCollectionChanged(object sender, EventArgs e)
		{
			ClearAndUpdate();
		}

		private void OnParamChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == nameof(Input.Tolerance))
				ClearAndUpdate();
		}

		private void ClearAndUpdate()
		{
			// The cache is replaced before the calculation is rescheduled; EnsureSnapRound
			// rebuilds whenever the cached result is not available.
			Results.SnapRounded = new Result<SnapRoundedData>();
			UpdateValueAsync();
		}

		private void OnBoundaryChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == nameof(Data.Entities.Boundary.Shape)
				|| e.PropertyName == nameof(Data.Entities.Boundary.TopSoilDepth))
				ClearAndUpdate();
		}

		private void OnPlatformsChanged(object sender, PlatformChangedEventArgs e)
		{
			// Structural changes to the collection, point edits, anything raised from an edge, and
			// mark, fixed height or pavement thickness edits invalidate the snap rounding; other
			// platform properties are ignored.
			if (e.Source is PlatformCollection
				|| e.PropertyName == nameof(Data.Entities.Platform.Points)
				|| e.RootSource is PlatformEdge
				|| e.PropertyName == nameof(Data.Entities.Platform.Mark)
				|| e.PropertyName == nameof(Data.Entities.Platform.FixHeight)
				|| e.PropertyName == nameof(Data.Entities.Platform.PavementThickness))
				ClearAndUpdate();
		}

		private void OnProjectChanged(object sender, PropertyChangedEventArgs e)
		{
			// The snap-rounding conversion does not read Slopes, so the cache is kept and only
			// Calculate reruns to pick up the new map.
			if (e.PropertyName == nameof(IEW3DResults.Slopes))
				UpdateValueAsync();
		}

		protected override Dictionary<Platform, List<SubPlatform2>> Calculate(CalculationContext context)
		{
			return GetPlatformWithSubplatforms(Proj, Results);
		}

		private static Dictionary<Platform, List<SubPlatform2>> GetPlatformWithSubplatforms(IEW3DProject project,
			IEW3DResults results)
		{
			// The slope result's dictionary is returned as the same instance, and the snap-rounded
			// cache is not touched.
			if (results.Slopes.IsAvailable)
				return results.Slopes.Data.PlatformsWithSlopes;
			// Each snap-rounded platform becomes a key with an empty sub-platform list; a platform
			// appearing twice would make ToDictionary throw.
			return
				GetSnapRoundedPlatforms(project, results)
					.ToDictionary<Platform, Platform, List<SubPlatform2>>(k => k, v => new List<SubPlatform2>());
		}

		private static List<Platform> GetSnapRoundedPlatforms(IEW3DProject project, IEW3DResults results)
		{
			return EnsureSnapRound(project, results).Platforms;
		}

		private static EffPlatformContainer GetSnapRoundedEffectivePlatforms(IEW3DProject project, IEW3DResults results)
		{
			return EnsureSnapRound(project, results).EffectivePlatform;
		}

		public List<Platform> SnapRoundedPlatform()
		{
			return GetSnapRoundedPlatforms(Proj, Results);
		}

		public EffPlatformContainer SnapRoundedEffectivePlatform()
		{
			return GetSnapRoundedEffectivePlatforms(Proj, Results);
		}

		public List<Geometry.PolygonD> SnapRoundedBoundary()
		{
			return GetSnapRoundedBoundaries(Proj, Results);
		}

		private static List<Geometry.PolygonD> GetSnapRoundedBoundaries(IEW3DProject project, IEW3DResults results)
		{
			return EnsureSnapRound(project, results).Boundaries;
		}

		private static SnapRoundedData EnsureSnapRound(IEW3DProject project, IEW3DResults results)
		{
			// Locking on the shared results object lets only one caller rebuild at a time; a
			// waiting caller then finds the rebuilt cache.
			lock (results)
			{
				var res = results.SnapRounded;
				if (!results.SnapRounded.IsAvailable)
				{
					bool reset;
					SnapRoundedData snapRounded;
					// The loop also repeats when the converter returns a different number of
					// platforms or boundaries than the project holds, e.g. 4 platforms for a
					// project with 5.
					do
					{
						reset = false;
						object lockObj = new object();

						#region SnapRounded NotAvailable listener

						// While conversion runs, ClearAndUpdate on another thread may replace
						// SnapRounded with a fresh result; this handler sets reset so the loop
						// converts again from the newer inputs.
						PropertyChangedEventHandler onSnapRoundedPropertyChangedHandler =
							(o, e) =>
							{
								System.Threading.Tasks.Task.Factory.StartNew(
									() =>
									{
										lock (lockObj)
										{
											if (e.PropertyName == nameof(results.SnapRounded))
											{
												if (!results.SnapRounded.IsAvailable)
												{
													reset = true;
												}
											}
										}
									});
							};

						results.PropertyChanged += onSnapRoundedPropertyChangedHandler;

						#endregion

						snapRounded = PlatformSnapRoundConverter.Convert(project.Platforms, project.Boundaries,
							project.EffectivePlatforms,
							project.Parameters.Slope, project.Parameters.Kernel, project.Parameters.Input.Tolerance);
						// Storing the result and detaching the handler under lockObj keeps a
						// queued handler task from running its check between the two steps.
						lock (lockObj)
						{
							results.SnapRounded = snapRounded;
							results.PropertyChanged -= onSnapRoundedPropertyChangedHandler;
						}
					} while (reset || snapRounded.Platforms.Count != project.Platforms.Count
									|| snapRounded.Boundaries.Count != project.Boundaries.Count);

					return snapRounded;
				}
				// On a cache hit, the stored data is returned without any conversion.
				return res.Data;
			}
		}
	}
}
