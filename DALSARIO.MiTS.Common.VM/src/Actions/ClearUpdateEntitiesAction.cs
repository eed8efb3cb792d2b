/*
 * Replaces a collection's whole content: the items present at construction, snapshotted with
 * ToList, are removed and the given list is added.
 */
using DALSARIO.Library.Mvvm.DataStructures;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.MiTS.Common.VM.Actions
{
    public class ClearUpdateEntitiesAction<T>
        : AddRemoveEntitiesAction<T>
    {
        public ClearUpdateEntitiesAction(IBatchUpdateCollection<T> container, IList<T> added)
            : base(container, added, container.ToList())
        {
        }
    }
}
