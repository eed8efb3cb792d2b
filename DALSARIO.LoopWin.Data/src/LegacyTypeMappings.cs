using System;
using System.Collections.Generic;
using DALSARIO.Library.Serialization.Core.Types;
using DALSARIO.Library.Serialization.TypeMapping;
using DALSARIO.MiTS.Common.Data;

namespace DALSARIO.LoopWin.Data
{
    public class LegacyTypeMappings : ITypeMappingsProvider
    {
        public IEnumerable<IMappingDefinition> Definitions
        {
            get
            {
                // The first four mappings differ only in namespace: names under Parameters are
                // redirected to Parameters.Detailing, keeping the assembly and version.
                yield return new TypeMapping(
                    new PureTypeDefinition(
                        "DALSARIO.LoopWin.Data.Parameters.DetailingLayers", "LoopWin.Data", new Version(1, 0, 0, 0)),
                    new PureTypeDefinition(
                        "DALSARIO.LoopWin.Data.Parameters.Detailing.DetailingLayers", "LoopWin.Data", new Version(1, 0, 0, 0))
                );

                yield return new TypeMapping(
                    new PureTypeDefinition(
                        "DALSARIO.LoopWin.Data.Parameters.DetailingParams", "LoopWin.Data", new Version(1, 0, 0, 0)),
                    new PureTypeDefinition(
                        "DALSARIO.LoopWin.Data.Parameters.Detailing.DetailingParams", "LoopWin.Data", new Version(1, 0, 0, 0))
                );

                yield return new TypeMapping(
                    new PureTypeDefinition(
                        "DALSARIO.LoopWin.Data.Parameters.DetailingTable", "LoopWin.Data", new Version(1, 0, 0, 0)),
                    new PureTypeDefinition(
                        "DALSARIO.LoopWin.Data.Parameters.Detailing.DetailingTable", "LoopWin.Data", new Version(1, 0, 0, 0))
                );

                yield return new TypeMapping(
                    new PureTypeDefinition(
                        "DALSARIO.LoopWin.Data.Parameters.DetailingTableEntry", "LoopWin.Data", new Version(1, 0, 0, 0)),
                    new PureTypeDefinition(
                        "DALSARIO.LoopWin.Data.Parameters.Detailing.DetailingTableEntry", "LoopWin.Data", new Version(1, 0, 0, 0))
                );

                // Redirects a nested type, written with the + separator, from the LoopWin.VM
                // assembly to a top-level type in LoopWin.Data.
                yield return new TypeMapping(
                    new PureTypeDefinition(
                        "DALSARIO.LoopWin.VM.LoopWinInitialization+LoopWinUserSettings", "LoopWin.VM",
                        new Version(1, 0, 0, 0)),
                    new PureTypeDefinition(
                        "DALSARIO.LoopWin.Data.UserSettings.LoopWinUserSettings", "LoopWin.Data", new Version(1, 0, 0, 0))
                );
            }
        }
    }
}
