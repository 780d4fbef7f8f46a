namespace Evsatro.Devices
{
    using PELTELOR.ElreVia.Core.Objects;
    using CodeBase.Objects;

    /// <summary>
    /// The editor of one device object of a project: it reads and writes its parameters.
    /// </summary>
    public class Editor : DeviceEditor
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Editor"/> class.
        /// </summary>
        /// <param name="metaObject">The device object.</param>
        public Editor(IMetaObject metaObject) :
            base(metaObject)
        {
        }
    }
}
