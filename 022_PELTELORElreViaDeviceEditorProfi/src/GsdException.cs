/*
 * Base exception for GSD parsing that carries a message or a GsdErrorID, plus a source line that
 * stays -1 unless the two-argument constructor or the public setter supplies one.
 */
using System;

namespace PELTELOR.ElreVia.DeviceEditorProfibus
{
    public class GsdException : Exception
    {
        /// <summary>
        /// A value of -1 means no source line is known.
        /// </summary>
        private int lineNr = -1;
        private GsdErrorID errorID;

        public int LineNr
        {
            get { return lineNr; }
            set { lineNr = value; }
        }

        public GsdErrorID ErrorID
        {
            get { return errorID; }
            set { errorID = value; }
        }

        public GsdException(string message) : base(message)
        {
        }

        /// <summary>
        /// Passes no message to Exception, so Message is the default text and ErrorID is what
        /// identifies the failure.
        /// </summary>
        public GsdException(GsdErrorID errorID)
        {
            this.errorID = errorID;
        }

        public GsdException(GsdErrorID errorID, int lineNr)
        {
            this.errorID = errorID;
            this.lineNr = lineNr;
        }
    }
}
