/*
 * Declares the "Earthworks" auto-fix group with two items, one for platform overlap and one for
 * non-planar platforms, each bound to its verification type and selected by default; the item list
 * is fixed once the constructor has run.
 */
using System.Collections.Generic;
using DALSARIO.MiTS.Common.Data.Verification;

namespace DALSARIO.EW3D.Engine.Verifiers
{
    public class EWAutoFixItemGroup : AutoFixItemGroup
    {
        public EWAutoFixItemGroup() : base("Earthworks")
        {
            PlatformOverlap = new AutoFixItem(typeof(PlatformOverlapVerification)) { IsSelected = true };
            NonPlanarPlatform = new AutoFixItem(typeof(PlatformVerification)) { IsSelected = true };
            RaisePropertyChanged(nameof(PlatformOverlap));
            RaisePropertyChanged(nameof(NonPlanarPlatform));
            Items = new List<AutoFixItem> { PlatformOverlap, NonPlanarPlatform };
            RaisePropertyChanged(nameof(Items));
        }
        
        internal AutoFixItem PlatformOverlap { get; }
        internal AutoFixItem NonPlanarPlatform { get; }
        public override IEnumerable<AutoFixItem> Items { get; }
    }
}
