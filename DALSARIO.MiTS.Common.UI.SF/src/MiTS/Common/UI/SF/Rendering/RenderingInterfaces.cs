using System;
using System.Collections.Generic;
using DALSARIO.MiTS.Common.Data.Layers;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;

namespace DALSARIO.MiTS.Common.UI.SF
{
    /// <summary>Something that draws into, or works on, a drawing document until it is detached.</summary>
    public interface IDocumentExtension
    {
        vdDocument Document { get; set; }
        void Detach();
    }
}

namespace DALSARIO.MiTS.Common.UI.SF.Rendering
{
    /// <summary>The figures that a renderer made for one item.</summary>
    public interface IRendererEntities
    {
        IEnumerable<vdFigure> Figures { get; }
    }

    /// <summary>A renderer of entities; a child of a composite renderer leaves the order index to its parent.</summary>
    public interface IEntityRenderer : IDocumentExtension
    {
        bool OwnsOrderIndex { get; set; }
    }

    /// <summary>A renderer that may draw on another thread and tells when it starts and ends.</summary>
    public interface IAsyncRenderer : IDocumentExtension
    {
        bool AllowAsync { get; set; }
        event EventHandler BeginDrawing;
        event EventHandler EndDrawing;
    }

    /// <summary>Makes figures on a layer.</summary>
    public interface ICreateFactory
    {
        U Create<U>(ILayer layer) where U : vdFigure, new();
    }

    /// <summary>Decides which context menu items apply when one of its markers is hit.</summary>
    public interface IContextMenuHandler
    {
        bool MenuItemVisible(System.Windows.Forms.MenuItem item);
    }
}
