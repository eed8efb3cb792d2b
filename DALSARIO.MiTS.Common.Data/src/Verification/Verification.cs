/*
 * Aggregates the outputs of a changeable set of verifications into one Outputs sequence. Adding or
 * removing verifiers subscribes or unsubscribes OnOutputsChanged on their OutputsChanged event,
 * and every such event raises a change notification for Outputs. While IsAdding is true,
 * collection edits do not raise that notification themselves. Setting IsAdding back to false
 * raises it once.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Collections.ObjectModel;
using DALSARIO.Library.Mvvm;

namespace DALSARIO.MiTS.Common.Data.Verification
{
    public class Verification : ObservableObject
    {
        public ObservableCollection<IVerification> Verifiers { get; }

        public Verification()
        {
            Verifiers = new ObservableCollection<IVerification>();
            Verifiers.CollectionChanged += OnCollectionChanged;
        }

        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                // Reset carries no item lists, so the current contents are subscribed directly.
                foreach (var v in Verifiers)
                {
                    v.OutputsChanged += OnOutputsChanged;
                }
            }
            else
            {
                if (e.OldItems != null)
                {
                    foreach (var v in e.OldItems.Cast<IVerification>()) v.OutputsChanged -= OnOutputsChanged;
                }
                if (e.NewItems != null)
                {
                    foreach (var v in e.NewItems.Cast<IVerification>()) v.OutputsChanged += OnOutputsChanged;
                }
            }

            // To batch, set IsAdding to true, add the verifiers, then set it to false; this gives
            // one Outputs notification instead of one per edit.
            if (!IsAdding) OnOutputsChanged(this, null);
        }

        protected override void OnMyPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            base.OnMyPropertyChanged(sender, args);
            // Only the change to false triggers the notification; setting IsAdding to true stays
            // silent.
            if (args.PropertyName == nameof(IsAdding) && !IsAdding)
            {
                OnOutputsChanged(this, null);
            }
        }


        [Field]
        public bool IsAdding
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        private void OnOutputsChanged(object sender, EventArgs e)
        {
            RaisePropertyChanged(nameof(Outputs));
        }

        /// <summary>
        /// This is re-evaluated on each enumeration and flattens outputs in verifier order.
        /// </summary>
        public IEnumerable<IVerificationOutput> Outputs => Verifiers.SelectMany(v => v.Outputs);
    }
}
