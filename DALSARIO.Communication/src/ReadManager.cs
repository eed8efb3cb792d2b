/*
 * Finds the dongles attached to the machine, opens each one, reads its details through
 * Read.ReadHardlockInfo and keeps them in HardlockInfos keyed by context. A dongle not already
 * reported as barred is checked against the missing and obsolete lists and, if listed, is written
 * to the barred state. Statuses then come from the selection criteria: contexts that IsStatusOK
 * rejects are closed, and an accepted one is kept in SensePtr. Until Execute or
 * ExecuteWithoutMessage runs, HardlockStatus is empty and MostRelevantHardlock gives a default
 * value.
 */
using DALSARIO.Communication.DongleStates;
using DALSARIO.Communication.Enums;
using DALSARIO.Communication.ExtraInfo;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using DALSARIO.Communication.OpenCriteria;

namespace DALSARIO.Communication
{
    /// <summary>
    /// to Sense interface's methods
    /// </summary>
    class ReadManager
    {
        /// <summary>
        /// Consulted only for an ID not on the missing list; a false result makes InsideBarredList
        /// fall back to BarredListManager.IsObsoleting.
        /// </summary>
        private readonly Func<bool> _freshnessCheckFunc;

        public IBaseCriteria Criteria { get; private set; }

        /// <summary>
        /// Constructs ReadManager class
        /// </summary>
        /// <param name="criteria">Hardlock selection criteria</param>
        /// <param name="freshnessCheckFunc">Function which checks freshness of dll files</param>
        public ReadManager(IBaseCriteria criteria, Func<bool> freshnessCheckFunc)
        {
            Criteria = criteria;
            // Execute adds to this dictionary without clearing it, and Dictionary.Add throws on a
            // key already present.
            HardlockInfos = new Dictionary<SENSE4_CONTEXT, HardlockInfo>();
            _freshnessCheckFunc = freshnessCheckFunc;
        }


        public Dictionary<SENSE4_CONTEXT, HardlockInfo> HardlockInfos { get; private set; }

        /// <summary>
        /// Stays at its default until an enumeration finds an accepted dongle; with several
        /// accepted, it holds the last one met while iterating HardlockInfos.
        /// </summary>
        public SENSE4_CONTEXT SensePtr { get; protected set; }

        /// <summary>
        /// Gets hardlock after committing Execute method which has highest priority.
        /// </summary>
        public HardlockInfo MostRelevantHardlock
        {
            get
            {
                List<KeyValuePair<HardlockInfo, IDongleState>> hlStatus = HardlockStatus.ToList();

                // Ascending by IDongleState.CompareTo, so the lowest state comes first; List.Sort
                // is unstable, so equal states may come out in any order.
                hlStatus.Sort((firstPair, nextPair) =>
                {
                    return firstPair.Value.CompareTo(nextPair.Value);
                });

                // With no hardlocks, FirstOrDefault returns a default pair, so the result is the
                // default HardlockInfo value.
                var fHL = hlStatus.FirstOrDefault().Key;

                return fHL;
            }

        }

        /// <summary>
        /// Gets status of each read hardlock.
        /// </summary>
        public Dictionary<HardlockInfo, IDongleState> HardlockStatus
        {
            get
            {
                // Rebuilt on every read, asking the criteria once per stored hardlock.
                Dictionary<HardlockInfo, IDongleState> hlInfos = new Dictionary<HardlockInfo, IDongleState>();

                foreach (var item in HardlockInfos)
                {
                    hlInfos.Add(item.Value, GetDongleStatus(item.Value));
                }

                return hlInfos;
            }
        }

        /// <summary>
        /// Gets status of the hardlock after commiting Execute method.
        /// </summary>
        /// <param name="hardlock">selected hardlock has the highest priority</param>
        protected virtual IDongleState GetDongleStatus(HardlockInfo hardlock)
        {
            return Criteria.CheckDongleStatus(hardlock);
        }

        /// <summary>
        /// Gets if dongle if inside missing dongle list
        /// </summary>
        /// <param name="hardlockID"></param>
        /// <returns></returns>
        private bool InsideBarredList(string hardlockID)
        {
            // A listed ID counts as barred whatever the freshness result, since this returns
            // before the freshness function is called.
            if (BarredListManager.GetMissingDongles().Contains(hardlockID))
            {
                return true;
            }

            if (_freshnessCheckFunc.Invoke() == false)
            {
                return BarredListManager.IsObsoleting(hardlockID);
            }

            return false;
        }

        /// <summary>
        /// Performs barring if necessary
        /// </summary>
        /// <param name="sense4Context"></param>
        /// <param name="hardlockInfo"></param>
        private void IfNecessaryJustBarr(ref SENSE4_CONTEXT sense4Context, HardlockInfo hardlockInfo)
        {
            string hardlockId = hardlockInfo.HardlockID;

            if (InsideBarredList(hardlockId))
            {
                SResultEnum readResult;

                // Sends the set-to-barred request; readResult is not checked, so BarredCondition
                // becomes Barred even when the call fails.
                Read.ExecuteProgram<ExtraInfoDataOut>(ref sense4Context, ReadConfig.BarredDataInfoExeID,
                    new ExtraDataInfoIn(FileOperationType.SetToBarred), out readResult, SAPI.S4Execute, SAPI.S4VerifyPin);

                hardlockInfo.BarredCondition = ConnectedDongleStatus.Barred;
            }
        }

