/*
 * Velocity equation choice: Manning (0), HazenWilliams (1) or ColebrookWhite (2).
 */
namespace DALSARIO.Parameters.SewNet
{
    public enum VelocityEquation { Manning, HazenWilliams, ColebrookWhite }

}
