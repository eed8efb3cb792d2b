/*
 * Builds the XML serializer used to read project files, with legacy type mappings pooled from each
 * module's data library.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using DALSARIO.DraNet.Data;
using DALSARIO.EW3D.Data;
using DALSARIO.Library.Serialization;
using DALSARIO.Library.Serialization.Core;
using DALSARIO.Library.Serialization.TypeMapping;
using DALSARIO.Library.Serialization.XML;
using DALSARIO.LoopWin.Data;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.Data.Serialization;
using DALSARIO.PondCAD.Data;
using DALSARIO.Road.Data;
using DALSARIO.SewNet.Data;


namespace DALSARIO.Civil3DIntegrator
{
    public static class SerializerInitializer
    {
        public static Serializer<XContainer, XContainer> Init()
        {
            // SelectMany flattens the Definitions of all eight providers into one sequence in the
            // order listed, so the resulting LegacyMapping covers older type names from every
            // module.
            var legacyMapping = new LegacyMapping(new List<ITypeMappingsProvider>
                    {   new MiTS.Common.Data.LegacyTypeMappings(),
                        new Road.Data.LegacyTypeMappings(),
                        new EW3D.Data.LegacyTypeMappings(),
                        new LoopWin.Data.LegacyTypeMappings(),
                        new DraNet.Data.LegacyTypeMappings(),
                        new SewNet.Data.LegacyTypeMappings(),
                        new MiTS.Data.LegacyTypeMappings(),
                        new PondCAD.Data.LegacyTypeMappings()
                    }.SelectMany(m => m.Definitions));

            var config = new XMLSerializationConfig();
            return new Serializer<XContainer, XContainer>(config, null, legacyMapping);
        }

    }
}
