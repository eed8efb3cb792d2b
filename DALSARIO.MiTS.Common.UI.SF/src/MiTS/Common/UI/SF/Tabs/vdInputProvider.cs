/*
 * Adapts a VectorDraw document to IUserInputProvider. Point prompts run through the document's
 * action utility under a cross cursor; the picked point is then mapped from user to world
 * coordinates and converted to PointD. A fixed table maps CursorEnum values to WinForms cursors,
 * and SetCursor applies them to the document's action control while remembering the active one, so
 * prompts can restore it.
 */
using DALSARIO.Geometry;
using DALSARIO.MiTS.Common.UI.SF.Input;
using DALSARIO.MiTS.Common.Data.DataStructures;
using DALSARIO.MiTS.Common.VM.Various;
using DALSARIO.VectorDrawUtilities.Convertor;
using System.Collections.Generic;
using System.Windows.Forms;
using VectorDraw.Geometry;
using VectorDraw.Professional.Actions;
using VectorDraw.Professional.ActionUtility;
using VectorDraw.Professional.vdObjects;

namespace DALSARIO.MiTS.Common.UI.SF.Tabs
{
	public class vdInputProvider : IUserInputProvider
	{
		private readonly vdDocument _doc;

		public vdInputProvider(vdDocument doc)
		{
			_doc = doc;
			allCursors = new Dictionary<CursorEnum, Cursor>();
			allCursors[CursorEnum.CROSS] = Cursors.Cross;
			// DEFAULT maps to null, and that null is passed to SetCustomMousePointer like any
			// other entry.
			allCursors[CursorEnum.DEFAULT] = null;
			allCursors[CursorEnum.UP] = Cursors.UpArrow;
			allCursors[CursorEnum.HAND] = Cursors.Hand;
			allCursors[CursorEnum.SIZE_NS] = Cursors.SizeNS;
			allCursors[CursorEnum.SIZE_WE] = Cursors.HSplit;
		}

		public PointD? GetPoint()
		{
			// The previous cursor is restored after the prompt; null is returned when no point is
			// picked or the document has no action utility.
			var oldCur = activeCur;
			SetCursor(CursorEnum.CROSS);
			gPoint userPosition = (gPoint)_doc.ActionUtility?.getUserPoint();
			_doc.ActionEnd += delegate { };
			SetCursor(oldCur);
			if (userPosition == null) return null;
			// User coordinates are mapped to world coordinates before conversion.
			userPosition = _doc.User2WorldMatrix.Transform(userPosition);
			return GeometryConvert.ToPointD(userPosition);
		}

		public PointD? GetRefPoint(PointD origin, bool showLine = true)
		{
			var oldCur = activeCur;
			SetCursor(CursorEnum.CROSS);
			var refPt = GeometryConvert.ToGPoint(origin);
			gPoint userPosition;
			// showLine selects the rubber-band prompt from origin; otherwise the transparent
			// prompt is used.
			if (showLine)
				userPosition = (gPoint)_doc.ActionUtility?.getUserRefPoint(refPt);
			else
				userPosition = (gPoint)_doc.GetUserRefPointTransparent(refPt);
			SetCursor(oldCur);
			if (userPosition == null) return null;
			userPosition = _doc.User2WorldMatrix.Transform(userPosition);
			return GeometryConvert.ToPointD(userPosition);
		}

		public void CancelCurrentAction()
		{
			var action = _doc.ActionLayout.ActiveAction;
			// The base ActionManager is left in place; only an action running on top of it is
			// cancelled.
			if (action is not null && action is not ActionManager) action.CancelAction(action);
		}

		public double PixelSize => _doc.ActionLayout.PixelSize;

		public OnSnapMode ShowSnapDialog()
		{
			VectorDraw.Professional.Dialogs.OSnapDialog.Show(_doc, _doc.ActionControl);

			// The cast relies on OnSnapMode values matching the document's osnap flags.
			return (OnSnapMode)_doc.osnapMode;
		}


		private System.Collections.Generic.Dictionary<CursorEnum, Cursor> allCursors;
		private CursorEnum activeCur = CursorEnum.DEFAULT;

		public void SetCursor(CursorEnum cursor)
		{
			// Repeated and unknown cursors are ignored. activeCur changes only once a control is
			// found, so a call made without a control is carried out in full next time.
			if (activeCur == cursor) return;
			if (!allCursors.ContainsKey(cursor)) return;
			var ctrl = _doc.ActionControl;
			if (ctrl is null) return;
			activeCur = cursor;
			((VectorDraw.Professional.Control.VectorDrawBaseControl)ctrl).SetCustomMousePointer(allCursors[cursor]);
		}
	}
}
