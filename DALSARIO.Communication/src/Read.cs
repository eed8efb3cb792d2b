using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DALSARIO.Communication.Enums;
using DALSARIO.Communication.ExtraInfo;
using System.Runtime.InteropServices;

namespace DALSARIO.Communication
{
    internal static class Read
    {
        public static int IO_PACKAGE_HEADER_SIZE = 2;

        /// <summary>
        /// Passing the execute and verify calls as delegates lets callers supply their own
        /// implementations.
        /// </summary>
        public delegate SResultEnum SenseExecution(ref SENSE4_CONTEXT s4Ctx, string FileID, byte[] InBuffer, byte[] OutBuffer, ref uint BytesReturned);

        public delegate SResultEnum SenseVerifyPin(ref SENSE4_CONTEXT s4Ctx, byte[] pin);

        /// <summary>
        /// Call it when the program finishes
        /// </summary>
        /// <param name="sense4Context">for free memory</param>
        public static void Close(ref SENSE4_CONTEXT sense4Context)
        {
            SAPI.S4Close(ref sense4Context);
        }

        /// <summary>
        /// This function is used to check whether or not timer hardlock already being expired.
        /// </summary>
        private static _data_out_timer GetTimerInfo(ref SENSE4_CONTEXT ctx)
        {
            byte[] Buffer = new byte[0x0a];

            SResultEnum readResult;

            var returnedBytes = ExecuteProgram(ref ctx, ReadConfig.TimerExeID,
                Buffer, (uint)Marshal.SizeOf(typeof(_data_out_timer)), out readResult, SAPI.S4Execute, SAPI.S4VerifyPin);

            // On failure the caller gets a record marked as an SES error and not activated,
            // instead of an exception.
            if (readResult != SResultEnum.S4_SUCCESS)
            {
                return new _data_out_timer()
                {
                    timerReturnCode = TimerLockReturnCode.Timer_SESError,
                    timerStatus = TimerLockStatusEnum.FLAG_NOT_ACTIVATED
                };
            }

            var ret = EncryptUtil.ConvertToStruct<_data_out_timer>(returnedBytes);

            return ret;
        }



        /// <summary>
        /// This function is used to reads the apps in given hardlock.
        /// </summary>
        /// <param name="ctx">hardlock info</param>
        /// <returns>apps enum list</returns>
        private static List<AppEnum> GetApps(ref SENSE4_CONTEXT ctx)
        {
            byte[] OutBuff = new byte[512];

            byte[] app_enum_input = new byte[2];

            uint nRet = 0;

            SAPI.S4VerifyPin(ref ctx, ReadConfig.NewPinNetwork);

            var verifyResult = SAPI.S4Execute(ref ctx, ReadConfig.AppEnumExeID, app_enum_input, OutBuff, ref nRet);

            if (verifyResult != SResultEnum.S4_SUCCESS)
            {
                return new List<AppEnum>();
            }

            // BitArray numbers bits from the least significant bit of byte 0 upward, so bit i maps
            // to AppEnum value i. 512 bytes give 4096 candidates, and a first byte of 0x05 yields
            // values 0 and 2.
            var os = new BitArray(OutBuff);

            var availableApps = new List<AppEnum>();

            for (int i = 0; i < os.Count; i++)
            {
                if (os[i])
                {
                    availableApps.Add((AppEnum)i);
                }
            }

            return availableApps;

        }



        /// <summary>
        /// This function is to simply check whether or not timer hardlock or normal hardlock by sending time-related function code.
        /// </summary>
        /// <param name="sense4Context"></param>
        /// <returns>TimerFunction enum</returns>
        private static TimerFunction DetermineTimerType(ref SENSE4_CONTEXT sense4Context)
        {
            var currentTimeLength = (uint)Marshal.SizeOf(typeof(TimeStructure));

            byte[] timeBuff = new byte[currentTimeLength];

            uint timeRet = 0;

            // Any failure of the current-time query, whatever the cause, classifies the dongle as
            // Standard.
            if (SAPI.S4Control(ref sense4Context, SOptionEnum.S4_GET_CURRENT_TIME, null, 0, timeBuff, currentTimeLength, ref timeRet) == SResultEnum.S4_SUCCESS)
            {
                return TimerFunction.Timer;
            }

            return TimerFunction.Standard;
        }

