/*
 * Tracks a chosen subset of drains and nodes, held in Drains and Nodes, inside the drainage
 * module's full lists. IsChanged is set when any tracked item's property changes or a tracked item
 * is removed from the full lists. Assigning Drains or Nodes moves the property handlers to the new
 * items and clears the flag. RecordChange latches the flag and detaches every item handler, so
 * later edits go untracked until the subsets are assigned again. Project creates an instance over
 * the drainage lists and then reads saved state into it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Collections.Specialized;
using System.ComponentModel;
using DALSARIO.DraNet.Data;
using DALSARIO.Library.Mvvm.DataStructures;
using DALSARIO.Library.Serialization;

namespace DALSARIO.MiTS.Data
{
    public class RoadDrains : IMESSerializable
    {
        #region Constructor

        public RoadDrains(IObservableList<Drain> allDrains, IObservableList<INode> allNodes)
        {
            _allDrains = allDrains;
            _allNodes = allNodes;

            _allDrains.CollectionChanged += OnDrainCollectionChanged;
            _allNodes.CollectionChanged += OnNodeCollectionChanged;
        }


        #endregion

        #region Properties

        public IEnumerable<Drain> Drains
        {
            // A null backing field reads as empty, so the setter can detach from the old items and
            // attach to the new ones without null checks; assigning clears IsChanged.
            get { return _drains ?? Enumerable.Empty<Drain>(); }
            set
            {
                foreach (var drain in Drains)
                {
                    drain.PropertyChanged -= OnRoadDrainChanged;
                }

                _drains = value;

                foreach (var drain in Drains)
                {
                    drain.PropertyChanged += OnRoadDrainChanged;
                }

                IsChanged = false;
            }
        }

        public IEnumerable<INode> Nodes
        {
            get { return _nodes ?? Enumerable.Empty<INode>(); }
            set
            {
                foreach (var node in Nodes)
                {
                    node.PropertyChanged -= OnRoadDrainChanged;
                }

                _nodes = value;

                foreach (var node in Nodes)
                {
                    node.PropertyChanged += OnRoadDrainChanged;
                }

                IsChanged = false;
            }
        }
        #endregion

        #region Data Members

        private readonly IObservableList<Drain> _allDrains;
        private readonly IObservableList<INode> _allNodes;

        /// <summary>
        /// Null until assigned; Drains and Nodes expose null as an empty sequence.
        /// </summary>
        private IEnumerable<Drain> _drains;
        private IEnumerable<INode> _nodes;

        #endregion

        #region Event Handler

        private void OnRoadDrainChanged(object sender, PropertyChangedEventArgs e)
        {
            RecordChange();
        }

        /// <summary>
        /// Only removals matter: OldItems is null for plain additions, and the change is recorded
        /// only if a removed drain is one of the tracked ones.
        /// </summary>
        private void OnDrainCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
                if (e.OldItems.Cast<Drain>().Intersect(Drains).Any())
                    RecordChange();
        }

        private void OnNodeCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
                if (e.OldItems.Cast<INode>().Intersect(Nodes).Any())
                    RecordChange();
        }
        #endregion

        #region Event Rasier
        /// <summary>
        /// Sets the flag and detaches from every tracked drain and node, so the flag stays true
        /// until Drains or Nodes is assigned again.
        /// </summary>
        private void RecordChange()
        {
            IsChanged = true;

            foreach (var drain in Drains)
            {
                drain.PropertyChanged -= OnRoadDrainChanged;
            }
            foreach (var node in Nodes)
            {
                node.PropertyChanged -= OnRoadDrainChanged;
            }
        }
        #endregion

        #region Public

        public bool IsChanged { get; private set; }



        #endregion

        #region Implementation of IMESSerializable

        //Version 2 : Added Nodes

        uint IMESSerializable.Version => 2;

        /// <summary>
        /// The lists are written first and the flag last; Deserialize reads them in that order.
        /// </summary>
        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(Drains.ToList());
            writer.Write(Nodes.ToList());
            writer.Write(IsChanged);
        }

        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            Drains = reader.ReadList<Drain>();
            // Nodes is cleared first, so version 1 data, which has no nodes, leaves no earlier
            // nodes tracked.
            Nodes = null;

            if(version > 1)
                Nodes = reader.ReadList<INode>();

            // The flag is read after the setters, which clear it; if it was true, RecordChange
            // detaches the handlers they just attached, matching the state when saved.
            IsChanged = reader.ReadBoolean();
            if (IsChanged)
                RecordChange();
        }

        #endregion
    }
}
