namespace PELTELOR.ElreVia.ScriptDriverDeviceObject
{
    using System;

    using PELTELOR.ElreVia.DeviceObject;
    using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;

    /// <summary>
    /// Object that provides access to a specific device category.
    /// </summary>
    internal class ScriptDeviceCategory : IScriptDeviceCategory
    {
        /// <summary>
        /// The category ID.
        /// </summary>
        private readonly int _catId;

        /// <summary>
        /// The category description.
        /// </summary>
        private readonly string _description;

        /// <summary>
        /// The category name.
        /// </summary>
        private readonly string _name;

        /// <summary>
        /// The category guid of the parent category.
        /// </summary>
        private readonly Guid _parentCat;

        /// <summary>
        /// Initializes a new instance of the <see cref="ScriptDeviceCategory"/> class.
        /// </summary>
        /// <param name="original">The original device category object.</param>
        public ScriptDeviceCategory(IDeviceCategory original)
        {
            // All fields are copied once here, so this object is a snapshot and never reads back
            // from the original category.
            this._catId = original.Category;
            this._name = original.Name;
            this._description = original.Description;
            // The parent is held as a guid, so use get_device_category(Guid) to resolve it.
            this._parentCat = original.ParentDeviceCategory;
        }

        /// <summary>
        /// Gets the ID of the device category.
        /// </summary>
        /// <value>
        /// The ID of the device category.
        /// </value>
        public int category_id
        {
            get { return this._catId; }
        }

        /// <summary>
        /// Gets the description of the device category.
        /// </summary>
        /// <value>
        /// The description of the device category.
        /// </value>
        public string description
        {
            get { return this._description; }
        }

        /// <summary>
        /// Gets the name of the device category.
        /// </summary>
        /// <value>
        /// The name of the device category.
        /// </value>
        public string name
        {
            get { return this._name; }
        }

        /// <summary>
        /// Gets the category guid of the parent category of the device category.
        /// </summary>
        /// <value>
        /// The guid of the parent category.
        /// </value>
        public Guid parent_category
        {
            get { return this._parentCat; }
        }
    }
}
