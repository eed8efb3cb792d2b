/*
 * Leaf move entity whose ShouldMove starts as true and is kept in the observable base store, while
 * subclasses supply Name and DoMove. SubItems builds a fresh empty collection on every read, so a
 * leaf never reports children.
 */
using System.Collections.ObjectModel;
using DALSARIO.Geometry;
using DALSARIO.Library.ActionsManager.Interfaces;
using DALSARIO.Library.Mvvm;
using DALSARIO.MiTS.Common.Data;

namespace DALSARIO.MiTS.Common.VM.BatchMove
{
    public abstract class SingleMoveEntity : ObservableObject, IMoveEntity
    {
        #region BatchMove Members

        public abstract string Name { get; }

        public abstract void DoMove(PointD singleOffset);

        #endregion

        protected SingleMoveEntity()
        {
            ShouldMove = true;
        }

        public bool? ShouldMove
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        public ObservableCollection<IMoveEntity> SubItems
        {
            get { return new ObservableCollection<IMoveEntity>(); }
        }
    }
}
