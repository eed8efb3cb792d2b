/*
 * Computes flow times for four kinds of drainage path, each from its own formula. Callers set a
 * calculator's inputs as properties, then call Calculate on the shared base, which stores the
 * formula's result in Value and raises FinishCalculation. The inputs are checked only for NaN, so
 * zero or negative slopes and velocities go straight into the arithmetic.
 */
using System;
using DALSARIO.PondCAD.Engine.Converter;

namespace DALSARIO.PondCAD.Engine.IDF {
    /// <summary>
    /// If _calculate throws, Calculate leaves Value at its previous result (0 before the first run)
    /// and raises no event.
    /// </summary>
    public abstract class ITimeFlowCalc {
        protected double value;

        protected abstract double _calculate();

        /// <summary>
        /// The event fires only after value is stored, so handlers can read Value.
        /// </summary>
        public void Calculate() {
            value = _calculate();
            OnCalculationEnds();
        }

        public double Value {
            get {
                return value;
            }
        }

        public event EventHandler FinishCalculation;

        protected virtual void OnCalculationEnds() {
            if (FinishCalculation != null)
                FinishCalculation(this, EventArgs.Empty);
        }
    }

    public sealed class KerbedGutterFTC : ITimeFlowCalc {

        public double L { get; set; }

        public double S { get; set; }

        public KerbedGutterFTC() {

        }

        public override string ToString() {
            return string.Format("Kerbed gutter Flow Time {{L={0}; S={1}}}",
                L, S);
        }

        /// <summary>
        /// Returns L / (40 * sqrt(S)): L 100 and S 0.04 give 100 / (40 * 0.2) = 12.5. An S of 0
        /// gives an infinite result rather than an exception.
        /// </summary>
        protected override double _calculate() {
            if (double.IsNaN(L))
                throw new System.ArgumentException("Length of kerbed gutter flow is not a valid number", "n");
            if (double.IsNaN(S))
                throw new System.ArgumentException("Longitudinal grade of the kerbed gutter value is not a valid number", "n");

            double powSlope = Math.Pow(S, 0.5);

            // KW = 40c          KW = 560c
            // -----------  or  -------------
            // So^0.5            So^0.5

            //METRIC M1-29
            //KW = 40c
            //-----------
            //So^0.5
            return L / (40 * powSlope);//In minute
        }
    }

    public sealed class NaturalCatchmentFTC : ITimeFlowCalc {
        public double L { get; set; }

        public double S { get; set; }

        public double Area { get; set; }

        /// <summary>
        /// False means hectares. The flag is inverted when passed to UnitConverter.GetFcValue,
        /// which receives true for hectares.
        /// </summary>
        public bool AreaInKM2 { get; set; }

        public NaturalCatchmentFTC() {
            AreaInKM2 = false;
        }

        public override string ToString() {
            return string.Format("Natural catchment Flow Time {{Area={0}{3}; L={1}; S={2}}}",
                Area, L, S, AreaInKM2 ? "km2" : "ha");
        }

        /// <summary>
        /// Result = CF*L / (A^0.1 * S^0.2), with CF chosen by the area unit. Because A has such a
        /// small exponent, doubling the area lowers the time by only about 7%.
        /// </summary>
        protected override double _calculate() {
            if (double.IsNaN(Area))
                throw new System.ArgumentException("Catchment area value is not a valid number", "n");
            if (double.IsNaN(L))
                throw new System.ArgumentException("Length of flow path from catchment divide to outlet value is not a valid number", "n");
            if (double.IsNaN(S))
                throw new System.ArgumentException("Slope of stream flow path value is not a valid number", "n");

            //FAA Based
            //Time of Concentration, CN =     CF.L
            //                              (A^0.1 x S^0.2)
            //where
            //CN = overland time of flow (min)
            //A = catchment area, hectares or square kilometers *
            //L = length of flow path from catchment divide to outlet, meters
            //S = slope of stream flow path, meters/meter
            //CF = 46.8 (English units) or 107 (SI units)
            double fc = UnitConverter.GetFcValue(!AreaInKM2);

            double lcArea = Math.Pow(Area, 0.1);

            double downSlope = Math.Pow(S, 0.2);

            double topVal = fc * L;
            double botVal = lcArea * downSlope;

            double toc = topVal / botVal;

            return toc;
        }
    }

    public sealed class OverlandFTC : ITimeFlowCalc {
        public double n { get; set; }

        public double L { get; set; }

        public double S { get; set; }

        /// <summary>
        /// Computed once and shared by all instances for the cube root of L.
        /// </summary>
        static double _cachedOneThird = 1 / 3.0;

        /// <summary>
        /// n starts at 1 rather than 0, so an unset roughness still gives a non-zero time.
        /// </summary>
        public OverlandFTC() {
            n = 1;
        }

        public override string ToString() {
            return string.Format("Overland Flow Time {{n={0}; L={1}; S={2}}}",
                n, L, S);
        }

        /// <summary>
        /// Returns 107*n*L^(1/3) / S^0.2: n 0.05, L 8 and S 0.03125 give 107*0.05*2 / 0.5 = 21.4.
        /// </summary>
        protected override double _calculate() {
            if (double.IsNaN(n))
                throw new System.ArgumentException("Manning's roughness value is not a valid number", "n");
            if (double.IsNaN(L))
                throw new System.ArgumentException("Overland sheet flow path length is not a valid number", "n");
            if (double.IsNaN(S))
                throw new System.ArgumentException("Slope of overland surface value is not a valid number", "n");

            //Where:
            //n = Manning’s roughness coeff.
            //L = Sheet flow path length
            //S = Slope of the overland surface  

            double result = 0;

            double L_Pow = Math.Pow(L, _cachedOneThird);//result in meter^(1/3)

            double s2 = Math.Pow(S, 0.2);

            result = (107 * n * L_Pow) / s2;

            return result;
        }
    }

    public sealed class PipeFTC : ITimeFlowCalc {

        public double L { get; set; }

        public double V { get; set; }

        public PipeFTC() {
        }

        public override string ToString() {
            return string.Format("Pipe Flow Time {{L={0}; V={1}}}",
                L, V);
        }

        /// <summary>
        /// L / V gives seconds when V is per second, and dividing by 60 gives minutes: L 120 and V
        /// 2 give 60 s, that is 1 minute. A V of 0 gives infinity.
        /// </summary>
        protected override double _calculate() {
            if (double.IsNaN(V))
                throw new System.ArgumentException("Average pipe velocity value is not a valid number", "n");
            if (double.IsNaN(L))
                throw new System.ArgumentException("Pipe length is not a valid number", "n");

            double tf = L / V / 60d;
            return tf;
        }
    }
}
