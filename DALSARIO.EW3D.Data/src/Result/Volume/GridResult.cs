/*
 * Holds the area elements of a volume grid result. It reads the current list format and also
 * version 1 streams of legacy EWData.AreaOglpl elements, which are converted to the current
 * AreaOglpl type on load.
 */
using DALSARIO.EW3D.Data.Compatibility;
using DALSARIO.EW3D.Data.Volume;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.Library.Serialization;
using DALSARIO.MiTS.Common.Data.Serialization;

namespace DALSARIO.EW3D.Data.Result.Volume
{
    public class GridResult : IMESSerializable
    {
        public IEnumerable<AreaOglpl> AreaElements { get; private set; }

        /// <summary>
        /// Leaves AreaElements null until Deserialize assigns it.
        /// </summary>
        private GridResult() { }

        public GridResult(IEnumerable<AreaOglpl> areaElements)
        {
            // Copies the input into a list, so later changes to the caller's sequence are not seen
            // and it is not re-enumerated.
            AreaElements = areaElements.ToList();
        }

        /// <summary>
        /// Wraps one legacy element as IMESSerializable so that ReadList can read version 1 lists
        /// through LegacySerialization.
        /// </summary>
        class OldAreaElementSerializationWrapper : IMESSerializable
        {
            public EWData.AreaOglpl Element { get; set; }

            uint IMESSerializable.Version => 1;

            void IMESSerializable.Serialize(IMESSerializer writer)
            {
                LegacySerialization.Write(writer, Element);
            }

            void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
            {
                Element = LegacySerialization.Read<EWData.AreaOglpl>(reader);
            }
        }

        uint IMESSerializable.Version => 2;

        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(AreaElements.ToList());
        }

        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            if (version == 1)
            {
                var areaConverter = new AreaOglplConverter();

                var oldElements = reader.ReadList<OldAreaElementSerializationWrapper>();
                AreaElements = oldElements.Select(w => areaConverter.Convert(w.Element)).ToList();
            }
            else
            {
                // The null-conditional operator keeps AreaElements null if ReadList returns null.
                AreaElements = reader.ReadList<EW3D.Data.Volume.AreaOglpl>()?.ToList();
            }
        }
    }
}
