/*
 * Switches the mouse cursor of a VectorDraw control. It remembers, for each form, which cursor key
 * is showing, so a change to the same key does nothing. A caller-supplied table maps each key of
 * type T either to a ready Cursor or to a value whose text is a cursor file path, which is loaded
 * through the Win32 LoadCursorFromFile call. A form's entry is removed when the form is disposed.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace DALSARIO.OutputBase
{
    public class CursorHelper<T> where T : struct
    {
        /// <summary>
        /// Shared by every instance with the same T and keyed per form instance, so each form
        /// remembers its own cursor.
        /// </summary>
        private static IDictionary<string, T> activeCursors = new Dictionary<string, T>();
        /// <summary>
        /// Gives each form a key made of its Name plus a new GUID, so two forms with the same Name
        /// still get separate entries, and the key goes away with the form.
        /// </summary>
        private static readonly ConditionalWeakTable<Form, string> formKeys = new ConditionalWeakTable<Form, string>();
        /// <summary>
        /// A null value for a key means that key has no cursor, and ChangeCursor leaves the current
        /// cursor alone.
        /// </summary>
        private Dictionary<T, object> allCursors;
        private readonly T defaultCur;

        public CursorHelper(Dictionary<T, object> table, T initial)
        {
            allCursors = table;
            defaultCur = initial;
        }
        public void ChangeCursor(T cur, VectorDraw.Professional.Control.VectorDrawBaseControl control)
        {
            // The Dictionary indexer throws KeyNotFoundException when cur is not in the table.
            if (allCursors[cur] == null)
            {
                return;
            }
            Form owner = control.FindForm();
            if (owner == null)
            {
                return;
            }

            string ownerName = formKeys.GetValue(owner, f => f.Name + "#" + System.Guid.NewGuid().ToString("N"));

            // A form with no entry yet counts as showing defaultCur, so asking for defaultCur
            // first returns early and stores nothing.
            if (!activeCursors.TryGetValue(ownerName, out T previousCur))
            {
                previousCur = defaultCur;
            }

            if (previousCur.Equals(cur))
            {
                return;
            }

            if (activeCursors.ContainsKey(ownerName))
            {
                activeCursors[ownerName] = cur;
            }
            else
            {
                activeCursors.Add(ownerName, cur);
                // The handler is added only when the entry is created, so each form subscribes
                // once and its key leaves the static dictionary when the form is disposed.
                owner.Disposed += (s, e) => activeCursors.Remove(ownerName);
            }

            if (previousCur.Equals(cur))
            {
                return;
            }

            object cursor = allCursors[cur];
            Cursor c = cursor as Cursor;
            if (c == null)
            {
                // LoadCursorFromFile returns a native cursor handle, which the Cursor wraps.
                c = new Cursor(MyCursor.LoadCursorFromFile(cursor.ToString()));
            }

            previousCur = cur;
            // The control's WinForms cursor and its custom mouse pointer are both given the same
            // Cursor.
            control.Cursor = c;
            control.SetCustomMousePointer(c);
        }

    }
    public class MyCursor
    {
        [DllImport("user32.dll", EntryPoint = "LoadCursorFromFile")]
        public static extern System.IntPtr LoadCursorFromFile(string lpFileName);
    }
}
