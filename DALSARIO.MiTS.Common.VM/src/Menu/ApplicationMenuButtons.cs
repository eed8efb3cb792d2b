/*
 * Assembles the application menu from a fixed run of file buttons split by separators, then any
 * items callers add to ExtraButtons. Buttons joins the two lazily, so extras added after
 * construction still appear the next time it is enumerated.
 */
using System.Collections.Generic;
using System.Linq;
using DALSARIO.MiTS.Common.VM.Menu.Buttons;

namespace DALSARIO.MiTS.Common.VM.Menu
{
    public class ApplicationMenuButtons
    {
        readonly List<IApplicationMenuItem> _buttons = new List<IApplicationMenuItem>();
        /// <summary>
        /// The fixed order is New, Open, Print, then Save, Save As, BIM save and Backup, then
        /// Close. The trailing separator divides these from ExtraButtons.
        /// </summary>
        public ApplicationMenuButtons(NewButton newb, OpenButton open, SaveButton save, SaveAsButton saveAs, BIMSaveButton bimb, CloseButton close, BackupButton backup, PrintButton print)
        {
            _buttons.Add(newb);
            _buttons.Add(open);
            _buttons.Add(new Separator());
            _buttons.Add(print);
            _buttons.Add(new Separator());
            _buttons.Add(save);
            _buttons.Add(saveAs);
            _buttons.Add(bimb);
            _buttons.Add(backup);
            _buttons.Add(new Separator());
            _buttons.Add(close);
            _buttons.Add(new Separator());
            ExtraButtons = new List<IApplicationMenuItem>();
        }

        public List<IApplicationMenuItem> ExtraButtons { get; }

        public IEnumerable<IApplicationMenuItem> Buttons => _buttons.Concat(ExtraButtons);
    }
}
