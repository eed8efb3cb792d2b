/*
 * Holds a second IDF rainfall setup with state, location, ARI, storm duration and a Coeffs2
 * coefficient set tied to the FC4UrbanCentre table. A Location change re-raises LocationIndex, and
 * that or an ARI change resets Coefficient from the table row through CoeffConverter. IsEdited
 * converts Coefficient back to a CoefficientItem and compares it with the row's coef entry for the
 * ARI. Deserialize reads the saved coefficients into a temporary, sets ARI, then copies them back,
 * so the reset caused by the ARI change does not overwrite them.
 */
using System;
using DALSARIO.DraNet.Data.IDF;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;
using DALSARIO.PondCAD.Engine;
using DALSARIO.PondCAD.Engine.IDF_MSMA2;
using static DALSARIO.PondCAD.Engine.IDF_MSMA2.FCDetail;
using System.ComponentModel;

namespace DALSARIO.PondCAD.Data.Entities.Culvert
{
    public class IDFMSMA2 : ObservableObject, IIDFInfo, IMESSerializable
    {
        public string Location
        {
            get { return base.Get<string>(); }
            set { base.Set(value); }
        }

        /// <summary>
        /// -1 means the State and Location pair was not found in the table.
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

        object IIDFInfo.Coefficient => Coefficient;

        public Coeffs2 Coefficient { get; }

        /// <summary>
        /// ARI is set before State and Location, so the reset that follows the Location change uses
        /// the ten-year entry of the first table row.
        /// </summary>
        public IDFMSMA2()
        {
            this.Coefficient = new Coeffs2();
            this.ARI = ARIValues.TenYears;
            this.State = FC4UrbanCentre.Instance.List[0].State;
            this.Location = FC4UrbanCentre.Instance.List[0].Location;
        }

        /// <summary>
        /// A Location change raises LocationIndex, which comes back through this handler and
        /// triggers the reset.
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

        private CoefficientItem DefaultCoefficient
        {
            get
            {
                // Any negative index yields an empty CoefficientItem instead of indexing the
                // table.
                if (LocationIndex < 0)
                {
                    return default(CoefficientItem);
                }

                var item = FC4UrbanCentre.Instance.List[LocationIndex];

                return item.coef[ARI];
            }
        }

        /// <summary>
        /// There is no restore flag, so any ARI change resets the coefficients, including during
        /// Deserialize.
        /// </summary>
        public void ResetCoefficient()
        {
            if (LocationIndex == -1 ||
                Coefficient == null)
            {
                return;
            }

            // The defaults come from CoeffConverter applied to the table row and ARI, not from
            // DefaultCoefficient directly.
            Coefficient.CopyFrom(CoeffConverter.Coefficient(FC4UrbanCentre.Instance.List[LocationIndex], ARI));
            this.RaisePropertyChanged(nameof(IsEdited));
        }

        /// <summary>
        /// Coefficient is converted to the CoefficientItem form so it can be compared with the
        /// table entry.
        /// </summary>
        public bool IsEdited => !Coefficient.ToCoefficient().Equals(DefaultCoefficient);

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

        public uint Version
        {
            get { return 1; }
        }

        /// <summary>
        /// The write order must match the read order in Deserialize.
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
            // Read into a temporary and copied in place after ARI is set, because Coefficient is read-only
            // and an ARI change resets it. The temporary starts from the current values, which data
            // without a CCF keeps, as reading in place did.
            var coefficient = new Coeffs2();
            coefficient.CopyFrom(this.Coefficient);
            reader.ReadObject(coefficient);
            // Setting ARI can reset Coefficient to the table defaults; the next line then restores
            // the values that were read.
            this.ARI = reader.ReadEnum<ARIValues>();
            this.Coefficient.CopyFrom(coefficient);
            // Raised after the copy-back, because the loaded values may differ from the defaults.
            this.RaisePropertyChanged(nameof(IsEdited));
            this.StormDurationMinutes = reader.ReadDouble();
        }
    }
}
