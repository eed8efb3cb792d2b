/*
 * Warns when a node's stored water demand differs from the total of its water demand inputs,
 * unless the node is set to manual. IsUnmatchingWD is computed from the node's WaterDemand,
 * IsManual and inputs. The handler replaces the outputs with at most one warning per notification.
 */
using DALSARIO.LoopWin.Data.Entities;
using DALSARIO.MiTS.Common.Data.Verification;
using DALSARIO.Parameters.LoopWin;
using System;
using System.Text;
using DALSARIO.LoopWin.Data.Parameters;
using DALSARIO.LoopWin.Data.WaterDemand;

namespace DALSARIO.LoopWin.Data.Verification
{
    public class WaterDemandInputVerification : VerificationBase
    {

        private readonly IEntityDisplayFactory<INode> _displayFac;

        private INode Node { get; }

        public WaterDemandInputVerification(INode node, IEntityDisplayFactory<INode> displayFac)
        {
            _displayFac = displayFac;
            Node = node;
            RaisePropertyChanged(nameof(Node));
        }

        [Delegator(nameof(Node), nameof(Node.WaterDemand))]
        [Delegator(nameof(Node), nameof(Node.IsManual))]
        private bool IsUnmatchingWD => IsUnmatching(Node);

        private bool IsUnmatching(INode node)
        {
            //Looks like the water demand calculator uses a rounded value of water demand
            double nodeWD = node.WaterDemand;
            double calcWD = 0f;
            foreach (var wdi in node.WaterDemandInputs)
            {
                // An input without a type contributes NaN, which makes the whole sum NaN. NaN
                // never compares equal, so such a node is flagged unless it is manual.
                double unitWD = wdi.Type == null ? double.NaN : wdi.Type.Unit.ConvertTo(WaterDemandUnit.LiterPerDay, wdi.Type.WaterDemand);
                double total = wdi.NrOfUnits * unitWD;
                calcWD += total;
            }
            // The per-day litre total is converted to a per-second value and negated, so the
            // stored demand is expected to have the opposite sign to the input total.
            calcWD = -WaterDemandUnits.Convert(calcWD, WaterDemandTimeUnit.Day, WaterDemandTimeUnit.Second);
            // Both values are rounded to two decimals, with halves away from zero, before
            // comparing. For example, -0.113 and -0.107 both become -0.11 and so match.
            if (Math.Round(calcWD, 2, MidpointRounding.AwayFromZero) == Math.Round(nodeWD, 2, MidpointRounding.AwayFromZero)
                || node.IsManual)//Even manual, sometime the calcWD is still 0 which is weird
            {
                return false;
            }

            return true;
        }


        protected override void OnMyPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs args)
        {
            base.OnMyPropertyChanged(sender, args);
            if (args.PropertyName == nameof(IsUnmatchingWD))
            {
                // Clearing first drops a stale warning once the demand matches or the node becomes
                // manual.
                this.ClearOutputs();
                if (IsUnmatchingWD)
                {
                    this.AddOutput(new VerificationOutput("The water demand and its inputs are unmatching", VerificationOutput.Level.Warning,
                                   _displayFac.Create(Node), "Please fix by setting input to manual in the water demand calculator."));
                }
            }
        }
    }
}
