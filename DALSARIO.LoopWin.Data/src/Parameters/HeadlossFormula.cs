/*
 * Selects the headloss formula; HazenWilliams is the default value zero.
 */
namespace DALSARIO.LoopWin.Data.Parameters
{
    public enum HeadlossFormula
    {
        HazenWilliams,
        DarcyWeisbach
    }
}
