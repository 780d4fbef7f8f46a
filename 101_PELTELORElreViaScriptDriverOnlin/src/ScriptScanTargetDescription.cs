/*
 * Takes a one-time snapshot of a scan target description for scripts, copying its values into
 * read-only properties at construction. Optional values are read only when the description
 * supports the wider interfaces; otherwise they keep their defaults. ToString renders every
 * property in a fixed order.
 */
using System.Linq;
using System.Text;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;
using PELTELOR.ElreVia.Core.Online.GwClient;
using PELTELOR.ElreVia.Core.Engine;
using PELTELOR.ElreVia.ScriptEngine.DotNetWrapper;

namespace PELTELOR.ElreVia.ScriptDriverOnline
{
    public class ScriptScanTargetDescription : IScriptScanTargetDescription
    {
        public static ScriptScanTargetDescription Wrap(ITargetDescription desc)
        {
            return new ScriptScanTargetDescription(desc);
        }

        internal ScriptScanTargetDescription(ITargetDescription desc)
        {
            var desc2 = desc as ITargetDescription2;
            // desc3 is cast from desc2, so block-driver data is read only when desc also
            // implements ITargetDescription2.
            var desc3 = desc2 as ITargetDescription3;
            this.device_name = desc.Name;
            this.type_name = desc.TypeName;
            if (desc2 != null)
                this.vendor_name = desc2.VendorName;
            // The identity is converted into a script device id through the script driver's device
            // object.
            this.device_id = APEnvironment.ScriptDriverDeviceObject.CreateDeviceId(desc.Ident);
            // Address is dereferenced unconditionally, while a null ParentAddress leaves
            // parent_address null.
            this.address = desc.Address.ToString();
            if (desc.ParentAddress != null)
                this.parent_address = desc.ParentAddress.ToString();
            this.locked_in_cache = desc.LockToCache;
            // Without this interface, block_driver keeps its default value and
            // block_driver_address stays null.
            if (desc3 != null)
            {
                this.block_driver = desc3.BlockDriver;
                this.block_driver_address = desc3.BlockDriverAddress;
            }
        }

        /// <summary>
        /// Private setters keep every value as copied at construction; later changes to the source
        /// description are not reflected.
        /// </summary>
        public string device_name { get; private set; }

        public string type_name { get; private set; }

        public string vendor_name { get; private set; }

        public IDeviceId device_id { get; private set; }

        public string address { get; private set; }

        public string parent_address { get; private set; }

        public bool locked_in_cache { get; private set; }

        public BlockDriverType block_driver { get; private set; }

        public string block_driver_address { get; private set; }

        /// <summary>
        /// Null strings are formatted as empty, so a missing vendor prints as vendor_name = ''.
        /// </summary>
        public override string ToString()
        {
            var str = new StringBuilder();
            str.Append("ScriptScanTargetDescription(");
            str.AppendFormat("device_name = '{0}', ", device_name);
            str.AppendFormat("type_name = '{0}', ", type_name);
            str.AppendFormat("vendor_name = '{0}', ", vendor_name);
            str.AppendFormat("device_id = {0}, ", device_id);
            str.AppendFormat("address = '{0}', ", address);
            str.AppendFormat("parent_address = '{0}', ", parent_address);
            str.AppendFormat("locked_in_cache = {0}, ", locked_in_cache);
            str.AppendFormat("block_driver = {0}, ", block_driver);
            str.AppendFormat("block_driver_address = '{0}'", block_driver_address);
            str.Append(")");
            return str.ToString();
        }
    }
}
