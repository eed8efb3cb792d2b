/*
 * Carries EPANET failures as exceptions. The numeric constructor turns codes 110 and 200 into
 * user-facing messages and gives any other code a generic message. The string constructor holds
 * the report messages collected by the analyser and tags them with code 200.
 */
using System;

namespace DALSARIO.LoopWin.Engine.EpaNet
{
    public class EpaNetException : Exception
    {
        public int ErrorCode { get; private set; }

        private static string GetDescription(int errorCode)
        {
            switch (errorCode)
            {
                case 110:
                    return  "Unable to solve hydraulic equations. Please check the direction " +
                            "of pumps and valves to make sure that water can reach all network nodes.";
                case 200:
                    return "Invalid input detected.";
                default:
                    return "Error in EpaNet library call: " + errorCode;
            }
        }

        public EpaNetException(int errorCode)
            : base(GetDescription(errorCode))
        {
            ErrorCode = errorCode;
        }

        public EpaNetException(string exception)
            : base(exception)
        {
            // Reported errors come from input problems, so they share the generic invalid-input
            // code.
            ErrorCode = 200;
        }
    }
}
