/*
 * Project ribbon group with a single Analyse button. Its command comes from the factory, built for
 * the given analysis view-model. The button's tooltip is copied from the command whenever the
 * command's ToolTip changes.
 */
using DALSARIO.Library.Mvvm.Commands;
using static DALSARIO.Library.Mvvm.ObservableObject;
using DALSARIO.MiTS.Common.VM.Menu.Commands;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace DALSARIO.MiTS.Common.VM.Menu.Groups
{
    public class ProjectGroup : Group
    {
        private AnalyseCommand Command { get; }
        private Button AnalyzeButton { get; }
        /// <summary>
        /// Always returns null. Only its change notification, raised through the Delegator path on
        /// Command.ToolTip, is used.
        /// </summary>
        [Delegator(nameof(Command), nameof(Command.ToolTip))]
        private object? ToolTipMonitor { get => null; }

        public ProjectGroup(IAnalysisVM analysisVM, Func<IAnalysisVM, AnalyseCommand> analyse)
        {
            Header = "Project";
            Command = analyse.Invoke(analysisVM);
            AnalyzeButton = new Button(Command) { Label = "Analyse", IconKey="analyse" };
            Buttons = new ObservableCollection<IRibbonItem>(
                    new IRibbonItem[]
                    {
                        AnalyzeButton
                    }
                );
            // Raised last, after AnalyzeButton exists, so the handler it triggers finds the button
            // already set when it copies the tooltip.
            RaisePropertyChanged(nameof(Command));
        }

        protected override void OnMyPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            base.OnMyPropertyChanged(sender, args);
            if (args.PropertyName == nameof(ToolTipMonitor))
            {
                AnalyzeButton.ToolTip = Command.ToolTip;
            }
        }
    }
}
