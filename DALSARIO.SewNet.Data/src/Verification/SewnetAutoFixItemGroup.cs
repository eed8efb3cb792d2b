using System.Collections.Generic;
using DALSARIO.MiTS.Common.Data.Verification;
using DALSARIO.Networks.Helper;
using DALSARIO.SewNet.Data.Entities;

namespace DALSARIO.SewNet.Data.Verification
{
    /// <summary>
    /// Auto-fix item group for sewage; provides no items
    /// </summary>
    public class SewnetAutoFixItemGroup : AutoFixItemGroup
    {
        public SewnetAutoFixItemGroup() : base("Sewage") { }

        /// <summary>
        /// Always empty, so the group exists without offering any fix.
        /// </summary>
        public override IEnumerable<AutoFixItem> Items
        {
            get { yield break; }
        }
    }
}
