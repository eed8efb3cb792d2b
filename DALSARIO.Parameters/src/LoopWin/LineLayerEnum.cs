namespace DALSARIO.Parameters.LoopWin
{
    /// <summary>
    /// Starts at 1, and the rest follow implicitly, so order fixes each value.
    /// </summary>
    public enum LineLayerEnum
    {
        GroundLevel = 1,
        PipeLine,
        Table,
        LeadLine,  // pipe interconnection
        Accessories, 
        OtherElement, // includes underline (title underline), cut(section cut),  
        KeyplanTable, // keyplan and its table
        LineConnect,
        Drain,
        Sewer
    }
}
