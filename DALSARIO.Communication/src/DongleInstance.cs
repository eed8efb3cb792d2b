using DALSARIO.Communication.Enums;
using DALSARIO.Communication.OpenCriteria;
using System;
using System.Linq;

namespace DALSARIO.Communication
{
    /// <summary>
    /// The program's access to the key: Execute runs one program stored on a suitable key and
    /// returns its reply, or default(T) when no suitable key answers.
    /// </summary>
    public class DongleInstance
    {
        public static DongleInstance Instance { get; } = new DongleInstance();

        /// <summary>
        /// Any key that unlocks one of the products will do.
        /// </summary>
        private static readonly IBaseCriteria ProductCriteria =
            new AppEnumCriteria(Enum.GetValues(typeof(AppEnum)).Cast<AppEnum>().Where(app => app != AppEnum.None && app != AppEnum.Issuer).ToArray());

        public T Execute<T>(string fileID, object dataIn)
        {
            var manager = new ReadManager(ProductCriteria, () => true);
            manager.ExecuteWithoutMessage();

            var hardlock = manager.MostRelevantHardlock;
            if (hardlock == null || manager.HardlockStatus[hardlock].StatusEnum != ConnectedDongleStatus.OK)
                return default(T);

            var sense4Context = manager.HardlockInfos.First(item => item.Value == hardlock).Key;
            var result = Read.ExecuteProgram<T>(ref sense4Context, fileID, dataIn, out SResultEnum readResult, SAPI.S4Execute, SAPI.S4VerifyPin);
            Read.Close(ref sense4Context);

            return readResult == SResultEnum.S4_SUCCESS ? result : default(T);
        }
    }
}
