
namespace DALSARIO.Geometry.LinearAlgebra
{
   #region 线性方程组的解的结果， 包括唯一解、多解、无解
   
   /// <summary>
   /// NoUniqueSolution covers both the no-solution and many-solution cases, while ManySolutions is
   /// the narrower case, so callers testing for uniqueness should check HasUniqueSolution.
   /// </summary>
   public enum LinearEquationSolverStatus
   {
      /// <summary>
      /// The linear equation set has unique solution
      /// </summary>
      HasUniqueSolution,

     /// <summary>
     /// The linear equation set has no unique solution. 
     /// It contains multiple solutions or no solution
     /// </summary>
      NoUniqueSolution,

      /// <summary>
      /// The Linear equation set has multiple solutions
      /// </summary>
      ManySolutions
    }
   #endregion

}
