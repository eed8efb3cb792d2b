/*
 * Holds a BIM export outcome as a status plus failure reasons. The parameterless constructor
 * starts at Success with an empty, mutable reason list.
 */
using System.Collections.Generic;

namespace DALSARIO.MiTS.Common.Data.Entities;

public class BIMExportFullResult
{
    public BIMExportFullResult() : this(BIMExportedStatus.Success, new List<string>())
    {
    }

    public BIMExportFullResult(BIMExportedStatus enumStatus, List<string> failureReasons)
    {
        EnumStatus = enumStatus;
        FailureReasons = failureReasons;
    }

    public BIMExportedStatus EnumStatus { get; set; }
    public List<string> FailureReasons { get; set; }
}
