/*
 * Immutable double wrapper whose equality and hash both use the double's own Equals. Two wrappers
 * of 2.5 are equal, and so are two NaN values.
 */
namespace DALSARIO.MiTS.Common.VM.Tabs.PropertyEditors
{
    public readonly struct MillimeterValue : IWrapper<double>
    {
        public double Value { get; }

        public MillimeterValue(double value)
        {
            Value = value;
        }

        public override bool Equals(object obj)
        {
            return obj is MillimeterValue val
                   && val.Value.Equals(Value);
        }

        public override int GetHashCode()
        {
            return Value.GetHashCode();
        }
    }
}
