using System.Collections.Generic;
using System.Linq;
using DALSARIO.MiTS.Common.Data.Verification;
using DALSARIO.MiTS.Common.VM.Various;
using DALSARIO.Road.Engine.Verification;

namespace DALSARIO.MiTS
{
    /// <summary>
    /// Shows what a verification output is about by making it the program's selection, which the
    /// property grid shows.
    /// </summary>
    public class SelectionDisplayFactory<T> : IEntityDisplayFactory<T>, IEntityDisplayFactory<IEnumerable<T>>
    {
        private readonly ObjectSelection _selection;

        public SelectionDisplayFactory(ObjectSelection selection)
        {
            _selection = selection;
        }

        public IEntityDisplay Create(T entity) => Create(new[] { entity });

        public IEntityDisplay Create(IEnumerable<T> entities) => new Display(_selection, new SelectionBase<T> { Items = entities.ToList() });

        private class Display : IEntityDisplay
        {
            private readonly ObjectSelection _selection;
            private readonly ISelection _items;

            public Display(ObjectSelection selection, ISelection items)
            {
                _selection = selection;
                _items = items;
            }

            void IEntityDisplay.Display(object parameter) => _selection.SelectionSource = _items;
        }
    }

    /// <summary>
    /// Shows a curve's or line's superelevation with the curve or line itself, whose display makes
    /// it the selection.
    /// </summary>
    public class SuperelevationDisplayFactory : ISuperelevationDisplayFactory
    {
        public IEntityDisplay Create(IEntityDisplay curve) => curve;
    }
}
