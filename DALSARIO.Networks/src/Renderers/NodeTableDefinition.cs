using DALSARIO.MiTS.Common.Data.Layers;
using DALSARIO.MiTS.Common.Data.Parameters;
using System;
using DALSARIO.MiTS.Common.VM.Renderers.MovableTable;
using System.Linq;
using DALSARIO.Networks.Parameters.Detailing;
using System.ComponentModel;

namespace DALSARIO.Networks.Renderers;

/// <summary>
/// Defines the <see cref="NodeTableDefinitionBase{T,U,V}" />
/// </summary>
/// <typeparam name="T"></typeparam>
/// <typeparam name="U"></typeparam>
/// <typeparam name="V"></typeparam>
public abstract class NodeTableDefinitionBase<T, U, V> : TableDefinition<TableRowDefinition>
        where T : Enum
            where U : TableEntryBase<T>
                where V : TableParamsBase<T, U>
{


    /// <summary>
    /// Defines the _style
    /// </summary>
    private readonly Layer _style;

    /// <summary>
    /// The InclusionCriteria
    /// </summary>
    /// <param name="e">The e<see cref="U"/></param>
    /// <returns>The <see cref="bool"/></returns>
    protected abstract bool InclusionCriteria(U e);

    /// <summary>
    /// Gets the Params
    /// </summary>
    private V Params { get; }

    /// <summary>
    /// Gets the ParamMonitor
    /// </summary>
    [Delegator(nameof(Params), nameof(Params.IsDeserializing))]
    protected object ParamMonitor => null!;

    /// <summary>
    /// Initializes a new instance of the <see cref="NodeTableDefinitionBase{T, U, V}"/> class.
    /// </summary>
    /// <param name="style">The style<see cref="Layer"/></param>
    /// <param name="param">The param<see cref="V"/></param>
    protected NodeTableDefinitionBase(Layer style, V param) : base()
    {
        // The legend always uses a single column.
        Columns = 1;
        _style = style;
        Params = param;
        // Raising this for Params makes the delegated ParamMonitor report a change, which builds
        // the first set of entries.
        RaisePropertyChanged(nameof(Params));
    }

    /// <summary>
    /// The OnMyPropertyChanged
    /// </summary>
    /// <param name="sender">The sender<see cref="object"/></param>
    /// <param name="args">The args<see cref="PropertyChangedEventArgs"/></param>
    protected override void OnMyPropertyChanged(object? sender, PropertyChangedEventArgs args)
    {
        base.OnMyPropertyChanged(sender, args);
        // Rebuilding is skipped while parameters are still being deserialized, so half-loaded
        // entries are never turned into table rows.
        if (args.PropertyName == nameof(ParamMonitor) && !Params.IsDeserializing)
        {
            // Each included entry becomes one row showing its symbol and content, both in the same
            // style layer; entries whose Content is null would throw here.
            Entries = Params.Entries.Where(InclusionCriteria).Select(entry =>
                new TableRowDefinition(
                    entry.Symbol,
                    _style,
                    entry.Content!.ToString()!,
                    _style,
                    true)).ToArray();
        }
    }
}

/// <summary>
/// Defines the <see cref="NodeTableDefinition{T,U}" />
/// </summary>
/// <typeparam name="T"></typeparam>
/// <typeparam name="U"></typeparam>
public class NodeTableDefinition<T, U> : NodeTableDefinitionBase<T, TableEntry<T>, U>
        where T : Enum where U : KeyPlanTableParams<T>
{
    /// <summary>
    /// Initializes a new instance of the <see cref="NodeTableDefinition{T, U}"/> class.
    /// </summary>
    /// <param name="style">The style<see cref="Layer"/></param>
    /// <param name="param">The param<see cref="U"/></param>
    public NodeTableDefinition(Layer style, U param) : base(style, param)
    {
    }

    /// <summary>
    /// The InclusionCriteria
    /// </summary>
    /// <param name="e">The e<see cref="TableEntry{T}"/></param>
    /// <returns>The <see cref="bool"/></returns>
    protected override bool InclusionCriteria(TableEntry<T> e)
    {
        // Only entries marked visible appear in the legend.
        return e.IsVisible;
    }
}
