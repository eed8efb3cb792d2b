/*
 * Holds the fixed program file identifiers and PIN bytes the reading code uses; each property
 * builds a new value on every access, so changing a returned array affects no later read.
 */
using System.Text;

namespace DALSARIO.Communication
{
    public static class ReadConfig
    {
        public static uint CurrVersion => 1;

        public static string TimerExeID => "a001";
        public static string BarredDataInfoExeID => "d002";
        public static string AppEnumExeID => "d004";
        public static string CustomerName => "GARRIDOR";

        public static byte[] OldPin => Encoding.ASCII.GetBytes("12345678");
        public static byte[] NewPin => Encoding.ASCII.GetBytes("NEW_PIN_");
        public static byte[] NewPinNetwork => Encoding.ASCII.GetBytes("NET_PIN_");
    }
}
