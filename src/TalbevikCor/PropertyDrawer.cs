using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace TalbevikCor
{
    /// <summary>
    /// Abstract base class for all property drawers.
    /// Provides binding interface between IProperty and UI. Subclasses implement specific drawer types.
    /// </summary>
    public abstract class PropertyDrawer : MonoBehaviour
    {
        /// <summary>
        /// UI label text field to display property name
        /// </summary>
        [SerializeField] protected Text FieldText = null;
        
        /// <summary>
        /// Reference to the bound property, set by SetProperty()
        /// </summary>
        protected IProperty property = null;
        
        /// <summary>
        /// Get typed property reference. Returns null if not a Property type.
        /// </summary>
        public Property Property => property as Property;

        /// <summary>
        /// Refresh drawer from property.
        /// </summary>
        public virtual void Refresh() { }

        /// <summary>
        /// Bind a property to this drawer.
        /// </summary>
        public void SetProperty(IProperty property)
        {
            // The property is stored before the hook runs, so overrides of onSetPropertyDrawer can
            // read it. Passing null is not rejected; the hook still runs and the typed Property
            // getter then returns null.
            this.property = property;
            // Runs on every call, including rebinding the same property, so overrides should
            // tolerate running more than once on one drawer.
            onSetPropertyDrawer();
        }

        /// <summary>
        /// Called after property is bound. Subclasses can initialize UI here.
        /// </summary>
        protected virtual void onSetPropertyDrawer() { }

        /// <summary>
        /// Mark property as dirty.
        /// </summary>
        public virtual void MarkAsDirty() { }
    }
}
