using System;
using System.Collections.Generic;
using DALSARIO.Library.Serialization.Core.Types;
using DALSARIO.Library.Serialization.TypeMapping;
using DALSARIO.MiTS.Common.Data;

namespace DALSARIO.PondCAD.Data
{
    public class LegacyTypeMappings : ITypeMappingsProvider
    {

        public IEnumerable<IMappingDefinition> Definitions
        {
            get
            {
                yield return new TypeMapping(new PureTypeDefinition("DALSARIO.PondCAD.Data.Entities.ESCP.SoilLosses", "PondCAD.Data", new Version(1, 0, 0, 0)), new PureTypeDefinition("DALSARIO.PondCAD.Data.Entities.ESCP.Legacy.SoilLosses", "PondCAD.Data", new Version(1, 0, 0, 0)));
                yield return new TypeMapping(new PureTypeDefinition("DALSARIO.PondCAD.Data.Entities.ESCP.SedimenYields", "PondCAD.Data", new Version(1, 0, 0, 0)), new PureTypeDefinition("DALSARIO.PondCAD.Data.Entities.ESCP.Legacy.SedimenYields", "PondCAD.Data", new Version(1, 0, 0, 0)));
                yield return new TypeMapping(new PureTypeDefinition("DALSARIO.PondCAD.Data.Entities.ESCP.SedimenYieldData", "PondCAD.Data", new Version(1, 0, 0, 0)), new PureTypeDefinition("DALSARIO.PondCAD.Data.Entities.ESCP.Legacy.SedimenYieldData", "PondCAD.Data", new Version(1, 0, 0, 0)));
                yield return new TypeMapping(new PureTypeDefinition("DALSARIO.PondCAD.Data.Entities.ESCP.SoilLossZoneData", "PondCAD.Data", new Version(1, 0, 0, 0)), new PureTypeDefinition("DALSARIO.PondCAD.Data.Entities.ESCP.Legacy.SoilLossZoneData", "PondCAD.Data", new Version(1, 0, 0, 0)));
                yield return new TypeMapping(new PureTypeDefinition("DALSARIO.PondCAD.Data.Entities.ESCP.SoilLossData", "PondCAD.Data", new Version(1, 0, 0, 0)), new PureTypeDefinition("DALSARIO.PondCAD.Data.Entities.ESCP.Legacy.SoilLossData", "PondCAD.Data", new Version(1, 0, 0, 0)));

                // The '+' is the .NET name syntax for a nested type, so this matches the old
                // nested settings class and points it at the standalone PondCADUserSettings.
                yield return new TypeMapping(new PureTypeDefinition("DALSARIO.PondCAD.VM.PondCADInitialization+PondCADUserSettings", "PondCAD.VM", new Version(1, 0, 0, 0)), new PureTypeDefinition("DALSARIO.PondCAD.Data.UserSettings.PondCADUserSettings", "PondCAD.Data", new Version(1, 0, 0, 0)));

            }
        }
    }

}
