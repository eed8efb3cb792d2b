namespace DALSARIO.DraNet.Data
{
    /// <summary>
    /// Names of the drainage output layers and table labels; the long section layers and the key
    /// plan table headings take their names from these members.
    /// </summary>
    internal static class App
    {
        internal enum Layers
        {
            Label, Title, Distance, GroundLevel, WaterLevel, InvertLevel, Table, Sump, Drain, SumpDepth,
            LeadLine, Gradient,
        }

        internal enum Labels
        {
            Depth, Size,
        }
    }
}
