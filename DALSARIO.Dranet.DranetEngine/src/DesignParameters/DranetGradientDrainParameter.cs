/*
 * Combines a size iterator and a gradient iterator into one design parameter that steps like an
 * odometer. The later entry in Iterators, gradient, advances first. When it cannot continue, size
 * advances and gradient is reset to its original value. Initialization and reset go to both, and
 * the branch list comes from the size iterator.
 */
using System.Collections.Generic;
using System.Linq;

using DALSARIO.Dranet.DranetEngine.DrainInfo;
using DALSARIO.Dranet.DranetEngine.DrainVarDim;
using DALSARIO.Parameters.DraNet.Drain;
using DALSARIO.Dranet.DranetEngine.GenDimensionTable;
using DALSARIO.Dranet.DranetEngine.IterationRules2;
using DrainParam = DALSARIO.Parameters.DraNet.Drain.DrainTypes;
using DALSARIO.NodeBranchCompute.DesignParameters;

namespace DALSARIO.Dranet.DranetEngine.DesignParameters
{
  public class DranetGradientDrainParameter : IDranetDesignParameter
  {
    public DranetGradientDrainParameter(IDranetDesignParameter sizeIteration, IDranetDesignParameter gradientIteration)
    {
      SizeIteration = sizeIteration;
      GradientIteration = gradientIteration;
    }

    public IDranetDesignParameter SizeIteration { get; set; }

    public IDranetDesignParameter GradientIteration { get; set; }

    /// <summary>
    /// A new list is built on each access, and its order sets priority: the last entry changes
    /// fastest.
    /// </summary>
    public List<IDranetDesignParameter> Iterators => new List<IDranetDesignParameter>
    {
      SizeIteration,
      GradientIteration
    };

    public List<Drain> BranchList => SizeIteration.BranchList;

    public void Initialization(bool checkSecondaryConstraint)
    {
      Iterators.ForEach(iterate => iterate.Initialization(checkSecondaryConstraint));
    }

    public void AdjustDesignParameter()
    {
      // Example: if gradient can continue, only it is adjusted. If not but size can, size is
      // adjusted and gradient (j = 1) is reset. If neither can, nothing changes.
      for (var i = Iterators.Count - 1; i >= 0; i--)
      {
        if (Iterators[i].CanContinue())
        {
          Iterators[i].AdjustDesignParameter();

          for (int j = i + 1; j < Iterators.Count; j++)
          {
            Iterators[j].ResetToOriginal();
          }

          return;
        }
      }
    }

    public bool CanContinue()
    {
      // True while either iterator has a step left, which matches when AdjustDesignParameter still
      // has work to do.
      return Iterators.Any(iterate => iterate.CanContinue());
    }

    public void ResetToOriginal()
    {
      Iterators.ForEach(iterate => iterate.ResetToOriginal());
    }
  }
}
