/*
 * Pairs a found flag with the value, so a key stored with a null value can be told apart from a
 * missing key. The tuple conversion lets lookups return (true, value) directly.
 */
namespace OEMSettings
{
	using System;
	using System.Runtime.CompilerServices;

	internal readonly struct SettingValue : IEquatable<SettingValue>
	{
		public SettingValue(bool hasValue, object? value)
		{
			this.HasValue = hasValue;
			this.Value = value;
		}

		public bool HasValue { get; }

		public object? Value { get; }

		public static implicit operator SettingValue((bool, object?) input)
		{
			return new SettingValue(input.Item1, input.Item2);
		}

		public override string ToString()
		{
			return $"{this.HasValue} {this.Value}";
		}

		public override bool Equals(object? obj)
		{
			if (obj is null)
			{
				return false;
			}

			if (obj is SettingValue anotherValue)
			{
				return this.Equals(anotherValue);
			}

			return false;
		}

		public bool Equals(SettingValue other)
		{
			if (this.HasValue != other.HasValue)
			{
				return false;
			}

			var thisValueIsNull = this.Value == null;
			var otherValueIsNull = other.Value == null;
			if (thisValueIsNull && otherValueIsNull)
			{
				return true;
			}

			if (thisValueIsNull ^ otherValueIsNull)
			{
				return false;
			}

			return this.Value!.Equals(other.Value);
		}

		public override int GetHashCode()
		{
			unchecked
			{
				// Starts at 391 and mixes in HasValue (1 or 0); a null Value makes the expression
				// null, so every null-valued instance hashes to 0.
				int hashCode = 17 * 23;
				hashCode = (hashCode ^ this.HasValue.GetHashCode()) * 23;
				return (hashCode ^ this.Value?.GetHashCode()) ?? 0;
			}
		}
	}
}
