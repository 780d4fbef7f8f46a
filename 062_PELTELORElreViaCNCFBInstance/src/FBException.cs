/*
 * Two exception types: one carries a format number that could not be handled, and the other is an
 * abstract base whose subclasses report an error ID and a source line along with the message.
 */
using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.CNCFBInstance
{
    [ReleasedClass]
    public class FBUnsupportedFormatVersion
        : Exception
    {
        private int m_iActualFormat;

        public FBUnsupportedFormatVersion(int iActualFormat)
        {
            m_iActualFormat = iActualFormat;
        }

        private int GetActualFormat()
        {
            return m_iActualFormat;
        }
    }

    [ReleasedClass]
    public abstract class FBException
        : Exception
    {
        private int m_errorID;
        private int m_sourceLine;

        /// <summary>
        /// The message goes to the Exception base, while the ID and line are stored as given, with
        /// no range checks, and read back through ErrorID and SourceLine.
        /// </summary>
        public FBException(string stMsg, int errorID, int iSourceLine)
            : base(stMsg)
        {
            m_errorID = errorID;
            m_sourceLine = iSourceLine;
        }

        public int ErrorID
        {
            get
            {
                return m_errorID;
            }
        }

        public int SourceLine
        {
            get
            {
                return m_sourceLine;
            }
        }
    }
}
