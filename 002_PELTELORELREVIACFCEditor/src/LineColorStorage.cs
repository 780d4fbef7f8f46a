/*
 * Wraps one pair of type class and line color as an object the serializer can store, so a list of
 * these pairs can be saved as a single option value. Type is held as it is. The color is kept as a
 * string made by the Color TypeConverter with the invariant culture, and the Color property
 * converts that string back and forth on every access.
 */
using System;
using System.Drawing;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Components;
using System.ComponentModel;

namespace PELTELOR.ElreVia.CFCEditor
{
	#region [LineColorStorage] class

	/// <summary>
	/// Helper class for serialization of line colors per type class.
	/// </summary>
	[TypeGuidAttribute("{07960969-99B7-4A18-9181-447147E32363}")]
	[StorageVersionAttribute("3.5.3.40")]
	internal class LineColorStorage : GenericObject2
	{
		[DefaultSerializationAttribute("Type"), 
		StorageVersionAttribute("3.5.3.40"), 
		DefaultDuplicationAttribute(DuplicationMethod.Reference)]
		private TypeClass _type;

		/// <summary>
		/// The color is held as text, not as a Color, so the serializer only handles a string. The
		/// constructor and the Color property do the conversion.
		/// </summary>
		[DefaultSerializationAttribute("Color"), 
		StorageVersionAttribute("3.5.3.40"), 
		DefaultDuplicationAttribute(DuplicationMethod.Reference)]
		private string _color;


		#region [Methods] ..............................................................................

		public LineColorStorage()
		{
		}

		public LineColorStorage(TypeClass type, Color color)
		{
			_type = type;
            _color = TypeDescriptor.GetConverter(typeof(Color)).ConvertToInvariantString(color);
		}

		#endregion

		#region [Properties] ...........................................................................

		public TypeClass Type
		{
			get { return _type; }
			set { _type = value; }
		}

		public Color Color
		{
            // Both directions use the invariant-culture converter, so a color written on one
            // machine reads back as the same color whatever the current culture is.
            get { return (Color)TypeDescriptor.GetConverter(typeof(Color)).ConvertFromInvariantString(_color); }
            set { _color = TypeDescriptor.GetConverter(typeof(Color)).ConvertToInvariantString(value); }
		}

		#endregion
	}

	#endregion
}
