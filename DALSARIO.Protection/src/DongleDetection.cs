using DALSARIO.Protection.Connection;
using DALSARIO.Protection.Hardlock;
using DALSARIO.Protection.OpenCriteria;
using DALSARIO.Protection.VM;
using System;

namespace DALSARIO.Protection
{
    /// <summary>
    /// Finds the licence on a connection: the connection is opened against the criterium and its
    /// report judged by the criterium and by its timer.
    /// </summary>
    public class DongleDetection : IDisposable
    {
        private readonly IDongleConnectionEnhanced _connection;

        private DongleDetection(IDongleConnectionEnhanced connection)
        {
            _connection = connection;
        }

        /// <summary>
        /// A detection that asks the connection anew on every check.
        /// </summary>
        public static DongleDetection CreateLiveInstance(IDongleConnectionEnhanced connection)
        {
            return new DongleDetection(connection);
        }

        public HardlockVM Detect(IOpenCriterium criterium)
        {
            try
            {
                _connection.Initialize(criterium);
                var info = _connection.HardlockInfo;
                return new HardlockVM(info, new HardlockStatus(CheckStatus(criterium, info), _connection.AuthorizationStatus));
            }
            catch (Exception e)
            {
                return new HardlockVM(null, new HardlockStatus(ConnectedDongleStatus.UnknownError, e.Message));
            }
        }

        /// <summary>
        /// The criterium's verdict, unless the licence's timer says it can't run.
        /// </summary>
        public static ConnectedDongleStatus CheckStatus(IOpenCriterium criterium, HardlockInfo info)
        {
            var status = criterium.CheckDongleStatus(info).StatusEnum;
            if (status != ConnectedDongleStatus.OK)
                return status;
            switch (info.TimerInformation?.State)
            {
                case TimerLockReturnCode.Timer_Can_Run:
                    return ConnectedDongleStatus.OK;
                case TimerLockReturnCode.Timer_Expired:
                    return ConnectedDongleStatus.Expired;
                case TimerLockReturnCode.Timer_Not_Activated:
                    return ConnectedDongleStatus.NotActivated;
                case TimerLockReturnCode.Timer_Battery_Dies:
                    return ConnectedDongleStatus.BatteryDies;
                case TimerLockReturnCode.T_DEVICE_NOT_FOUND:
                    return ConnectedDongleStatus.NoHardlock;
                default:
                    return ConnectedDongleStatus.UnknownError;
            }
        }

        public void Dispose()
        {
            _connection.Dispose();
        }
    }
}
