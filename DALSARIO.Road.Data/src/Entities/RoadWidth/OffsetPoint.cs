/*
 * Holds a width at a chainage as an observable, serializable pair, written and read as two
 * doubles, chainage first and then width.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;

namespace DALSARIO.Road.Data.Entities.RoadWidth
{
    public class OffsetPoint : ObservableObject, IMESSerializable
    {
        public OffsetPoint()
        {
        }

        public OffsetPoint(double chainage, double width)
        {
            Chainage = chainage;
            Width = width;
        }
        /// <summary>
        /// Chainage lives in a plain field, not in the Get/Set store, so SetCHSilent can change it
        /// without raising a notification.
        /// </summary>
        double _chainage;

        /// <summary>
        /// Replaces the chainage without raising a Chainage change notification, unlike the
        /// Chainage setter.
        /// </summary>
        public void SetCHSilent(double _ch)
        {
            _chainage = _ch;
        }

        public double Chainage
        {
            get { return this._chainage; }
            set
            {
                this._chainage = value;
                RaisePropertyChanged("Chainage");
            }
        }

        public double Width { get { return Get<double>(); } set { Set(value); } }

        public override string ToString()
        {
            // For example, a chainage of 12.5 and a width of 3.6 give "12.5: 3.6".
            return string.Format("{0}: {1}", Chainage, Width);
        }

        #region IMESSerializable

        uint IMESSerializable.Version => 1;

        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(Chainage);
            writer.Write(Width);
        }

        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            Chainage = reader.ReadDouble();
            Width = reader.ReadDouble();
        }

        #endregion
    }
}
