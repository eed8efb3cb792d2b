/*
 * Groups the layers and layout settings used for detailing plans and persists them as one
 * versioned object. The constructor creates every member once; the properties are get-only, so
 * loading passes these same instances to the reader rather than replacing them. Layers exposes
 * only the two Layer objects, not the layout settings.
 */
using System.Collections.Generic;

namespace DALSARIO.LoopWin.Data.Parameters.Detailing
{
    using Library.Serialization;
    using MiTS.Common.Data.Layers;
    using MiTS.Common.Data.Parameters;
    using DALSARIO.LoopWin.Data.Parameters.Detailing;

    public class DetailingLayers : IMESSerializable, ILayers
    {
        #region Constructor

        public DetailingLayers()
        {
            // Each Layer is built here with its name, grey colour and line properties. The table
            // layer also gets a text height of 2000.
            this.Table     = new Layer("KeyPlanTable", System.Windows.Media.Colors.Gray, true)     { LineProperties = new LineProperties(), TextProperties = new TextProperties { Height       = 2000 } };
            this.LineConnect     = new Layer("LineConnect", System.Windows.Media.Colors.Gray, true)     { LineProperties = new LineProperties() };
            this.SchematicLayoutSettings = new LayoutSettings();
            this.KeyplanLayoutSettings   = new LayoutSettings();
        }
        #endregion

        #region Properties

        public LayoutSettings    SchematicLayoutSettings{ get; }

        public LayoutSettings    KeyplanLayoutSettings    { get; }

        public Layer             Table              { get; }

        public Layer LineConnect        { get; }

        /// <summary>
        /// Yields Table, then LineConnect. The layout settings are not layers and are left out.
        /// </summary>
        public IEnumerable<Layer> Layers
        {
            get
            {
                yield return this.Table;
                yield return this.LineConnect;
            }
        }
        #endregion

        #region IMESSerializable
        uint IMESSerializable.Version => 2;

        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(this.Table);
            writer.Write(this.LineConnect);
            writer.Write(this.KeyplanLayoutSettings);
            writer.Write(this.SchematicLayoutSettings);
        }

        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            reader.ReadObject(this.Table);
            reader.ReadObject(this.LineConnect);
            // Version 1 streams end after the two layers, so both layout settings keep their
            // constructor defaults. Keyplan is read before Schematic to match Serialize.
            if (version == 1) return;
            reader.ReadObject(this.KeyplanLayoutSettings);
            reader.ReadObject(this.SchematicLayoutSettings);
        }
        #endregion
    }
}
