/*
 * Names a group "Common" with no items, so its IsSelected always reports true.
 */
using System.Collections.Generic;

namespace DALSARIO.MiTS.Common.Data.Verification;

public class CommonAutoFixItemGroup : AutoFixItemGroup
{

    public CommonAutoFixItemGroup() : base("Common") { }

    public override IEnumerable<AutoFixItem> Items
    {
        get
        {
            yield break;
        }
    }

}
