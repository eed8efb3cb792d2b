/*
 * Supplies the serializer's type mappings, which redirect type names found in stored data to the
 * types that now hold them. Each TypeMapping pairs an old definition (full type name, assembly
 * name, version) with its replacement. The getter is an iterator, so new mapping objects are built
 * on every enumeration, in declaration order.
 */
using System;
using System.Collections.Generic;
using DALSARIO.EW3D.Data.Parameters;
using DALSARIO.Library.Serialization.Core.Types;
using DALSARIO.Library.Serialization.TypeMapping;
using DALSARIO.MiTS.Common.Data;

namespace DALSARIO.Road.Data
{
   public class LegacyTypeMappings : ITypeMappingsProvider
   {
      public IEnumerable<IMappingDefinition> Definitions
      {
         get
         {
            yield return new TypeMapping(
               new PureTypeDefinition("DALSARIO.Road.Data.Parameters.Output.DatumParams", "Road.Data", new Version(1, 0, 0, 0)),
               new PureTypeDefinition("DALSARIO.EW3D.Data.Parameters.Output.DatumParams", "EW3D.Data", new Version(1, 0, 0, 0)));

            // The `1 suffix is the standard .NET marker for a generic type with one type
            // parameter, so this maps the open generic TableParams rather than one closed form of
            // it.
            yield return new TypeMapping(
               new PureTypeDefinition("DALSARIO.Road.Data.Parameters.Output.TableParams`1", "Road.Data", new Version(1, 0, 0, 0)),
               new PureTypeDefinition("DALSARIO.MiTS.Common.Data.Parameters.TableParams`1", "MiTS.Common.Data", new Version(1, 0, 0, 0)));

            yield return new TypeMapping(
               new PureTypeDefinition("DALSARIO.Road.Data.Parameters.Output.TableEntry`1", "Road.Data", new Version(1, 0, 0, 0)),
               new PureTypeDefinition("DALSARIO.MiTS.Common.Data.Parameters.TableEntry`1", "MiTS.Common.Data", new Version(1, 0, 0, 0)));

            // Road project
            yield return new TypeMapping(
               new PureTypeDefinition("DALSARIO.Road.VM.RoadInitialization+RoadUserSettings", "Road.VM", new Version(1, 0, 0, 0)),
               new PureTypeDefinition("DALSARIO.Road.Data.UserSettings.RoadUserSettings", "Road.Data", new Version(1, 0, 0, 0)));

            // A '+' in a .NET type name marks a nested type, so this mapping and the one above
            // move types nested in RoadInitialization and CurveWideningData out to top-level
            // types.
            yield return new TypeMapping(   // In case someone thought that this is a good idea.
               new PureTypeDefinition("DALSARIO.Road.Data.Entities.CurveWidening.CurveWideningData+VehicleType", "Road.Data", new Version(1, 0, 0, 0)),
               new PureTypeDefinition("DALSARIO.Road.Data.Entities.CurveWidening.VehicleType", "Road.Data", new Version(1, 0, 0, 0)));
         }
      }
   }
}
