/*
 * Holds the user's default running-network setting as an observable property. LoadDefaults sets
 * it, and the constructor calls LoadDefaults. The setting is saved as a single object at version
 * 1. Unlike the other parameter classes, the serializer members are public, and Deserialize
 * assigns the read result back through the property setter.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;

namespace DALSARIO.SewNet.Data.Parameters
{
    public class UserDefaultSetting : ObservableObject, IMESSerializable
    {
        public UserDefaultSetting()
        {
            LoadDefaults();
        }

        /// <summary>
        /// Replaces RunningNetwork with a new default instance; calling it again resets the
        /// setting.
        /// </summary>
        public void LoadDefaults()
        { 
            RunningNetwork = new Networks.Data.RunningNetwork();
        }
        
        #region IMESSerializable Members

        public uint Version
        {
            get { return 1; }
        }
        
        public void Serialize(IMESSerializer writer)
        {
            writer.Write(RunningNetwork);
        }
        
        public void Deserialize(IMESDeserializer reader, uint version)
        {
            // The object returned by ReadObject is assigned back through the setter rather than
            // discarded.
            RunningNetwork = reader.ReadObject(RunningNetwork);
        }

        #endregion
        
        #region Binding Properties
        
        /// <summary>
        /// Stored in the ObservableObject keyed store under the name "RunningNetwork".
        /// </summary>
        public Networks.Data.RunningNetwork RunningNetwork
        {
            get { return Get<Networks.Data.RunningNetwork>("RunningNetwork"); }
            set { Set(value, "RunningNetwork"); }
        }

        #endregion
    }
}
