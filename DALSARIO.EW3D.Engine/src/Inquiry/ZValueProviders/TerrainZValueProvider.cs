/*
 * Gives heights from the current terrain mesh. The base class does the lookup through the
 * IZValueFinder that a subclass exposes and treats a NaN result as no height.
 * BaseSurfaceZValueProvider takes its finder from the mesh container and raises UpdateRequested
 * when the container reports a new finder.
 */
using System;
using System.ComponentModel;
using DALSARIO.EW3D.EWEngine.AdvancedGeometry;
using DALSARIO.Geometry;
using DALSARIO.Library.Mvvm;

namespace DALSARIO.EW3D.Engine.Inquiry.ZValueProviders;

public class BaseSurfaceZValueProvider : TerrainZValueProviderBase
{
    private readonly CurrentTerrainMeshContainer _meshContainer;
    public override string Key => "GL";

    public BaseSurfaceZValueProvider(CurrentTerrainMeshContainer meshes)
    {
        this._meshContainer = meshes;

        this._meshContainer.PropertyChanged += this.OnMeshesChanged;
    }

    private void OnMeshesChanged(object sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == nameof(this._meshContainer.ZValueFinder))
        {
            this.UpdateRequested?.Invoke(this, EventArgs.Empty);
        }
    }

    protected override IZValueFinder ZValueFinder => this._meshContainer.ZValueFinder;

    /// <summary>
    /// A VoidZValueFinder counts as unavailable, the same as having no finder.
    /// </summary>
    public override bool IsAvailable => this.ZValueFinder is not null and not ZValuesFinderContainer.VoidZValueFinder;

    public override event EventHandler? UpdateRequested;
}

public abstract class TerrainZValueProviderBase : ObservableObject, IZValueProvider
{
    protected abstract IZValueFinder ZValueFinder { get; }

    public abstract string Key { get; }

    public abstract bool IsAvailable { get; }

    public abstract event EventHandler? UpdateRequested;

    /// <summary>
    /// The preference is not used, because the finder gives a single Z per point.
    /// </summary>
    public bool TryGetZ(PointD location, out double z, HeightPreference preference)
    {
        z = double.NaN;
        // Read once into a local so the null check and the lookup use the same finder.
        var zValueFinder = this.ZValueFinder;
        if (zValueFinder == null)
        {
            return false;
        }

        z = zValueFinder.FindZ(location);

        // A NaN from the finder gives false, with z left as NaN.
        return double.IsNaN(z) == false;
    }
}
