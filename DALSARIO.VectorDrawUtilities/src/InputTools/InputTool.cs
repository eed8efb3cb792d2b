using DALSARIO.Geometry;
using System;
using System.Drawing;
using System.Windows.Forms;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Render;

namespace DALSARIO.VectorDrawUtilities.InputTools
{

    /// <summary>
    /// Base for interactive drawing tools. The host wires the delegate properties, forwards mouse,
    /// key and action events to the virtual hooks, and calls Dispose when another tool replaces
    /// this one.
    /// </summary>
    public abstract class InputTool : IDisposable, IDeleteable, ISelection
    {
        /// <summary>
        /// Held weakly so a tool that outlives its document does not keep that document alive; read
        /// it through Document, which yields null once it has been collected.
        /// </summary>
        protected WeakReference document;

        // A function deleget to get current mouse position in model space, 
        // (m-s if drawing, p-s if layout(paper))
        public Func<PointD> MousePosFunc { get; set; }

        // A function deleget to freeze events of the main UI.
        public Action<bool> FreezeEventsFunc { get; set; }
        // A function deleget to regenerate the screen view.
        public Action RegenDisplayFunc { get; set; }
        // A function deleget to refresh the screen view.
        public Action RefreshDisplayFunc { get; set; }
        // A function deleget to update selections list on the property window.
        public Action<object[]> UpdateSelectionsFunc { get; set; }

        /// <summary>
        /// Each of these wrappers does nothing when the host has not set the matching delegate, and
        /// Dispose clears all delegates, so calling them after disposal is harmless.
        /// </summary>
        protected virtual void FreezeEvents(bool freeze)
        {
            FreezeEventsFunc?.Invoke(freeze);
        }

        protected virtual void UpdatePropertySelection(object[] list)
        {
            UpdateSelectionsFunc?.Invoke(list);
        }

        protected virtual void RefreshRender()
        {
            RefreshDisplayFunc?.Invoke();
        }

        protected virtual void Regen()
        {
            RegenDisplayFunc?.Invoke();
        }

        /// <summary>
        /// With no MousePosFunc set, this returns PointD.Empty, which callers cannot tell apart
        /// from a real position at that value.
        /// </summary>
        protected virtual PointD GetMousePos()
        {
            if (MousePosFunc != null)
            {
                return MousePosFunc();
            }

            return PointD.Empty;
        }

        /// <summary>
        /// Null when the tool was built with the parameterless constructor, or when the document
        /// has been collected. The parameterless path leaves the field null, and this property
        /// then returns null.
        /// </summary>
        protected vdDocument Document => document != null && document.IsAlive ? document.Target as vdDocument : null;

        /// <summary>
        /// Every capability starts switched off; subclasses turn on what they support.
        /// </summary>
        public InputTool()
        {
            WindowSelectSupported = false;
            OrthoModeSupported = OrthoMode = false;
            IsDragging = false;
            HandleRegenAfterPropertyChanged = false;
        }

        public InputTool(vdDocument doc) : this()
        {
            document = new WeakReference(doc);
        }

        /// <summary>
        /// Tell Vectordraw to handle only the selected entities.
        /// </summary>
        public bool HandleRegenAfterPropertyChanged { get; set; }

        /// <summary>
        /// Tell the command-hosting object what kind of cursor we prefer
        /// right now.
        /// 
        /// If the command changes default cursor, the command-hosting object
        /// will take the convention that this mouse position (where iterator=0)
        /// is the Point of Action of the cursor.
        /// </summary>
        /// <param name="mousepos"></param>
        /// <param name="typeOfCursor"></param>
        public virtual void QueryCursor(Point mousepos, out CursorEnum typeOfCursor)
        {
            typeOfCursor = CursorEnum.DEFAULT;
        }

        /// <summary>
        /// If the command, while in execution, wants to add a context menu item,
        /// it can override this one.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public virtual void OnContextMenuItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {

        }

        public virtual void MouseDown(object sender, MouseEventArgs e)
        {

        }

        public virtual void MouseUp(object sender, MouseEventArgs e)
        {

        }

        public virtual void MouseMove(object sender, MouseEventArgs e)
        {

        }

        public virtual void MouseDoubleClick(object sender, MouseEventArgs e)
        {

        }

        /// <summary>
        /// This function is called after Vectordraw has finished redrawnig the current drawing or layout.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="render"></param>
        public virtual void DrawAfter(object sender, vdRender render)
        {

        }

        /// <summary>
        /// Tell subclasses that vectordraw has been used to window-select.
        /// </summary>
        /// <param name="rect"></param>
        /// <param name="coverAll"></param>
        public virtual void WindowSelect(RectangleD rect, bool coverAll)
        {

        }

        /// <summary> 
        /// Check if a command is in the dragging loop
        /// </summary>
        public virtual bool IsDragging { get; protected set; }

        // Describe behaviour of the tool while dragging is taking place
        // i.e. right after mouse-left key is pressed, but has not been released
        public virtual void MouseDrag(MouseEventArgs e)
        {
        }

        public virtual void KeyUp(KeyEventArgs e) {
        }

        public virtual void ActionStart(string actionName, ref bool cancel)
        {

        }

        public virtual void ActionEnd(string actionName)
        {

        }

        public virtual void ActionError(string actionName)
        {

        }

        public virtual void ActionDraw(object action, bool isHideMode, ref bool cancel)
        {
        }

        // Boolean to tell if this command supports overriding of window-selection.
        // if subclasses set this, the documentwindow_subclass will call its Window-
        //  Select() method.
        public bool WindowSelectSupported { get; protected set; }

        public virtual bool OrthoModeSupported { get; protected set; }
        public virtual bool OrthoMode { get; set; }

        // Delete the item of the current selection.
        public virtual void Delete()
        {
        }


        public virtual void SelectAll()
        {
        }

        public virtual void ClearAll()
        {
        }

        public virtual void Select(object o)
        {
        }

        /// <summary>
        /// Called when the active command is being replaced by another command.
        /// Refer to post in https://stackoverflow.com/questions/538060/proper-way-to-implement-idisposable
        /// Virtual dispose method
        /// </summary>
        private bool disposed;

        /// <summary>
        /// The flag makes repeated calls do nothing. Disposing runs first, while the host delegates
        /// are still set, so a subclass can still regen or refresh during cleanup.
        /// </summary>
        public void Dispose()
        {
            if (!disposed)
            {
                Disposing();
                RegenDisplayFunc = null;
                RefreshDisplayFunc = null;
                UpdateSelectionsFunc = null;
                MousePosFunc = null;
                FreezeEventsFunc = null;
                disposed = true;

                // The class declares no finalizer, so this call only matters for a subclass that
                // adds one.
                GC.SuppressFinalize(this);
            }
        }

        /// <summary>
        /// Override point for subclass cleanup. It runs once, before the host delegates are
        /// cleared.
        /// </summary>
        public virtual void Disposing()
        {
        }

        public abstract void OnStartInput();
        public abstract void OnEndInput();
        /// <summary>
        /// The refreshed data list for datagridview (as datasource)
        /// </summary>
        /// <returns></returns>
        public abstract Array RefreshSpread();

        /// <summary>
        /// Call this update property window UI controls, PropertyGridForm2 or RibbonTabComponentForm
        /// </summary>
        public abstract void UpdateSelectionsUI();

        public abstract bool HasEntity { get; }
    }
}
