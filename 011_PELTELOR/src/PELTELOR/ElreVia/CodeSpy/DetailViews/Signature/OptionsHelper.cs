using PELTELOR.ElreVia.Core.Options;
using System;
using System.Drawing;
using System.ComponentModel;

namespace PELTELOR.ElreVia.CodeSpy.DetailViews.Signature
{
	/// <summary>
	/// Declared abstract and holding only static members, so it is never instantiated and callers
	/// read the colours straight off the type.
	/// </summary>
	abstract class OptionsHelper
	{
		/// <summary>
		/// Each constant's text is the value name looked up in the sub key, and each matches its
		/// property name. Changing the text means values already stored under the old name are no
		/// longer found, and the default is returned instead.
		/// </summary>
		private static readonly String BOOLEAN_FOREGROUND_COLOR = "BooleanForegroundColor";

		private static readonly String BOOLEAN_BACKGROUND_COLOR = "BooleanBackgroundColor";

		private static readonly String DATE_FOREGROUND_COLOR = "DateForegroundColor";

		private static readonly String DATE_BACKGROUND_COLOR = "DateBackgroundColor";

		private static readonly String DATEANDTIME_FOREGROUND_COLOR = "DateAndTimeForegroundColor";

		private static readonly String DATEANDTIME_BACKGROUND_COLOR = "DateAndTimeBackgroundColor";

		private static readonly String DURATION_FOREGROUND_COLOR = "DurationForegroundColor";

		private static readonly String DURATION_BACKGROUND_COLOR = "DurationBackgroundColor";

		private static readonly String TIMEOFDAY_FOREGROUND_COLOR = "TimeOfDayForegroundColor";

		private static readonly String TIMEOFDAY_BACKGROUND_COLOR = "TimeOfDayBackgroundColor";

		private static readonly String DOUBLEBYTESTRING_FOREGROUND_COLOR = "DoubleByteStringForegroundColor";

		private static readonly String DOUBLEBYTESTRING_BACKGROUND_COLOR = "DoubleByteStringBackgroundColor";

		private static readonly String SINGLEBYTESTRING_FOREGROUND_COLOR = "SingleByteStringForegroundColor";

		private static readonly String SINGLEBYTESTRING_BACKGROUND_COLOR = "SingleByteStringBackgroundColor";

		private static readonly String INTEGER_FOREGROUND_COLOR = "IntegerForegroundColor";

		private static readonly String INTEGER_BACKGROUND_COLOR = "IntegerBackgroundColor";

		private static readonly String REAL_FOREGROUND_COLOR = "RealForegroundColor";

		private static readonly String REAL_BACKGROUND_COLOR = "RealBackgroundColor";

		private static readonly String COMMENT_FOREGROUND_COLOR = "CommentForegroundColor";

		private static readonly String COMMENT_BACKGROUND_COLOR = "CommentBackgroundColor";

		private static readonly String DOC_COMMENT_FOREGROUND_COLOR = "DocCommentForegroundColor";

		private static readonly String DOC_COMMENT_BACKGROUND_COLOR = "DocCommentBackgroundColor";

		private static readonly String PRAGMA_FOREGROUND_COLOR = "PragmaForegroundColor";

		private static readonly String PRAGMA_BACKGROUND_COLOR = "PragmaBackgroundColor";

		private static readonly String REGION_PRAGMA_FOREGROUND_COLOR = "RegionPragmaForegroundColor";

		private static readonly String REGION_PRAGMA_BACKGROUND_COLOR = "RegionPragmaBackgroundColor";

		private static readonly String DIRECTVARIABLE_FOREGROUND_COLOR = "DirectVariableForegroundColor";

		private static readonly String DIRECTVARIABLE_BACKGROUND_COLOR = "DirectVariableBackgroundColor";

		private static readonly String IDENTIFIER_FOREGROUND_COLOR = "IdentifierForegroundColor";

		private static readonly String IDENTIFIER_BACKGROUND_COLOR = "IdentifierBackgroundColor";

		private static readonly String OPERATOR_FOREGROUND_COLOR = "OperatorForegroundColor";

		private static readonly String OPERATOR_BACKGROUND_COLOR = "OperatorBackgroundColor";

		private static readonly String KEYWORD_FOREGROUND_COLOR = "KeywordForegroundColor";

		private static readonly String KEYWORD_BACKGROUND_COLOR = "KeywordBackgroundColor";

		private static readonly String ERROR_FOREGROUND_COLOR = "ErrorForegroundColor";

