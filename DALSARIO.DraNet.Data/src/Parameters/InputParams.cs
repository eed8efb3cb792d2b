/*
 * Groups the network input settings: input limits, layers, node and drain label settings, running
 * networks and user defaults, each created once and loaded in place. The running-network
 * collection starts with one RunningNetwork. Serialization uses version 3, and older files stop
 * early.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Mvvm.DataStructures;
using DALSARIO.Library.Serialization;
using DALSARIO.Networks.Data;
using DALSARIO.Networks.Parameters;
using System.Collections.Generic;

namespace DALSARIO.DraNet.Data.Parameters;

public class InputParams : ObservableObject, IMESSerializable, IInputParams
{
    public ObservableCollectionEx<RunningNetwork> RunningNetworks { get; } =
        new ObservableCollectionEx<RunningNetwork>
    {
        new RunningNetwork()
    };

    public InputLimit InputLimit { get; } = new InputLimit();

    public InputLayers Layers { get; } = new InputLayers();

    public NodeProperties Node { get; } = new NodeProperties();

    public DrainProperties Drain { get; } = new DrainProperties();

    public UserDefaultSetting UserDefaultSetting { get; } = new UserDefaultSetting();

    #region IMESSerializable Members

    uint IMESSerializable.Version
    {
        get { return 3; }
    }

    /// <summary>
    /// The explicit members hand the concrete InputLimit and RunningNetworks out under their
    /// interface types.
    /// </summary>
    IInputLimit IInputParams.InputLimit
    {
        get
        {
            return InputLimit;
        }
    }

    IEnumerable<IRunningNetwork> IInputParams.RunningNetworks
    {
        get
        {
            return RunningNetworks;
        }
    }

    void IMESSerializable.Serialize(IMESSerializer writer)
    {
        writer.Write(InputLimit);
        writer.Write(Layers);
        writer.Write(Node);
        writer.Write(Drain);
        writer.Write(RunningNetworks);
        writer.Write(UserDefaultSetting);
    }

    void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
    {
        reader.ReadObject(InputLimit);
        reader.ReadObject(Layers);
        reader.ReadObject(Node);
        reader.ReadObject(Drain);
        // Version 1 files end after the drain labels and version 2 files after the running
        // networks, so the later members keep their current values, such as the single default
        // running network.
        if (version == 1) return;
        reader.ReadListIntoCollection(RunningNetworks);
        if (version == 2) return;
        reader.ReadObject(UserDefaultSetting);
    }

    #endregion IMESSerializable Members
}
