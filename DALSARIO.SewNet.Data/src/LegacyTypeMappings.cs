/*
 * Provides serialization type mappings that redirect two older type names, with their assembly and
 * version, to the types they now resolve to, so data saved under the old names can still be read.
 * The sequence is rebuilt lazily on each enumeration.
 */
using DALSARIO.Library.Serialization.Core.Types;
using DALSARIO.Library.Serialization.TypeMapping;
using DALSARIO.MiTS.Common.Data;
using System;
using System.Collections.Generic;

namespace DALSARIO.SewNet.Data
{
    public class LegacyTypeMappings : ITypeMappingsProvider
    {
        public IEnumerable<IMappingDefinition> Definitions
        {
            get
            {
                yield return new TypeMapping(new PureTypeDefinition("DALSARIO.SewNet.Data.Entities.SewerConstraintType", "SewNet.Data", new Version(1, 0, 0, 0)), new PureTypeDefinition("DALSARIO.Networks.Data.ConstraintType", "Networks", new Version(1, 0, 0, 0)));
                yield return new TypeMapping(new PureTypeDefinition("DALSARIO.SewNet.VM.SewNetInitialization+SewNetUserSettings", "SewNet.VM", new Version(1, 0, 0, 0)), new PureTypeDefinition("DALSARIO.SewNet.Data.UserSettings.SewNetUserSettings", "SewNet.Data", new Version(1, 0, 0, 0)));
            }
        }
    }
}
