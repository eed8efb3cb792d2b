/*
 * Owns the drawing layers for nodes, node marks, node details, drains and catchments, plus layout
 * settings and shared common layers that supply the selection layer, and exposes them through
 * several layer interfaces. The explicit interface members all return these same Layer objects,
 * which is why Layers can cast each ILayer back to Layer. The objects are get-only and created
 * once in the constructor, so Deserialize loads into them in place. Afterwards it passes them,
 * with a freshly built default set, to SerializationHelper.EnsureProperties.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;
using DALSARIO.MiTS.Common.Data.Layers;
using DALSARIO.MiTS.Common.Data.Parameters;
using DALSARIO.Networks.Data;
using DALSARIO.Parameters.DraNet;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;

namespace DALSARIO.DraNet.Data.Parameters;

public class InputLayers : ObservableObject, IInputLayers, NodeInputLayers, DrainInputLayers, CatchmentInputLayers, IMESSerializable
{
    public CommonLayers CommonLayers { get; }

    /// <summary>
    /// Enumerates through the IInputLayers extension and casts each entry. The cast holds because
    /// every layer returned is one of this class's Layer properties.
    /// </summary>
    public IEnumerable<Layer> Layers { get { return this.GetAllLayers().Cast<Layer>(); } }

    public Layer Node { get; }

    public Layer NodeMark { get; }

    public Layer NodeDetails { get; }

    public Layer Drain { get; }

    public Layer Catchment { get; }

    public Layer Selection { get { return CommonLayers.Selection; } }

    public LayoutSettings LayoutSettings { get; }

    #region NodeInputLayers Members

    ILayer NodeInputLayers.Node { get { return Node; } }

    ILayer NodeInputLayers.Mark { get { return NodeMark; } }

    ILayer NodeInputLayers.Details { get { return NodeDetails; } }

    #endregion NodeInputLayers Members

    #region DrainInputLayers Members

    ILayer DrainInputLayers.Drain { get { return Drain; } }

    #endregion DrainInputLayers Members

    #region CatchmentInputLayers Members

    ILayer CatchmentInputLayers.Catchment { get { return Catchment; } }

    #endregion CatchmentInputLayers Members

    #region IInputLayers Members

    ILayer DALSARIO.MiTS.Common.Data.Parameters.IInputLayers.Selection { get { return Selection; } }

    ILayer IInputLayers.NodeMark { get { return NodeMark; } }

    ILayer IInputLayers.NodeDetails { get { return NodeDetails; } }

    #endregion IInputLayers Members

    public InputLayers()
    {
        CommonLayers = new CommonLayers();
        Node = new Layer(ColorLayerEnum.Node.ToString(), Colors.Yellow, true);
        NodeMark = new Layer(ColorLayerEnum.NodeMark.ToString(), Colors.Yellow, true) { TextProperties = new TextProperties() { Height = 1000 } };
        NodeDetails = new Layer(ColorLayerEnum.NodeDetails.ToString(), Colors.Gold, true) { TextProperties = new TextProperties() { Height = 1000 } };
        // The drain layer is the only one given arrow-size support, and catchment text is twice
        // the 1000 height used for node and drain text.
        Drain = new Layer(ColorLayerEnum.Drain.ToString(), Colors.Orange, true) { TextProperties = new TextProperties() { Height = 1000 }, LineProperties = new LineProperties() { IsArrowSizeAvailable = true } };
        Catchment = new Layer(ColorLayerEnum.Catchment.ToString(), Colors.Magenta, true) { TextProperties = new TextProperties() { Height = 2000 }, LineProperties = new LineProperties() };
        LayoutSettings = new LayoutSettings();
    }

    public IEnumerable<ILayer> GetAllLayers()
    {
        // The cast makes the call bind to the extension method. Called on this directly, it would
        // pick this instance method and recurse without end.
        return ((IInputLayers)this).GetAllLayers();
    }

    uint IMESSerializable.Version
    {
        get { return 4; }
    }

    void IMESSerializable.Serialize(IMESSerializer writer)
    {
        writer.Write(Node);
        writer.Write(NodeMark);
        writer.Write(NodeDetails);
        writer.Write(Drain);
        writer.Write(Catchment);
        writer.Write(LayoutSettings);
        writer.Write(CommonLayers);
    }

    /// <summary>
    /// Older formats stored Selection directly after the five layers (from version 2) and
    /// LayoutSettings after it (from version 3), with no CommonLayers record.
    /// </summary>
    private void DeserializeVerLessThan4(IMESDeserializer reader, uint version)
    {
        reader.ReadObject(Node);
        reader.ReadObject(NodeMark);
        reader.ReadObject(NodeDetails);
        reader.ReadObject(Drain);
        reader.ReadObject(Catchment);
        if (version == 1) return;
        reader.ReadObject(Selection);
        if (version <= 2) return;
        reader.ReadObject(LayoutSettings);
    }

    void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
    {
        try
        {
            if (version < 4)
            {
                DeserializeVerLessThan4(reader, version);
                return;
            }
            reader.ReadObject(Node);
            reader.ReadObject(NodeMark);
            reader.ReadObject(NodeDetails);
            reader.ReadObject(Drain);
            reader.ReadObject(Catchment);
            reader.ReadObject(LayoutSettings);
            reader.ReadObject(CommonLayers);
        }
        finally
        {
            // Placed in finally so it runs after the early return for old versions and also when a
            // read throws.
            SerializationHelper.EnsureProperties(Layers, new InputLayers().Layers);
        }
    }
}
