/*
 * Keeps a datum point at the centre of the bounding box of the first feature that contributes to
 * the bounding-box calculation. The constructor subscribes to every feature's property changes,
 * registers itself as each feature's ViewHelper, and computes the datum once. After that, a
 * BoundingBox change on any feature triggers a recompute. CenterChanged reports both the previous
 * and the new datum.
 */
using System;
using System.ComponentModel;
using System.Linq;
using DALSARIO.Geometry;
using DALSARIO.Library.Mvvm;

namespace DALSARIO.MiTS.Common.VM.ThreeDView
{
  public class CenterChangedEventArgs : EventArgs
  {
    public PointD OldValue { get; set; }

    public PointD NewValue { get; set; }

    public CenterChangedEventArgs(PointD oldVal, PointD newVal)
    {
      OldValue = oldVal;
      NewValue = newVal;
    }
  }

  public class ViewHelper : ObservableObject
  {
    public ViewHelper(System.Collections.Generic.IEnumerable<FeatureVM> features)
    {
      Features = features;
      foreach (FeatureVM feature in Features)
      {
        feature.PropertyChanged += OnFeatureChanged;
        feature.ViewHelper = this;
      }
      // This runs before any handler can be attached to CenterChanged, so the first placement is
      // seen only through Datum.
      UpdateCenter();
    }

    private System.Collections.Generic.IEnumerable<FeatureVM> Features { get; }

    public PointD Datum
    {
      get => Get<PointD>();
      private set => Set(value);
    }

    public event EventHandler<CenterChangedEventArgs> CenterChanged;

    private void OnFeatureChanged(object sender, PropertyChangedEventArgs e)
    {
      // A change on a feature that does not contribute still triggers the recompute, but only the
      // first contributing feature decides the datum.
      if (e.PropertyName == nameof(FeatureVM.BoundingBox))
      {
        UpdateCenter();
      }
    }

    // Automatically set the Datum by reading the first BoundingBox that defines the extents
    private void UpdateCenter()
    {
      // When no feature contributes, feature is null, and Datum stays as it was without any event.
      FeatureVM feature = Features.FirstOrDefault((FeatureVM f) => f.ContributeToBoundingBoxCalculation);
      if (feature?.BoundingBox != null)
      {
        PointD oldDatum = Datum;
        PointD centre = feature.BoundingBox.Centroid();
        Datum = centre;
        // Raised on every recompute, even when the new centre equals the old one.
        CenterChanged?.Invoke(this, new CenterChangedEventArgs(oldDatum, centre));
      }
    }
  }
}
