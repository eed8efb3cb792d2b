/*
 * Rule validators for road-design objects, each reporting true when its rule is broken. Every rule
 * has two checks: Validate(object) tests the object's current state, and Validate(object, object)
 * tests a candidate value in place of the one the object holds. The description string serves as
 * the message, as the ToString result and as the hash source. Most rules cast the object to one
 * interface or class and throw NotSupportedException on a mismatch. The grade and chainage rules
 * read the checked value by reflection through PropertyName.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using DALSARIO.RenviTra.Engine;

namespace DALSARIO.BrivoVik.Validation
{
    #region IValidator schema

    /// <summary>
    /// Base for rules where Validate returns true when the rule is broken, not when the value is
    /// valid.
    /// </summary>
    public abstract class IValidator
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="brokenDescription">Description for a broken rule.</param>
        public IValidator(string propertyName, string brokenDescription)
        {
            // Both values are stored as given with no checks; a null description makes ToString
            // return null and GetHashCode throw NullReferenceException.
            Description = brokenDescription;
            PropertyName = propertyName;
        }

        #region Properties

        /// <summary>
        /// Description for a broken rule.
        /// </summary>
        public virtual string Description { get; protected set; }

        /// <summary>
        /// Holds the raw name; the getter normalises it on every read, so the stored value is never
        /// altered.
        /// </summary>
        private string _propertyName;
        /// <summary>
        /// Name of the property in the domain object that required validation.
        /// </summary>
        public virtual string PropertyName 
        { 
            get 
            {
                // A null name reads back as empty, and surrounding spaces are dropped before
                // reflection lookups use it.
                return (_propertyName ?? string.Empty).Trim();
            } 
            protected set
            {
                _propertyName = value;
            } 
        }

        #endregion

        /// <summary>
        /// Checks the object as it stands; the result is true for a broken rule, so callers treat
        /// false as passing.
        /// </summary>
        public abstract bool Validate(object domainObject);

        /// <summary>
        /// Checks newValue in place of the object's current value; each subclass decides how
        /// newValue is unboxed or whether it is used at all.
        /// </summary>
        public abstract bool Validate(object domainObject, object newValue);

        #region Common implementation
        public override string ToString()
        {
            return Description;
        }

        /// <summary>
        /// Hash comes from the description, so validators with the same text share a hash; Equals
        /// stays reference equality.
        /// </summary>
        public override int GetHashCode()
        {
            return this.ToString().GetHashCode();
        }
        #endregion
    }

    #endregion

    #region IValidator implementations

    public class MarkIsUniqueValidator : IValidator
    {
        /// <summary>
        /// Called on every Validate, so the marks compared are those current at call time; nothing
        /// is cached, and a null delegate throws only when Validate runs.
        /// </summary>
        Func<IEnumerable<string>> _getMarks;

        public MarkIsUniqueValidator(string propertyName, string brokenDescription, Func<IEnumerable<string>> listFunc)
            : base(propertyName, brokenDescription)
        {
            _getMarks = listFunc;
        }

        public override bool Validate(object domainObject)
        {
            var entity = domainObject as INamedEntity;

            if (entity == null)
                throw new NotSupportedException("domainObject is not an object derived from INamedEntity");

            // True (broken) when any existing mark equals the entity's mark ignoring case; if the
            // list includes the entity's own mark, it always fails.
            return _getMarks().Any(x => string.Compare(x ?? string.Empty, entity.Mark, true) == 0);
        }

        public override bool Validate(object domainObject, object newValue)
        {
            // A null newValue throws NullReferenceException on ToString. Null marks compare as
            // empty, so with marks {"A1", null}, a newValue of "a1" is broken through
            // case-insensitive equality, and so is an empty newValue.
            return _getMarks().Any(x => string.Compare(x ?? string.Empty, newValue.ToString(), true) == 0);
        }
    }

    public class MarkIsNotEmptyValidator : IValidator
    {

        public MarkIsNotEmptyValidator(string propertyName, string brokenDescription)
            : base(propertyName, brokenDescription)
        {
        }

        public override bool Validate(object domainObject)
        {
            var entity = domainObject as INamedEntity;

            if (!(domainObject is INamedEntity))
                throw new NotSupportedException("domainObject is not an object derived from INamedEntity");

            // A mark of "   " trims to empty and is reported broken, as is a null mark.
            return (entity.Mark ?? string.Empty).Trim() == String.Empty;
        }

        public override bool Validate(object domainObject, object newValue)
        {
            // Null, empty or whitespace-only values count as broken.
            return (newValue ?? string.Empty).ToString().Trim() == String.Empty;
        }
    }

    public class DesignSpeedValidator : IValidator
    {
        public DesignSpeedValidator(string propertyName)
            : base(propertyName, "Design speed is larger than the maximum required.")
        {
        }

        public override bool Validate(object domainObject)
        {
            var crv = domainObject as IEditableRoadSpecs;

            if (crv == null)
                throw new NotSupportedException("domainObject is not an object derived from IEditableRoadSpecs");

            // The limit itself passes: a user speed of 80 against a maximum of 80 gives false,
            // while 90 gives true.
            return crv.UserDesignSpeed > crv.MaxDesignSpeed;
        }

        public override bool Validate(object domainObject, object newValue)
        {
            var crv = domainObject as IEditableRoadSpecs;

            if (crv == null)
                throw new NotSupportedException("domainObject is not an object derived from IEditableRoadSpecs");

            // newValue must be a boxed int; any other boxed type throws InvalidCastException.
            return (int)newValue > crv.MaxDesignSpeed;
        }
    }

    public class DesignRadiusValidator : IValidator
    {
        public DesignRadiusValidator(string propertyName)
            : base(propertyName, "Design radius is less than the minimum required.")
        {
        }

        /// <summary>
        /// Example: at speed 30 with MinRadius 100, a radius of 90 is broken and 100 passes; at
        /// speed 20, a radius of 5 passes and 0 is broken.
        /// </summary>
        public override bool Validate(object domainObject)
        {
            var crv = domainObject as HorzCurveFacade;

            if (crv == null)
                throw new NotSupportedException("domainObject is not an object derived from HorzCurveFacade");

            // Above 20 the minimum radius applies; at 20 or below only a radius above zero is
            // required.
            if (crv.UserDesignSpeed > 20)
                return crv.DesignRadius < crv.MinRadius;
            else
                return crv.DesignRadius <= 0;
        }

        public override bool Validate(object domainObject, object newValue)
        {
            var crv = domainObject as HorzCurveFacade;

            if (crv == null)
                throw new NotSupportedException("domainObject is not an object derived from HorzCurveFacade");

            // The 20 threshold is read from the curve's current UserDesignSpeed, not from the
            // candidate; newValue must be a boxed int or the unboxing throws InvalidCastException.
            if (crv.UserDesignSpeed > 20)
                return (int)newValue < crv.MinRadius;
            else
                return (int)newValue <= 0;
        }
    }

    public class VertCurveGradeValidator : IValidator
    {
        #region Properties

        /// <summary>
        /// Held weakly so the validator does not keep the standards alive; once collected,
        /// standards is null and Validate throws.
        /// </summary>
        private WeakReference standardsWR;
        internal IRoadStandards standards
        {
            get
            {
                // The as-cast also yields null if Target is collected between the IsAlive test and
                // the read, so callers see null in both cases.
                if (standardsWR != null
                    && standardsWR.IsAlive)
                    return standardsWR.Target as IRoadStandards;

                return null;
            }
        }

        #endregion

        public VertCurveGradeValidator(IRoadStandards stds, string propertyName, string brokenDescription)
            : base(propertyName, brokenDescription)
        {
            // A null stds gives a reference that is never alive, so standards returns null from
            // the start.
            standardsWR = new WeakReference(stds);
        }

        public override bool Validate(object domainObject)
        {
            var cv = domainObject as IVertCurve;

            if (cv == null)
                throw new NotSupportedException("domainObject is not an object derived from IVertCurve");

            // Reads the grade by reflection through PropertyName; an unknown name passes, and a
            // non-double value throws on unboxing.
            var pi = cv.GetType().GetProperty(PropertyName);
            if (pi != null)
            {
                // Passing null as the index argument works only for a non-indexed property; an
                // indexed property with that name throws here.
                double GradePercent = ((double)pi.GetValue(cv, null));
                // The range is inclusive: grades equal to DefaultMinGrade or DefaultMaxGrade pass.
                return !(GradePercent >= standards.DefaultMinGrade && GradePercent <= standards.DefaultMaxGrade);
            }
            else
                return false;
        }

        public override bool Validate(object domainObject, object newValue)
        {
            var cv = domainObject as IVertCurve;

            if (cv == null)
                throw new NotSupportedException("domainObject is not an object derived from IVertCurve");

            // Unboxing requires a double; a boxed int or float throws InvalidCastException. With
            // limits -8 and 8, a grade of 8.0 passes and 8.01 is broken.
            var gp = (Double)newValue;

            return !(gp >= standards.DefaultMinGrade && gp <= standards.DefaultMaxGrade);
        }
    }

    public class VertCurveVCLValidator : IValidator
    {
        #region IValidator override

        public VertCurveVCLValidator()
            : base("VCL", "VCL is less than the minimum required vertical curve length")
        {
        }

        public override bool Validate(object domainObject)
        {
            var cv = domainObject as IVertCurve;

            if (cv == null)
                throw new NotSupportedException("domainObject is not an object derived from IVertCurve");

            // Strict comparison: a VCL equal to VerticalCurveMinLength passes.
            return cv.VCL < cv.VerticalCurveMinLength;
        }

        public override bool Validate(object domainObject, object newValue)
        {
            var cv = domainObject as IVertCurve;

            if (cv == null)
                throw new NotSupportedException("domainObject is not an object derived from IVertCurve");

            // newValue must be a boxed double; a boxed int throws InvalidCastException instead of
            // being compared.
            return (Double)newValue < cv.VerticalCurveMinLength;
        }
        #endregion
    }

    /// <summary>
    /// Broken when the curve's tangent length on the incoming side is longer than the incoming
    /// line, so the tangent would run past that line.
    /// </summary>
    public class InvalidLengthInValidator : IValidator
    {
        public InvalidLengthInValidator(string description)
            : base("TangentLengthIn", description)
        {
        }

        public override bool Validate(object domainObject)
        {
            var cv = domainObject as HorzCurveFacade;

            if (cv == null)
                throw new NotSupportedException("domainObject is not an object derived from HorzCurveFacade");

            // Example: a tangent length of 120 on a line of length 100 is broken, while 100 on 100
            // passes.
            return cv.CvWeakRef.TangentLengthIn > cv.CvWeakRef.GetLineIn().Length;
        }

        public override bool Validate(object domainObject, object newValue)
        {
            var cv = domainObject as HorzCurveFacade;
            if (cv == null)
                throw new NotSupportedException("domainObject is not an object derived from HorzCurveFacade");
            // newValue is ignored; the check uses the curve's current tangent length against the
            // incoming line.
            return cv.CvWeakRef.TangentLengthIn > cv.CvWeakRef.GetLineIn().Length;
        }
    }

    public class InvalidLengthOutValidator : IValidator
    {
        public InvalidLengthOutValidator(string description)
            : base("TangentLengthOut", description)
        {
        }

        /// <summary>
        /// Mirrors the incoming-side rule, using TangentLengthOut and the outgoing line instead.
        /// </summary>
        public override bool Validate(object domainObject)
        {
            var cv = domainObject as HorzCurveFacade;

            if (cv == null)
                throw new NotSupportedException("domainObject is not an object derived from HorzCurveFacade");

            return cv.CvWeakRef.TangentLengthOut > cv.CvWeakRef.GetLineOut().Length;
        }

        public override bool Validate(object domainObject, object newValue)
        {
            var cv = domainObject as HorzCurveFacade;

            if (cv == null)
                throw new NotSupportedException("domainObject is not an object derived from HorzCurveFacade");

            // As on the incoming side, newValue plays no part, so a candidate value cannot change
            // the result.
            return cv.CvWeakRef.TangentLengthOut > cv.CvWeakRef.GetLineOut().Length;
        }
    }

    public class InvalidChainageValidator : IValidator
    {
        public InvalidChainageValidator(string description)
            : base("Chainage", description)
        {
        }

        /// <summary>
        /// Lets the same range check run on a double property other than Chainage.
        /// </summary>
        public InvalidChainageValidator(string propertyName, string description)
            : base(propertyName, description)
        {
        }

        public override bool Validate(object domainObject)
        {
            // A null domainObject throws NullReferenceException here, outside the try, so it is
            // not wrapped.
            var pi = domainObject.GetType().GetProperty(PropertyName);
            if (pi != null)
            {
                try
                {
                    double chainage = (double)pi.GetValue(domainObject, null);
                    // A missing project or road string raises NullReferenceException, turned here
                    // into NotSupportedException; a domain object that is not a ValidatingObject
                    // fails the same way.
                    Project project = (domainObject as ValidatingObject).ProjWeakRef;

                    // Valid chainage lies inclusively between the offset chainages at length 0 and
                    // at the full road length.
                    return chainage < project.CurrentRoadString.GetOffsetChainage(0)
                        || chainage > project.CurrentRoadString.GetOffsetChainage(project.CurrentRoadString.GetLength());
                }
                catch (NullReferenceException nre)
                {
                    // This clause comes before the general one, so a null reference anywhere in
                    // the block, including from a missing project, gets the project message rather
                    // than the property message.
                    throw new NotSupportedException(domainObject.GetType().Name + " does not have a project reference.", nre);
                }
                catch (Exception ex)
                {
                    // Catches the InvalidCastException raised when the property is not a double,
                    // along with any other failure from reading the property or querying the road
                    // string.
                    throw new NotSupportedException(domainObject.GetType().Name + " does not have a valid property named " + PropertyName + " with a double type.", ex);
                }
            }
            else 
                return false;
        }

        public override bool Validate(object domainObject, object newValue)
        {
            // Unboxed before the try, so a candidate that is not a double escapes as
            // InvalidCastException rather than NotSupportedException.
            var chainage = (Double)newValue;

            try
            {
                // A domainObject that is not a ValidatingObject becomes null through the as-cast
                // and fails on the next line with the project message.
                Project project = (domainObject as ValidatingObject).ProjWeakRef;

                // Example: with offset chainages 1000 at length 0 and 3500 at full length, 999 is
                // broken, while 1000 and 3500 both pass.
                return chainage < project.CurrentRoadString.GetOffsetChainage(0)
                    || chainage > project.CurrentRoadString.GetOffsetChainage(project.CurrentRoadString.GetLength());
            }
            catch (NullReferenceException nre)
            {
                throw new NotSupportedException(domainObject.GetType().Name + " does not have a project reference.", nre);
            }
        }
    }
    #endregion
}
