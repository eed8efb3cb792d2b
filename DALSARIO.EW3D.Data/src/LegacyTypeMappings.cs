/*
 * Supplies type mappings to the serialization library so that stored type names and assemblies
 * resolve to other types when data is read. Definitions is an iterator, so each enumeration lazily
 * builds new TypeMapping objects. Each mapping pairs one type name and assembly with a second one,
 * and every definition here is at version 1.0.0.0.
 */
using System;
using System.Collections.Generic;
using DALSARIO.Library.Serialization.Core.Types;
using DALSARIO.Library.Serialization.TypeMapping;
using DALSARIO.MiTS.Common.Data;

namespace DALSARIO.EW3D.Data
{
    public class LegacyTypeMappings : ITypeMappingsProvider
    {
        public IEnumerable<IMappingDefinition> Definitions
        {
            get
            {
                // Both the namespace and the assembly change: the EW3D.Data output datum type maps
                // into MiTS.Common.Data.
                yield return new TypeMapping(
                    new PureTypeDefinition("DALSARIO.EW3D.Data.Parameters.Output.DatumParams", "EW3D.Data", new Version(1, 0, 0, 0)),
                    new PureTypeDefinition("DALSARIO.MiTS.Common.Data.Parameters.DatumParams", "MiTS.Common.Data", new Version(1, 0, 0, 0)));

                //Area Element
                yield return new TypeMapping(
                    new PureTypeDefinition("DALSARIO.EW3D.Data.Volume.AreaElementIndices", "EW3D.Data", new Version(1, 0, 0, 0)),
                    new PureTypeDefinition("DALSARIO.EW3D.Data.Volume.AreaElements", "EW3D.Data", new Version(1, 0, 0, 0)));

                // Class name, namespace and assembly all change here.
                yield return new TypeMapping(
                    new PureTypeDefinition("DALSARIO.EW3D.Data.UserSettings.PlatformImport", "EW3D.Data", new Version(1, 0, 0, 0)),
                    new PureTypeDefinition("DALSARIO.MiTS.Common.Data.Parameters.Polygon2DImport", "MiTS.Common.Data", new Version(1, 0, 0, 0)));

                // Only the assembly and namespace change; the class name EWUserSettings stays the
                // same.
                yield return new TypeMapping(
                    new PureTypeDefinition("DALSARIO.EW3D.VM.EWUserSettings", "EW3D.VM", new Version(1, 0, 0, 0)),
                    new PureTypeDefinition("DALSARIO.EW3D.Data.UserSettings.EWUserSettings", "EW3D.Data", new Version(1, 0, 0, 0)));
                
                // Same assembly; only the namespace gains the Entities segment.
                yield return new TypeMapping(
                    new PureTypeDefinition("DALSARIO.EW3D.Data.ContourSettings", "EW3D.Data", new Version(1,0,0,0)), 
                    new PureTypeDefinition("DALSARIO.EW3D.Data.Entities.ContourSettings", "EW3D.Data", new Version(1,0,0,0)));
            }
        }
    }
}
