using System.Collections.Generic;
using System.Linq;
using DALSARIO.MiTS.Common.Data.Verification;
using DALSARIO.MiTS.Common.VM.Tabs;
using DALSARIO.MiTS.Common.VM.Various;

namespace DALSARIO.MiTS.Common.VM.ThreeDView.DisplayFactory
{
    /// <summary>
    /// Shows an entity by switching the input tab to the given input mode and selecting it there.
    /// </summary>
    public class EntityDisplay<T> : IEntityDisplay
    {
        /// <summary>
        /// What every display of entities of type T shares: the project state and the selection.
        /// </summary>
        public class Params
        {
            public Params(ProjectState state, ISelection<T> selection)
            {
                State = state;
                Selection = selection;
            }

            public ProjectState State { get; }

            public ISelection<T> Selection { get; }
        }

        private readonly T _entity;
        private readonly IInputMode _inputMode;
        private readonly Params _params;

        public EntityDisplay(T entity, IInputMode inputMode, Params param)
        {
            _entity = entity;
            _inputMode = inputMode;
            _params = param;
        }

        public void Display(object parameter = null)
        {
            if (_params.State.InputVM != null)
                _params.State.InputVM.InputMode = _inputMode;
            _params.Selection.Items = new[] { _entity };
        }
    }

    /// <summary>
    /// Shows several entities at once, selecting them all in the given input mode.
    /// </summary>
    public class EntitiesDisplay<T> : IEntityDisplay
    {
        public class Params : EntityDisplay<T>.Params
        {
            public Params(ProjectState state, ISelection<T> selection) : base(state, selection)
            {
            }
        }

        private readonly IEnumerable<T> _entities;
        private readonly IInputMode _inputMode;
        private readonly Params _params;

        public EntitiesDisplay(IEnumerable<T> entities, IInputMode inputMode, Params param)
        {
            _entities = entities;
            _inputMode = inputMode;
            _params = param;
        }

        public void Display(object parameter = null)
        {
            if (_params.State.InputVM != null)
                _params.State.InputVM.InputMode = _inputMode;
            _params.Selection.Items = _entities.ToList();
        }
    }

    /// <summary>
    /// Builds the displays that verification outputs use to show their entities in the input
    /// mode TI.
    /// </summary>
    public class EntityDisplayFactory<T, TI> : IEntityDisplayFactory<T>, IEntityDisplayFactory<IEnumerable<T>> where TI : IInputMode
    {
        private readonly TI _inputMode;
        private readonly EntityDisplay<T>.Params _single;
        private readonly EntitiesDisplay<T>.Params _multiple;

        public EntityDisplayFactory(TI inputMode, EntityDisplay<T>.Params single, EntitiesDisplay<T>.Params multiple)
        {
            _inputMode = inputMode;
            _single = single;
            _multiple = multiple;
        }

        public IEntityDisplay Create(T entity) => new EntityDisplay<T>(entity, _inputMode, _single);

        public IEntityDisplay Create(IEnumerable<T> entities) => new EntitiesDisplay<T>(entities, _inputMode, _multiple);
    }
}
