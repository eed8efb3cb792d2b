/*
 * Builds the "Drainage" group of auto-fix items, whose one entry is tied to the drain invalid-node
 * verification.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.MiTS.Common.Data.Verification;
using System.Collections.Generic;

namespace DALSARIO.DraNet.Data.Verification
{
    [ObservableObject.Mixin(nameof(InvalidNode))]
    public class DrainageAutoFixItemGroup : AutoFixItemGroup
    {
        internal AutoFixItem InvalidNode { get; }

        public override IEnumerable<AutoFixItem> Items { get; }

        public DrainageAutoFixItemGroup() :base("Drainage")
        {
            // Invalid node fixes are selected by default.
            InvalidNode = new AutoFixItem(typeof(Drain.InvalidNodeVerification)) { IsSelected = true };
            // Items is built once and lists only InvalidNode, so this group offers that single
            // fix.
            Items = new List<AutoFixItem>()
            {
                InvalidNode
            };
        }
    }
}
