/*
 * Describes one table layer by symbol, description and visibility, and persists it as a versioned
 * binary record. Serialize always writes version 2, while Deserialize also accepts version 1
 * records, which have no symbol.
 */
using System;
using System.IO;
using DALSARIO.Utilities.Converter;
using DALSARIO.Utilities;
using DALSARIO.Utilities.Interface;
using TextEnum = DALSARIO.Parameters.TextEnum;

namespace DALSARIO.Parameters
{
    public class TableLayer:IMESSerialize, IMESCopy<TableLayer>
    {
        public TableLayer()
        {
            LoadDefaults();
        }

        /// <summary>
        /// Text fields start as empty strings because BinaryWriter.Write(string) rejects null; a
        /// new layer is visible.
        /// </summary>
        public void LoadDefaults()
        {
            this.Description = string.Empty;
            this.IsVisible = true;
            this.Symbol = string.Empty;
        }

        public string Symbol { get; set; }
        public string Description { get; set; }
        public bool IsVisible { get; set; }

        /// <summary>
        /// The version 2 layout is the version int, symbol, description and visibility, and
        /// DeserializeVer2 reads it in that same order.
        /// </summary>
        public void Serialize(BinaryWriter bw)
        {
            //Version 2

            bw.Write(2);

            bw.Write(this.Symbol);
            bw.Write(this.Description);
            bw.Write(this.IsVisible);
        }

        /// <summary>
        /// The switch dispatches on the leading version int; unknown versions throw before any
        /// field is read.
        /// </summary>
        public void Deserialize(BinaryReader br)
        {
            int version = br.ReadInt32();

            switch (version)
            {
                case 1:
                    DeserializeVer1(br);
                    break;
                case 2:
                    DeserializeVer2(br);
                    break;
                default:
                    throw new Exception("Invalid Version : DALSARIO.Parameters.ColorLayer.Deserialize");
            }
        }

        /// <summary>
        /// Version 1 records have no symbol, so Symbol keeps whatever value the object already had,
        /// which is an empty string for a newly constructed layer.
        /// </summary>
        private void DeserializeVer1(BinaryReader br)
        {
            Description = br.ReadString();
            IsVisible = br.ReadBoolean();
        }

        private void DeserializeVer2(BinaryReader br)
        {
            Symbol = br.ReadString();
            Description = br.ReadString();
            IsVisible = br.ReadBoolean();
        }

        #region IMESCopy Members

        /// <summary>
        /// Copying in both directions is done by Copy.CopyObject with the source first and the
        /// target second.
        /// </summary>
        public void CopyTo(TableLayer target)
        {
            Utilities.Interface.Copy.CopyObject(this, target);
        }

        public void CopyFrom(TableLayer source)
        {
            Utilities.Interface.Copy.CopyObject(source, this);
        }
        #endregion
    }
}
