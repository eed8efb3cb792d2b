using System.Collections.Generic;
using System.Linq;
using DALSARIO.Library.Mvvm.Commands;
using DALSARIO.MiTS.Common.Data.Verification;
using DALSARIO.MiTS.Common.VM.Dialogs;

namespace DALSARIO.MiTS.Common.VM.Verification.AutoFix
{
    /// <summary>
    /// The verification tab's auto-fix button.
    /// </summary>
    public interface IAutoFix
    {
        ICommandToolTip FixCommand { get; }

        string ImageSource { get; }

        bool IsEnabled { get; }

        object ToolTip { get; }
    }

    /// <summary>
    /// Lets the user choose, in the auto-fix dialog, which of the program's auto-fix groups apply;
    /// it is enabled only when some group has items.
    /// </summary>
    public class AutoFix : IAutoFix
    {
        private readonly IDialogService _dialogService;
        private readonly List<AutoFixItemGroup> _groups;

        public AutoFix(IEnumerable<AutoFixItemGroup> groups, IDialogService dialogService)
        {
            _groups = groups.ToList();
            _dialogService = dialogService;
        }

        public ICommandToolTip FixCommand => new SimpleCommand(() => _dialogService.ShowDialog(new AutoFixVerificationDialogVM(_groups)));

        public string ImageSource => "autofix";

        public bool IsEnabled => _groups.Any(g => g.Items.Any());

        public object ToolTip => "Fix the selected kinds of verification problems";
    }
}
