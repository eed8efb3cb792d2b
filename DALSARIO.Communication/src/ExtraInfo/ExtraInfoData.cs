using System.Runtime.InteropServices;

namespace DALSARIO.Communication.ExtraInfo
{
    /// <summary>
    /// Input of the barred-data program on the key: read the condition, or set the key barred.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct ExtraDataInfoIn
    {
        public ExtraDataInfoIn(FileOperationType operation)
        {
            Operation = (byte)operation;
        }

        public byte Operation;
    }

    /// <summary>
    /// Output of the barred-data program: DataOutput[0] is the key's ConnectedDongleStatus.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct ExtraInfoDataOut
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
        public byte[] DataOutput;
    }
}
