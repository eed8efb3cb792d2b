namespace DALSARIO.MiTS.Common.VM.Various.LayerProperties
{
    /// <summary>
    /// An entry of a layer's property list: an editable property or a titled separator.
    /// </summary>
    public interface IProperty
    {
    }
}