        /// <summary>
        /// Executes all process. Essential method.
        /// </summary>
        public virtual void Execute()
        {
            uint required_size = 0;

            // The first call with a null array only reports the needed size in bytes, which
            // divided by the struct size gives the count; e.g. room for three structs yields three
            // items, and zero yields an empty loop.
            SAPI.S4Enum(null, ref required_size);

            SENSE4_CONTEXT[] items = new SENSE4_CONTEXT[required_size / Marshal.SizeOf(typeof(SENSE4_CONTEXT))];

            SAPI.S4Enum(items, ref required_size);

            for (int i = 0; i < items.Length; i++)
            {
                SAPI.S4Open(ref items[i]);

                // When the criteria ask for the Issuer app, barred checking is off and
                // ReadHardlockInfo reports OK unless the dongle reads as unreachable.
                var hardlock = Read.ReadHardlockInfo(ref items[i], checkBarred: !ContainIssuer());

                HardlockInfos.Add(items[i], hardlock);

                // Dongles already read as barred skip the list check, so no second barred request
                // is sent.
                if (hardlock.BarredCondition != ConnectedDongleStatus.Barred)
                {
                    IfNecessaryJustBarr(ref items[i], hardlock);
                }
            }

            // Taken once because each HardlockStatus read asks the criteria again for every
            // hardlock.
            var hardlockStatuses = HardlockStatus;

            foreach (var item in HardlockInfos)
            {
                if (!IsStatusOK(hardlockStatuses[item.Value].StatusEnum))
                {
                    var itm = item.Key;

                    // A foreach variable cannot be passed by ref, so a copy is closed; the stored
                    // key is not updated.
                    SAPI.S4Close(ref itm);
                }
                else
                {
                    SensePtr = item.Key;
                }
            }
        }

        private bool ContainIssuer()
        {
            return Criteria is AppEnumCriteria && ((AppEnumCriteria)Criteria).AppEnum.Contains(AppEnum.Issuer);
        }

        /// <summary>
        /// Barred and UnknownError also count as accepted, so such dongles stay open and can become
        /// SensePtr.
        /// </summary>
        public static bool IsStatusOK(ConnectedDongleStatus connectedDongleStatus)
        {
            switch (connectedDongleStatus)
            {
                case ConnectedDongleStatus.Barred:
                case ConnectedDongleStatus.OK:
                case ConnectedDongleStatus.UnknownError:
                    return true;
                default: return false;
            }
        }

        /// <summary>
        /// Executes all process without any message box display. Essential method.
        /// </summary>
        public virtual void ExecuteWithoutMessage()
        {
            uint required_size = 0;

            // Stored infos are cleared only when this first call succeeds; the else branch
            // enumerates again with whatever size the failed call left, without clearing.
            if (SAPI.S4Enum(null, ref required_size) == SResultEnum.S4_SUCCESS)
            {
                SENSE4_CONTEXT[] items = new SENSE4_CONTEXT[required_size / Marshal.SizeOf(typeof(SENSE4_CONTEXT))];

                SAPI.S4Enum(items, ref required_size);

                HardlockInfos.Clear();

                for (int i = 0; i < items.Length; i++)
                {
                    SAPI.S4Open(ref items[i]);

                    var hardlock = Read.ReadHardlockInfo(ref items[i], checkBarred: !ContainIssuer());

                    HardlockInfos.Add(items[i], hardlock);

                    if (hardlock.BarredCondition != ConnectedDongleStatus.Barred)
                    {
                        IfNecessaryJustBarr(ref items[i], hardlock);
                    }
                }
            }
            else
            {
                SENSE4_CONTEXT[] items = new SENSE4_CONTEXT[required_size / Marshal.SizeOf(typeof(SENSE4_CONTEXT))];

                SAPI.S4Enum(items, ref required_size);

                for (int i = 0; i < items.Length; i++)
                {
                    SAPI.S4Open(ref items[i]);

                    var hardlock = Read.ReadHardlockInfo(ref items[i], checkBarred: !ContainIssuer());

                    HardlockInfos.Add(items[i], hardlock);

                    if (hardlock.BarredCondition != ConnectedDongleStatus.Barred)
                    {
                        IfNecessaryJustBarr(ref items[i], hardlock);
                    }
                }
            }

            var hardlockStatuses = HardlockStatus;

            foreach (var item in HardlockInfos)
            {
                if (IsStatusOK(hardlockStatuses[item.Value].StatusEnum))
                {
                    SensePtr = item.Key;
                }
                else
                {
                    var itm = item.Key;
                    SAPI.S4Close(ref itm);
                }
            }
        }
    }
}
