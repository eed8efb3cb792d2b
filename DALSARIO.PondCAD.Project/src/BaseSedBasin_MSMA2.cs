/*
 * Abstract base for the MSMA2 basin calculation stages: it keeps the owning project so subclasses
 * can read shared inputs through it, and each virtual calculation method does nothing until a
 * subclass overrides it.
 */
namespace DALSARIO.PondCAD.Project
{
    public abstract class BaseSedBasin_MSMA2
    {
        protected ISedBasinProject_MSMA2 _parent;

        public BaseSedBasin_MSMA2(ISedBasinProject_MSMA2 parent)
        {
            this._parent = parent;
        }

        /* overloading the method in the base class before enabling the calculation.*/
        public virtual void GetTimeConcentration()
        { }

        public virtual void BasinRequirementDryCalc()
        { }

        public virtual void BasinRequirementWetCalc()
        { }

        public virtual void BasinSizingSettlingDryCalc()
        { }

        public virtual void BasinSizingSettlingWetCalc()
        { }
    }
}
