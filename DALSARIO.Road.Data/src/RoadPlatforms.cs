/*
 * Keeps road platforms both as a flat platform collection and grouped by string key, so a whole
 * group can be added, replaced or removed at once. Each added platform is flagged as a road
 * platform. When SlopeProperties is set, each platform also gets a copy of those slopes on every
 * edge. Serialization stores only the keyed groups and rebuilds the flat list by re-adding them.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using DALSARIO.EW3D.Data;
using DALSARIO.EW3D.Data.Entities;
using DALSARIO.Library.Serialization;
using Platform = DALSARIO.EW3D.Data.Entities.Platform;

namespace DALSARIO.Road.Data
{
   public class RoadPlatforms : PlatformCollection, IMESSerializable       
   {
     
      SlopeProperties _slope;

      private readonly Dictionary<string, IList<Platform>> _dictionary
         = new Dictionary<string, IList<Platform>>();


      public IDictionary<string, IList<Platform>> Data => _dictionary;
      /// <summary>
      /// Throws KeyNotFoundException for an unknown key, as do Remove and Replace.
      /// </summary>
      public IEnumerable<Platform> this[string key] => _dictionary[key];

      public RoadPlatforms()
      {
         CollectionChanged += RoadPlatforms_CollectionChanged;
      }

      private void RoadPlatforms_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
      {
      }

      public SlopeProperties SlopeProperties
      {
         get { return _slope; }
         set
         {
            _slope = value;

            // A null value leaves existing edge slopes as they are.
            if (SlopeProperties == null) return;
            foreach (var pl in this)
            {
               UpdateSlopeProperties(pl);
            }
         }
      }
      public void AddAll(IEnumerable<KeyValuePair<string, IList<Platform>>> platformGroups)
      {

         var p = platformGroups as KeyValuePair<string, IList<Platform>>[] ?? platformGroups.ToArray();
         foreach (var sp in p)
         {
            // Unlike Add, groups added here keep their Mark as given and have
            // AlwaysShowPlatformMarkHeight turned off.
            _dictionary.Add(sp.Key, sp.Value.ToList());
            foreach (var pl in _dictionary[sp.Key])
            {
               pl.IsRoadPlatform = true;
               UpdateSlopeProperties(pl);
               SetShowPlatformMarkProperty(pl);
            }
         }
         AddRange(p.SelectMany(g => _dictionary[g.Key]));
      }

      public void Add(string key, IEnumerable<Platform> platforms)
      {
         var platformArray = platforms as Platform[] ?? platforms.ToArray();
         // A duplicate key throws here, before anything reaches the flat collection.
         _dictionary.Add(key, platformArray.ToList());

         foreach (var pl in _dictionary[key])
         {
            // A platform without a mark takes the group key; for example, two unmarked platforms
            // added under "A" both get Mark "A".
            if (pl.Mark == null) pl.Mark = key;
            pl.IsRoadPlatform = true;
            UpdateSlopeProperties(pl);
         }
         AddRange(platformArray);
      }

      private void SetShowPlatformMarkProperty(Platform pl)
      {
         pl.DisplayProperties.AlwaysShowPlatformMarkHeight = false;
      }

      private void UpdateSlopeProperties(Platform pl)
      {
         if (SlopeProperties == null) return;
         foreach (var edge in pl.Edges)
         {
            // Each edge gets its own copy, so later edits to the collection's SlopeProperties
            // object do not reach the edges until the setter runs again.
            edge.Slope = new SlopeProperties
            {
               CutRatio = SlopeProperties.CutRatio,
               FillRatio = SlopeProperties.FillRatio,
               SlopeInRatio = SlopeProperties.SlopeInRatio,
               Direction = SlopeProperties.Direction
            };
         }
      }

      public void Replace(string key, IEnumerable<Platform> platforms)
      {
         Remove(key);
         Add(key, platforms);
      }

      public void Remove(string key)
      {
         foreach (var pl in _dictionary[key])
         {
            Remove(pl);
         }
         _dictionary.Remove(key);
      }

      protected override void ClearItems()
      {
         _dictionary.Clear();
         base.ClearItems();
      }

      uint IMESSerializable.Version
      {
         get { return 1; }
      }

      void IMESSerializable.Serialize(IMESSerializer writer)
      {
         writer.Write(Data.ToDictionary(d => d.Key, d => d.Value.ToList()));
      }

      void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
      {
         Clear();
         foreach (var kv in reader.ReadDictionary<string, List<Platform>>())
         {
            // Re-adding through Add reapplies the road flag, missing marks and any current slope
            // properties.
            Add(kv.Key, kv.Value);
         }
      }
   }
}
