/*
 * Backs the status bar: it reports the protection verification state, the program status message,
 * the mouse position of the open documents and the drawing aids of the active CAD tab. Drawing-aid
 * properties read and write the DocumentProperties of the active document, and the getters fall
 * back to defaults when no CAD tab is active. Mouse positions come from documents that are
 * IMousePositionProvider, tracked as documents are added, removed or reset. After MonitorDongle is
 * called, a state update to State.No shows a hardlock dialog and then starts a progress task that
 * waits until the next state update.
 */
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.Data.Async;
using DALSARIO.MiTS.Common.VM.Dialogs;
using DALSARIO.MiTS.Common.VM.WpfUtilities;
using DALSARIO.MiTS.Common.VM.WpfUtilities.Docking;
using DALSARIO.Protection;
using DALSARIO.Library.Mvvm;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using DALSARIO.MiTS.Common.VM.Tabs;
using DALSARIO.MiTS.Common.VM.Various;
using DALSARIO.Protection.OpenCriteria;
using DALSARIO.Utilities.Logs;

namespace DALSARIO.MiTS.Common.VM
{
    public class StatusBarVM : ObservableObject
    {
        private readonly Protection.Protection _protection;
        private readonly IDialogService _dialogSvc;
        private readonly Func<MissingHardlockDialogVM> _hardlockDialogFactory;

        private readonly IProgress _progress;
        private IOpenCriterium _criterium;

        /// <summary>
        /// A progress task that blocks in Execute until Release is called; the AutoResetEvent keeps
        /// a Release that comes first, so Execute then returns at once.
        /// </summary>
        private class DongleRetryAction : IProgressMonitored
        {
            private System.Threading.AutoResetEvent _lock = new(false);
            public void Release() => _lock.Set();

            public void Execute(CalculationContext context)
            {
                context.Description = "Checking Hardlock . . .";
                _lock.WaitOne();
            }
        }
        [Delegator(nameof(DockingContainer), nameof(DockingVMContainer.ViewModel), nameof(DockingVM.Documents))]
        private ObservableCollection<IDockElement> Documents => DockingContainer is not { ViewModel: not null } ? null : DockingContainer.ViewModel.Documents;

        private DongleRetryAction _retryAction;
        private Task _monitorTask;
        private bool _monitorDongle;
        private ProgramStatus ProgramStatus { get; }
        private  DockingVMContainer DockingContainer { get; }

        [Delegator(nameof(DockingContainer), nameof(DockingVMContainer.ViewModel), nameof(DockingVM.ActiveDocument), nameof(ICADTab.DocumentProperties))]
        public InputDocumentProperties DocumentProperties
            => (DockingContainer?.ViewModel?.ActiveDocument as ICADTab)?.DocumentProperties;

        [Delegator(nameof(DocumentProperties))]
        public bool CADEnabled => DocumentProperties is not null;

        public IOpenCriterium Criterium
        {
            get => _criterium;
            set
            {
                _criterium = value;
                _protection.Criterium = _criterium;
            }
        }

        public State State => _protection.VerificationState;

        private ISet<IMousePositionProvider> MouseProviders { get; } = new HashSet<IMousePositionProvider>();

        /// <summary>
        /// The protection must be stored before Criterium is assigned, because the Criterium setter
        /// forwards the value to it; OnStateUpdate is attached before that assignment.
        /// </summary>
        public StatusBarVM(Protection.Protection protection, IOpenCriterium criterium, IDialogService dialogSvc, ILogger logger, ProgramStatus status, DockingVMContainer dockingContainer, Func<MissingHardlockDialogVM> hardlockDialogFactory)
        {
            _dialogSvc = dialogSvc;
            _hardlockDialogFactory = hardlockDialogFactory;
            _progress = new WpfUtilities.Progress(dialogSvc, logger);
            
            _protection = protection;
            _protection.StateUpdate += OnStateUpdate;

            
            ProgramStatus = status;
            RaisePropertyChanged(nameof(ProgramStatus));

            this.DockingContainer = dockingContainer;
            RaisePropertyChanged(nameof(DockingContainer));


            Criterium = criterium;
        }

        /// <summary>
        /// When a change of Documents is reported, the provider set is rebuilt from the new
        /// collection and this view model starts listening to that collection's changes.
        /// </summary>
        protected override void OnMyPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs args)
        {
            base.OnMyPropertyChanged(sender, args);
            if (args.PropertyName == nameof(Documents))
            {
                ResetMouseProviders();
                if (Documents != null) 
                    Documents.CollectionChanged += OnDocumentsChanged;
            }
        }

