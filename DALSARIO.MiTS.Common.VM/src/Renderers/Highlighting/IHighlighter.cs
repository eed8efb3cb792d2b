/*
 * Highlights a given entity; being contravariant, a highlighter for a base type also serves
 * derived types.
 */
namespace DALSARIO.MiTS.Common.VM.Renderers.Highlighting
{
    public interface IHighlighter<in T>
    {
        void Highlight(T entity);
    }
}
