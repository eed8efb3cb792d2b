/*
 * Supplies an auto-fix group titled "Road" whose Items iterator yields nothing, so the group
 * offers no fixes.
 */
using System.Collections.Generic;
using DALSARIO.Library.Mvvm.DataStructures;
using DALSARIO.MiTS.Common.Data.Verification;

namespace DALSARIO.Road.Engine.Verification
{
    public class RoadAutoFixItemGroup : AutoFixItemGroup
    {
        public RoadAutoFixItemGroup() : base("Road")
        {
        }

        public override IEnumerable<AutoFixItem> Items
        {
            get
            {
                yield break;
            }
        }
    }
}
