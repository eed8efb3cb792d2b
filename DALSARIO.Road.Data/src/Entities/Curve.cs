using System;
using DALSARIO.Geometry;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;
using DALSARIO.Road.Data.Entities.Vertical;
using DALSARIO.Utilities;

namespace DALSARIO.Road.Data.Entities
{
   public abstract class Curve<P, L, C> : ObservableObject, IMESSerializable, ICurve<P, L, C> where P : Point where L : ILine<P, L, C> where C : ICurve<P, L,C>
    {
        #region Public Properties

        /// <summary>
        /// Gets or sets the curve point.
        /// </summary>
        /// <value>The curve point.</value>
        public P CurvePoint
        {
            get => Get<P>();
            set => Set(value);
        }

        #region Curve Points

        private L _lineIn;

        /// <summary>
        /// Gets or sets the line in.
        /// </summary>
        /// <value>The line in.</value>
        public L LineIn
        {
            get { return _lineIn; }
            set
            {
                _lineIn = value;
                RaisePropertyChanged("LineIn");

                // For horizontal points the setter stops here; for vertical points it only reads
                // the value back.
                if (typeof(P) != typeof(VerticalPoint))
                    return;

                // ReSharper disable once UnusedVariable
                var addr = LineIn;
            }
        }

        /// <summary>
        /// Sets the line in silent.
        /// </summary>
        /// <param name="lineIn">The line in.</param>
        public void SetLineInSilent(L lineIn)
        {
            // Just direct Ensure we dont' suck up an event
            _lineIn = lineIn;
        }

        public virtual void Halt()
        {
        }

        public virtual void Resume()
        {
        }

        private L _lineOut;

        /// <summary>
        /// Gets or sets the line out.
        /// </summary>
        /// <value>The line out.</value>
        public L LineOut
        {
            get { return _lineOut; }
            set
            {
                _lineOut = value;
                RaisePropertyChanged("LineOut");

                if (typeof (P) != typeof (VerticalPoint))
                    return;

                // ReSharper disable once UnusedVariable
                var addr = LineOut;
            }
        }

        /// <summary>
        /// Sets the line out silent.
        /// </summary>
        /// <param name="lineOut">The line out.</param>
        public void SetLineOutSilent(L lineOut)
        {
            // Just direct Ensure we dont' suck up an event
            _lineOut = lineOut;
        }

        #endregion

        /// <summary>
        /// Called when my property changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="args">The <see cref="PropertyChangedEventArgs"/> instance containing the event data.</param>
        protected override void OnMyPropertyChanged( object sender, System.ComponentModel.PropertyChangedEventArgs args )
        {
            // Setting LineIn or LineOut also points the line back at this curve, keeping both ends
            // of the link consistent. The cast assumes this instance is of type C.
            base.OnMyPropertyChanged( sender, args );

            if ( args.PropertyName == "LineIn" )
            {
                if ( LineIn != null )
                {
                    L a = LineIn;
                    a.CurveOut = (C)(object) this;
                }
            }
            if ( args.PropertyName == "LineOut" )
            {
                if ( LineOut != null )
                {
                    L a = LineOut;
                    a.CurveIn = (C) (object) this;
                }
            }
        }

        #endregion

        public override string ToString()
        {
            return $"Curve [{CurvePoint.Mark}]";
        }

        #region IMESSerializable Members

        /// <summary>
        /// Version 2 stores only the curve point; links to lines are rebuilt from outside rather
        /// than stored.
        /// </summary>
        uint IMESSerializable.Version => 2;

        void IMESSerializable.Serialize( IMESSerializer writer )
        {
            SerializeVer2( writer );
        }

        private void SerializeVer1( IMESSerializer writer )
        {
            writer.Write( CurvePoint );
            writer.Write( LineIn );
            writer.Write( LineOut );
        }

        private void SerializeVer2( IMESSerializer writer )
        {
            writer.Write( CurvePoint );
        }

        /// <summary>
        /// Version 1 data still holds the linked lines, and setting them here fires the
        /// back-linking in OnMyPropertyChanged.
        /// </summary>
        private void DeserializeVer1( IMESDeserializer reader )
        {
            CurvePoint = reader.ReadObject<P>();
            LineIn = reader.ReadObject<L>();
            LineOut = reader.ReadObject<L>();
        }

        private void DeserializeVer2( IMESDeserializer reader )
        {
            CurvePoint = reader.ReadObject<P>();
        }

        void IMESSerializable.Deserialize( IMESDeserializer reader, uint version )
        {
            switch ( version )
            {
                case 1:
                    DeserializeVer1( reader );
                    break;
                case 2:
                    DeserializeVer2( reader );
                    break;
                default:
                    // Versions newer than 2 or equal to 0 are rejected.
                    throw new NotImplementedException( $"{version} is not yet implemented" );
            }
        }

        #endregion
    }
}
