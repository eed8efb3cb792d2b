namespace DALSARIO.Parameters
{
    /// <summary>
    /// Format versions written at the head of a binary record; each names the program release
    /// that introduced the layout (1.0.0, 1.0.1, 1.0.2, 2.0.3).
    /// </summary>
    public enum DALSARIOSerializeVersion
    {
        Version100 = 100,
        Version101 = 101,
        Version102 = 102,
        Version2_0_3 = 203,
    }
}
