/*
 * Defines the "Water" auto-fix group, which offers a single fix item tied to
 * PipeTypeVerification_CorruptedType and selected by default.
 */
using System.Collections.Generic;
using DALSARIO.MiTS.Common.Data.Verification;

namespace DALSARIO.LoopWin.Data.Verification
{
    public class WaterAutoFixItemGroup : AutoFixItemGroup
    {
        internal AutoFixItem CorruptedPipeType { get; }
    

        public override IEnumerable<AutoFixItem> Items { get; }

        public WaterAutoFixItemGroup() : base("Water")
        {
            CorruptedPipeType = new AutoFixItem(typeof(PipeTypeVerification_CorruptedType)) { IsSelected = true };
            RaisePropertyChanged(nameof(CorruptedPipeType));

            // Items holds only that one entry, so the list and CorruptedPipeType refer to the same
            // item.
            Items = new List<AutoFixItem> {  CorruptedPipeType };
            RaisePropertyChanged(nameof(Items));
        }
    }
}
