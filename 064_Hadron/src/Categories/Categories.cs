/*
 * Defines a small tree of DNP3 device categories on an abstract base that supplies the defaults:
 * the description falls back to the name, there are no icons, and the parent is Guid.Empty. Each
 * concrete category takes its display name from the localized Strings resources and returns its
 * own fixed integer Category number. The hierarchy comes from ParentDeviceCategory returning
 * another class's TypeGuid. The Ethernet category points at the DNP3 root, which keeps the empty
 * default parent. The Ethernet client and server categories both point at the Ethernet category.
 * Those GUID literals must therefore stay identical to the TypeGuid attributes they refer to.
 */
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;


namespace Hadron.Categories
{
    public abstract class BaseCategory : IDeviceCategory
    {
        protected BaseCategory()
		{
        }

        public abstract string Name { get; }

        public virtual string Description => Name;

        public abstract int Category { get; }

        public virtual System.Drawing.Icon LargeIcon => null;

        public virtual Guid ParentDeviceCategory => Guid.Empty;

        public virtual System.Drawing.Icon SmallIcon => null;
    }

    #region DNP3 categories
    
    [TypeGuid("{1fc1d667-d297-4bb7-9ebe-229ea3ebfd08}")]
    public class Dnp3Category : BaseCategory
    {
        public override string Name
        {
            get { return Strings.DeviceCategory_Dnp3; }
        }

        private const int CategoryId = 43200;
        public override int Category
        {
            get { return CategoryId; }
        }
    }
    
    [TypeGuid("{b0d3bf3d-ab83-4c97-ac27-2c0826402af6}")]
    public class Dnp3EthernetCategory : BaseCategory
    {
        /// <summary>
        /// Must equal the TypeGuid on Dnp3Category. A mismatch would leave this category without
        /// its parent in the tree.
        /// </summary>
        private readonly Guid _parentCategoryId = new Guid("{1fc1d667-d297-4bb7-9ebe-229ea3ebfd08}");

        public override string Name
        {
            get { return Strings.DeviceCategory_Dnp3Ethernet; }
        }

        private const int CategoryId = 43210;
        public override int Category
        {
            get { return CategoryId; }
        }

        public override Guid ParentDeviceCategory => _parentCategoryId;
    }
    
    [TypeGuid("{74fb0dd0-130c-48cf-896f-1977a6a5d887}")]
    public class Dnp3EthernetClientCategory : BaseCategory
    {
        /// <summary>
        /// Same value as the TypeGuid on Dnp3EthernetCategory, so the client sits under the
        /// Ethernet category.
        /// </summary>
        private readonly Guid _parentCategoryId = new Guid("{b0d3bf3d-ab83-4c97-ac27-2c0826402af6}");

        public override string Name
        {
            get { return Strings.DeviceCategory_Dnp3EthernetClient; }
        }

        private const int CategoryId = 43215;
        public override int Category
        {
            get { return CategoryId; }
        }

        public override Guid ParentDeviceCategory => _parentCategoryId;
    }
    
    [TypeGuid("{65f034e2-8acc-422a-a530-7ffd984d6fbb}")]
    public class Dnp3EthernetServerCategory : BaseCategory
    {
        /// <summary>
        /// Same parent as the client category, so client and server are siblings under Ethernet.
        /// </summary>
        private readonly Guid _parentCategoryId = new Guid("{b0d3bf3d-ab83-4c97-ac27-2c0826402af6}");

        public override string Name
        {
            get { return Strings.DeviceCategory_Dnp3EthernetServer; }
        }

        private const int CategoryId = 43211;
        public override int Category
        {
            get { return CategoryId; }
        }

        public override Guid ParentDeviceCategory => _parentCategoryId;
    }
    
    #endregion
}
