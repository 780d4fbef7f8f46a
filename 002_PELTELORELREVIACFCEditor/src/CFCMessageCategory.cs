using System.Drawing;

using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.CFCEditor{
    /// <summary>
    /// Class to implement the message category of cfc messages.
    /// </summary>
    [TypeGuid("{C0026AF3-6438-41D4-9B57-52A98EC1A5C3}")]
    public class CFCMessageCategory : IMessageCategory{
        
		/// <summary>
        /// Gets the single instance of the CFC message category.
        /// </summary>
        public static readonly IMessageCategory Singleton = new CFCMessageCategory();

        #region IMessageCategory Members

        /// <summary>
        /// Gets the icon of the message category.
        /// </summary>
        public Icon Icon {
            // This category has no icon of its own.
            get { return null; }
        }

        /// <summary>
        /// Gets the name of the message category.
        /// </summary>
        public string Text {
            // The display name is read from the Strings resources.
            get { return Strings.MessageCategory_Name; }
        }
        #endregion
    }
}
