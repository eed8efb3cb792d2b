/*
 * Describes a component that builds content of type T through GenerateContent, then prints,
 * previews, exports or clears it and reports bookmark data.
 */
using global::DALSARIO.Presenter;

using Syncfusion.Pdf;

using System;

namespace DALSARIO.OutputBase
{
    public interface IPdfControlTextComponent<T>
    {
        Func<T> GenerateContent { get; set; }
        void Clear();
        void DoWorkAsync();
        void Print();
        void PrintPreview();
        bool Export();
        void Export(string filePath);
        
        BookmarkData CollectBookmark();
    }
}
