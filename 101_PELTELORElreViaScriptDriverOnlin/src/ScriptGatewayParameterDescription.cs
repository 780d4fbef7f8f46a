/*
 * Presents one gateway parameter description to scripts by forwarding id, name, description, type,
 * default value and validation to the wrapped description, which it reads on every call. It holds
 * no other state.
 */
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;

namespace PELTELOR.ElreVia.ScriptDriverOnline
{
    public class ScriptGatewayParameterDescription : IScriptGatewayParameterDescription
    {
        private readonly IGatewayParamDescription _description;

        /// <summary>
        /// The argument is not checked here; each member dereferences it when called.
        /// </summary>
        public ScriptGatewayParameterDescription(IGatewayParamDescription description)
        {
            _description = description;
        }

        public long id
        {
            get { return _description.Id; }
        }

        public string name
        {
            get { return _description.Name; }
        }

        public string description
        {
            get { return _description.Description; }
        }

        public ParamType parameter_type
        {
            get { return _description.ParamType; }
        }

        public object default_value
        {
            get { return _description.Default; }
        }

        /// <summary>
        /// Reports nothing itself. Any exception thrown by the wrapped Validate reaches the caller.
        /// </summary>
        public void validate(object value)
        {
            _description.Validate(value);
        }
    }
}
