/*
 * A dock tab, docked under the "SpreadInput" parent, that lists verification outputs filtered by
 * level. A property change on the model raises VerificationDataMonitor, and so does toggling a
 * ShowErrors, ShowWarnings or ShowInfos flag. Either change makes OnMyPropertyChanged ask the
 * action monitor to run UpdateVerificationVM after the current action. UpdateVerificationVM posts
 * one batch of change notifications through the synchronization contexter, and _pushPending merges
 * repeated requests into that batch. RawOutputs takes a snapshot of the outputs, and
 * FilteredOutputs keeps those whose level is switched on, creating view models lazily. The filter
 * flags are stored in the user settings.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using DALSARIO.Geometry;
using DALSARIO.Library.Mvvm;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.Data.UserSettings;
using DALSARIO.MiTS.Common.Data.Verification;
using DALSARIO.MiTS.Common.VM.Verification;
using DALSARIO.MiTS.Common.VM.WpfUtilities;
using DALSARIO.MiTS.Common.VM.WpfUtilities.Docking;

namespace DALSARIO.MiTS.Common.VM.Tabs
{
    public class VerificationVM<T> : DockElement, IVerificationVM where T : VerificationOutputVM
    {
        

        protected VerificationVM(DALSARIO.MiTS.Common.Data.Verification.Verification model, ISynchronizationContexter synchronizationContexter, Verification.AutoFix.IAutoFix autoFix, 
            UserSettingsManager manager, Func<IVerificationOutput, T> factory, IActionMonitor actionMonitor, LoggerHelpers axProp)
            : base("Verification", new DockingConfig(DockingConfig.WPFTab) { ParentID = "SpreadInput" }, axProp)
        {
            Header = "Verification";
            AutoFix = autoFix;
            _synchronizationContexter = synchronizationContexter;
            _outputVMFactory = factory;
            _actionMonitor = actionMonitor;
            Model = model;
            RaisePropertyChanged("Model");
            // Both subscriptions call OnOutputsChanged; the weak one listens to Outputs only,
            // while the direct one on the next line fires for every model property.
            PropertyChangedEventManager.AddHandler(model, OnOutputsChanged, nameof(Model.Outputs));
            Model.PropertyChanged += OnOutputsChanged;
            _userSettingsManager = manager;
        }

        private void OnOutputsChanged(object sender, PropertyChangedEventArgs e)
        {
            RaisePropertyChanged("VerificationDataMonitor");
        }

        [ObservableObject.Delegator("Model", "Outputs")]
        protected object VerificationDataMonitor => null;

        private DALSARIO.MiTS.Common.Data.Verification.Verification Model { get; }

        public Verification.AutoFix.IAutoFix AutoFix { get; }

        /// <summary>
        /// Pairs one output with its view model, which is created on first request.
        /// </summary>
        protected class Container
        {
            public Container(IVerificationOutput o)
            {
                Output = o;
            }

            public IVerificationOutput Output { get; }

            public T GetViewModel(Func<IVerificationOutput, T> factory)
            {
                // The factory runs only on the first call; later calls return the stored instance
                // even if a different factory is passed.
                return _viewModel ?? (_viewModel = factory(Output));
            }

            private T _viewModel;
        }

        /// <summary>
        /// A ToList snapshot of Model.Outputs wrapped in new containers; it is null when Model or
        /// Outputs is null. Each rebuild makes new containers, so the output view models are
        /// recreated too.
        /// </summary>
        protected IEnumerable<Container> RawOutputs => GetCached(() =>
                                                                      Model?.Outputs?.ToList()
                                                                          .Select(o => new Container(o)).ToArray(), nameof(RawOutputs));

        private IEnumerable<T> FilteredOutputs => GetCached(() => {
            // Any exception while filtering or creating view models yields null instead of a list.
            try {
                return RawOutputs?.Where(ShouldShow)
                    .Select(o => o.GetViewModel(_outputVMFactory)).ToList();
            } catch {
                return null;
            }
        }, nameof(FilteredOutputs));
        

        protected override void OnMyPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnMyPropertyChanged(sender, e);
            if (e.PropertyName == "VerificationDataMonitor" || e.PropertyName == nameof( ShowErrors) || e.PropertyName == nameof(ShowWarnings) || e.PropertyName == nameof(ShowInfos))
            {
                // The refresh waits until the current action ends, so changes made during one
                // action are not shown halfway through.
                _actionMonitor.ExecuteAfterAction(UpdateVerificationVM);
            }
        }

        private void UpdateVerificationVM()
        {
            // Locking on the factory delegate guards _pushPending between the calling thread and
            // the posted action.
            lock (_outputVMFactory)
            {
                // If three flags are toggled before the posted action runs, the first call posts
                // and the other two return, so one batch of notifications covers all three.
                if (_pushPending)
                    return;
                _pushPending = true;
                _synchronizationContexter.PostAction(() =>
                {
                    lock (_outputVMFactory)
                    {
                        // The flag is cleared before raising, so a change that arrives while the
                        // notifications are raised posts a new batch.
                        _pushPending = false;
                    }
                    // RawOutputs is raised first because FilteredOutputs, Outputs and the counts
                    // are all built from it.
                    RaisePropertyChanged(nameof(RawOutputs));
                    RaisePropertyChanged(nameof(FilteredOutputs));
                    RaisePropertyChanged(nameof(Outputs));
                    RaisePropertyChanged(nameof(ErrorCount));
                    RaisePropertyChanged(nameof(WarningCount));
                    RaisePropertyChanged(nameof(InfoCount));
                });
            }
        }

        public IEnumerable<T> Outputs => FilteredOutputs;

        protected bool IsWarning(IVerificationOutput output)
        {
            // Warning and Warning2 both count as warnings, both for the filter and for
            // WarningCount.
            return output.Type == VerificationOutput.Level.Warning || output.Type == VerificationOutput.Level.Warning2;
        }

        /// <summary>
        /// An output is shown when the flag for its level is on; levels other than Error, Info,
        /// Warning and Warning2 are never shown.
        /// </summary>
        protected virtual bool ShouldShow(Container arg)
        {
            if (ShowErrors && arg.Output.Type == VerificationOutput.Level.Error)
                return true;
            if (ShowWarnings && IsWarning(arg.Output))
                return true;
            if (ShowInfos && arg.Output.Type == VerificationOutput.Level.Info)
                return true;
            return false;
        }

        public bool ShowErrors
        {
            // The setter stores the flag in the user settings and raises a change, which schedules
            // a refresh through OnMyPropertyChanged.
            get => _userSettingsManager.VerificationSettings.ShowErrors;
            set
            {
                _userSettingsManager.VerificationSettings.ShowErrors = value;
                RaisePropertyChanged(nameof(ShowErrors));
            }
        }

        public bool ShowWarnings
        {
            get => _userSettingsManager.VerificationSettings.ShowWarnings;
            set
            {
                _userSettingsManager.VerificationSettings.ShowWarnings = value;
                RaisePropertyChanged(nameof(ShowWarnings));
            }
        }

        public bool ShowInfos
        {
            get => _userSettingsManager.VerificationSettings.ShowInfos;
            set
            {
                _userSettingsManager.VerificationSettings.ShowInfos = value;
                RaisePropertyChanged(nameof(ShowInfos));
            }
        }

        /// <summary>
        /// The counts use RawOutputs, so they ignore the Show flags.
        /// </summary>
        public virtual int ErrorCount => RawOutputs.Count(o => o.Output.Type == VerificationOutput.Level.Error);
        public virtual int WarningCount => RawOutputs.Count(o => IsWarning(o.Output));
        public virtual int InfoCount => RawOutputs.Count(o => o.Output.Type == VerificationOutput.Level.Info);

        private readonly ISynchronizationContexter _synchronizationContexter;
        private readonly Func< IVerificationOutput, T> _outputVMFactory;
        private readonly IActionMonitor _actionMonitor;

        private bool _pushPending;
        private readonly UserSettingsManager _userSettingsManager;
    }
}
