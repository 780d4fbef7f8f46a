/*
 * Holds one variable that differs between an old and a new signature, with its name, its type as
 * text, and its old and new initial values. Variables are built through the five-argument
 * constructor, and the parameterless one leaves every text field at its default.
 */
namespace PELTELOR.ElreVia.CodeSpy.Compare
{
    /// <summary>
    /// Encapsulates a Variable which has changed 
    /// </summary>
    public class ChangedVar
    {
        #region Internal
        internal ChangedVar() { }

        internal ChangedVar(string name, string type, string oldValue, string newValue, EVarChangeType changeType)
        {
            this._name = name;
            this._type = type;
            this._oldValue = oldValue;
            this._newValue = newValue;
            this._changeType = changeType;
        }

        #region Properties
        internal string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        internal string Type
        {
            get { return _type; }
            set { _type = value; }
        }

        internal string ValueOld
        {
            get { return _oldValue; }
            set { _oldValue = value; }
        }

        internal string ValueNew
        {
            get { return _newValue; }
            set { _newValue = value; }
        }

        internal EVarChangeType ChangeType
        {
            get { return _changeType; }
            set { _changeType = value; }
        }

        #endregion

        #endregion

        #region Fields
        /// <summary>
        /// Left unset, _changeType holds the enum's zero value, and the four text fields hold the
        /// literal text "null" rather than a null reference.
        /// </summary>
        private EVarChangeType _changeType;
        private string _name = "null";
        private string _type = "null";
        private string _oldValue = "null";
        private string _newValue = "null";
        #endregion
    }
}
