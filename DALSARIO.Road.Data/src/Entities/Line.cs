/*
 * Abstract generic segment between two points, linked to a curve at each end, with P, L and C
 * standing for the point, line and curve types of one alignment family. Assigning CurveIn or
 * CurveOut also sets the matching back-link on that curve, so a line and its neighbouring curves
 * point at each other. The line's Mark is built from the two point marks. Serialization writes
 * version 2, which stores only the points, while still reading version 1 data that also holds the
 * curves.
 */
using System;
using System.Diagnostics;
using DALSARIO.Geometry;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.Utilities;

namespace DALSARIO.Road.Data.Entities
{
    [DebuggerDisplay("{Mark} [{FromPoint} - {ToPoint}]")]
    public abstract class Line<P, L, C> : ObservableObject, ILine<P, L, C>, IMESSerializable, IMarkedEntity, System.ComponentModel.INotifyPropertyChanged where P : Point where L : ILine<P, L, C> where C : ICurve<P, L,C>
    {
        #region Public Properties

        /// <summary>
        /// Gets or sets from point.
        /// </summary>
        /// <value>From point.</value>
        public P FromPoint
        {
            get => Get<P>();
            set => Set(value);
        }

        /// <summary>
        /// Gets or sets to point.
        /// </summary>
        /// <value>To point.</value>
        public P ToPoint
        {
            get => Get<P>();
            set => Set(value);
        }

        /// <summary>
        /// Gets or sets the curve in.
        /// </summary>
        /// <value>The curve in.</value>
        public C CurveIn
        {
            get => Get<C>();
            set => Set(value);
        }


        /// <summary>
        /// Gets or sets the curve out.
        /// </summary>
        /// <value>The curve out.</value>
        public C CurveOut
        {
            get => Get<C>();
            set => Set(value);
        }

        /// <summary>
        /// Empty hooks that derived lines may override; Line itself keeps no paused state.
        /// </summary>
        public virtual void Halt()
        {
        }

        public virtual void Resume()
        {
        }

        /// <summary>
        /// Called when my property changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="args">The args.</param>
        protected override void OnMyPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs args)
        {
            // The base handler runs first so its own reaction to the change happens before the
            // curve links are updated.
            base.OnMyPropertyChanged(sender, args);

            if (args.PropertyName == "CurveIn")
            {
                if (CurveIn != null)
                {
                    // Dirty cast...
                    C a = CurveIn;
                    // The cast goes through object because the compiler cannot convert this to the
                    // type parameter L directly; it throws InvalidCastException unless the
                    // concrete class is itself an L. Curve's own handler then reacts to its
                    // LineOut changing and sets this line's CurveIn to the same curve again.
                    a.LineOut = (L) (object) this;
                }
            }
            if (args.PropertyName == "CurveOut")
            {
                if (CurveOut != null)
                {
                    // Dirty cast...
                    C a = CurveOut;
                    // Same back-link on the outgoing side: the curve after this line gets this
                    // line as its LineIn, and Curve in turn sets this line's CurveOut to that
                    // curve again.
                    a.LineIn = (L) (object) this;
                }
            }
        }
        #endregion

        public override string ToString()
        {
            return Mark;
        }

        #region IMESSerializable Members

        /// <summary>
        /// Version 2 stores only the two points, so a line loaded from it has no CurveIn or
        /// CurveOut until something assigns them.
        /// </summary>
        uint IMESSerializable.Version => 2;

        void IMESSerializable.Serialize( IMESSerializer writer )
        {
            SerializeVer2(writer);
        }

        private void SerializeVer1( IMESSerializer writer )
        {
            writer.Write( FromPoint );
            writer.Write( ToPoint );

            writer.Write( CurveIn );
            writer.Write( CurveOut );
        }

        private void SerializeVer2( IMESSerializer writer )
        {
            writer.Write( FromPoint );
            writer.Write( ToPoint );
        }

        private void DeserializeVer1( IMESDeserializer reader )
        {
            FromPoint = reader.ReadObject<P>();
            ToPoint = reader.ReadObject<P>();

            // Version 1 data also carries the curves; assigning them here runs the linking in
            // OnMyPropertyChanged, so each loaded curve gets this line as its neighbour.
            CurveIn = reader.ReadObject<C>();
            CurveOut = reader.ReadObject<C>();
        }

        private void DeserializeVer2(IMESDeserializer reader)
        {
            FromPoint = reader.ReadObject<P>();
            ToPoint = reader.ReadObject<P>();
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
                // Any version other than 1 or 2, such as 0 or 3, throws instead of guessing the
                // layout.
                default:
                    throw new NotImplementedException( $"{version} is not implemented" );
            }
        }

        /// <summary>
        /// Reads both points' Mark, so both points must be set before Mark or ToString is used; for
        /// example, points marked P1 and P2 give "P1 - P2". The attributes tie this property's
        /// notification to the Mark of either point.
        /// </summary>
        [Delegator( "FromPoint", "Mark" )]
        [Delegator( "ToPoint", "Mark" )]
        public string Mark => FromPoint.Mark + " - " + ToPoint.Mark;

        #endregion
    }
}
