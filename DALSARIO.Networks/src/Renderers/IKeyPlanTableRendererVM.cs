/*
 * Key plan table renderer data: a dynamic option monitor, a layer, a zoom helper and a table
 * title. It also gives entities grouped as string-keyed tuples and a map from SummaryENum values
 * to column strings.
 */
using DALSARIO.MiTS.Common.Data.Layers;
using DALSARIO.MiTS.Common.VM.Renderers;
using System;
using System.Collections.Generic;

namespace DALSARIO.Networks.Renderers
{
    public interface IKeyPlanTableRendererVM<T, SummaryENum> where SummaryENum : Enum
    {
        dynamic OptionMonitor { get; }

        Layer Layer { get; }

        Dictionary<SummaryENum, string> GetSummaryTableColumnEnum();

        ZoomHelper ZoomHelper { get; }

        IEnumerable<Tuple<string, List<T>>> EntityList { get; }

        string TableTitle { get; }
    }
}
