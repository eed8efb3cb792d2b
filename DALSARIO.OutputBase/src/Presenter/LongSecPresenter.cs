/*
 * Groups a flat list of branches into chains through TreeAnalysis, wraps each chain in a
 * LongSegment and hands chosen chains to the view. ListOfBranches gives one label per chain plus a
 * final "All" entry. The Load overloads take positions in that list, so a label's index selects
 * the matching chain. GroupedBranches is built once, in the constructor.
 */
using DALSARIO.NodeBranchCompute.Algorithm;
using DALSARIO.NodeBranchCompute.Data;
using DALSARIO.OutputBase.View;

using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.OutputBase.Presenter
{
    public abstract class LongSecPresenter<U, T, V>
        where U : INode
        where T : class, IBranch<U>
        where V : IGraphSysView<U, T>
    {
        #region Properties
        public V View { get; protected set; }
        protected List<LongSegment<T>> GroupedBranches { get; set; }
        #endregion

        #region Constructor
        protected LongSecPresenter()
            : this(new List<T>())
        {
        }
        protected LongSecPresenter(List<T> branchList)
        {
            SetGroupedBranches(branchList);
        }
        #endregion

        #region Methods
        private void SetGroupedBranches(List<T> branchList)
        {
            TreeAnalysis<U, T> treeAnalysis = new TreeAnalysis<U, T>(branchList);
            GroupedBranches = treeAnalysis.GetGroupedBranched().Select(br => new LongSegment<T>(br)).ToList();
        }
        public List<string> ListOfBranches
        {
            get
            {
                // Each label joins the Marks of the chain's branches, each followed by a comma;
                // for example, marks A and B give "A,B,".
                var list = GroupedBranches.Select(groupedSewer => new { groupedSewer = groupedSewer, str = "" })
                          .Select(c => c.groupedSewer.Aggregate(c.str, (current, sewer) => current + sewer.Mark + ",")).ToList();
                list.Add("All");
                return list;
            }
        }

        public virtual void Load(List<int> indexes)
        {
            // Positions missing from indexes are skipped, and a position listed twice still yields
            // its chain only once.
            List<LongSegment<T>> longSec = GroupedBranches.Where((br, i) => indexes.Contains(i)).ToList();
            View.LoadAll(longSec);
        }
        public virtual void Load(int index)
        {
            // An index equal to Count is the "All" entry that ListOfBranches appends. For example,
            // with 3 chains, index 3 loads every chain.
            if (index == GroupedBranches.Count)
            {
                View.LoadAll(GroupedBranches);
                return;
            }
            View.Load(GroupedBranches[index]);
        }
        public virtual void Load(int[] index)
        {
            var longSecList = new List<LongSegment<T>>();
            for (int i = 0; i < index.Length; i++)
            {
                longSecList.Add(GroupedBranches[index[i]]);
            }
            View.LoadAll(longSecList);
        }
        #endregion
    }
}
