/*
 * Closes the generic key-plan table parameters over its own nested Keys enum, most of whose
 * members carry Description text.
 */
using DALSARIO.Networks.Parameters.Detailing;
using DALSARIO.Parameters;
using System.ComponentModel;

namespace DALSARIO.DraNet.Data.Parameters.Detailing
{
    public class KeyPlanTableParams : Networks.Parameters.Detailing.KeyPlanTableParams<KeyPlanTableParams.Keys>
    {
        public KeyPlanTableParams() : base() { }

        public enum Keys
        {
            [Description("GL")]
            GL,
            [Description("Outgoing IL")]
            OIL,
            [Description("Incoming IL")]
            IIL,
            /// <summary>
            /// nameof yields the member name itself, so this Description is the literal text
            /// "Depth", not a looked-up label; the same holds for "Size" below.
            /// </summary>
            [Description(nameof(App.Labels.Depth))]
            D,
            [Description(nameof(App.Labels.Size))]
            Size,
            [Description("Position{X,Y}")]
            Position,
            [Description("Total Depth (includes Depth Below IL)")]
            TD,
            /// <summary>
            /// Drop has no Description attribute.
            /// </summary>
            Drop
        }
    }
}
