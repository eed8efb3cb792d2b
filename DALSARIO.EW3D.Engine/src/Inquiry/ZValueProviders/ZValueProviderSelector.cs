/*
 * Combines several providers of one kind into one, trying them in order and taking the first that
 * yields a Z. Child UpdateRequested events are re-raised with the selector as sender.
 * ChildZProviders exposes the children so callers can reach a particular one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.Geometry;

namespace DALSARIO.EW3D.Engine.Inquiry.ZValueProviders;

public class ZValueProviderSelector<T> : ICompositeZValueProvider<T>
    where T : IZValueProvider
{
    private readonly IEnumerable<T> _providers;

    public ZValueProviderSelector(IEnumerable<T> providers, string key)
    {
        this._providers = providers;
        this.Key = key;
        foreach (var provider in providers)
        {
            provider.UpdateRequested += this.OnUpdateRequested;
        }
    }

    private void OnUpdateRequested(object? sender, EventArgs e)
    {
        this.UpdateRequested?.Invoke(this, e);
    }

    /// <summary>
    /// True only when every child is available, and also true when there are no children.
    /// </summary>
    public bool IsAvailable => this._providers.All(p => p.IsAvailable);

    public string Key { get; }

    public event EventHandler? UpdateRequested;

    public bool TryGetZ(PointD location, out double z, HeightPreference preference)
    {
        z = double.NaN;
        // With providers A and B, where A fails and B succeeds, B's Z is returned and any later
        // providers are not asked. If none succeeds, z holds whatever the last one wrote, or NaN
        // when there are no providers.
        foreach (var provider in this._providers)
        {
            if (provider.TryGetZ(location, out z, preference))
                return true;
        }
        return false;
    }

    public IEnumerable<T> ChildZProviders()
    {
        return this._providers;
    }
}
