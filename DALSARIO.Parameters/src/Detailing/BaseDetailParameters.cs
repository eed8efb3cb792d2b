/*
 * Provides a shared base for detailing parameter sets whose text layers and line layers are keyed
 * by two enum types, together with a versioned binary format for those layers. Serialize writes
 * version 1 and then both dictionaries through DictSerialization, which records each layer's key,
 * its runtime type name and its own data. Deserialize reads both dictionaries into new ones.
 * ReplaceWithNewLayers then overwrites only keys the current dictionaries already hold, so a
 * derived class must fill TextLayers and LineLayers before loading. TextDetailLayerUpdate applies
 * one width factor, taken from the two scale factors, to every text layer.
 */
using DALSARIO.Parameters.DraNet;
using DALSARIO.Parameters.EW3D;
using DALSARIO.Utilities;
using DALSARIO.Utilities.Interface;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
namespace DALSARIO.Parameters.Detailing
{
    /// <summary>
    /// T keys the text layers and U keys the line layers; both must be enums, because
    /// DictSerialization casts the keys to and from int.
    /// </summary>
    public abstract class BaseDetailParameters<T, U> : IParameter<BaseDetailParameters<T, U>>, ICutSectionParameter where T : struct, Enum where U : struct, Enum
    {
        #region General Parameters (Version 0)        
        [Browsable(false)]
        public Dictionary<T, DetailTextLayer> TextLayers { get; protected set; }

        [Browsable(false)]
        public Dictionary<U, DetailLineLayer> LineLayers { get; protected set; }

        /// <summary>
        /// The base Serialize does not write SolidLayers.
        /// </summary>
        [Browsable(false)]
        public Dictionary<DraNet.SolidLayerEnum,DetailSolidLayer> SolidLayers { get; protected set; }
        
        /// <summary>
        /// The base Serialize stores none of the scalar properties or CutSectionLabelOrder; a
        /// derived override must write them if they need to persist.
        /// </summary>
        [Browsable(false)]
        public virtual int ValueDisplay { get; set; }
        
        [Browsable(false)]
        public virtual double HorizontalScale { get; set; }

        [Browsable(false)]
        public virtual double VerticalScale { get; set; }

        [Browsable(false)]
        public virtual bool AutoDatum { get; set; }
        
        [Browsable(false)]
        public virtual double DatumLevel { get; set; }

        [Browsable(false)]
        public virtual double SplitLevel { get; set; }

        [Browsable(false)]
        public virtual List<CutSectionLabel> CutSectionLabelOrder { get; set; }

        #endregion
        /// <summary>
        /// Derived classes supply the default contents. The protected constructor does not call
        /// this method, so the dictionaries stay null until a derived class sets them.
        /// </summary>
        public abstract void LoadDefaults();

        [Browsable(false)]
        int VersionBase => 1;

        public virtual void Serialize(BinaryWriter writer)
        {
            writer.Write(VersionBase);

            if(VersionBase == 1)
                Serialize1(writer);
            else
                throw new SerializeVersionNotFound(VersionBase);
        }

        private void Serialize1(BinaryWriter writer)
        {
            // Text layers come before line layers, which is the order deserialize1 reads them
            // back.
            DictSerialization<T, DetailTextLayer>.Serialization(TextLayers, writer);         
            DictSerialization<U, DetailLineLayer>.Serialization(LineLayers, writer);
        }


        public virtual void Deserialize(BinaryReader reader)
        {
            int version = reader.ReadInt32();

            // Only version 1 is accepted; any other value throws SerializeVersionNotFound before
            // any layer is read.
            switch (version)
            {
                case 1:
                    deserialize1(reader);
                    break;

                default:
                    throw new SerializeVersionNotFound(VersionBase);
            }
        }

