/*
 * Head loss formula choice: HazenWilliams (0) or DarcyWeisbach (1).
 */
namespace DALSARIO.Parameters.LoopWin
{
    public enum HeadlossFormula { HazenWilliams, DarcyWeisbach }
}
