namespace DALSARIO.MiTS.Common.VM.Tabs.PropertyEditors
{
    /// <summary>
    /// The dynamic double editor works with wrapper types instead of actual values. This is the base class for wrapping
    /// a <see cref="double"/> or a nullable <see cref="double"/> value.
    /// </summary>
    public abstract class DoubleWrapper
        : WrapperImpl<double?>
    {
        protected DoubleWrapper(double? value)
            : base(value)
        {
        }
    }
}
