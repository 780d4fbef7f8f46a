/*
 * Pairs two LibraryCodeSize entries and identifies libraries by title and company.
 * LibraryIdentification.Equals and GetHashCode both ignore the version and treat null as empty, so
 * the two stay consistent for hash-based collections. HaveSameVersions checks the version on its
 * own.
 */
using System;

namespace PELTELOR.ElreVia.CodeSpy.Compare
{
    class LibraryComparisonData
    {
        private LibraryCodeSize _libCodeSize1;
        private LibraryCodeSize _libCodeSize2;

        internal LibraryComparisonData(LibraryCodeSize libCodeSize1, LibraryCodeSize libCodeSize2)
        {
            _libCodeSize1 = libCodeSize1;
            _libCodeSize2 = libCodeSize2;
        }

        internal LibraryCodeSize CodeSize1
        {
            get
            {
                return _libCodeSize1;
            }
        }

        internal LibraryCodeSize CodeSize2
        {
            get
            {
                return _libCodeSize2;
            }
        }
    }

    internal class LibraryIdentification
    {
        private string _stTitle;
        private string _stVersion;
        private string _stCompany;

        internal LibraryIdentification(string stTitle, string stVersion, string stCompany)
        {
            _stTitle = stTitle;
            _stVersion = stVersion;
            _stCompany = stCompany;
        }

        /// <summary>
        /// Uses an ordinal string comparison; a null version matches only another null version. The
        /// argument must not be null.
        /// </summary>
        internal bool HaveSameVersions(LibraryIdentification other)
        {
            if (_stVersion == null)
            {
                return (other._stVersion == null);
            }

            return _stVersion.Equals(other._stVersion);
        }

        public override bool Equals(object obj)
        {
            LibraryIdentification library = obj as LibraryIdentification;
            if (null == library)
            {
                return false;
            }

            // Title and company are matched ordinally with null counted as empty, as in
            // GetHashCode; the version is ignored.
            return
                (_stTitle ?? string.Empty).Equals(library._stTitle ?? string.Empty) &&
                (_stCompany ?? string.Empty).Equals(library._stCompany ?? string.Empty);
        }

        /// <summary>
        /// Builds "title;company" with nulls replaced by empty strings, matching Equals: title
        /// "Util" and a null company hash the string "Util;".
        /// </summary>
        public override int GetHashCode()
        {
            string stTitle = _stTitle;
            string stCompany = _stCompany;

            if (null == stTitle)
            {
                stTitle = string.Empty;
            }

            if (null == stCompany)
            {
                stCompany = string.Empty;
            }

            return string.Format(@"{0};{1}", stTitle, stCompany).GetHashCode();
        }

        /// <summary>
        /// Returns an empty string unless both title and company are non-empty; a null version is
        /// left blank, so "Util", null, "Vendor" gives "Util,  (Vendor)".
        /// </summary>
        public override string ToString()
        {
            if (!string.IsNullOrEmpty(_stTitle) && !string.IsNullOrEmpty(_stCompany))
            {
                return string.Format(@"{0}, {1} ({2})", _stTitle, _stVersion, _stCompany);
            }

            return string.Empty;
        }
    }
}
