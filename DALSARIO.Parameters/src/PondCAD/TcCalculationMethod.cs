/*
 * Equation for Tc: Friend's (0) or Bransby William's (1), as the Description attributes state.
 */
using System.ComponentModel;

namespace DALSARIO.Parameters.PondCAD
{
    public enum TcCalculationMethod
    {
        [Description("Friend's equation")]FriendEquation,
        [Description("Bransby William's equation")]BransbyWilliamEquation
    }
}