		private static readonly String ERROR_BACKGROUND_COLOR = "ErrorBackgroundColor";

		/// <summary>
		/// Public name of the sub key under the local option root where all these colour values
		/// live. Changing it points every getter at a different sub key, so earlier stored colours
		/// would no longer be read.
		/// </summary>
		public static readonly String SUB_KEY = "{E364D5B6-081C-495e-B183-7B798ACF5144}";

		/// <summary>
		/// One converter for Color, fetched once and shared by every getter.
		/// ConvertFromInvariantString parses the same text regardless of the user's locale, so
		/// "Navy" or "0, 0, 128" reads the same everywhere. Text it cannot parse makes it throw,
		/// and no getter here catches that.
		/// </summary>
		private static readonly TypeConverter COLOR_CONVERTER = TypeDescriptor.GetConverter(typeof(Color));

		/// <summary>
		/// Template for all the properties below. First check that a String value named
		/// BooleanForegroundColor exists, then read and parse it; otherwise use the default. For
		/// example, a stored "Navy" yields Color.Navy, while no stored value yields Olive.
		/// </summary>
		public static Color BooleanForegroundColor
		{
			get
			{
				// HasValue is asked with the String type before the indexer is read, and only then
				// is the indexer result cast to String for the converter.
				if (OptionKey.HasValue(BOOLEAN_FOREGROUND_COLOR, typeof(String)))
				{
					return (Color)COLOR_CONVERTER.ConvertFromInvariantString((String)OptionKey[BOOLEAN_FOREGROUND_COLOR]);
				}

				// The default applies only when no String value is stored. A stored string that
				// fails to parse does not reach this line.
				return Color.Olive;
			}
		}

		/// <summary>
		/// Shares Olive as its default with the foreground, so with nothing stored a boolean's text
		/// and background get the same colour.
		/// </summary>
		public static Color BooleanBackgroundColor
		{
			get
			{
				if (OptionKey.HasValue(BOOLEAN_BACKGROUND_COLOR, typeof(String)))
				{
					return (Color)COLOR_CONVERTER.ConvertFromInvariantString((String)OptionKey[BOOLEAN_BACKGROUND_COLOR]);
				}

				return Color.Olive;
			}
		}

		/// <summary>
		/// Date, date-and-time, duration and time-of-day colours follow the boolean pattern
		/// exactly, each keyed by its own constant and falling back to Olive.
		/// </summary>
		public static Color DateForegroundColor
		{
			get
			{
				if (OptionKey.HasValue(DATE_FOREGROUND_COLOR, typeof(String)))
				{
					return (Color)COLOR_CONVERTER.ConvertFromInvariantString((String)OptionKey[DATE_FOREGROUND_COLOR]);
				}

				return Color.Olive;
			}
		}

		public static Color DateBackgroundColor
		{
			get
			{
				if (OptionKey.HasValue(DATE_BACKGROUND_COLOR, typeof(String)))
				{
					return (Color)COLOR_CONVERTER.ConvertFromInvariantString((String)OptionKey[DATE_BACKGROUND_COLOR]);
				}

				return Color.Olive;
			}
		}

		/// <summary>
		/// The key constant differs from DATE_FOREGROUND_COLOR, so a stored date colour does not
		/// carry over to date-and-time values.
		/// </summary>
		public static Color DateAndTimeForegroundColor
		{
			get
			{
				if (OptionKey.HasValue(DATEANDTIME_FOREGROUND_COLOR, typeof(String)))
				{
					return (Color)COLOR_CONVERTER.ConvertFromInvariantString((String)OptionKey[DATEANDTIME_FOREGROUND_COLOR]);
				}

				return Color.Olive;
			}
		}

		public static Color DateAndTimeBackgroundColor
		{
			get
			{
				if (OptionKey.HasValue(DATEANDTIME_BACKGROUND_COLOR, typeof(String)))
				{
					return (Color)COLOR_CONVERTER.ConvertFromInvariantString((String)OptionKey[DATEANDTIME_BACKGROUND_COLOR]);
				}

				return Color.Olive;
			}
		}

		/// <summary>
		/// Duration pair, read from its own value names with the same Olive fallback.
		/// </summary>
		public static Color DurationForegroundColor
		{
			get
			{
				if (OptionKey.HasValue(DURATION_FOREGROUND_COLOR, typeof(String)))
				{
					return (Color)COLOR_CONVERTER.ConvertFromInvariantString((String)OptionKey[DURATION_FOREGROUND_COLOR]);
				}

				return Color.Olive;
			}
		}

