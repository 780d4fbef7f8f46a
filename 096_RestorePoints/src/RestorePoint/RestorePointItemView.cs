/*
 * Holds one restore point's display data as plain settable properties: when it was made, its name,
 * user, size, comment, archive file path and source id.
 */
using System;
using PELTELOR.ElreVia.Core;

namespace RestorePoints.RestorePoint
{
    public class RestorePointItemView
    {
        public DateTime Time
        {
            get;
            set;
        }

        public string Name
        {
            get;
            set;
        }

        public string User
        {
            get;
            set;
        }

        /// <summary>
        /// Summed over every grid row to give the total size label.
        /// </summary>
        public decimal FileSize
        {
            get;
            set;
        }

        public string Comment
        {
            get;
            set;
        }

        public string Path
        {
            get;
            set;
        }
        public string SourceId
        {
            get;
            set;
        }
    }
}
