/*
 * Adds entity-aware forms of UpdateOutput. Each output is built by a caller-supplied constructor
 * and wrapped by a factory tied to the entity and its display factory before the base list is
 * updated.
 */
using System;

namespace DALSARIO.MiTS.Common.Data.Verification
{
    public abstract class VerificationEntityBase<T> : VerificationBase where T : IMarkedEntity
    {
        private readonly EntityVerificationOutputFactory<T> _factory;

        protected VerificationEntityBase(T entity, IEntityDisplayFactory<T> nativeFactory)
        {
            _factory = new EntityVerificationOutputFactory<T>(entity, nativeFactory);
        }

        /// <summary>
        /// The ref parameter caches the wrapped output, so later calls reuse it. If the message is
        /// not retained and nothing has been built yet, nothing is created.
        /// </summary>
        protected void UpdateOutput(bool retainTheMessage, ref IVerificationOutput output, Func<IVerificationOutput> constructor)
        {
            if (!retainTheMessage && output == null)
            {
                return;
            }

            if (output == null)
            {
                output = _factory.Wrap(constructor());
            }

            UpdateOutput(retainTheMessage, output);
        }

        protected void UpdateOutput(bool showMessage, Func<IVerificationOutput> verificationOutputFunc)
        {
            UpdateOutput(showMessage, _factory.Wrap(verificationOutputFunc()));
        }
    }
}
