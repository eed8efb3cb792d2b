/*
 * Answers height queries from computed results: the platforms and their slope sub-platforms held
 * in the slopes result. When a PlatformsWithSlopes change notification reaches
 * OnMyPropertyChanged, it builds a fresh quad tree from every one of them that has points and
 * raises UpdateRequested. TryGetZ searches that tree around the point and keeps shapes whose
 * boundary polygon contains it. It then combines their Z values through a HeightGetter. The tree
 * is null until the first such notification, so queries depend on it having arrived.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using DALSARIO.EW3D.Data;
using DALSARIO.EW3D.EWData;
using DALSARIO.Geometry;
using DALSARIO.Geometry.DataStructure.Trees.Quad;
using DALSARIO.Library.Mvvm;
using Platform = DALSARIO.EW3D.EWData.Platform;

namespace DALSARIO.EW3D.Engine.Inquiry.ZValueProviders;

public class PlatformOutputZValueProvider : ObservableObject, IPlatformZValueProvider
{
    public event EventHandler? UpdateRequested;


    public PlatformOutputZValueProvider(IEW3DResults resultsContainer)
    {
        this.ResultsContainer = resultsContainer;
        this.RaisePropertyChanged(nameof(this.ResultsContainer));
    }

    public string Key => "PL";
    public bool IsAvailable => true;

    private IEW3DResults ResultsContainer { get; }

    [Delegator(nameof(ResultsContainer), nameof(ResultsContainer.Slopes))]
    private Dictionary<Platform, List<SubPlatform2>> PlatformsWithSlopes
    {
        get
        {
            // Returns an empty dictionary while slopes are unavailable, so a rebuild at that point
            // leaves an empty tree.
            if (ResultsContainer.Slopes.IsAvailable == false)
            {
                return new Dictionary<Platform, List<SubPlatform2>>();
            }

            return ResultsContainer.Slopes.Data.PlatformsWithSlopes;
        }
    }

    private QuadTree<PlatformQuadObject>? _tree;

    protected override void OnMyPropertyChanged(object? sender, PropertyChangedEventArgs args)
    {
        base.OnMyPropertyChanged(sender, args);

        if (args.PropertyName == nameof(this.PlatformsWithSlopes))
        {
            // A new tree replaces the old one instead of being changed in place, so platforms no
            // longer in the results drop out.
            this._tree = new QuadTree<PlatformQuadObject>(new Tuple<double, double>(1, 1), 10);
            // Sub-platforms are inserted first, then the parent platforms themselves; entries
            // without points are skipped.
            foreach (var platform in this
                         .PlatformsWithSlopes
                         .Values
                         .SelectMany(v => v)
                         .Concat<IPlatform>(this.PlatformsWithSlopes.Keys))
            {
                if (platform.PtList.Count == 0)
                {
                    continue;
                }

                this._tree.Insert(new PlatformQuadObject(platform));
            }

            this.UpdateRequested?.Invoke(this, EventArgs.Empty);
        }
    }

    public PlatformType PlatformType { get; private set; }

    public bool TryGetZ(PointD location, out double z, HeightPreference preference)
    {
        var valueFound = false;
        // The search box spans 0.01 on each side: for a point at (5, 5) it runs from (4.99, 4.99)
        // to (5.01, 5.01).
        var boundary = new PointD(0.01, 0.01);
        var searchRectangle = new RectangleD(location - boundary, location + boundary);
        var heightGetter = HeightGetter.Create(preference);

        var filteredPlatforms = this._tree!.Query(searchRectangle).Where(option => option.Entity.PolyBound().Contains(location));
        // Same rule as for input platforms: optimization-setting shapes are used only when no
        // other shape contains the point.
        if (filteredPlatforms.Any(p => p.Entity.PlatformType != PlatformType.OptimizationSetting))
        {
            filteredPlatforms = filteredPlatforms.Where(p => p.Entity.PlatformType != PlatformType.OptimizationSetting);
        }

        // The try encloses the whole loop, so an exception from GetZ ends the loop; Z values
        // gathered before it are still returned.
        try
        {
            foreach (var platform in filteredPlatforms)
            {
                // Holds the type of the last shape tried, whether or not its GetZ succeeded.
                this.PlatformType = platform.Entity.PlatformType;
                z = platform.Entity.GetZ(location);
                heightGetter.Update(z);
                valueFound = true;
            }
        }
        catch
        {
            // skip it
        }

        z = valueFound ? heightGetter.Value : double.NaN;
        return valueFound;
    }
    /// <summary>
    /// Quad tree entry without equality overrides; this class only inserts entries into a freshly
    /// built tree.
    /// </summary>
    private class PlatformQuadObject : IQuadObject
    {
        public IPlatform Entity { get; }

        public RectangleD Bounds
        {
            get
            {
                var ret = this.Entity.PolyBound().RectBound();
                // A single-point shape gets a box inflated by 0.1 in each direction so the tree
                // can still place it.
                if (ret.Width == 0 && ret.Height == 0)
                {
                    ret.Inflate(0.1, 0.1);
                }
                return ret;
            }
        }

        public PlatformQuadObject(IPlatform entity)
        {
            this.Entity = entity;
        }

        /// <summary>
        /// The accessors do nothing; bounds are read only when the tree is rebuilt.
        /// </summary>
        public event EventHandler? BoundsChanged
        {
            add { }
            remove { }
        }
    }
}
