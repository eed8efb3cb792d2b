/*
 * Provides a 3D view settings tab, a bounding-box helper for point sets, and a base for features
 * drawn from one entity type in one layer. The settings tab forwards the z-fighting flag to the
 * shared 3D settings and pushes it onto each affected feature. The single-entity base hands
 * display creation to an injected factory and reports its one layer as its whole layer list.
 */
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using DALSARIO.CGAPINet;
using DALSARIO.Geometry;
using DALSARIO.MiTS.Common.Data.Layers;
using DALSARIO.MiTS.Common.Data.Parameters;
using DALSARIO.MiTS.Common.Data.Verification;
using DALSARIO.MiTS.Common.VM.Tabs;
using DALSARIO.Utilities.Logs;
using DALSARIO.Library.Serialization;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Mvvm.Commands;

namespace DALSARIO.MiTS.Common.VM.ThreeDView
{
	public class FeaturesVM : ITabPropertiesVM
	{
		public Common3DSettings Common3DSettings { get; set; }
		public IEnumerable<FeatureVM> Features { get; set; }
        public LayersVM LayersVM { get; set; }
        public IEnumerable<FeatureVM> AffectedFeatures { get; set; }

		/// <summary>
		/// Reading goes straight to Common3DSettings; setting also switches every feature in
		/// AffectedFeatures to entity meshes or back, so both Common3DSettings and AffectedFeatures
		/// must be set before assigning.
		/// </summary>
		public bool AvoidZFighting
		{
			get => Common3DSettings.AvoidZFighting;
			set
			{
				Common3DSettings.AvoidZFighting = value;
				foreach (var f in AffectedFeatures)
				{
					f.UseEntityMesh = value;
				}
			}
		}
        public string Header => "3D View Settings";
	}

    public static class FeatureExt
    {
        /// <summary>
        /// Returns null for an empty sequence; otherwise one pass tracks the extreme X and Y
        /// values. For points (1,5) and (4,2) the rectangle starts at (1,2) with width 3 and height
        /// 3. The sequence is enumerated twice, once by Any and once by the loop.
        /// </summary>
        public static RectangleD GetBoundingBox(this IEnumerable<PointD> points)
        {
            if(!points.Any())
                return null;
            var currXmin = double.MaxValue;
            var currXmax = double.MinValue;
            var currYmax = double.MinValue;
            var currYmin = double.MaxValue;
            foreach (var point in points)
            {
                if(point.X<currXmin)currXmin = point.X;
                if (point.X > currXmax) currXmax = point.X;
                if (point.Y > currYmax) currYmax = point.Y;
                if (point.Y < currYmin) currYmin = point.Y;
            }

            return new RectangleD(currXmin, currYmin, currXmax - currXmin, currYmax - currYmin);
        }
    }
    
    public abstract class FeatureSingleEntityVM<T> : FeatureVM
    {
        private readonly IEntityDisplayFactory<T> _displayFactory;

        protected FeatureSingleEntityVM(IEntityDisplayFactory<T> displayFactory, MultiColorLayer layer,
            IMasterParameter masterParams, Scale scale, ILogger logger) : base(masterParams,
            scale,
            logger)
        {
            Layer = layer;
            _displayFactory = displayFactory;
        }

        public IEntityDisplay CreateEntityDisplay(T entity)
        {
            return _displayFactory.Create(entity);
        }

        public MultiColorLayer Layer { get; }

        /// <summary>
        /// Iterator yielding only Layer, so callers see exactly one layer.
        /// </summary>
        public override IEnumerable<MultiColorLayer> Layers
        {
            get
            {
                yield return Layer;
            }
        }
        
        public abstract override bool ContributeToBoundingBoxCalculation { get; }
    }
}
