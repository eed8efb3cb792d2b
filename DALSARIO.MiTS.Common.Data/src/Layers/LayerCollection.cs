/*
 * Keeps an observable list of Layer objects, offers a three-state select-all over their
 * visibility, and serializes the whole list.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace DALSARIO.MiTS.Common.Data.Layers;
public class LayerCollection : ObservableCollection<Layer>, IMESSerializable
{
        public bool IsUpdating { get; private set; }

        public bool? CheckAll
        {
                get
                {
                        // Returns true when every layer is visible, false when none is, and null
                        // for a mix. An empty collection returns true because All is true when
                        // there are no items.
                        bool? result = null;
                        if (this.All(l => l.IsVisible))
                                result = true;
                        else if (this.All(l => !l.IsVisible))
                                result = false;

                        return result;
                }
                set
                {
                        // IsUpdating stays true for the whole loop, so handlers fired by each
                        // layer's IsVisible change can see that a bulk change is in progress.
                        IsUpdating = true;
                        bool newVal = false;
                        // A null value is treated as false, which hides all layers.
                        if (value.HasValue) newVal = value.Value;
                        foreach (Layer l in this)
                                l.IsVisible = newVal;
                        IsUpdating = false;
                        OnPropertyChanged(new PropertyChangedEventArgs(nameof(CheckAll)));
                }
        }

        public uint Version => 1;

        public void Serialize(IMESSerializer writer) => writer.Write(this.ToList());
        public void Deserialize(IMESDeserializer reader, uint version) => reader.ReadListIntoCollection(this);
}
