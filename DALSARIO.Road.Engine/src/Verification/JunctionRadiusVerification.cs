/*
 * Raises an error for each side of a T junction whose radius is exactly zero, rechecking both the
 * left and right radii on every property change of this verification.
 */
using System.ComponentModel;
using DALSARIO.Library.Mvvm;
using DALSARIO.MiTS.Common.Data.Verification;
using DALSARIO.Road.Data.Entities.Junctions;
using DALSARIO.Road.Engine.EntityEngines.Junctions;

namespace DALSARIO.Road.Engine.Verification
{
   
    public class JunctionRadiusVerification:VerificationBase
    {
        private JunctionTEngine Junction { get; set; }

        private readonly IEntityDisplayFactory<JunctionT> _displayFac;
        public JunctionRadiusVerification(JunctionTEngine j,IEntityDisplayFactory<JunctionT> displayFac)
        {
            _displayFac = displayFac;
            Junction = j;
            RaisePropertyChanged(nameof(Junction));
        }

        /// <summary>
        /// Exact comparison: only a radius of precisely 0 counts, not a small nonzero value.
        /// </summary>
        [ObservableObject.Delegator(nameof(Junction),nameof(JunctionTEngine.LeftRadius))]
        protected bool IsLeftJunctionZero => Junction.LeftRadius == 0;
       
        [ObservableObject.Delegator(nameof(Junction),nameof(JunctionTEngine.RightRadius))]
        protected bool IsRightJunctionZero => Junction.RightRadius == 0;

        protected override void OnMyPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            base.OnMyPropertyChanged(sender, args);
            
            
            // Both checks run on every change, whatever the property was, and each builds a fresh
            // output and junction display to pass along with its condition.
            UpdateOutput(IsLeftJunctionZero,new VerificationOutput("Left Junction Radius is 0",VerificationOutput.Level.Error,_displayFac.Create(Junction.Junction),"Please make sure the radius is not zero"));
            UpdateOutput(IsRightJunctionZero,new VerificationOutput("Right Junction Radius is 0",VerificationOutput.Level.Error,_displayFac.Create(Junction.Junction),"Please make sure the radius is not zero"));

        }
        
        
    }
}
