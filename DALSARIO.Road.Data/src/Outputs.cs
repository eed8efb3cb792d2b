/*
 * Holds a road project's computed outputs, the platform groups and the earthworks results, and
 * serializes them. Any change to the platform collection discards the stored slope result.
 */
using System.Collections.Specialized;
using DALSARIO.EW3D.Data;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;

namespace DALSARIO.Road.Data
{
   public class Outputs : ObservableObject, IMESSerializable
   {
      public Outputs()
      {
         EarthWorksResults = new ProjectResult();
         Platforms = new RoadPlatforms();
      }

      public RoadPlatforms Platforms
      {
         get { return Get<RoadPlatforms>(); }
         private set
         {
            Set(value);
            // Because the subscription is made in the setter, every collection assigned gets the
            // reset handler, including one read during deserialization.
            value.CollectionChanged += OnPlatformsChanged;
         }
      }

      private void OnPlatformsChanged(object sender, NotifyCollectionChangedEventArgs e)
      {
         EarthWorksResults.Slopes = default(Result<EW3D.Data.Result.Slopes>);
      }

      public ProjectResult EarthWorksResults
      {
         get { return Get<ProjectResult>(); }
         private set { Set(value); }
      }

      uint IMESSerializable.Version
      {
         get { return 2; }
      }

      void IMESSerializable.Serialize(IMESSerializer writer)
      {
         writer.Write(Platforms);
         writer.Write(EarthWorksResults);
      }

      void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
      {
         // A null platform object from the reader is replaced by an empty collection, so the
         // setter always has a collection to subscribe to.
         Platforms = reader.ReadObject<RoadPlatforms>() ?? new RoadPlatforms();

         // Version 1 streams end after the platforms, so EarthWorksResults then keeps the empty
         // ProjectResult made by the constructor.
         if (version == 1) return;

         EarthWorksResults = reader.ReadObject<ProjectResult>();
      }
   }
}
