/*
 * Flags an error when the project grid holds more area elements than LIMIT allows. The check runs
 * again when the project's grid is replaced and when that grid's area element collection changes.
 * Each run clears the outputs and adds at most one error.
 */
using DALSARIO.EW3D.Data;
using DALSARIO.EW3D.Data.Volume;
using DALSARIO.MiTS.Common.Data.Verification;
using System.Collections.Specialized;
using System.ComponentModel;
using GridSystem = DALSARIO.EW3D.Data.Volume.GridSystem;

namespace DALSARIO.EW3D.Engine.Verifiers
{
    public class GridVerification : VerificationBase
    {
        private static readonly int LIMIT = 262000;
        
        private IEW3DProject Project { get; }
        public GridVerification(IEW3DProject project)
        {
            Project = project;
            RaisePropertyChanged(nameof(Project));
        }

        [Delegator(nameof(Project), nameof(IEW3DProject.Grid))]
        private GridSystem Grid => Project?.Grid;

        /// <summary>
        /// The comparison is strict: exactly LIMIT elements pass and LIMIT plus one fails. A
        /// missing grid never fails.
        /// </summary>
        private bool ExceedsLimit => (Grid != null && Grid.AreaElements.Count > LIMIT);

        protected override void OnMyPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            base.OnMyPropertyChanged(sender, args);
            if (args.PropertyName == nameof(Grid))
            {
                if (Grid != null)
                {
                    // Removing the handler before adding it keeps a single subscription when the
                    // same grid is announced again.
                    Grid.AreaElements.CollectionChanged -= OnItemsChanged;
                    Grid.AreaElements.CollectionChanged += OnItemsChanged;
                }
                Update();
            }
        }

        private void OnItemsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            Update();
        }
        
        private void Update()
        {
            // Clearing first means the error disappears as soon as the count drops back to LIMIT
            // or the grid becomes null.
            ClearOutputs();
            if (ExceedsLimit)
            {
                AddOutput(new VerificationOutput(
                        $"Grid calculation only allows up to {LIMIT} area elements (current: " +
                        $"{Grid.AreaElements.Count})",
                        VerificationOutput.Level.Error,
                        null,
                        ""), true);
            }
        }
    }
}
