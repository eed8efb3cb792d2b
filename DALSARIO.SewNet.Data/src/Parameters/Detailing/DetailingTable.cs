/*
 * Node-value keys for the detailing key-plan table, each with display text in a Description
 * attribute.
 */
using System.ComponentModel;
using DALSARIO.Networks.Parameters.Detailing;

namespace DALSARIO.SewNet.Data.Parameters.Detailing
{
    public class DetailingTable : KeyPlanTableParams<DetailingTable.Keys>
    {
        /// <summary>
        /// With no explicit values, members number from CumPE = 0 up to TD = 7 in declared order.
        /// </summary>
        public enum Keys
        {
           [Description("Cum. PE")] CumPE, [Description("GL")] GL, [Description("Outgoing ILs")] OIL, [Description("Incoming ILs")] IIL, [Description("Total Depth (includes Depth Below IL)")] D,
            [Description("Position{X,Y}")] Position, [Description("Drop")] BackDrop, [Description("Total Depth (includes Depth Below IL)")] TD,
        }
    }
}
