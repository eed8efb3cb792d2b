/*
 * Holds one IDF rainfall setup: state, location, return period (ARI), storm duration and an
 * editable coefficient set that follows the FC4UrbanCentre table. A Location change re-raises
 * LocationIndex. That notification, or an ARI change, copies the table's default coefficients for
 * the current row and ARI into Coefficient, discarding any edits. IsEdited reports whether the
 * coefficients now differ from those defaults. Values are saved and read in one fixed order, and
 * the reset is held off while ARI is restored so saved coefficients survive loading.
 */
using System;
using DALSARIO.DraNet.Data.IDF;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;
using DALSARIO.PondCAD.Engine;
using DALSARIO.PondCAD.Engine.IDF;
using static DALSARIO.PondCAD.Engine.IDF.FCDetail;
using System.ComponentModel;

namespace DALSARIO.PondCAD.Data.Entities.Culvert
{
    public class IDFMSMA1 : ObservableObject, IIDFInfo, IMESSerializable
    {
        public ARIValues ARI
        {
            get { return base.Get<ARIValues>(); }
            set { base.Set(value); }
        }

        public string State
        {
            get { return base.Get<string>(); }
            set { base.Set(value); }
        }

        public string Location
        {
            get { return base.Get<string>(); }
            set { base.Set(value); }
        }

        /// <summary>
        /// Recomputed on every read from State and Location; -1 marks a pair the table does not
        /// contain, and the other members test for that value.
        /// </summary>
        public int LocationIndex
        {
            get { return FC4UrbanCentre.Instance.FindIndex(State, Location); }
        }

        public double StormDurationMinutes
        {
            get { return base.Get<double>(); }
            set { base.Set(value); }
        }

        /// <summary>
        /// Raising LocationIndex here re-enters this handler with that name, and that second pass
        /// performs the reset.
        /// </summary>
        protected override void OnMyPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            if (args.PropertyName == nameof(Location))
            {
                RaisePropertyChanged(nameof(LocationIndex));
            }

            if (args.PropertyName == nameof(LocationIndex) || args.PropertyName == nameof(ARI))
            {
                ResetCoefficient();
            }

            base.OnMyPropertyChanged(sender, args);
        }

        object IIDFInfo.Coefficient => Coefficient;

        public void ResetCoefficient()
        {
            // Skipped while the constructor is still setting properties, before Coefficient
            // exists, while a saved return period is being restored, or when the location is unknown.
            if (restoringARI ||
                LocationIndex == -1 ||
                Coefficient == null)
            {
                return;
            }

            // Coefficient is get-only, so the defaults are copied into the existing object rather
            // than replacing it.
            Coefficient.CopyFrom(DefaultCoefficient);
            this.RaisePropertyChanged(nameof(IsEdited));
        }

        /// <summary>
        /// True when any coefficient differs from the table row for the current location and ARI;
        /// it is false right after ResetCoefficient.
        /// </summary>
        public bool IsEdited => !Coefficient.Equals(DefaultCoefficient);

        private CoefficientItem DefaultCoefficient
        {
            get
            {
                // For an unknown location an empty CoefficientItem is returned, so IsEdited then
                // compares against that.
                if (LocationIndex == -1)
                {
                    return default(CoefficientItem);
                }

                var item = FC4UrbanCentre.Instance.List[LocationIndex];

                return item.Coefficients[ARI];
            }
        }

        public Coeffs Coefficient { get; }

        private bool restoringARI;

        /// <summary>
        /// Coefficient is created before Location is assigned, so the Location change can fill it
        /// with the first table row's ten-year defaults.
        /// </summary>
        public IDFMSMA1()
        {
            this.Coefficient = new Coeffs();
            this.ARI = ARIValues.TenYears;
            this.State = FC4UrbanCentre.Instance.List[0].State;
            this.Location = FC4UrbanCentre.Instance.List[0].Location;
        }

        public uint Version
        {
            get { return 1; }
        }

        /// <summary>
        /// The field order must match Deserialize exactly.
        /// </summary>
        public void Serialize(IMESSerializer writer)
        {
            writer.Write(this.State);
            writer.Write(this.Location);
            writer.Write(this.Coefficient);
            writer.Write(this.ARI);
            writer.Write(this.StormDurationMinutes);
        }

        public void Deserialize(IMESDeserializer reader, uint version)
        {
            this.State = reader.ReadString();
            this.Location = reader.ReadString();
            // The coefficient is read after Location; the later ARI read does not reset the
            // saved coefficients.
            reader.ReadObject(this.Coefficient);
            // The finally block clears the flag even if reading ARI throws, so later ARI changes
            // still reset the coefficients.
            this.restoringARI = true;
            try
            {
                this.ARI = reader.ReadEnum<ARIValues>();
            }
            finally
            {
                this.restoringARI = false;
            }
            // Raised once the flag is cleared, because the restored coefficients may differ from
            // the table defaults.
            this.RaisePropertyChanged(nameof(IsEdited));
            this.StormDurationMinutes = reader.ReadDouble();
        }
    }
}
