/*
 * Accumulates Z values for one lookup according to a height preference: the highest, the lowest,
 * or the last value seen. Callers create a getter per lookup, feed it every candidate Z through
 * Update, and read Value only if at least one Z arrived.
 */
namespace DALSARIO.EW3D.Engine.Inquiry.ZValueProviders;

public abstract class HeightGetter
{
    public abstract void Update(double z);

    /// <summary>
    /// Any preference other than Highest, Lowest and Maintain throws NotSupportedException.
    /// </summary>
    public static HeightGetter Create(HeightPreference preference)
    {
        switch (preference)
        {
            case HeightPreference.Highest:
                return new MaxGetter();
            case HeightPreference.Lowest:
                return new MinGetter();
            case HeightPreference.Maintain:
                return new MaintainGetter();
            default:
                throw new System.NotSupportedException();
        }
    }

    protected HeightGetter()
    {
    }

    public double Value { get; protected set; }

    private class MaintainGetter : HeightGetter
    {
        public override void Update(double z)
        {
            this.Value = z;
        }
    }

    private class MaxGetter : HeightGetter
    {
        public MaxGetter()
        {
            // Starts at the most negative double so the first Update always replaces it; for
            // inputs 3, 7, 5 the value ends at 7.
            this.Value = double.MinValue;
        }

        public override void Update(double z)
        {
            this.Value = System.Math.Max(this.Value, z);
        }
    }

    private class MinGetter : HeightGetter
    {
        public MinGetter()
        {
            // Starts at the largest double; for inputs 3, 7, 5 the value ends at 3, while
            // MaintainGetter would end at 5.
            this.Value = double.MaxValue;
        }

        public override void Update(double z)
        {
            this.Value = System.Math.Min(this.Value, z);
        }
    }
}
