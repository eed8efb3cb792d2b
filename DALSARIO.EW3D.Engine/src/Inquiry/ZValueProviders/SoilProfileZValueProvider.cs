/*
 * Gives heights from the soil profile mesh and raises UpdateRequested whenever the generator
 * reports a new SoilProfileMesh2D. A query returns false while no mesh exists or when the
 * generator finds no soil information at the point.
 */
using System;
using System.ComponentModel;
using System.Linq;
using DALSARIO.EW3D.EWEngine.AdvancedGeometry;
using DALSARIO.Geometry;

namespace DALSARIO.EW3D.Engine.Inquiry.ZValueProviders;

public class SoilProfileZValueProvider : IZValueProvider
{
    private readonly SoilProfileGenerator _soilProfileGenerator;

    public SoilProfileZValueProvider(SoilProfileGenerator soilProfileGenerator)
    {
        this._soilProfileGenerator = soilProfileGenerator;
        // Subscribes with an ordinary handler, so the generator holds a reference to this
        // provider.
        this._soilProfileGenerator.PropertyChanged += this.OnSoilProfileChanged;
    }

    private void OnSoilProfileChanged(object sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == nameof(SoilProfileGenerator.SoilProfileMesh2D))
            this.UpdateRequested?.Invoke(this, EventArgs.Empty);
    }

    public bool TryGetZ(PointD location, out double z, HeightPreference preference)
    {
        z = double.NaN;
        if (this._soilProfileGenerator.SoilProfileMesh2D == null)
            return false;

        // Get Soil Information
        var zValues = this._soilProfileGenerator.FindSoilInformation(location);
        if (zValues.Any() == false)
        {
            return false;
        }

        // Only the first entry is used, whatever the preference. Its first item becomes Key, so
        // Key describes the last successful lookup and has no value before one.
        this.Key = zValues.First().Item1;
        z = zValues.First().Item2;
        return true;
    }

    public string Key { get; private set; } = default!;

    public bool IsAvailable => this._soilProfileGenerator.SoilProfileMesh2D != null;

    public event EventHandler? UpdateRequested;
}
