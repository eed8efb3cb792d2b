/*
 * Holds one stage, discharge and storage triple and defines componentwise arithmetic on it.
 * Routing code can therefore difference, scale and average whole rows at once, for example r1 +
 * (r2 − r1)·t to interpolate between two rows.
 */
namespace DALSARIO.PondCAD.Data.Engines.Routing
{
    public class DischargeStorageRelationship
    {
        public double Stage { get; }
        public double Discharge { get; }
        public double Storage { get; }

        /// <summary>
        /// The parameterless constructor gives an all-zero row; the one-argument form sets only the
        /// stage and leaves discharge and storage at zero.
        /// </summary>
        public DischargeStorageRelationship() : this(0) { }
        public DischargeStorageRelationship(double stage) : this(0, 0, stage) { }
        public DischargeStorageRelationship(double discharge, double storage, double stage)
        {
            Discharge = discharge;
            Storage = storage;
            Stage = stage;
        }

        public static DischargeStorageRelationship operator +(DischargeStorageRelationship r1, DischargeStorageRelationship r2) =>
            new DischargeStorageRelationship(r1.Discharge + r2.Discharge, r1.Storage + r2.Storage, r1.Stage + r2.Stage);
        public static DischargeStorageRelationship operator -(DischargeStorageRelationship r1, DischargeStorageRelationship r2) =>
            new DischargeStorageRelationship(r1.Discharge - r2.Discharge, r1.Storage - r2.Storage, r1.Stage - r2.Stage);
        /// <summary>
        /// Scaling and division act on stage as well, so (r1 + r2) / 2 averages all three values.
        /// Dividing by zero follows double arithmetic and yields infinities or NaN.
        /// </summary>
        public static DischargeStorageRelationship operator *(double scale, DischargeStorageRelationship r1) => r1 * scale;
        public static DischargeStorageRelationship operator *(DischargeStorageRelationship r1, double scale) =>
            new DischargeStorageRelationship(scale * r1.Discharge, scale * r1.Storage, scale * r1.Stage);
        public static DischargeStorageRelationship operator /(DischargeStorageRelationship r1, double scale) =>
            new DischargeStorageRelationship(r1.Discharge / scale, r1.Storage / scale, r1.Stage / scale);

    }
}
