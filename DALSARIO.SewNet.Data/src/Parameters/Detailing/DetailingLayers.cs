/*
 * Holds the three drawing layers used for detailing output, plus layout settings, and fixes their
 * default colours, visibility and text heights in the constructor. Layers hands the three layers
 * to callers as one sequence. The serializer methods write and read all four members in one fixed
 * order. Data stored at version 1 stops after the layers, so LayoutSettings then keeps its
 * constructor defaults.
 */
using System.Collections.Generic;
using DALSARIO.MiTS.Common.Data.Parameters;
using DALSARIO.Library.Serialization;
using DALSARIO.MiTS.Common.Data.Layers;
using System.Windows.Media;
using DALSARIO.Parameters;

namespace DALSARIO.SewNet.Data.Parameters.Detailing
{
    public class DetailingLayers: IMESSerializable, ILayers
    {
        public DetailingLayers()
        {
             // Both table layers get a text height of 2000, while LineConnect is given line
             // properties only and no TextProperties.
             Table = new Layer("Table", Colors.White, true) { LineProperties = new LineProperties(), TextProperties = new TextProperties {Height = 2000} };
             KeyPlanTable = new Layer("KeyPlanTable", Colors.Gray, true) { LineProperties = new LineProperties(), TextProperties = new TextProperties {Height = 2000} };
             LineConnect = new Layer("LineConnect", Colors.Gray, true) {LineProperties = new LineProperties()};
             LayoutSettings = new LayoutSettings();
        }

        #region Properties

        public Layer Table { get; }

        public Layer KeyPlanTable { get; }

        public Layer LineConnect { get; }

        public LayoutSettings LayoutSettings { get; }
        
        #endregion

        /// <summary>
        /// Yields the layers in a fixed order, Table first; LayoutSettings is not a layer and is
        /// left out.
        /// </summary>
        public IEnumerable<Layer> Layers
        {
            get
            {
                yield return Table;
                yield return KeyPlanTable;
                yield return LineConnect;
            }
        }

        #region IMESSerializable Members

        /// <summary>
        /// Version 2 is the first to carry LayoutSettings, which is why Deserialize returns early
        /// for version 1.
        /// </summary>
        uint IMESSerializable.Version { get { return 2; } }

        /// <summary>
        /// The write order must match Deserialize exactly, since the reader reads members back by
        /// position.
        /// </summary>
        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(Table);
            writer.Write(KeyPlanTable);
            writer.Write(LineConnect);
            writer.Write(LayoutSettings);
        }

        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            // The result of ReadObject is not assigned here, so the get-only instances made in the
            // constructor are the ones kept.
            reader.ReadObject(Table);
            reader.ReadObject(KeyPlanTable);
            reader.ReadObject(LineConnect);
            // Version 1 data ends here, so LayoutSettings keeps the values given in the
            // constructor.
            if (version == 1) { return; }
            reader.ReadObject(LayoutSettings);
        }

        #endregion
    }
}