		public static Color DurationBackgroundColor
		{
			get
			{
				if (OptionKey.HasValue(DURATION_BACKGROUND_COLOR, typeof(String)))
				{
					return (Color)COLOR_CONVERTER.ConvertFromInvariantString((String)OptionKey[DURATION_BACKGROUND_COLOR]);
				}

				return Color.Olive;
			}
		}

		/// <summary>
		/// Time-of-day pair, same lookup and Olive fallback.
		/// </summary>
		public static Color TimeOfDayForegroundColor
		{
			get
			{
				if (OptionKey.HasValue(TIMEOFDAY_FOREGROUND_COLOR, typeof(String)))
				{
					return (Color)COLOR_CONVERTER.ConvertFromInvariantString((String)OptionKey[TIMEOFDAY_FOREGROUND_COLOR]);
				}

				return Color.Olive;
			}
		}

		public static Color TimeOfDayBackgroundColor
		{
			get
			{
				if (OptionKey.HasValue(TIMEOFDAY_BACKGROUND_COLOR, typeof(String)))
				{
					return (Color)COLOR_CONVERTER.ConvertFromInvariantString((String)OptionKey[TIMEOFDAY_BACKGROUND_COLOR]);
				}

				return Color.Olive;
			}
		}

		/// <summary>
		/// The two string kinds, double-byte and single-byte, each have their own keys but the same
		/// Olive default, so they look alike until one is set in storage.
		/// </summary>
		public static Color DoubleByteStringForegroundColor
		{
			get
			{
				if (OptionKey.HasValue(DOUBLEBYTESTRING_FOREGROUND_COLOR, typeof(String)))
				{
					return (Color)COLOR_CONVERTER.ConvertFromInvariantString((String)OptionKey[DOUBLEBYTESTRING_FOREGROUND_COLOR]);
				}

				return Color.Olive;
			}
		}

		public static Color DoubleByteStringBackgroundColor
		{
			get
			{
				if (OptionKey.HasValue(DOUBLEBYTESTRING_BACKGROUND_COLOR, typeof(String)))
				{
					return (Color)COLOR_CONVERTER.ConvertFromInvariantString((String)OptionKey[DOUBLEBYTESTRING_BACKGROUND_COLOR]);
				}

				return Color.Olive;
			}
		}

		public static Color SingleByteStringForegroundColor
		{
			get
			{
				if (OptionKey.HasValue(SINGLEBYTESTRING_FOREGROUND_COLOR, typeof(String)))
				{
					return (Color)COLOR_CONVERTER.ConvertFromInvariantString((String)OptionKey[SINGLEBYTESTRING_FOREGROUND_COLOR]);
				}

				return Color.Olive;
			}
		}

		public static Color SingleByteStringBackgroundColor
		{
			get
			{
				if (OptionKey.HasValue(SINGLEBYTESTRING_BACKGROUND_COLOR, typeof(String)))
				{
					return (Color)COLOR_CONVERTER.ConvertFromInvariantString((String)OptionKey[SINGLEBYTESTRING_BACKGROUND_COLOR]);
				}

				return Color.Olive;
			}
		}

		/// <summary>
		/// Integer and real colours also default to Olive. With no settings stored, every literal
		/// kind from booleans to reals shares one colour.
		/// </summary>
		public static Color IntegerForegroundColor
		{
			get
			{
				if (OptionKey.HasValue(INTEGER_FOREGROUND_COLOR, typeof(String)))
				{
					return (Color)COLOR_CONVERTER.ConvertFromInvariantString((String)OptionKey[INTEGER_FOREGROUND_COLOR]);
				}

				return Color.Olive;
			}
		}

		public static Color IntegerBackgroundColor
		{
			get
			{
				if (OptionKey.HasValue(INTEGER_BACKGROUND_COLOR, typeof(String)))
				{
					return (Color)COLOR_CONVERTER.ConvertFromInvariantString((String)OptionKey[INTEGER_BACKGROUND_COLOR]);
				}

				return Color.Olive;
			}
		}

		public static Color RealForegroundColor
		{
			get
			{
				if (OptionKey.HasValue(REAL_FOREGROUND_COLOR, typeof(String)))
				{
					return (Color)COLOR_CONVERTER.ConvertFromInvariantString((String)OptionKey[REAL_FOREGROUND_COLOR]);
				}

				return Color.Olive;
			}
		}