        /// <summary>
        /// To check whether or not array elements in the same order with lengfth.
        /// </summary>
        /// <param name="array1"></param>
        /// <param name="array2"></param>
        /// <param name="length"></param>
        /// <returns></returns>
        private static bool TwoArraysTheSame(byte[] array1, byte[] array2, int length)
        {
            // Both arrays must hold at least length elements, or indexing throws.
            for (int i = 0; i < length; i++)
            {
                if (array1[i] != array2[i])
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// To get hardlock information, optionally with barred condition.
        /// </summary>
        public static HardlockInfo ReadHardlockInfo(ref SENSE4_CONTEXT sense4Context, bool checkBarred = true)
        {
            byte[] data = new byte[512];
            byte[] outdata = new byte[256];

            uint nRet = 0;

            // Every read below reuses outdata, so each value must be taken out before the next
            // S4Control call overwrites it.
            SAPI.S4Control(ref sense4Context, SOptionEnum.S4_RESET_DEVICE, data, 0, outdata, 0, ref nRet);

            SAPI.S4Control(ref sense4Context, SOptionEnum.S4_GET_CUSTOMER_NAME,
                                                                            data, 0, outdata, 0x100, ref nRet);
            
            string cusName = System.Text.Encoding.ASCII.GetString(outdata, 0, 4);

            SAPI.S4Control(ref sense4Context, SOptionEnum.S4_GET_MANUFACTURE_DATE,
                                                                      data, 0, outdata, 0x100, ref nRet);
            
            // The year is stored little-endian in the first two bytes. For example, bytes 0x10,
            // 0x02 give 0x0210 = 528.
            var year = (outdata[1] << 8) + outdata[0];
            
            // The DateTime constructor throws ArgumentOutOfRangeException if the month or day byte
            // is zero or out of range.
            var manufDate = new DateTime(year, outdata[2], outdata[3]);

            SAPI.S4Control(ref sense4Context, SOptionEnum.S4_GET_SERIAL_NUMBER,
                                                                      data, 0, outdata, 0x100, ref nRet);
            
            // The first 8 bytes become 16 uppercase hex characters with no separators.
            var serial = BitConverter.ToString(outdata, 0, 8).Replace("-", "");

            SAPI.S4Control(ref sense4Context, SOptionEnum.S4_GET_DEVICE_TYPE,
                                                                       data, 0, outdata, 1, ref nRet);

            var devType = outdata[0];

            var timerFunc = DetermineTimerType(ref sense4Context);

            string deviceTypeStr;

            // For device type 0, the type name comes from the timer probe; otherwise it is the bID
            // bytes read as ASCII.
            if (devType == 0x00)
            {
                deviceTypeStr = (timerFunc == TimerFunction.Standard) ? DeviceEnum.Permanent.ToString() : DeviceEnum.Timer.ToString();
            }
            else
            {
                deviceTypeStr = System.Text.Encoding.ASCII.GetString(sense4Context.bID);
            }

            // outdata is compared as the earlier reads in this method left it. If its first 8
            // bytes equal the first 8 of bID, the dongle is reported Barred with no apps and an
            // empty timer record, and the timer, barred and BidInfo reads are skipped. bID must
            // hold at least 8 bytes.
            if (TwoArraysTheSame(outdata, sense4Context.bID, 8)) //means it cannot connect ( Network )..
            {
                return new HardlockInfo(0, (timerFunc == TimerFunction.Standard) ? DeviceEnum.Permanent : DeviceEnum.Timer,
                    new List<AppEnum>(), //previously there was all these apps, but since barred, these should be not shown.
                    serial, cusName, manufDate, timerFunc, new _data_out_timer(), ConnectedDongleStatus.Barred); //means read has done well and we are sure this hardlock is barred.
            }

            _data_out_timer timerInfo = GetTimingInfo(ref sense4Context, timerFunc);

            var isExpired =
                timerFunc == TimerFunction.Timer && timerInfo.timerDataFile != null &&
                    timerInfo.timerStatus != TimerLockStatusEnum.FLAG_FULL_VERSION &&
                    GetCurrTime(BitConverter.ToUInt32(timerInfo.timerDataFile, 4)) < manufDate;

            ConnectedDongleStatus status;

            if (checkBarred)
            {
                status = CheckBarredCondition2(ref sense4Context);
            }
            else
            {
                status = ConnectedDongleStatus.OK;
            }

            BidInfo bidInfo = new BidInfo(sense4Context.bID);

            return new HardlockInfo(deviceTypeStr, bidInfo.SerialNumber, bidInfo.DeviceType, bidInfo.AvailableApps,
                serial, cusName, manufDate, timerFunc, timerInfo, status);
        }

        private static DateTime GetCurrTime(uint secs)
        {
            DateTime d = new DateTime(1970, 1, 1);

            // secs counts seconds from 1970-01-01 with an unspecified DateTimeKind. For example,
            // 86400 is one day after that start.
            return d.AddSeconds(secs);
        }

        /// <summary>
        /// Opens Hardlock via network
        /// </summary>
        public static SResultEnum OpenNetworkDongle(out SENSE4_CONTEXT si)
        {
            int item_size = Marshal.SizeOf(typeof(SENSE4_CONTEXT));

            // Determine the size of required buffer
            uint required_size = 0;
            // Retrieve all entries from the available network dongles
            var nRet = SAPI.S4EnumNetwork(null, ref required_size);

            // In a 64-bit process, entries are counted with a size four bytes smaller than the
            // marshalled SENSE4_CONTEXT.
            if (IntPtr.Size == 8)
            {
                item_size -= 4;
            }

            // If the returned data does not even fill a single SENSE4_CONTEXT-
            // structure, something is wrong and we need to return now.
            if (item_size > required_size)
            {
                si = new SENSE4_CONTEXT();

                return SResultEnum.S4_NO_LIST;
            }

            // Calculate the number of entries in the list
            int number_of_items = (int)required_size / item_size;

            // Allocate memory for the buffer needed
            SENSE4_CONTEXT[] items = new SENSE4_CONTEXT[number_of_items];

            nRet = SAPI.S4EnumNetwork(items, ref required_size);
            SENSE4_CONTEXT sense4Context;

            if (nRet == SResultEnum.S4_SUCCESS)
            {
                // Only the first network dongle is used, even when several are listed.
                sense4Context = items[0];

                si = sense4Context;
            }
            else
                si = new SENSE4_CONTEXT();

            return nRet;

        }
        /// <summary>
        /// Change directory with selected HardlockID
        /// </summary>
        public static SResultEnum ChangeDirNetwork(ref SENSE4_CONTEXT si, string dir, byte[] userPin)
        {
            SResultEnum result = SAPI.S4ChangeDirNetwork(ref si, dir);

            if (result != SResultEnum.S4_SUCCESS)
            {
                return result;
            }

            // The pin is verified only after the directory change succeeds, and the first failing
            // result is returned.
            result = SAPI.S4VerifyPinNetwork(ref si, userPin);

            return result;
        }

        private static ConnectedDongleStatus CheckBarredCondition2(ref SENSE4_CONTEXT sense4Context )
        {
            BidInfo bidInfo = new BidInfo(sense4Context.bID);

            ConnectedDongleStatus ret =  ConnectedDongleStatus.OK;

            // A dongle whose only app is Issuer is always OK and is never read for its barred
            // flag.
            if (bidInfo.AvailableApps.Contains(AppEnum.Issuer) && bidInfo.AvailableApps.Count == 1)
            {
                ret = ConnectedDongleStatus.OK;
            }
            else
            {
                ret = CheckBarredCondition(ref sense4Context);
            }

            return ret;
        }

        /// <summary>
        /// Gets general timer info about the connected dongle.
        /// </summary>
        /// <param name="sense4Context">Current context</param>
        /// <param name="timerFunc">TimerFunction whether connected dongle is timer or normal</param>
        /// <returns>TimerInfo</returns>
        private static _data_out_timer GetTimingInfo(ref SENSE4_CONTEXT sense4Context, TimerFunction timerFunc)
        {
            // Standard dongles get an empty timer record without talking to the dongle.
            return (timerFunc == TimerFunction.Standard) ? new _data_out_timer() : GetTimerInfo(ref sense4Context);
        }

        /// <summary>
        /// Checks Barred condition of the hardlock.
        /// </summary>
        public static ConnectedDongleStatus CheckBarredCondition(ref SENSE4_CONTEXT sense4Context)
        {
            SResultEnum readResult;

            var output = ExecuteProgram<ExtraInfoDataOut>(ref sense4Context, ReadConfig.BarredDataInfoExeID,
                            new ExtraDataInfoIn(FileOperationType.Read), out readResult, SAPI.S4Execute, SAPI.S4VerifyPin);

            if (readResult != SResultEnum.S4_SUCCESS)
            {
                // Any execution failure maps to UnknownError.
                return ConnectedDongleStatus.UnknownError; //no exception is thrown because can't get data in an unknown way.
            }

            // The dongle reports its status in the first byte of DataOutput, cast directly to
            // ConnectedDongleStatus.
            return (ConnectedDongleStatus)output.DataOutput[0];
        }

        public static T ExecuteProgram<T>(ref SENSE4_CONTEXT ctx, string fileID,
            object data_in, out SResultEnum readResult, SenseExecution execDelegate, SenseVerifyPin verifyDelegate)
        {
            var inBufferFull = EncryptUtil.ConvertToByteStream(data_in);

            var outputSize = (uint)Marshal.SizeOf(typeof(T));

            var output = ExecuteProgram(ref ctx, fileID, inBufferFull, outputSize, out readResult, execDelegate, verifyDelegate);

            // The struct is built even when readResult is not S4_SUCCESS, so callers must check
            // readResult before using it.
            var ret = EncryptUtil.ConvertToStruct<T>(output);

            return ret;
        }

        internal static byte[] ExecuteProgram(ref SENSE4_CONTEXT ctx, string fileID,
            byte[] inBuffer, uint outputDataSize, out SResultEnum readResult,
            SenseExecution execDelegate, SenseVerifyPin verifyDelegate)
        {
            // The reply is read into a buffer twice the struct size plus one, and Decode0 is given
            // that same length. For example, a 10-byte struct gets a 21-byte buffer.
            var outputDataSizeReal = outputDataSize * 2 + 1;

            var tobeSent = EncryptUtil.Encode(inBuffer);

            var senseInput = new SenseInput(tobeSent, fileID);

            return EncryptUtil.Decode0(ReadFile(ref ctx, senseInput, outputDataSizeReal, out readResult, execDelegate, verifyDelegate), outputDataSizeReal);
        }

        /// <summary>
        /// Verifies and sends request to dongle.
        /// </summary>
        /// <param name="senseInput">Should be encrypted input</param>
        /// <param name="outputLength">Bytes length to be returned -> Whill be more than the encrypted output length</param>
        /// <returns>Returned object</returns>
        internal static byte[] ReadFile(ref SENSE4_CONTEXT sense4Context, SenseInput senseInput, uint outputLength,
            out SResultEnum readResult, SenseExecution execDelegate, SenseVerifyPin verifyDelegate)
        {
            // The pins are tried in order NewPin, OldPin, NewPinNetwork, stopping at the first
            // success. Only the execution result reaches readResult, not the verify result.
            SResultEnum verifyResult = verifyDelegate(ref sense4Context, ReadConfig.NewPin);

            if (verifyResult != SResultEnum.S4_SUCCESS)
            {
                verifyResult = verifyDelegate(ref sense4Context, ReadConfig.OldPin);
            }

            if (verifyResult != SResultEnum.S4_SUCCESS)
            {
                verifyResult = verifyDelegate(ref sense4Context, ReadConfig.NewPinNetwork);
            }

            byte[] OutBuff = new byte[(int)outputLength]; //This is outputLength

            uint nRet = 0;

            var execResult = execDelegate(ref sense4Context, senseInput.FileName, senseInput.InBuffer, OutBuff, ref nRet);

            readResult = execResult;

            // The buffer is returned whatever execResult was. nRet, the count of bytes actually
            // written, is not passed back.
            return OutBuff;
        }


        internal static SENSE4_CONTEXT Open(OpenCriteria.IBaseCriteria openCriteria)
        {
            List<HardlockInfo> infos = new List<HardlockInfo>();
            SENSE4_CONTEXT[] items;

            uint required_size = 0;
            // Retrieve all entries from the available dongles
            SAPI.S4Enum(null, ref required_size);

            items = new SENSE4_CONTEXT[required_size / Marshal.SizeOf(typeof(SENSE4_CONTEXT))];

            SAPI.S4Enum(items, ref required_size);

            for (int i = 0; i < items.Length; i++)
            {
                SAPI.S4Open(ref items[i]);

                var hardlock = ReadHardlockInfo(ref items[i]);

                infos.Add(hardlock);
            }

            return new SENSE4_CONTEXT();
        }
    }
}
