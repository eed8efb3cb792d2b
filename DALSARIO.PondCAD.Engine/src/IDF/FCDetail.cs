using System.Collections.Generic;
using System.ComponentModel;

namespace DALSARIO.PondCAD.Engine.IDF
{
    /// <summary>
    /// Frequency Coefficient for of each Urban Center for Each IDF curve
    /// </summary>
    public class FCDetail : IFCDetail
    {
        public LocationSide Side { get; internal set; }

        public string State { get; internal set; }

        /// <summary>
        /// Location name
        /// </summary>
        public string Location { get; internal set; }
        public string DatePeriod { get; internal set; }

        /// <summary>
        /// This will be used to decided how it will calculate A value
        /// </summary>
        public double Value2P24H { get; internal set; }
        /// <summary>
        /// Searches the shared table each time, so it is -1 for a detail that is not in it.
        /// </summary>
        public int LocationIndex
        {
            get
            {
                return FC4UrbanCentre.Instance.FindIndex(State, Location);
            }
        }
        /// <summary>
        /// Key values are: 2,5,10,50,100
        /// </summary>
        public IDictionary<ARIValues, CoefficientItem> Coefficients { get; } = new Dictionary<ARIValues, CoefficientItem>();

        /// <summary>
        /// Publicly accessible for accessing it within the same assembly, but in parent class use publick but mark it EditorBrowsable never
        /// <see cref="FC4UrbanCentre"/>
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        internal CoefficientItem[] Coefficients2
        {
            // Adds to the existing dictionary; a repeated ARI id throws ArgumentException.
            set
            {
                foreach (var c in value)
                {
                    Coefficients.Add(c.ARIYears,c);
                }
            }
        }
        public override string ToString()
        {
            return DisplayString;
        }
        public string DisplayString { get { return State + " - " + Location; } }
        /// <summary>
        /// Coefficients a to d for one ARI, in the order ToArray returns them.
        /// </summary>
        public struct CoefficientItem
        {
            public readonly double a;
            public readonly double b;
            public readonly double c;
            public readonly double d;
            public readonly ARIValues ARIYears;
            public CoefficientItem(ARIValues ariYears,double av, double bv, double cv, double dv)
            {
                ARIYears = ariYears;
                a = av;
                b = bv;
                c = cv;
                d = dv;
            }
            /// <summary>
            /// All four zero means the coefficients are treated as absent.
            /// </summary>
            public bool IsValid()
            {
                return !(a == 0 && b == 0 && c == 0 && d == 0);
            }

            public double[] ToArray()
            {
                return new[] {a, b, c, d};
            }
        }
    }
}
