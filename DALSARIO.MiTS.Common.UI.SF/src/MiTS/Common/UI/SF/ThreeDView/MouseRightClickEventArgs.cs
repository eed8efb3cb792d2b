/*
 * Event data for a right click, carrying the clicked entity whose context menu ThreeDView opens;
 * the entity may be null.
 */
using System;

namespace DALSARIO.MiTS.Common.UI.SF.ThreeDView
{
    public class MouseRightClickEventArgs : EventArgs
    {
        public IContextMenuEntity ContextMenuEntity { get; }

        public MouseRightClickEventArgs(IContextMenuEntity contextMenuEntity)
        {
            this.ContextMenuEntity = contextMenuEntity;
        }
    }
}
