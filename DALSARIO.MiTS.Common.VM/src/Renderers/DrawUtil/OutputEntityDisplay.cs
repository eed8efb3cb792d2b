/*
 * Wraps one entity with a highlighter, so that displaying the wrapper asks the highlighter to
 * highlight that entity. Params bundles the highlighter with a ProjectState, which Display never
 * reads.
 */
using DALSARIO.MiTS.Common.Data.Verification;
using DALSARIO.MiTS.Common.VM.Renderers.Highlighting;

namespace DALSARIO.MiTS.Common.VM.Renderers.DrawUtil
{
    public class OutputEntityDisplay<T> : IEntityDisplay 
    {
        private readonly T _entity;
        private readonly Params _params;

        public OutputEntityDisplay(T entity, Params param)
        {
            _entity = entity;
            _params = param;
        }

        public void Display(object parameter)
        {
            // A null entity is skipped, so Display then does nothing; the parameter argument is
            // ignored in every case.
            if (_entity != null)
            {
                _params.Highlighter.Highlight(_entity);
            }
        }

        public struct Params
        {
            public readonly ProjectState State;
            public readonly IHighlighter<T> Highlighter;

            public Params(ProjectState state, IHighlighter<T> highlighter)
            {
                State = state;
                Highlighter = highlighter;
            }
        }
    }
}
