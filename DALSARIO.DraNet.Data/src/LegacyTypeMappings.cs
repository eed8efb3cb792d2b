/*
 * Supplies pairs of serialized type definitions that map an old type name and assembly onto the
 * type now used, so that older saved files can still be read. Each pair gives the full type name,
 * the assembly name and a version, old first and new second. Some pairs move a type into another
 * assembly, for example from DraNet.VM into DraNet.Data.
 */
using DALSARIO.Library.Serialization.Core.Types;
using DALSARIO.Library.Serialization.TypeMapping;
using DALSARIO.MiTS.Common.Data;
using System;
using System.Collections.Generic;

namespace DALSARIO.DraNet.Data
{
    #pragma warning disable 1591
    public class LegacyTypeMappings : ITypeMappingsProvider
    {
        public IEnumerable<IMappingDefinition> Definitions
        {
            get
            {
                // Each mapping is old definition first and replacement second. All the definitions
                // shown use version 1.0.0.0.
                yield return new TypeMapping(new PureTypeDefinition("DALSARIO.DraNet.Data.Parameters.Input", "DraNet.Data", new Version(1, 0, 0, 0)), new PureTypeDefinition("DALSARIO.DraNet.Data.Parameters.InputParams", "DraNet.Data", new Version(1, 0, 0, 0)));
                yield return new TypeMapping(new PureTypeDefinition("DALSARIO.DraNet.Data.UserSettings.CatchmentImport", "DraNet.Data", new Version(1, 0, 0, 0)), new PureTypeDefinition("DALSARIO.MiTS.Common.Data.UserSettings.Polygon2DImport", "MiTS.Common.Data", new Version(1, 0, 0, 0)));

                yield return new TypeMapping(new PureTypeDefinition("DALSARIO.DraNet.Data.DrainConstraintType", "DraNet.Data", new Version(1, 0, 0, 0)), new PureTypeDefinition("DALSARIO.Networks.Data.ConstraintType", "Networks", new Version(1, 0, 0, 0)));
                yield return new TypeMapping(new PureTypeDefinition("DALSARIO.DraNet.VM.DraNetUserSettings", "DraNet.VM", new Version(1, 0, 0, 0)), new PureTypeDefinition("DALSARIO.DraNet.Data.UserSettings.DraNetUserSettings", "DraNet.Data", new Version(1, 0, 0, 0)));
            }
        }
    }
    #pragma warning restore 1591
}
