/*
 * Pairs a sorted-table option with a summary table view model for a key plan summary. The
 * non-generic base stores both as object, so code can reach them without knowing the type
 * arguments. The generic subclass creates both instances itself and passes the same pair to the
 * base, so its typed and untyped properties refer to the same objects.
 */
using System;
using DALSARIO.MiTS.Common.VM.Parameters;

namespace DALSARIO.Networks.VM.Parameters
{
    public abstract class KeyPlanSummaryOptionVM
    {
        public object SummaryTableVM { get; }
        public object SortedTableOption { get; }

        protected KeyPlanSummaryOptionVM()
        { }

        protected KeyPlanSummaryOptionVM(object sortedTableOption, object summaryTableVM)
        {
            SortedTableOption = sortedTableOption;
            SummaryTableVM = summaryTableVM;
        }
    }

    public abstract class KeyPlanSummaryOptionVM<U, T> : KeyPlanSummaryOptionVM, IParameterContent
        where U : Enum
        where T : TableEntriesVM, new()
    {
        /// <summary>
        /// Hides the base property with `new` to expose the typed value; the base property holds
        /// the same instance.
        /// </summary>
        public new T SummaryTableVM { get; }
        public new SortedTableOptionVM<U> SortedTableOption { get; }

        /// <summary>
        /// Builds a fresh SortedTableOptionVM&lt;U&gt; and a new T, which is why T needs a
        /// parameterless constructor.
        /// </summary>
        protected KeyPlanSummaryOptionVM()
            : this(new SortedTableOptionVM<U>(), new T())
        { }

        private KeyPlanSummaryOptionVM(SortedTableOptionVM<U> sortedTableOption, T summaryTableVM)
            : base(sortedTableOption, summaryTableVM)
        {
            SortedTableOption = sortedTableOption;
            SummaryTableVM = summaryTableVM;
        }

        public void SetToDefaults()
        {
            SortedTableOption.SetToDefaults();
            SummaryTableVM.SetToDefaults();
        }

        /// <summary>
        /// Results of the two PrepareCommit calls are not used, and this method returns true in
        /// every case.
        /// </summary>
        public bool PrepareCommit()
        {
            SortedTableOption.PrepareCommit();
            SummaryTableVM.PrepareCommit();
            return true;
        }
    }
}
