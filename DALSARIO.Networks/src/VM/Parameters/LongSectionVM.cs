/*
 * Exposes long-section drawing parameters as editable property-grid rows, copying them from and
 * back into a LongSectionParams-derived object. Load and Save are inverse conversions: both scales
 * are multiplied by 1000 on load and divided by 1000 on save, and the auto-datum flag is converted
 * between bool and Confirmation. SetToDefaults reuses Load with a freshly built T. Update hides
 * the datum level row unless auto datum is switched off.
 */
using System.ComponentModel;
using DALSARIO.MiTS.Common.VM.Parameters;
using DALSARIO.MiTS.Common.VM.Various;
using DALSARIO.Networks.Parameters.Detailing;
using DALSARIO.Utilities;

namespace DALSARIO.Networks.VM.Parameters
{
    public class LongSectionVM<T> : PropertiesParameters where T : LongSectionParams, new()
    {
        public virtual void Load(T data)
        {
            DecimalPlaces = data.DecimalPlaces;
            // Stored scales are shown multiplied by 1000; for example, a stored HorizontalScale of
            // 0.5 appears as 500, and Save divides by 1000 to give 0.5 again.
            HorzScale = data.HorizontalScale * 1000;
            VertScale = data.VerticalScale * 1000;
            AutoDatum = data.Datum.AutoDatum.ToYesNo();
            DatumLevel = data.Datum.DatumLevel;
            XDetailInterval = data.XDetailInterval;
            YDetailInterval = data.YDetailInterval;
        }

        public override void SetToDefaults()
        {
            // Defaults are whatever T's parameterless constructor sets; because Load is virtual, a
            // subclass override also resets its own extra fields here.
            Load(new T());
        }

        /// <summary>
        /// Writes into the object passed in rather than returning a new one; every field set by
        /// Load is written back, with the inverse scale and flag conversions.
        /// </summary>
        public virtual void Save(T data)
        {
            data.DecimalPlaces = DecimalPlaces;
            data.HorizontalScale = HorzScale / 1000;
            data.VerticalScale = VertScale / 1000;
            data.Datum.AutoDatum = AutoDatum.ToBoolean();
            data.Datum.DatumLevel = DatumLevel;
            data.XDetailInterval = XDetailInterval;
            data.YDetailInterval = YDetailInterval;
        }

        [Category("General")]
        [DisplayName("Number of Decimal Places")]
        [PropertyOrder(0)]
        public uint DecimalPlaces
        {
            get { return Get<uint>(); }
            set { Set(value); }
        }
        [Category("General")]
        [DisplayName("X Stretch factor")]
        [PropertyOrder(1)]
        [Description("if x=2, then 2 units in ACAD represents 1m. This will override whatever settings in the Drawing Export Format")]
        public double HorzScale
        {
            get { return Get<double>(); }
            set { Set(value); }
        }
        [Category("General")]
        [DisplayName("Y Stretch factor")]
        [PropertyOrder(2)]
        [Description("if y=2, then 2 units in ACAD represents 1m. This will override whatever settings in the Drawing Export Format")]
        public double VertScale
        {
            get { return Get<double>(); }
            set { Set(value); }
        }
        /// <summary>
        /// RefreshProperties.All makes the grid re-query all rows when this value changes, which
        /// lets Update re-decide whether DatumLevel is visible.
        /// </summary>
        [Category("General")]
        [DisplayName("Auto Datum")]
        [PropertyOrder(3)]
        [Description("Auto datum")]
        [RefreshProperties(RefreshProperties.All)]
        public Confirmation AutoDatum
        {
            get { return Get<Confirmation>(); }
            set { Set(value); }
        }
        /// <summary>
        /// The provider attribute refers by name to the Update method below, which controls this
        /// row's visibility.
        /// </summary>
        [Category("General")]
        [DisplayName("Datum Level")]
        [PropertyOrder(4)]
        [Description("Datum level in meter")]
        [PropertyAttributesProvider("Update")]
        public double DatumLevel
        {
            get { return Get<double>(); }
            set { Set(value); }
        }
        [Category("General")]
        [DisplayName("X Detail Interval Level (m)")]
        [PropertyOrder(5)]
        [Description("Interval at which ground level & invert level information is shown along the utility.\nSet to 0 to disable.")]
        public double XDetailInterval
        {
            get { return Get<double>(); }
            set { Set(value); }
        }

        [Category("General")]
        [DisplayName("Elevation Detail Interval Level (m)")]
        [PropertyOrder(6)]
        [Description("Displayed Interval at Elevation axis.\nSet to 0 to disable.")]
        public double YDetailInterval
        {
            get { return Get<double>(); }
            set { Set(value); }
        }

        /// <summary>
        /// Only the DatumLevel row is affected: it is browsable when AutoDatum is No and hidden
        /// when it is Yes; all other rows keep their browsability.
        /// </summary>
        public void Update(PropertyAttributes prop)
        {
            if (prop.Name== "DatumLevel")
            {
                prop.IsBrowsable = (AutoDatum == Confirmation.No);
            }
        }
    }
}
