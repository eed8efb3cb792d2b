/*
 * Creates the add/remove-vertex and move-corner renderers over one shared selection, calling the
 * two factories in that order, and lists them through All, which subclasses can override to add
 * more.
 */
using DALSARIO.MiTS.Common.Data.Entities;
using DALSARIO.MiTS.Common.VM.Various;
using System;
using System.Collections.Generic;

namespace DALSARIO.MiTS.Common.VM.Renderers
{
  public abstract class PolygonalRenderers<T> where T : IPolygonShape
  {
    private readonly AddRemoveVertexRendererVM _addRemove;
    private readonly MoveCornerRendererVM _moveCorner;

    #region Constructor

    protected PolygonalRenderers(
      Func<ISelectionView<T>, AddRemoveVertexRendererVM> addRemove,
      Func<ISelectionView<T>, MoveCornerRendererVM> moveCorner, SelectionBase<T> selection)
    {
      _addRemove = addRemove(selection);
      _moveCorner = moveCorner(selection);
    }

    #endregion

    #region Public properties

    /// <summary>
    /// Yielded lazily, so each enumeration returns the same two instances.
    /// </summary>
    public virtual IEnumerable<IDocumentVMExtension> All { get { yield return _addRemove; yield return _moveCorner; } }

    #endregion
  }
}