        private void deserialize1(BinaryReader reader)
        {
            // Both dictionaries are read completely before any replacement runs, so an exception
            // while reading leaves the current layers unchanged.
            var loadTextLayers = DictSerialization<T, DetailTextLayer>.Deserialization(reader);
            var loadLineLayers = DictSerialization<U, DetailLineLayer>.Deserialization(reader);            

            // Loaded keys that the target dictionary lacks are dropped, and a null target
            // dictionary throws NullReferenceException here.
            DictSerialization<T, DetailTextLayer>.ReplaceWithNewLayers(loadTextLayers, TextLayers);
            DictSerialization<U, DetailLineLayer>.ReplaceWithNewLayers(loadLineLayers, LineLayers);
        }

        public void CopyTo(BaseDetailParameters<T, U> target)
        {
            Copy.CopyObject(this, target);
        }

        public void CopyFrom(BaseDetailParameters<T, U> source)
        {
            Copy.CopyObject(source, this);
        }
        protected BaseDetailParameters()
        {

        }
    }

    public static class TextDetailLayerUpdate<T> where T : struct
    {
        /// <summary>
        /// Example: a verticalFactor of 1 and a horizontalFactor of 2 set WidthFactor to 0.5 on
        /// every layer. A horizontalFactor of zero gives an infinite or NaN factor through double
        /// division instead of an exception.
        /// </summary>
        public static void NormalizeText(Dictionary<T, DetailTextLayer> textLayers, double horizontalFactor, double verticalFactor)
        {
            double widthFactor = verticalFactor / horizontalFactor;

            foreach (var textItem in textLayers)
            {
                textItem.Value.WidthFactor = widthFactor;
            }
        }


    }
    public static class DictSerialization<T,V>  where T: struct where V: DetailLayer
    {
        public static Dictionary<T, V> Deserialization(BinaryReader reader)
        {
            // Stored type names are looked up only in the assembly that defines V.
            var layerAssembly = typeof(V).Assembly;

            var loadLayers = new Dictionary<T, V>();
            int count = reader.ReadInt32();

            for (int i = 0; i < count; i++)
            {
                int enumLine = reader.ReadInt32();
                string typeName = reader.ReadString();
                // Throws if that assembly has no type with this name; the match is case-sensitive.
                Type layerType = layerAssembly.GetType(typeName, true, false);
                // Rejects abstract types and types not derived from V before any instance is
                // created.
                if (layerType.IsAbstract || !typeof(V).IsAssignableFrom(layerType))
                    throw new InvalidDataException("Unexpected layer type : " + typeName);
                // The layer type must have a public parameterless constructor.
                var newLayer = (V)Activator.CreateInstance(layerType);
                newLayer.Deserialize(reader);
                // The int key is unboxed into T, and a repeated key makes Add throw
                // ArgumentException.
                loadLayers.Add((T)(object)enumLine, newLayer);
            }


            return loadLayers;
        }

        public static void Serialization(Dictionary<T, V> dictionaries, BinaryWriter writer)
        {
            writer.Write(dictionaries.Count);
            foreach (var pair in dictionaries)
            {
                // Boxing and then casting to int works only when T's underlying type is int; an
                // enum with another base type throws InvalidCastException.
                writer.Write((int)(object)pair.Key);
                // The full runtime type name is written so that Deserialization can recreate a
                // derived layer type instead of just V.
                writer.Write(pair.Value.GetType().ToString());
                pair.Value.Serialize(writer);
            }
        }

        /// <summary>
        /// T0 and W are independent of the class's T and V. Entries in newLayers whose key is
        /// absent from originalLayers are skipped, so a load can replace layers but never add them.
        /// </summary>
        public static void ReplaceWithNewLayers<T0,W>(Dictionary<T0, W> newLayers, Dictionary<T0, W> originalLayers) where T0: struct, Enum where W: DetailLayer
        {
            foreach (var layerItem in newLayers)
            {
                if (originalLayers.ContainsKey(layerItem.Key))
                {
                    originalLayers[layerItem.Key] = layerItem.Value;
                }
            }
        }


    }
}
