/*
 * Keeps a single API key that is persisted only in encrypted form. Serialize encrypts it with a
 * constant key before writing, and Deserialize decrypts the stored string with the same key.
 */
using System;
using Crypto = DALSARIO.Utilities.Crypography;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;

namespace DALSARIO.EW3D.Data.UserSettings
{
    public class GoogleEarthUserSettings : ObservableObject, IMESSerializable
    {
        private const string EncyrptionKey = "ENCRYPTION_KEY_PLACEHOLDER_32CHR";
        public string APIKey
        {
            get => this.Get<string>();
            set => this.Set(value);
        }

        public uint Version => 1;

        public void Deserialize(IMESDeserializer reader, uint version)
        {
            var encrypedApiKey = reader.ReadString();
            // If decryption throws, the exception is swallowed and APIKey keeps its previous
            // value.
            try
            {
                this.APIKey = Crypto.AesOperation.DecryptString(EncyrptionKey, encrypedApiKey);
            }
            catch { }
        }

        public void Serialize(IMESSerializer writer)
        {
            var encrypedApiKey = Crypto.AesOperation.EncryptString(EncyrptionKey, this.APIKey);
            writer.Write(encrypedApiKey);
        }
    }
}
