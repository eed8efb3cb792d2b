/*
 * Supplies type-name mappings for the serialization library. Each mapping pairs one type
 * definition with another, both given by full type name, assembly name and assembly version.
 */
using System;
using System.Collections.Generic;
using DALSARIO.Library.Serialization.Core.Types;
using DALSARIO.Library.Serialization.TypeMapping;
using DALSARIO.MiTS.Common.Data;

namespace DALSARIO.MiTS.Data
{
    public class LegacyTypeMappings : ITypeMappingsProvider
    {
        public IEnumerable<IMappingDefinition> Definitions
        {
            get
            {
                yield return new TypeMapping(new PureTypeDefinition("DALSARIO.MiTS.Data.Node", "MiTS.Data", new Version(1, 0, 0, 0)),
                    new PureTypeDefinition("DALSARIO.MiTS.Data.DrainNode", "MiTS.Data", new Version(1, 0, 0, 0)));

                yield return new TypeMapping(new PureTypeDefinition("DALSARIO.MiTS.Data.Parameters", "MiTS.Data", new Version(1, 0, 0, 0)),
                    new PureTypeDefinition("DALSARIO.MiTS.Data.Parameters.Parameters", "MiTS.Data", new Version(1, 0, 0, 0)));

                // The first definition names a nested type, with "+" separating it from its
                // containing class. It lies in a different assembly and version from the type it
                // is paired with.
                yield return new TypeMapping(new PureTypeDefinition("DALSARIO.MiTS.VM.MiTSInitialization+MiTSUserSettings", "MiTS.VM", new Version(2, 6, 8, 0)),
                    new PureTypeDefinition("DALSARIO.MiTS.Data.UserSettings.MiTSUserSettings", "MiTS.Data", new Version(1, 0, 0, 0)));
            }
        }
    }
}
