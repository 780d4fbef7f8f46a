using System;

namespace DeviceBinding
{
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public class PropertyDescriptionAttribute : Attribute
    {
        /// <summary>
        /// Gets a value indicating whether the attribute has an associated parameter ID (<see cref="ParameterId"/> property).
        /// </summary>
        public bool HasParameterId { get; private set; }
        /// <summary>
        /// -1 is only the unset value; HasParameterId tells it apart from an explicitly set -1.
        /// </summary>
        private long _parameterId = -1;

        public long ParameterId
        {
            get
            {
                return _parameterId;
            }

            set
            {
                _parameterId = value;
                // Any assignment, including -1, counts as set.
                HasParameterId = true;
            }
        }

        public string ParameterSubElementName { get; set; }

        /// <summary>
        /// Gets a value indicating whether the attribute has an associated group ID (<see cref="GroupId"/> property).
        /// </summary>
        public bool HasGroupId { get; private set; }
        /// <summary>
        /// -1 is only the unset value; HasGroupId tells it apart from an explicitly set -1.
        /// </summary>
        private int _groupId = -1;

        public int GroupId
        {
            get
            {
                return _groupId;
            }

            set
            {
                _groupId = value;
                HasGroupId = true;
            }
        }

        public string BaseType { get; set; }
    }
}
