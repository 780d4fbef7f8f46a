using System;
using System.Text;
using System.Diagnostics;

namespace PELTELOR.ElreVia.CodeSpy.Compare
{
    /// <summary>
    /// Represents a POU and a code size.
    /// </summary>
    class CompilerObject
    {
        //
        // private data
        // 

        /// <summary>
        /// POU's name.
        /// </summary>
        private string _stPou;
        /// <summary>
        /// Main/sub POU's name.
        /// </summary>
        private string _stSubPou;
        /// <summary>
        /// Name of library where the POU is located.
        /// </summary>
        private string _stLib;
        /// <summary>
        /// Code size of the POU.
        /// </summary>
        private int _iCodeSize;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="stPou">POU's name.</param>
        /// <param name="stSubPou">Main/Sub POU's name.</param>
        /// <param name="stLib">Library's name.</param>
        public CompilerObject(string stPou, string stSubPou, string stLib)
        {
            // All three names must be non-null, because ToString, GetPou and Equals read them
            // without null checks (ToString and GetPou call Length on the sub-POU and library).
            Debug.Assert(stPou != null && stSubPou != null && stLib != null);

            // initialize member variables
            _stPou = stPou;
            _stSubPou = stSubPou;
            _stLib = stLib;
            // -1 marks "no code size known yet"; ToString omits the size while it stays negative,
            // so a real size must be zero or more.
            _iCodeSize = -1;
        }

        //
        // properties
        //

        /// <summary>
        /// The POU's name.
        /// </summary>
        public string Pou
        {
            get
            {
                return _stPou;
            }
        }

        /// <summary>
        /// The SubPOU's name.
        /// </summary>
        public string SubPou
        {
            get
            {
                return _stSubPou;
            }
        }

        /// <summary>
        /// The library's name (empty for objects of selected project).
        /// </summary>
        public string Lib
        {
            get
            {
                return _stLib;
            }
        }

        /// <summary>
        /// Code size of the POU.
        /// </summary>
        internal int CodeSize
        {
            get
            {
                return _iCodeSize;
            }
            set
            {
                _iCodeSize = value;
            }
        }

        //
        // overridden methods
        //

        /// <summary>
        /// Determines whether the specified System.Object is equal to the current CompilerObject.
        /// </summary>
        /// <param name="obj">The System.Object to compare with the current CompilerObject.</param>
        /// <returns>true if obj is a CompilerObject and equal to the current CompilerObject; otherwise, false.</returns>
        public override bool Equals(object obj)
        {
            CompilerObject compilerObject = obj as CompilerObject;
            if (compilerObject == null)
            {
                return false;
            }

            // Identity is POU, sub-POU and library only; CodeSize is excluded, so two entries for
            // the same POU with different sizes count as equal in sets and dictionaries.
            return this._stPou == compilerObject._stPou &&
                   this._stSubPou == compilerObject._stSubPou &&
                   this._stLib == compilerObject._stLib;
        }

        /// <summary>
        /// Returns the hash code for the current CompilerObject.
        /// </summary>
        /// <returns>The hash code for the current CompilerObject.</returns>
        public override int GetHashCode()
        {
            // The hash uses the same three fields as Equals, joined with ';', so equal objects
            // always hash alike. Example: lib "L", POU "P", sub-POU "" hashes "L;P;".
            return string.Format(@"{0};{1};{2}", _stLib, _stPou, _stSubPou).GetHashCode();
        }

        /// <summary>
        /// Returns a string that represents the current CompilerObject.
        /// </summary>
        /// <returns>The string that represents the current CompilerObject.</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(_stPou);
            
            // An empty sub-POU adds no dot, so "P" with sub-POU "" prints "P" rather than "P.".
            if (_stSubPou.Length > 0)
            {
                sb.AppendFormat(@".{0}", _stSubPou);
            }

            if (_stLib.Length > 0)
            {
                sb.AppendFormat(@" ({0})", _stLib);
            }

            // Zero is printed as a size; only the -1 "unknown" default is hidden.
            if (0 <= _iCodeSize)
            {
                sb.AppendFormat(@" CodeSize = {0}", _iCodeSize);
            }

            return sb.ToString();
        }

        /// <summary>
        /// Gets the string which represents POU and SubPOU for displaying.
        /// </summary>
        /// <returns>A string which represents POU and SubPOU for displaying.</returns>
        internal string GetPou()
        {
            StringBuilder sb = new StringBuilder();

            sb.Append(_stPou);

            if (_stSubPou.Length > 0)
            {
                sb.AppendFormat(@".{0}", _stSubPou);
            }

            return sb.ToString();
        }
    }

    /// <summary>
    /// Pairs a library with its code size in one of the two builds; both values are fixed at
    /// construction.
    /// </summary>
    internal class LibraryCodeSize
    {
        private LibraryIdentification _lib;
        private int _iCodeSize;

        internal LibraryCodeSize(LibraryIdentification lib, int iCodeSize)
        {
            _lib = lib;
            _iCodeSize = iCodeSize;
        }

        internal LibraryIdentification Library
        {
            get
            {
                return _lib;
            }
        }

        internal int CodeSize
        {
            get
            {
                return _iCodeSize;
            }
        }
    }
}
