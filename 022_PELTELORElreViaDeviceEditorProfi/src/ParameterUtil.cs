/*
 * Converts parameter values between text and binary forms: it parses bracketed integer lists,
 * integers and booleans with a language-model scanner, and builds quoted escaped strings, decimal
 * and hex byte listings and big-endian byte arrays. Each parse method creates its own scanner over
 * the input and reads tokens from the start, so calls share no state and need no order.
 */
using System;
using System.Collections;
using System.Text;
using System.Diagnostics;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.DeviceEditorProfibus
{
	internal static class ParameterUtil
	{
		/// <summary>
		/// Accepts only text of the form "[n,n,...]" and returns the bytes once a closing bracket
		/// follows an integer, so "[1,2]" gives {1,2}. Any other shape, including "[]" or text
		/// without a leading bracket, returns null.
		/// </summary>
		public static byte[] GetByteArray( string value )
		{
			ArrayList byteList = new ArrayList();

			IToken token;
			ulong tVal;
			bool bSigned;
			Operator op;
			bool bWarning;

			IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner( value, false, false, false, false );
			scanner.GetNext( out token );		// first token should be '['
			if( token.Type == TokenType.Operator && scanner.GetOperator( token ) == Operator.ArrayLeft )
			{
				while( scanner.GetNext( out token ) == TokenType.Integer)
				{
					// convert
					scanner.GetInteger( token, out tVal, out bSigned, out op, out bWarning );
					// The cast keeps only the low eight bits, so 258 is stored as 2.
					byteList.Add( (byte)tVal );
					if( scanner.GetNext( out token ) == TokenType.Operator )
					{
						if( scanner.GetOperator( token ) == Operator.ArrayRight )
						{
							return ( byte[] )byteList.ToArray( typeof( byte ) );
						}
						if( scanner.GetOperator( token ) != Operator.Comma )
						{
							break;
						}
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Writes the parsed values into dest in place and returns the same array. A closing
		/// bracket ends parsing early and leaves the remaining entries untouched. Values beyond
		/// dest.Length are not read. If the text does not start with '[', dest comes back
		/// unchanged. A non-integer element, or a separator other than a comma, throws
		/// ArgumentException.
		/// </summary>
		public static byte[] FillByteArray(byte[] dest, string value)
		{
			Debug.Assert(dest != null);

			IToken token;
			ulong tVal;
			bool bSigned;
			Operator op;
			bool bWarning;

			IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(value, false, false, false, false);
			scanner.GetNext(out token);		// first token should be '['
			if (token.Type == TokenType.Operator && scanner.GetOperator(token) == Operator.ArrayLeft)
			{
				for (int i = 0; i < dest.Length; i++)
				{
					if (scanner.GetNext(out token) != TokenType.Integer)
					{
						throw new ArgumentException("The array value contains invalid characters", "value");
					}

					// convert
					scanner.GetInteger(token, out tVal, out bSigned, out op, out bWarning);
					// As in GetByteArray, only the low eight bits of each value are kept.
					dest[i] = (byte)tVal;
					if (scanner.GetNext(out token) == TokenType.Operator)
					{
						if (scanner.GetOperator(token) == Operator.ArrayRight)
						{
							break;
						}
						if (scanner.GetOperator(token) != Operator.Comma)
						{
							throw new ArgumentException("The array value contains invalid characters", "value");
						}
					}
				}
			}

			return dest;
		}

		/// <summary>
		/// Returns 0 when the first token is not an integer.
		/// </summary>
		public static long GetNumeric( string stvalue )
		{
			IToken token = null;
			ulong utVal = 0;
			bool bSigned = false;
			Operator op;
			bool bWarning = false;

			IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner( stvalue, false, false, false, false );
			scanner.GetNext( out token );
			if( token.Type == TokenType.Integer )
			{
				scanner.GetInteger( token, out utVal, out bSigned, out op, out bWarning );
			}
			// When the scanner reports a signed literal, the value is narrowed to 32 bits and
			// sign-extended, so a raw value of 0xFFFFFFFF comes back as -1.
			if( bSigned ) return (int)utVal;
			else return (long)utVal;
		}

		/// <summary>
		/// A leading minus operator is consumed and the following integer is negated, so "-5"
		/// yields -5. If no integer token follows, the result is 0.
		/// </summary>
		public static long GetNumeric( string stvalue, bool bSigned )
		{
			IToken token = null;
			ulong utVal = 0;
			bool bResigned;
			bool bWarning;
			Operator op;
			bool bMinus = false;

			IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner( stvalue, false, false, false, false );
			scanner.GetNext( out token );
			if( token.Type == TokenType.Operator && scanner.GetOperator( token ) == Operator.Minus )
			{
				bMinus = true;
				scanner.GetNext( out token );	// get next token
			}
			if( token.Type == TokenType.Integer )
			{
				scanner.GetInteger( token, out utVal, out bResigned, out op, out bWarning );
			}
			if( bMinus ) return -(long)utVal;
			else return (long)utVal;
		}


		/// <summary>
		/// Returns false unless the first token is a boolean literal.
		/// </summary>
		public static bool GetBool( string stvalue )
		{
			IToken token = null;
			bool bValue = false;

			IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner( stvalue, false, false, false, false );
			scanner.GetNext( out token );
			if( token.Type == TokenType.Bool )
			{
				bValue = scanner.GetBoolean( token );
			}
			return bValue;
		}

		/// <summary>
		/// Wraps the text in single quotes and escapes it with dollar sequences, so "a'b" becomes
		/// "'a$'b'".
		/// </summary>
		public static string BuildIECString( string st )
		{
			StringBuilder str = new StringBuilder();
			str.Append( '\'' );
			for ( int i = 0; i < st.Length; i++ )
			{
				switch ( st[i] )
				{
					case '\t':
						str.Append( "$T" );
						break;
					case '\f':
						str.Append( "$P" );
						break;
					case '\n':
						str.Append( "$N" );
						break;
					case '\r':
						str.Append( "$R" );
						break;
					case '\'':
						str.Append( "$'" );
						break;
					case '$':
						str.Append( "$$" );
						break;
					default:
						// Other control characters become a dollar sign and two hex digits, so
						// character 1 is written as "$01".
						if ( st[i] < ' ' && st[i] >= 0 )
						{
							str.AppendFormat( "${0:X2}", (int)st[i] );
						}
						else
						{
							str.Append( st[i] );
						}
						break;
				}
			}
			str.Append( '\'' );
			return str.ToString();
		}

		/// <summary>
		/// Produces the same bracketed, comma-separated decimal form that GetByteArray reads, so
		/// {1,2} becomes "[1,2]".
		/// </summary>
		public static string ByteArrayToByteString( byte[] array )
		{
			StringBuilder sb = new StringBuilder( array.Length * 3 );
			sb.Append( "[" );
			for ( int i = 0; i < array.Length; i++ )
			{
				if ( i > 0 ) sb.Append( ',' );
				sb.Append( array[i].ToString() );
			}
			sb.Append( "]" );
			return sb.ToString();
		}

        /// <summary>
        /// Writes the bytes as comma-separated hex values without brackets, so {1,255} becomes
        /// "0x01,0xFF".
        /// </summary>
        public static string ByteArrayToHexString(byte[] array)
        {
            StringBuilder sb = new StringBuilder(array.Length * 3);
            for (int i = 0; i < array.Length; i++)
            {
                if (i > 0) sb.Append(',');
                sb.Append(string.Format("0x{0:X2}", array[i]));
            }
            return sb.ToString();
        }

		/// <summary>
		/// Fills the array from the last byte to the first, which places the most significant byte
		/// first. For example, 0x1234 with nSize 3 gives {0x00,0x12,0x34}. Bits above nSize bytes
		/// are dropped. The arithmetic shift makes -1 with nSize 2 give {0xFF,0xFF}.
		/// </summary>
		public static byte[] BuildMotorolaValue( long lData, int nSize )
		{
			byte[] motorolaData = new byte[nSize];
			for ( int i = 0; i < nSize; i++ )
			{
				motorolaData[nSize - i - 1] = (byte)(lData & 0xFF);	// only evaluate lowest eight bits
				lData >>= 8;										// shift value by eight bits
			}
			return motorolaData;
		}

        /// <summary>
        /// Calculates rounded byte size from the given bit size
        /// </summary>
        /// <param name="lBitSize">Bitsize</param>
        /// <returns>Rounded byte size</returns>
		public static int ByteSizeFromBitSize( long lBitSize )
		{
			// Round up
			return 	( int )( lBitSize + 7 ) / 8;
		}
	}
}
