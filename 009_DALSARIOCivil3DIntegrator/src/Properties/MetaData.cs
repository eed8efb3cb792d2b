namespace DALSARIO.Civil3DIntegrator.Properties
{
    public static class MetaData
    {
        /// <summary>
        /// Text shown as the product name.
        /// </summary>
        public const string ProductName = "MCIntegrator 2023";
    }
}