		public static Color RealBackgroundColor
		{
			get
			{
				if (OptionKey.HasValue(REAL_BACKGROUND_COLOR, typeof(String)))
				{
					return (Color)COLOR_CONVERTER.ConvertFromInvariantString((String)OptionKey[REAL_BACKGROUND_COLOR]);
				}

				return Color.Olive;
			}
		}

		/// <summary>
		/// Comment colours switch to a Teal default. The doc-comment pair below keeps Teal too, but
		/// reads separate value names, so the two can be set apart.
		/// </summary>
		public static Color CommentForegroundColor
		{
			get
			{
				if (OptionKey.HasValue(COMMENT_FOREGROUND_COLOR, typeof(String)))
				{
					return (Color)COLOR_CONVERTER.ConvertFromInvariantString((String)OptionKey[COMMENT_FOREGROUND_COLOR]);
				}

				return Color.Teal;
			}
		}

		public static Color CommentBackgroundColor
		{
			get
			{
				if (OptionKey.HasValue(COMMENT_BACKGROUND_COLOR, typeof(String)))
				{
					return (Color)COLOR_CONVERTER.ConvertFromInvariantString((String)OptionKey[COMMENT_BACKGROUND_COLOR]);
				}

				return Color.Teal;
			}
		}

		/// <summary>
		/// The doc-comment pair is stored under its own names with the same Teal fallback as plain
		/// comments.
		/// </summary>
		public static Color DocCommentForegroundColor
		{
			get
			{
				if (OptionKey.HasValue(DOC_COMMENT_FOREGROUND_COLOR, typeof(String)))
				{
					return (Color)COLOR_CONVERTER.ConvertFromInvariantString((String)OptionKey[DOC_COMMENT_FOREGROUND_COLOR]);
				}

				return Color.Teal;
			}
		}

		public static Color DocCommentBackgroundColor
		{
			get
			{
				if (OptionKey.HasValue(DOC_COMMENT_BACKGROUND_COLOR, typeof(String)))
				{
					return (Color)COLOR_CONVERTER.ConvertFromInvariantString((String)OptionKey[DOC_COMMENT_BACKGROUND_COLOR]);
				}

				return Color.Teal;
			}
		}

		public static Color PragmaForegroundColor
		{
			get
			{
				if (OptionKey.HasValue(PRAGMA_FOREGROUND_COLOR, typeof(String)))
				{
					return (Color)COLOR_CONVERTER.ConvertFromInvariantString((String)OptionKey[PRAGMA_FOREGROUND_COLOR]);
				}

				return Color.DarkGray;
			}
		}

		public static Color PragmaBackgroundColor
		{
			get
			{
				if (OptionKey.HasValue(PRAGMA_BACKGROUND_COLOR, typeof(String)))
				{
					return (Color)COLOR_CONVERTER.ConvertFromInvariantString((String)OptionKey[PRAGMA_BACKGROUND_COLOR]);
				}

				return Color.DarkGray;
			}
		}

		public static Color RegionPragmaForegroundColor
		{
			get
			{
				if (OptionKey.HasValue(REGION_PRAGMA_FOREGROUND_COLOR, typeof(String)))
				{
					return (Color)COLOR_CONVERTER.ConvertFromInvariantString((String)OptionKey[REGION_PRAGMA_FOREGROUND_COLOR]);
				}

				return Color.DarkGray;
			}
		}

		public static Color RegionPragmaBackgroundColor
		{
			get
			{
				if (OptionKey.HasValue(REGION_PRAGMA_BACKGROUND_COLOR, typeof(String)))
				{
					return (Color)COLOR_CONVERTER.ConvertFromInvariantString((String)OptionKey[REGION_PRAGMA_BACKGROUND_COLOR]);
				}

				return Color.DarkGray;
			}
		}

		/// <summary>
		/// Direct-variable colours are the only pair defaulting to DarkMagenta.
		/// </summary>
		public static Color DirectVariableForegroundColor
		{
			get
			{
				if (OptionKey.HasValue(DIRECTVARIABLE_FOREGROUND_COLOR, typeof(String)))
				{
					return (Color)COLOR_CONVERTER.ConvertFromInvariantString((String)OptionKey[DIRECTVARIABLE_FOREGROUND_COLOR]);
				}

				return Color.DarkMagenta;
			}
		}

