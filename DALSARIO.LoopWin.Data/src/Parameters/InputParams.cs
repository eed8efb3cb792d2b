/*
 * Groups the input-side settings (layers, node and pipe drawing properties, limits, water demand
 * units, user defaults and running networks) and exposes them through IInputParams. Each sub-item
 * is created once and is get-only, so Deserialize fills the existing instances with ReadObject
 * instead of replacing them. Serialize and Deserialize walk the same fixed order. Deserialize
 * returns early for older versions, so sub-items added later keep their freshly constructed state.
 */
using DALSARIO.Library.Mvvm.DataStructures;
using DALSARIO.Library.Serialization;
using DALSARIO.MiTS.Common.Data.Parameters;
using DALSARIO.Networks.Data;
using System.Collections.Generic;
using DALSARIO.Networks.Parameters;

namespace DALSARIO.LoopWin.Data.Parameters
{
    public class InputParams : IMESSerializable, IInputParams
    {
        #region Sub-items

        public InputLayers Layers { get; } = new InputLayers();
        public NodeProperties Node { get; } = new NodeProperties();
        public PipeProperties Pipe { get; } = new PipeProperties();
        public InputLimit InputLimit { get; } = new InputLimit();
        public WaterDemandUnits WaterDemand { get; } = new WaterDemandUnits();
        public UserDefaultSetting UserDefaultSetting { get; } = new UserDefaultSetting();

        #endregion

        public ObservableCollectionEx<RunningPipe> RunningNetworks { get; }

        /// <summary>
        /// This is an explicit interface view of the same collection, typed as IRunningNetwork for
        /// consumers of IInputParams.
        /// </summary>
        IEnumerable<IRunningNetwork> IInputParams.RunningNetworks => RunningNetworks;

        public InputParams()
        {
            // A new instance starts with one default RunningPipe in the collection.
            RunningNetworks = new ObservableCollectionEx<RunningPipe>()
            {
                new RunningPipe(),
            };
        }

        #region Serialization

        uint IMESSerializable.Version => 4;

        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(Layers);
            writer.Write(Node);
            writer.Write(Pipe);
            writer.Write(InputLimit);
            writer.Write(WaterDemand);
            writer.Write(RunningNetworks);
            writer.Write(UserDefaultSetting);
        }

        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            reader.ReadObject(Layers);
            reader.ReadObject(Node);
            reader.ReadObject(Pipe);
            reader.ReadObject(InputLimit);

            // Version 1 stops after InputLimit, version 2 adds WaterDemand, version 3 adds
            // RunningNetworks and version 4 adds UserDefaultSetting.
            if (version == 1)
                return;

            reader.ReadObject(WaterDemand);

            if (version == 2)
                return;

            // The list is read into the existing get-only collection object rather than a new one.
            reader.ReadListIntoCollection(RunningNetworks);

            if (version == 3)
                return;

            reader.ReadObject(UserDefaultSetting);
        }

        IInputLimit IInputParams.InputLimit => InputLimit;

        #endregion
    }
}
