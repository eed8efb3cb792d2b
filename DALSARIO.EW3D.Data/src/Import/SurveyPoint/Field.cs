namespace DALSARIO.EW3D.Data.Import.SurveyPoint
{
    /// <summary>
    /// An imported column with the meaning given to it (easting, northing, elevation or ignored).
    /// </summary>
    public class Field : MiTS.Common.Data.Import.Field
    {
        public Field(string name) : base(name)
        {
        }

        public FieldType Type
        {
            get => Get<FieldType>(nameof(Type));
            set => Set(value, nameof(Type));
        }
    }
}
