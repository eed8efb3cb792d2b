/*
 * Keeps named survey point collections as an ordered list of key/value pairs that also answers
 * dictionary calls, with each lookup scanning the list from the start. One name is tracked as the
 * active group, and changing it raises ActiveGroup and ActiveGroupName property notifications and
 * then ActiveGroupChanged. Purge drops empty collections and reactivates the first remaining
 * group. The stream holds the active name, all keys, all collections, then ShowAll.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.ComponentModel;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;
using DALSARIO.EW3D.EWData;
using DALSARIO.Parameters;

namespace DALSARIO.EW3D.Data.Entities
{
    public class SurveyPointDatabase : ObservableCollection<KeyValuePair<string, SurveyPointCollection>>, IDictionary<string, SurveyPointCollection>, IMESSerializable
    {

        public event EventHandler ActiveGroupChanged;

        private string activeGroupName;

        public string ActiveGroupName
        {
            get
            {
                // When no group is active and the list is not empty, reading the name selects the
                // first key and raises the change notifications, so a plain getter call can fire
                // events.
                if (string.IsNullOrWhiteSpace(activeGroupName) && Items.Any())
                {
                    activeGroupName = Items.First().Key;
                    RaiseActiveGroupChangedEvent();
                }
                return activeGroupName;
            }
            private set { activeGroupName = value; }
        }

        private bool _showAll;

        public bool ShowAll
        {
            get { return _showAll; }
            set
            {
                _showAll = value;
                OnPropertyChanged(new PropertyChangedEventArgs("ShowAll"));
            }
        }

        public SurveyPointCollection ActiveGroup
        {
            get
            {
                if (!ContainsKey(activeGroupName))
                {
                    return null;
                }
                return this[ActiveGroupName];
            }
        }
                
        protected void RaiseActiveGroupChangedEvent()
        {
            // The handler is copied before the property notifications run, so handlers added
            // during those notifications are not invoked by this raise.
            var ev = ActiveGroupChanged;
            OnPropertyChanged(new PropertyChangedEventArgs("ActiveGroup"));
            OnPropertyChanged(new PropertyChangedEventArgs("ActiveGroupName"));
            ev?.Invoke(this, EventArgs.Empty);
        }

        public bool ActivateGroup(string name)
        {
            // A null or whitespace name is accepted and clears the active group; any other name
            // must already be a key, otherwise nothing changes and false is returned.
            if (!string.IsNullOrWhiteSpace(name) && !ContainsKey(name))
            {
                return false;
            }
            if (ActiveGroupName != name)
            {
                ActiveGroupName = name;
                RaiseActiveGroupChangedEvent();
            }
            return true;
        }

        public IEnumerable<string> Purge()
        {
            // Empty collections are removed from the underlying list directly, so no collection
            // change notifications are raised for them.
            var purged = Items.Where(p => p.Value.Count == 0).ToList();
            foreach (var kvp in purged)
            {
                Items.Remove(kvp);
            }
            if (Items.Any())
            {
                ActivateGroup(Items.First().Key);
            }
            else
            {
                ActivateGroup(null);
            }
            return purged.Select(k => k.Key);
        }

        #region IDictionary implementation
        public bool ContainsKey(string key)
        {
            return Items.Any(k => k.Key == key);
        }
        
        /// <summary>
        /// There is no duplicate check: a second pair with the same key is appended, and key
        /// lookups only ever find the first one.
        /// </summary>
        public void Add(string key, SurveyPointCollection value)
        {
            InsertItem(Count, new KeyValuePair<string, SurveyPointCollection>(key, value));
        }
        
        public bool Remove(string key)
        {
            var kvp = Items.FirstOrDefault(k => k.Key == key);
            // A missing key is detected by comparing with the default pair, so an entry whose key
            // and value are both null counts as absent.
            if (kvp.Equals(default(KeyValuePair<string, SurveyPointCollection>)))
            {
                return false;
            }
            Remove(kvp);
            return true;
        }
        
        public bool TryGetValue(string key, out SurveyPointCollection value)
        {
            var kvp = Items.FirstOrDefault(k => k.Key == key);
            value = kvp.Value;             
            return !kvp.Equals(default(KeyValuePair<string, SurveyPointCollection>));
        }
        
        public SurveyPointCollection this[string key]
        {
            get
            {
                var kvp = Items.FirstOrDefault(k => k.Key == key);
                if (kvp.Equals(default(KeyValuePair<string, SurveyPointCollection>)))
                {
                    throw new KeyNotFoundException($"{key} does not exist");
                }
                return kvp.Value;
            }
            set
            {
                // Setting an unknown key appends a new pair; a known key is replaced at its index,
                // so list order is kept.
                var kvp = Items.FirstOrDefault(k => k.Key == key);
                if (kvp.Equals(default(KeyValuePair<string, SurveyPointCollection>)))
                {
                    InsertItem(Count, new KeyValuePair<string, SurveyPointCollection>(key, value));
                    return;
                }
                var index = Items.IndexOf(kvp);
                SetItem(index, new KeyValuePair<string, SurveyPointCollection>(key, value));
            }
        }
        
        public ICollection<string> Keys
        {
            // Keys and Values return copied lists, so later changes to the database do not show up
            // in them.
            get { return Items.Select(p => p.Key).ToList(); }
        }
        
        public ICollection<SurveyPointCollection> Values
        {
            get { return Items.Select(p => p.Value).ToList(); }
        }
        #endregion

        public uint Version
        {
            get { return 2; }
        }

        public void Serialize(IMESSerializer writer)
        {
            writer.Write(ActiveGroupName);
            writer.Write(Items.Count);
            foreach (var kvp in Items)
            {
                writer.Write(kvp.Key);
            }
            foreach (var kvp in Items)
            {
                writer.Write(kvp.Value);
            }
            writer.Write(ShowAll);
        }

        public void Deserialize(IMESDeserializer reader, uint version)
        {
            // The underlying list is cleared without a collection change notification; the
            // re-added pairs go through Add and do raise notifications.
            Items.Clear();
            var active = reader.ReadString();
            var keyList = new List<string>();
            var valueList = new List<SurveyPointCollection>();
            var count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                keyList.Add(reader.ReadString());
            }
            for (int i = 0; i < count; i++)
            {
                valueList.Add(reader.ReadObject<SurveyPointCollection>());
            }
            // Zip pairs the i-th key with the i-th collection, matching the two write loops in
            // Serialize.
            foreach (var kvp in keyList.Zip(valueList, (s, collection) => new KeyValuePair<string, SurveyPointCollection>(s, collection)))
            {
                Add(kvp);
            }
            // If the stored name is not among the read keys, ActivateGroup returns false and
            // leaves the active name as it was.
            ActivateGroup(active);
            // Version 1 data ends here, without the ShowAll flag.
            if (version == 1) return;
            ShowAll = reader.ReadBoolean();
        }
    }
}
