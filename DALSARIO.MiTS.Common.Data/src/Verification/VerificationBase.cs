/*
 * Keeps a subclass's list of verification outputs and raises OutputsChanged when the list changes.
 * Subclasses add, replace or remove outputs through protected helpers, and most of these call
 * NotifyUpdate afterwards. Inside a BatchUpdate scope, NotifyUpdate only records a pending change.
 * Disposing the returned object ends the scope and raises at most one event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.Library.Mvvm;

namespace DALSARIO.MiTS.Common.Data.Verification
{
    public abstract class VerificationBase : ObservableObject, IVerification, IDisposable
    {
        private readonly IList<IVerificationOutput> _outputs;
        private bool _updateNeeded;
        private bool _batchUpdating;

        protected VerificationBase() => _outputs = new List<IVerificationOutput>();

        public virtual bool IsComputing => false;

        public IEnumerable<IVerificationOutput> Outputs => _outputs;

        public event EventHandler OutputsChanged;

        protected void NotifyUpdate()
        {
            if (_batchUpdating)
            {
                _updateNeeded = true;
                return;
            }

            OutputsChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Meant for a using block. For example, three AddOutput calls inside the block only set
        /// the pending flag, and disposing the returned updater raises OutputsChanged once.
        /// </summary>
        protected IDisposable BatchUpdate()
        {
            _updateNeeded = false;
            _batchUpdating = true;
            Updater updater = new Updater();
            updater.UpdateFinished += UpdateFinished;
            return updater;
        }

        private void UpdateFinished(object sender, EventArgs e)
        {
            _batchUpdating = false;
            if (_updateNeeded)
            {
                OutputsChanged?.Invoke(this, EventArgs.Empty);
            }

            _updateNeeded = false;
        }

        protected void UpdateOutput(bool shouldBeThere, IVerificationOutput output)
        {
            // Contains uses the output's Equals, so a different VerificationOutput with the same
            // level and message counts as present. When the output is wanted and already present,
            // the method returns without notifying. When it is not wanted, Remove runs and a
            // notification follows even if the output was absent.
            if (shouldBeThere && !_outputs.Contains(output))
            {
                _outputs.Add(output);
            }
            else
            {
                if (shouldBeThere)
                {
                    return;
                }
                _outputs.Remove(output);
            }

            NotifyUpdate();
        }

        protected void UpdateUniqueOutput<T>(bool shouldBeThere, T output) where T : IVerificationOutput
        {
            // Only one output of type T is kept: if an existing one is found, the new output
            // replaces it at the same index, and otherwise the new output is appended. When it is
            // not wanted, the first output of type T is removed.
            T o = _outputs.OfType<T>().FirstOrDefault();
            if (shouldBeThere)
            {
                // A result equal to default(T), which is null for reference types, means no output
                // of type T was found.
                if (EqualityComparer<T>.Default.Equals(o, default(T)))
                {
                    _outputs.Add(output);
                }
                else
                {
                    _outputs[_outputs.IndexOf(o)] = output;
                }
            }
            else
            {
                _outputs.Remove(o);
            }

            NotifyUpdate();
        }

        protected void ClearOutputs()
        {
            if (!_outputs.Any())
            {
                return;
            }
            _outputs.Clear();
            NotifyUpdate();
        }

        protected void RemoveOutput(Func<IVerificationOutput, bool> filterCriteria)
        {
            List<IVerificationOutput> verificationOutputList = new List<IVerificationOutput>();
            foreach (IVerificationOutput output in _outputs)
            {
                if (filterCriteria(output))
                {
                    verificationOutputList.Add(output);
                }
            }

            // Matches are gathered first, because removing from _outputs while enumerating it
            // would throw.
            foreach (IVerificationOutput output in verificationOutputList)
            {
                _outputs.Remove(output);
            }

            // This notifies even when nothing matched.
            NotifyUpdate();
        }

        protected void RemoveOutputOfType<V>() where V : IVerificationOutput
        {
            RemoveOutput(vo => vo is V);
        }

        protected void AddOutput(IVerificationOutput output, bool shouldNotifyUpdate = true)
        {
            _outputs.Add(output);
            // With false, the list changes silently, and this add raises no OutputsChanged.
            if (!shouldNotifyUpdate)
            {
                return;
            }

            NotifyUpdate();
        }

        protected void RemoveOutput(IVerificationOutput output)
        {
            // Notifies only when something was actually removed.
            if (!_outputs.Remove(output))
            {
                return;
            }

            NotifyUpdate();
        }

        protected bool ContainsOutput(IVerificationOutput output)
        {
            return _outputs.Contains(output);
        }

        public virtual void Dispose()
        {
        }

        /// <summary>
        /// Disposing raises UpdateFinished, which the owning VerificationBase handles to end the
        /// batch.
        /// </summary>
        private class Updater : IDisposable
        {
            public void Dispose()
            {
                UpdateFinished?.Invoke(this, EventArgs.Empty);
            }

            public event EventHandler UpdateFinished;
        }
    }
}