		public static Color DirectVariableBackgroundColor
		{
			get
			{
				if (OptionKey.HasValue(DIRECTVARIABLE_BACKGROUND_COLOR, typeof(String)))
				{
					return (Color)COLOR_CONVERTER.ConvertFromInvariantString((String)OptionKey[DIRECTVARIABLE_BACKGROUND_COLOR]);
				}

				return Color.DarkMagenta;
			}
		}

		/// <summary>
		/// Identifier colours default to Black for both foreground and background.
		/// </summary>
		public static Color IdentifierForegroundColor
		{
			get
			{
				if (OptionKey.HasValue(IDENTIFIER_FOREGROUND_COLOR, typeof(String)))
				{
					return (Color)COLOR_CONVERTER.ConvertFromInvariantString((String)OptionKey[IDENTIFIER_FOREGROUND_COLOR]);
				}

				return Color.Black;
			}
		}

		public static Color IdentifierBackgroundColor
		{
			get
			{
				if (OptionKey.HasValue(IDENTIFIER_BACKGROUND_COLOR, typeof(String)))
				{
					return (Color)COLOR_CONVERTER.ConvertFromInvariantString((String)OptionKey[IDENTIFIER_BACKGROUND_COLOR]);
				}

				return Color.Black;
			}
		}

		/// <summary>
		/// Passes the C# string keyword instead of String, which names the same System.String type,
		/// so the check matches the other getters. Operators share the MediumBlue default with
		/// keywords.
		/// </summary>
		public static Color OperatorForegroundColor
		{
			get
			{
				if (OptionKey.HasValue(OPERATOR_FOREGROUND_COLOR, typeof(string)))
				{
					return (Color)COLOR_CONVERTER.ConvertFromInvariantString((String)OptionKey[OPERATOR_FOREGROUND_COLOR]);
				}

				return Color.MediumBlue;
			}
		}

		/// <summary>
		/// Background of operators, same MediumBlue fallback as the foreground.
		/// </summary>
		public static Color OperatorBackgroundColor
		{
			get
			{
				if (OptionKey.HasValue(OPERATOR_BACKGROUND_COLOR, typeof(String)))
				{
					return (Color)COLOR_CONVERTER.ConvertFromInvariantString((String)OptionKey[OPERATOR_BACKGROUND_COLOR]);
				}

				return Color.MediumBlue;
			}
		}

		/// <summary>
		/// Keyword colours use the same MediumBlue default as operators but their own value names,
		/// so storing a keyword colour leaves operators unchanged.
		/// </summary>
		public static Color KeywordForegroundColor
		{
			get
			{
				if (OptionKey.HasValue(KEYWORD_FOREGROUND_COLOR, typeof(String)))
				{
					return (Color)COLOR_CONVERTER.ConvertFromInvariantString((String)OptionKey[KEYWORD_FOREGROUND_COLOR]);
				}

				return Color.MediumBlue;
			}
		}

		public static Color KeywordBackgroundColor
		{
			get
			{
				if (OptionKey.HasValue(KEYWORD_BACKGROUND_COLOR, typeof(String)))
				{
					return (Color)COLOR_CONVERTER.ConvertFromInvariantString((String)OptionKey[KEYWORD_BACKGROUND_COLOR]);
				}

				return Color.MediumBlue;
			}
		}

		/// <summary>
		/// Error colours default to Red for both the foreground and background of the pair.
		/// </summary>
		public static Color ErrorForegroundColor
		{
			get
			{
				if (OptionKey.HasValue(ERROR_FOREGROUND_COLOR, typeof(String)))
				{
					return (Color)COLOR_CONVERTER.ConvertFromInvariantString((String)OptionKey[ERROR_FOREGROUND_COLOR]);
				}

				return Color.Red;
			}
		}

		public static Color ErrorBackgroundColor
		{
			get
			{
				if (OptionKey.HasValue(ERROR_BACKGROUND_COLOR, typeof(String)))
				{
					return (Color)COLOR_CONVERTER.ConvertFromInvariantString((String)OptionKey[ERROR_BACKGROUND_COLOR]);
				}

				return Color.Red;
			}
		}

		/// <summary>
		/// Evaluated afresh on every access rather than stored in a field, so each getter walks
		/// from the storage root twice, once for HasValue and once for the indexer. Values that
		/// change between reads are always seen.
		/// </summary>
		private static IOptionKey OptionKey
		{
			get
			{
				// Always uses OptionRoot.Local, so all colours are looked up under that root and
				// never under any other root OptionStorage may offer.
				return APEnvironment.OptionStorage.GetRootKey(OptionRoot.Local).CreateSubKey(SUB_KEY);
			}
		}
	}
}
