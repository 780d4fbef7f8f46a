/*
 * Array-of-string converter; all behaviour comes from BaseCollectionConverter with string
 * elements.
 */
namespace OEMSettings.Converters
{
	internal class StringsConverter : BaseCollectionConverter<string>
	{
	}
}