        /// <summary>
        /// Keeps MouseProviders in step with the document list: Reset rebuilds it, Add subscribes
        /// new providers, Remove unsubscribes old ones; other actions leave it unchanged.
        /// </summary>
        private void OnDocumentsChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Reset)
            {
                ResetMouseProviders();
            }
            else if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add)
            {
                foreach (IDockElement element in e.NewItems.OfType<IDockElement>())
                    AddMouseProvider(element);
            }
            else if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Remove)
            {
                foreach (IDockElement element in e.OldItems.OfType<IDockElement>())
                {
                    if (element is IMousePositionProvider provider)
                    {
                        MouseProviders.Remove(provider);
                        provider.PropertyChanged -= OnMousePositionChanged;
                    }
                }
            }
            
        }

        /// <summary>
        /// Unsubscribes and forgets all current providers, then re-adds those in Documents; with no
        /// Documents the set ends empty.
        /// </summary>
        private void ResetMouseProviders()
        {
            foreach (IMousePositionProvider provider in MouseProviders)
                provider.PropertyChanged -= OnMousePositionChanged;
            MouseProviders.Clear();
            foreach (IDockElement element in Documents ?? new ObservableCollection<IDockElement>())
                AddMouseProvider(element);
        }

        private void AddMouseProvider(IDockElement element)
        {
            if (element is IMousePositionProvider provider)
            {
                MouseProviders.Add(provider);
                provider.PropertyChanged += OnMousePositionChanged;
            }
        }
        
        /// <summary>
        /// Any property change on a provider copies its MousePosition, so the provider that raised
        /// last decides what is shown.
        /// </summary>
        private void OnMousePositionChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            MousePosition = ((IMousePositionProvider) sender).MousePosition;
        }

        /// <summary>
        /// Order matters: the pending retry action is released before waiting on its monitor task,
        /// since that task blocks in Execute until released and the wait would otherwise not end.
        /// </summary>
        public void OnStateUpdate(object sender, StateChangedEventArgs args)
        {
            RaisePropertyChanged(nameof(State));
            _retryAction?.Release();
            _monitorTask?.Wait();
            
            if (_monitorDongle && args.State == State.No)
            {
                MissingHardlockDialogVM dialog = _hardlockDialogFactory();
                dialog.Message = _protection.CurrentHardlock.Status.GetDescription() + " Program will now exit.";
                // ShowDialog gives a nullable bool; negating it keeps null, and the ?? turns null
                // into true, so the program exits unless the dialog returns true.
                if (!_dialogSvc.ShowDialog(dialog) ?? true)
               {
                    dialog.DoExit();
               }
                
                // The new retry action keeps a progress task showing the hardlock check until the
                // next state update releases it.
                _retryAction = new DongleRetryAction();
                _monitorTask = _progress.Monitor(_retryAction);
            }
        }

        /// <summary>
        /// Until this is called, state updates only refresh State and release any pending retry.
        /// </summary>
        public void MonitorDongle()
        {
            _monitorDongle = true;
        }

        /// <summary>
        /// The setters of Snap, Ortho, Polar, PolarAngle and SnappingScale need an active CAD
        /// document, since DocumentProperties is dereferenced without a null check, while the
        /// getters fall back to false, 0 or 1.
        /// </summary>
        [Delegator(nameof(DocumentProperties), nameof(Various.InputDocumentProperties.OSnapActive))]

        public bool Snap { get => DocumentProperties?.OSnapActive ?? false; set => DocumentProperties.OSnapActive = value; }
        [Delegator(nameof(DocumentProperties), nameof(Various.InputDocumentProperties.Ortho))]

        public bool Ortho { get => DocumentProperties?.Ortho ?? false; set => DocumentProperties.Ortho = value; }
        
        [Delegator(nameof(DocumentProperties), nameof(Various.InputDocumentProperties.Polar))]
        public bool Polar { get => DocumentProperties?.Polar ?? false; set => DocumentProperties.Polar =  value; }
        
        /// <summary>
        /// Offered polar angles, in degrees.
        /// </summary>
        public IEnumerable<double> PolarAngles => new double[]{90, 60, 45, 30, 22.5, 15, 10};
        
                
        /// <summary>
        /// Stored in radians, shown in degrees: setting 45 stores about 0.785 (π/4), and with no
        /// document the getter shows 0.
        /// </summary>
        [Delegator(nameof(DocumentProperties), nameof(Various.InputDocumentProperties.PolarAngle))]
        public double PolarAngle
        {
            get => Geometry.XMath.Rad2Deg(DocumentProperties?.PolarAngle ?? 0);
            set => DocumentProperties.PolarAngle = Geometry.XMath.Deg2Rad(value);
        }
        
        public MousePosition? MousePosition { get => Get<MousePosition?>(); private set => Set<MousePosition?>(value); }

                
        [Delegator(nameof(ProgramStatus), nameof(Data.ProgramStatus.Message))]
        public string Status => ProgramStatus.Message;
        [Delegator(nameof(DocumentProperties), nameof(Various.InputDocumentProperties.SnappingScale))]
        public int SnappingScale { get => DocumentProperties?.SnappingScale ?? 1; set => DocumentProperties.SnappingScale = value; }
        /// <summary>
        /// A new iterator on each read, yielding the choices for SnappingScale in descending order.
        /// </summary>
        public IEnumerable<int> SnappingScales  
        {
            get  
            {
                yield return 100;
                yield return 10; 
                yield return 1; 
            }
        }
    }
}
