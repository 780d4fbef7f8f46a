/*
 * Defines the two row types of the sorted signatures tables: VariableNode for a variable with its
 * memory area, offset, size and declaring signature, and SignatureNode for a POU's compiled code
 * with its area, offset and code size. Each constructor copies what it needs from the language
 * model once, so column reads, sorting by the comparers and export use only cached fields.
 * GetValue turns a column index into the cell shown by the tree table, and ExportNodeValues writes
 * the same fields as delimited text in column order.
 */
using System;
using System.IO;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.CodeSpy.Common;
using PELTELOR.ElreVia.CodeSpy.Nodes;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.CodeSpy.SortedSignatures.Comparer;


namespace PELTELOR.ElreVia.CodeSpy.SortedSignatures.Nodes
{
	#region VariableNode
	/// <summary>
	/// This class represents the node for a variable
	/// </summary>
	internal sealed class VariableNode : AbstractExportableNode, ITreeTableNode
	{
		/// <summary>
		/// Column indices shared by GetValue and VariableComparer; export writes the fields in this
		/// same order.
		/// </summary>
		internal const int COLIDX_AREA        = 0;
		internal const int COLIDX_OFFSET      = 1;
		internal const int COLIDX_SIZE        = 2;
		internal const int COLIDX_SIGNATURE   = 3;
		internal const int COLIDX_VARIABLE    = 4;
		internal const int COLIDX_LIBRARY     = 5;
		internal const int COLIDX_ADDITIONAL_INFO  = 6;

		/// <summary>
		/// Library icon converted to a bitmap once per type in the static constructor and shared by
		/// every row that shows a library path.
		/// </summary>
		private static System.Drawing.Bitmap IMAGE_LIBRARY;

		private int _iArea;
		private int _iOffset;
		private int _iVariableSize;
		private string _stSignatureName;
		private string _stVariableName;
		private string _stLibraryPath;
		private string _stAdditionalInfo;
		private System.Drawing.Bitmap _bmpSign;
		private System.Drawing.Bitmap _bmpVar;
		#region properties

		static VariableNode()
		{
			IMAGE_LIBRARY = System.Drawing.Bitmap.FromHicon(Utils.GetIcon(Utils.ICON_LIBRARY).Handle);	
		}

		/// <summary>
		/// The size is measured in the scope of the declaring signature: a scope from the
		/// typification is preferred, and the compile context of the application set is used when
		/// there is no typification or it yields no scope.
		/// </summary>
		internal VariableNode(ILMCompiledApplicationTypification compiledApplicationTypification, ILMCompiledApplicationSet compiledApplicationSet, ISignature sign, IVariable3 var, string stAdditionalInfo)
		{
			_iArea = var.DataLocation.Area;  
			_iOffset = var.DataLocation.Offset;  
			IScope scope = (compiledApplicationTypification != null ? compiledApplicationTypification.CreateScope(sign.Id) : null);
			if (scope == null)
			{
				scope = (compiledApplicationSet as ICompileContext).CreateIScope(sign.Id);
			}
			_iVariableSize = var.CompiledType.Size(scope);
			_stSignatureName = sign.OrgName;
			_stVariableName = var.OrgName;
			// A null library path is stored as empty, so sorting by library never calls CompareTo
			// on a null string.
			_stLibraryPath = string.IsNullOrEmpty(sign.LibraryPath) ? string.Empty : sign.LibraryPath;
			_stAdditionalInfo = stAdditionalInfo;
			// Icons are converted to bitmaps once here, so GetValue builds cells without further
			// icon lookups.
			System.Drawing.Icon imageIcon = Utils.GetIcon(sign.POUType);
			_bmpSign = System.Drawing.Bitmap.FromHicon(imageIcon.Handle);
			imageIcon = Utils.GetIcon(var);
			_bmpVar = System.Drawing.Bitmap.FromHicon(imageIcon.Handle);
		}


		internal int Area
		{
			get 
			{
				return _iArea;
			}
		}


		internal int Offset
		{
			get
			{
				return _iOffset;
			}
		}

		internal int Size
		{
			get 
			{
				return _iVariableSize;
			}
		}

		internal String Signature
		{
			get 
			{
				return _stSignatureName;
			}
		}

		internal String Variable
		{
			get
			{
				return _stVariableName;
			}
		}

		internal String LibraryPath
		{
			get 
			{
				return _stLibraryPath;
			}
		}

		internal String AdditionalInfo
		{
			get
			{
				return _stAdditionalInfo;
			}
		}

		#endregion properties

		#region virtual method implementation
		/// <summary>
		/// Gets the value of a column for this node
		/// </summary>
		/// <param name="nColumnIndex">The column index</param>
		/// <returns>The value of the column</returns>
		public object GetValue(int nColumnIndex)
		{
			switch (nColumnIndex)
			{
				case COLIDX_AREA:
					return _iArea;

				case COLIDX_OFFSET:
					// Shows the offset in hex and decimal, for example 255 becomes "0xFF (255)";
					// sorting uses the raw integer, not this text.
					return string.Format("0x{0:X} ({0})", _iOffset);

				case COLIDX_SIZE:
					return _iVariableSize;

				case COLIDX_SIGNATURE:
					return new IconLabelTreeTableViewCellData(_bmpSign, _stSignatureName);

				case COLIDX_VARIABLE:
					return new IconLabelTreeTableViewCellData(_bmpVar, _stVariableName);

				case COLIDX_LIBRARY:
					// A row without a library gets an empty cell with no icon rather than the
					// library icon.
					if(string.IsNullOrEmpty(_stLibraryPath))
						return new IconLabelTreeTableViewCellData(null, string.Empty);
					else
						return new IconLabelTreeTableViewCellData(IMAGE_LIBRARY, _stLibraryPath);

				case COLIDX_ADDITIONAL_INFO:
					return _stAdditionalInfo;

				default:
					// Unknown column indices yield a placeholder instead of throwing.
					return "??";
			}
		}

