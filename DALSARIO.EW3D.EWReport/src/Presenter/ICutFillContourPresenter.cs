/*
 * Contract for a contour presenter that generates with cancellation support, then shows, updates,
 * draws or removes named items.
 */
namespace DALSARIO.EW3D.EWReport.Presenter
{
    using System.Collections.Generic;
    using System.Threading;

    public interface ICutFillContourPresenter
    {
        void Generate(CancellationToken token);
        void Show(IEnumerable<string> itemName);
        void Update(string itemName);
        void Draw();
        void Remove();
    }
}
