using System;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Serialize;

namespace DALSARIO.VectorDrawUtilities.Entity
{
    /// <summary>
    /// Base class of all enties of a vdDrawing.
    /// </summary>
    public abstract class VPrimary : IDisposable
    {
        /// <summary>
        /// Shared reference to the engine object; subclasses read it through their own typed Me
        /// property.
        /// </summary>
        internal vdPrimary primary;
        private VHandle _vHandle;
        private bool disposed;

        protected internal VPrimary() { }
        protected internal VPrimary(vdPrimary entity) { primary = entity; }

        #region Properties

        /// <summary>
        /// Gets the undo-redo container of this object.
        ///     You add or remove it into this container.
        /// </summary>
        public VectorDraw.Professional.UndoRedo.ModificationHistory UndoHistory { get { return primary.UndoHistory; } }

        /// <summary>
        /// Sets or retrieves the deletion property.
        /// </summary>
        public bool Deleted { get { return primary.Deleted; } set { primary.Deleted = value; } }

        /// <summary>
        /// Gets object’s handle.
        /// </summary>
        public VHandle Handle
        {
            get
            {
                // The handle wrapper is created on first use and kept, so later changes to
                // primary's handle are not reflected.
                if (_vHandle == null)
                    _vHandle = new VHandle(primary.Handle);
                return _vHandle;
            }
        }

        /// <summary>
        /// Gets a unique non editable integer value idendified this entity.
        /// </summary>
        public int ID { get { return primary.Id; } }

        /// <summary>
        /// Gets or sets user readable name of this entity. This is not a unique value because over one entities has the same label name. You use this name to find entities. 
        /// </summary>
        public string Label { get { return primary.Label; } set { primary.Label = value; } }

        /// <summary>
        /// Gets a string value description of this entity.
        /// </summary>
        public string Type { get { return primary._TypeName; } }

        #endregion

        #region Private members

        /// <summary>
        /// Gets object's extended information such as document header variables, image variable.
        /// </summary>
        private VectorDraw.Professional.vdCollections.vdXProperties XProperties { get { return primary.XProperties; } }

        #endregion

        /// <summary>
        /// Gets or sets angular unit format and precision for this entity.
        /// The angular unit format defines how to convert angle value to a readable string value.
        /// *NOTE : This property must set after you copied it into a drawing or you added it to the drawing.
        /// </summary>
        public VectorDraw.Geometry.AUnits AUnits { get { return primary.aunits; } set { primary.aunits = value; } }

        /// <summary>
        /// Gets or sets linear unit format and precision for this entity.
        /// The linear unit format defines how to convert linear value to a readable string value.
        /// *NOTE : This property must set after you copied it into a drawing or you added it to the drawing.
        /// </summary>
        public VectorDraw.Geometry.LUnits LUnits { get { return primary.lunits; } set { primary.lunits = value; } }

        /// <summary>
        ///  Creates new class of the same type with this as clone for saving/exporting purposes.
        /// </summary>
        /// <param name="doc">the document to assign to</param>
        public vdPrimary Clone(vdDocument doc) { return primary.Clone(doc); }
        /// <summary>
        /// The base returns null; only subclasses that override this give a real copy.
        /// </summary>
        public virtual VPrimary Copy() { return null; }

        /// <summary>
        /// Initializes object's properties and attributes.
        /// </summary>
        public void InitializeProperties() { primary.InitializeProperties(); }

        /// <summary>
        /// Updates this entity and notifies that to the user's alert.
        /// </summary>
        public virtual void Update() { primary.Update(); }

        /// <summary>
        /// Erase the entity.
        /// </summary>
        public void Erase() { primary.Deleted = true; }
        
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    // Dispose only drops the reference to the engine object and does not delete it
                    // from the drawing; any member used after this throws NullReferenceException.
                    if (primary != null) primary = null;
                }

                disposed = true;
            }
        }
    }
}