		/// <summary>
		/// Writes every field followed by the delimiter, the last one included; the offset is
		/// written in decimal, unlike the hex text shown in the grid.
		/// </summary>
		internal override void ExportNodeValues(StreamWriter sw, string stDelimiter)
		{
			sw.Write(_iArea);
			sw.Write(stDelimiter);
			sw.Write(_iOffset);
			sw.Write(stDelimiter);
			sw.Write(_iVariableSize);
			sw.Write(stDelimiter);
			sw.Write(_stSignatureName);
			sw.Write(stDelimiter);
			sw.Write(_stVariableName);
			sw.Write(stDelimiter);
			sw.Write(_stLibraryPath);
			sw.Write(stDelimiter);
			sw.Write(_stAdditionalInfo);
			sw.Write(stDelimiter);
		}

		#endregion
	}
	#endregion VariableNode

	#region SignatureNode
	/// <summary>
	/// This class represents the node for a signature
	/// </summary>
	internal sealed class SignatureNode : AbstractExportableNode, ITreeTableNode
	{
		/// <summary>
		/// From library on these indices differ from VariableNode's: there is no variable column,
		/// so library is 4 here and 5 there.
		/// </summary>
		internal const int COLIDX_AREA          = 0;
		internal const int COLIDX_OFFSET        = 1;
		internal const int COLIDX_SIZE          = 2;
		internal const int COLIDX_SIGNATURE     = 3;
		internal const int COLIDX_LIBRARY       = 4;

		private static System.Drawing.Bitmap IMAGE_LIBRARY;

		private int _iArea;
		private int _iOffset;
		private int _iCodeSize;
		private string _stSignatureName;
		private string _stLibraryPath;
		private System.Drawing.Bitmap _bmpSign;


		static SignatureNode()
		{
			IMAGE_LIBRARY = System.Drawing.Bitmap.FromHicon(Utils.GetIcon(Utils.ICON_LIBRARY).Handle);	
		}

		/// <summary>
		/// Code size and location come from the compiled POU looked up by the signature's ID.
		/// </summary>
		internal SignatureNode(ILMCompiledApplicationSet compiledApplicationSet, ISignature sign)
		{
			ICompiledPOU pou = compiledApplicationSet.GetCompiledPOUById(sign.Id);
			
			_iCodeSize =  pou.CompiledCode.CodeSize;
			_iArea = pou.CompiledCode.Location.Area;  
			_iOffset = pou.CompiledCode.Location.Offset;  

			string stName = sign.OrgName;
			// A signature with a parent is shown as "Parent.Child", for example method M of FB
			// becomes "FB.M"; -1 marks a signature without a parent.
			if (sign.ParentSignatureId != -1)
				stName = compiledApplicationSet.GetSignatureById(sign.ParentSignatureId).OrgName + "." + sign.OrgName;

			_stLibraryPath = string.IsNullOrEmpty(sign.LibraryPath) ? string.Empty : sign.LibraryPath;
			_stSignatureName = stName;
			System.Drawing.Icon imageIcon = Utils.GetIcon(sign.POUType);
			_bmpSign = System.Drawing.Bitmap.FromHicon(imageIcon.Handle);
		}


		#region properties
		internal int Area
		{
			get 
			{
				return _iArea;
			}
		}


		internal int Offset
		{
			get
			{
				return _iOffset;
			}
		}

		internal int Size
		{
			get 
			{
				return _iCodeSize;
			}
		}

		internal String Signature
		{
			get 
			{
				return _stSignatureName;
			}
		}

		internal String LibraryPath
		{
			get 
			{
				return _stLibraryPath;
			}
		}
		#endregion properties

		#region virtual method implementation
		/// <summary>
		/// Gets the value of a column for this node
		/// </summary>
		/// <param name="nColumnIndex">The column index</param>
		/// <returns>The value of the column</returns>
		public object GetValue(int nColumnIndex)
		{
			switch (nColumnIndex)
			{
				case COLIDX_AREA:
					return _iArea;

				case COLIDX_OFFSET:
					return string.Format("0x{0:X} ({0})", _iOffset);


				case COLIDX_SIZE:
					return _iCodeSize;

				case COLIDX_SIGNATURE:
					return new IconLabelTreeTableViewCellData(_bmpSign, _stSignatureName);

				case COLIDX_LIBRARY:
					if(string.IsNullOrEmpty(_stLibraryPath))
						return new IconLabelTreeTableViewCellData(null, string.Empty);
					else
						return new IconLabelTreeTableViewCellData(IMAGE_LIBRARY, _stLibraryPath);

				default:
					return "??";
			}
		}


		/// <summary>
		/// Same layout as the variable export without the variable and additional info fields,
		/// again ending with a delimiter.
		/// </summary>
		internal override void ExportNodeValues(StreamWriter sw, string stDelimiter)
		{
			sw.Write(_iArea);
			sw.Write(stDelimiter);
			sw.Write(_iOffset);
			sw.Write(stDelimiter);
			sw.Write(_iCodeSize);
			sw.Write(stDelimiter);
			sw.Write(_stSignatureName);
			sw.Write(stDelimiter);
			sw.Write(_stLibraryPath);
			sw.Write(stDelimiter);
		}

		#endregion
	}
	#endregion SignatureNode
}
