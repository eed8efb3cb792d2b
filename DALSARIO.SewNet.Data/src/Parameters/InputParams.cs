/*
 * Gathers every input parameter group into one object created at construction. It exposes the
 * limits and running networks through IInputParams and saves the groups one after another in a
 * layout that has grown over three versions.
 */
using DALSARIO.Library.Mvvm.DataStructures;
using DALSARIO.Library.Serialization;
using DALSARIO.Networks.Data;
using DALSARIO.Networks.Parameters;
using System.Collections;
using System.Collections.Generic;

namespace DALSARIO.SewNet.Data.Parameters
{
    public class InputParams : IMESSerializable, IInputParams
    {
        public InputLayers Layers { get; } = new InputLayers();
        public NodeProperties Node { get; } = new NodeProperties();
        public SewerProperties Sewer { get; } = new SewerProperties();
        public InputLimit InputLimit { get; } = new InputLimit();

        /// <summary>
        /// Starts with one default RunningNetwork, so a new or version 1 instance always has an
        /// entry.
        /// </summary>
        public ObservableCollectionEx<RunningNetwork> RunningNetworks { get; } = new ObservableCollectionEx<RunningNetwork> { new RunningNetwork() };

        public UserDefaultSetting UserDefaultSetting { get; } = new UserDefaultSetting();

        uint IMESSerializable.Version => 3;

        IInputLimit IInputParams.InputLimit => InputLimit;

        IEnumerable<IRunningNetwork> IInputParams.RunningNetworks => RunningNetworks;

        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(Layers);
            writer.Write(Node);
            writer.Write(Sewer);
            writer.Write(InputLimit);
            writer.Write(RunningNetworks);
            writer.Write(UserDefaultSetting);
        }

        /// <summary>
        /// Each group is read into its existing instance rather than replaced. A version 1 stream
        /// stops after InputLimit and a version 2 stream stops after RunningNetworks; any group
        /// that is not read keeps its construction defaults.
        /// </summary>
        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            reader.ReadObject(Layers);
            reader.ReadObject(Node);
            reader.ReadObject(Sewer);
            reader.ReadObject(InputLimit);
            if(version == 1)
                return;
            reader.ReadListIntoCollection(RunningNetworks);
            if (version == 2)
                return;
            reader.ReadObject(UserDefaultSetting);
        }
    }
}
