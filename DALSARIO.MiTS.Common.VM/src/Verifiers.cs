/*
 * An observable, enumerable set of verifications; the non-generic GetEnumerator forwards to the
 * abstract generic one, so both yield the same sequence.
 */
using System.Collections;
using System.Collections.Generic;
using DALSARIO.MiTS.Common.Data.Verification;
using DALSARIO.Library.Mvvm;

namespace DALSARIO.MiTS.Common.VM
{
    public abstract class Verifiers : ObservableObject, IEnumerable<IVerification>
    {
        public abstract IEnumerator<IVerification> GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
