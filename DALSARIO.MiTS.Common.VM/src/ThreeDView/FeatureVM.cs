/*
 * Base view model for a feature drawn in the 3D view. It carries the shared Z scale, a logger,
 * master parameters, layers and a bounding box. IsRendered combines availability, which subclasses
 * define, with the IsActive flag. A ViewHelper registers itself on each feature through the
 * ViewHelper property. It centres the view on the bounding box of the first feature whose
 * ContributeToBoundingBoxCalculation is true.
 */
using System.Collections.Generic;
using DALSARIO.Geometry;
using DALSARIO.Library.Mvvm;
using DALSARIO.MiTS.Common.Data.Layers;
using DALSARIO.MiTS.Common.Data.Parameters;
using DALSARIO.MiTS.Common.VM.Tabs;
using DALSARIO.Utilities.Logs;

namespace DALSARIO.MiTS.Common.VM.ThreeDView
{
  public abstract class FeatureVM : CachingObservableObject
  {
    protected FeatureVM(IMasterParameter masterParams, Scale scale, ILogger logger)
    {
      Scale = scale;
      Logger = logger;
      // Features start active, so IsRendered matches IsAvailable until IsActive is cleared.
      IsActive = true;
      MasterParams = masterParams;
      RaisePropertyChanged(nameof(MasterParams));
    }

    public Scale Scale { get; }

    public ILogger Logger { get; }

    public bool UseEntityMesh
    {
      get => Get<bool>();
      set => Set(value);
    }

    public bool IsActive
    {
      get => Get<bool>();
      set => Set(value);
    }

    [Delegator(nameof(MasterParams), nameof(MasterParams.IsUpdating))]
    public bool IsParamUpdating => MasterParams.IsUpdating;

    public ViewHelper ViewHelper { get; set; }

    public RectangleD BoundingBox
    {
      get => Get<RectangleD>();
      // Only subclasses set this. Each change makes the attached ViewHelper recompute its datum.
      protected set => Set(value);
    }

    public virtual bool IsAvailable => true;

    /// <summary>
    /// Combination of <see cref="IsAvailable"/> and <see cref="IsActive"/>
    /// </summary>
    [Delegator(nameof(IsAvailable))] [Delegator(nameof(IsActive))] [Delegator(nameof(UseEntityMesh))]
    public bool IsRendered => IsAvailable && IsActive;

    /* To access the implicitly defined feature type */
    public FeatureVM Self => this;

    /// <summary>
    /// ViewHelper uses only the first feature in its sequence that returns true here. Boxes from
    /// any later contributing features are ignored.
    /// </summary>
    public abstract bool ContributeToBoundingBoxCalculation { get; }

    public abstract IEnumerable<MultiColorLayer> Layers { get; }
    public IMasterParameter MasterParams { get; }
  }
}
