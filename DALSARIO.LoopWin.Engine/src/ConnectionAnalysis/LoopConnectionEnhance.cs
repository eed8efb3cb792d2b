/*
 * Pairs a LoopConnection with a settable visited flag. Equality and hash code defer to the wrapped
 * connection, so two wrappers of equal connections match in hashed collections whatever their
 * IsVisited value.
 */
using System;

namespace DALSARIO.LoopWin.Engine.ConnectionAnalysis
{
    //Enhance property for the loop connection
    internal class LoopConnectionEnhance
    {
        public LoopConnection LoopConnection { get; private set; }
        public bool IsVisited { get; set; }

        public override bool Equals(object obj)
        {
            return LoopConnection.Equals(((LoopConnectionEnhance)obj).LoopConnection);

        }

        public override int GetHashCode()
        {
            return LoopConnection.GetHashCode();
        }
        #region CONSTRUCTOR
        public LoopConnectionEnhance(LoopConnection loopConnection)
        {
            LoopConnection = loopConnection;
        }
        #endregion
    }
}
