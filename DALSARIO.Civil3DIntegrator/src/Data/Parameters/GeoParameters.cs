/*
 * Defines CAD settings: a path to a 3D drawing and a list of selectable layers, each storing its
 * name, a selected flag and a read-only flag. The layer list is seeded from the names of two
 * LayerNames enums, one in the EW3D namespace and one brought in by the static using. Every seeded
 * layer starts selected and editable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Autodesk.AutoCAD.DatabaseServices;
using DALSARIO.EW3D.Data.Parameters.Layers;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;
using static DALSARIO.MiTS.Data.Parameters.ThreeDLayers;
using DALSARIO.Utilities.Utils;

namespace DALSARIO.Civil3DIntegrator.Data.Parameters
{
    public class CADLayer : IMESSerializable
    {
        public string LayerName { get; set; }

        public bool IsSelected { get; set; }

        public bool IsReadOnly { get; set; }

        public void Serialize(IMESSerializer writer)
        {
            writer.Write(LayerName);
            writer.Write(IsSelected);
            writer.Write(IsReadOnly);
        }

        public void Deserialize(IMESDeserializer reader, uint version)
        {
            LayerName = reader.ReadString();
            IsSelected = reader.ReadBoolean();
            IsReadOnly = reader.ReadBoolean();
        }

        public uint Version => 1;

        public CADLayer()
        {

        }
    }

    public class CADSettings:IMESSerializable
    {
        public string ThreeDDWGPath { get; set; }

        /// <summary>
        /// This property has only a getter and is filled in the constructor, so Deserialize reads
        /// into this same list instead of assigning a new one.
        /// </summary>
        public List<CADLayer> Layers { get; }

        private static List<CADLayer> CreateLayers()
        {
            List<string> layers = new List<string>();

            layers.AddRange(EnumUtils.GetNames<EW3D.Data.Parameters.Layers.ThreeDLayers.LayerNames>().ToArray());
            // Names from both enums go into one list without removing duplicates, so a name
            // present in both enums appears twice.
            layers.AddRange(EnumUtils.GetNames<LayerNames>().ToArray());

            return layers.Select(layer => new CADLayer()
            {
                LayerName = layer,
                IsReadOnly = false,
                IsSelected = true,
            }).ToList();
        }

        public CADSettings()
        {
            Layers = CreateLayers();
        }

        #region Serialization
        /// <summary>
        /// Layers are written before the path, and reading has to follow that order.
        /// </summary>
        public void Serialize(IMESSerializer writer)
        {
            writer.Write(Layers);
            writer.Write(ThreeDDWGPath);
        }

        public void Deserialize(IMESDeserializer reader, uint version)
        {
            reader.ReadListIntoCollection(Layers);
            ThreeDDWGPath = reader.ReadString();
        }

        public uint Version => 1;
        #endregion
    }
}
