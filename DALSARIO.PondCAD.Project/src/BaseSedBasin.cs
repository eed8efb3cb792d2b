namespace DALSARIO.PondCAD.Project
{
    /// <summary>
    /// Base of the MSMA 1 sediment basin sections (sizing and outlet), the counterpart of
    /// BaseSedBasin_MSMA2: each section reads the other sections through the parent project.
    /// </summary>
    public abstract class BaseSedBasin
    {
        protected ISedBasinProject _parent;

        protected BaseSedBasin(ISedBasinProject parent)
        {
            this._parent = parent;
        }

        public virtual void BasinSizingSettlingDryCalc()
        { }

        public virtual void BasinSizingSettlingWetCalc()
        { }
    }
}
