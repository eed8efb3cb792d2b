/*
 * Holds rainfall design data: the chosen MSMA edition and the IDF dataset in use. One backing
 * field per edition keeps a dataset, and changing DesignEdition swaps IDF between them after
 * storing the current one in its own field, so switching back restores earlier edits.
 * Serialization stores the edition and then the active dataset.
 */
using System.ComponentModel;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;
using DALSARIO.PondCAD.Engine;
using DALSARIO.Parameters.PondCAD;

namespace DALSARIO.DraNet.Data.IDF
{
    public class RainfallData : ObservableObject, IMESSerializable
    {
        private IDFDataMSMA1 _idf1;
        private IDFDataMSMA2 _idf2;

        /// <summary>
        /// Starts on the 2nd-edition dataset; the 1st-edition dataset is created lazily on the
        /// first switch to that edition.
        /// </summary>
        public RainfallData()
        {           
            _idf2 = new IDFDataMSMA2();
            IDF = _idf2;
            DesignEdition = MSMA._2nd_Edition;
        }

        public MSMA DesignEdition
        {
            get => Get<MSMA>();
            set => Set(value);
        }

        public void AddARIEvents(string eventName, ARIValues ari)
        {
            IDF.AddARIEvents(eventName, ari);
        }

        public IDFData IDF
        {
            get => Get<IDFData>();
            set => Set(value);
        }

        [Delegator("IDF", "DataMonitor")]
        [Delegator("IDF", "")]
        public object IDFDataMonitor
        {
            get { return null; }
        }

        protected override void OnMyPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            base.OnMyPropertyChanged(sender, args);
            if (args.PropertyName == "DesignEdition")
            {
                if (DesignEdition == MSMA._1st_Edition)
                {
                    if (_idf1 == null)
                    {
                        _idf1 = new IDFDataMSMA1();
                    }

                    // The cast expects IDF to still hold the 2nd-edition dataset, which it is
                    // stored back into before IDF changes.
                    _idf2 = (IDFDataMSMA2) IDF;
                    IDF = _idf1;
                }
                else if (DesignEdition == MSMA._2nd_Edition)
                {
                    if (_idf2 == null)
                    {
                        _idf2 = new IDFDataMSMA2();
                    }

                    // The reverse of the swap above: the 1st-edition dataset is kept for a later
                    // switch back.
                    _idf1 = (IDFDataMSMA1) IDF;
                    IDF = _idf2;
                }
            }
        }

        #region Serialize/Deserialize

        public uint Version
        {
            get { return 1; }
        }

        public void Serialize(IMESSerializer writer)
        {
            writer.Write(DesignEdition);
            writer.Write(IDF);
        }

        /// <summary>
        /// Reads in the order Serialize writes; IDF is set after DesignEdition, so the read dataset
        /// replaces whatever the edition setting left in IDF.
        /// </summary>
        public void Deserialize(IMESDeserializer reader, uint version)
        {
            DesignEdition = reader.ReadEnum<MSMA>();
            IDF = reader.ReadObject<IDFData>();
        }

        #endregion
    }
}
