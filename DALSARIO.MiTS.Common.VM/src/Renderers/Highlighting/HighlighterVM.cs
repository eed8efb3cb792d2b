/*
 * Wraps entity-highlighting data for binding, exposing its scale and shape and forwarding Clear to
 * it. When the Shape property changes to a non-null value, the docking container's active document
 * is switched to the one open document of type T. Equality depends only on runtime type, so two
 * instances of the same highlighter class count as equal.
 */
using System.ComponentModel;
using System.Linq;
using DALSARIO.Library.Mvvm;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.VM.WpfUtilities.Docking;

namespace DALSARIO.MiTS.Common.VM.Renderers.Highlighting
{
    /// <summary>
    /// This class is used to proved VM functionality to the  <see cref="EntityHighlighting"/> Entity
    /// </summary>
    /// <typeparam name="T">Element that the highlight is coe</typeparam>
    public abstract class HighlighterVM<T> : ObservableObject, IDocumentVMExtension where T : IDockElement
    {
        private readonly DockingVMContainer _container;

        public DrawingScale Scale
        {
            get { return Data.Scale; }
        }

        private EntityHighlightingBase Data { get; set; }

        [Delegator("Data", "Shape")]
        public IHighlightShape Shape
        {
            get { return Data.Shape; }
        }

        public void Clear()
        {
            Data.Clear();
        }

        public HighlighterVM(EntityHighlightingBase data, DockingVMContainer container)
        {
            _container = container;
            Data = data;
            RaisePropertyChanged("Data");
        }

        protected override void OnMyPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            base.OnMyPropertyChanged(sender, args);
            if (args.PropertyName == "Shape" && Shape != null)
            {
                // Single throws unless exactly one document of type T is open.
                _container.ViewModel.ActiveDocument = _container.ViewModel.Documents.OfType<T>().Single();
            };
        }

        public override bool Equals(object obj)
        {
            // Data is ignored here: any two highlighters of the same concrete type compare equal,
            // which matches GetHashCode.
            return obj != null && obj.GetType() == GetType();
        }

        public override int GetHashCode()
        {
            return GetType().GetHashCode();
        }
    }
}
