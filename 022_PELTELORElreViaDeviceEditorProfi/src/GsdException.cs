using System;

namespace PELTELOR.ElreVia.DeviceEditorProfibus
{
    /// <summary>
    /// Base of all errors raised while reading a description file, so one catch can handle every
    /// one of them.
    /// </summary>
    public class GsdException : Exception
    {
        /// <summary>
        /// A value of -1 means no source line is known. Only the setter changes it.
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
        /// Neither the error id nor the line number is stored here. Callers set them afterwards
        /// through the properties.
        /// </summary>
        public GsdException(GsdErrorID errorID)
        {
        }

        public GsdException(GsdErrorID errorID, int lineNr)
        {
        }
    }
}
