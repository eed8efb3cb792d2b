namespace DALSARIO.Geometry
{
    /// <summary>
    /// All the Epsilons usage in this project should be marked with EpsilonObj, instead of using any other variables
    /// </summary>
    public struct EpsilonObj
    {
        /// <summary>
        /// default(EpsilonObj) has a tolerance of zero, so every strict comparison here is false,
        /// including IsValueZero(0).
        /// </summary>
        private double epsilon;

        public double Value
        {
            get => epsilon;
            set => epsilon = value;
        }

        public EpsilonObj(double ep)
        {
            epsilon = ep;
        }

        public bool IsValueZero(double number)
        {
            return number > -Value && number < Value;
        }

        /// <summary>
        /// Strictly in between (0,1)
        /// </summary>
        /// <param name="number"></param>
        /// <returns></returns>
        public bool IsBetween(double number)
        {
            // The bounds are shrunk by Value at both ends. For example, Value 0.01 accepts only
            // (0.01, 0.99).
            return number > Value && number < (1 - Value);
        }
        /// <summary>
        /// Strictly in between (start,end)
        /// </summary>
        /// <param name="number"></param>
        /// <returns></returns>
        public bool IsBetween(double number, double start, double end)
        {
            return number > (start + Value) && number < (end - Value);
        }

        /// <summary>
        /// Inclusively in between (0,1)
        /// </summary>
        /// <param name="number"></param>
        /// <returns></returns>
        public bool IsBetweenInclusive(double number)
        {
            // Despite "inclusive", the test stays strict but widens both bounds by Value.
            return number > -Value && number < (1 + Value);
        }

        /// <summary>
        /// Inclusively between (start,end)
        /// </summary>
        /// <param name="number"></param>
        /// <returns></returns>
        public bool IsBetweenInclusive(double number, double start, double end)
        {
            return number > (start - Value) && number < (end + Value);
        }

        public bool Equals(EpsilonObj obj)
        {
            return Value == obj.Value;
        }

        public override bool Equals(object obj)
        {
            if (obj is EpsilonObj) return Equals((EpsilonObj)obj);
            return false;
        }

        /// <summary>
        /// refNumber - origNumber
        /// </summary>
        /// <param name="number"></param>
        /// <param name="refnumber"></param>
        /// <returns></returns>
        public bool Equals(double number, double refnumber)
        {
            // Symmetric in its arguments, because IsValueZero tests the difference both ways.
            return IsValueZero(refnumber - number);
        }

        // override object.GetHashCode
        public override int GetHashCode()
        {
            // This falls back to the default struct hash, not one built from Value.
            return base.GetHashCode();
        }
    }
}
