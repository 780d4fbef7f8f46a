/*
 * Guard helpers that check one argument and either throw an ArgumentException, or one of its
 * subtypes, carrying the parameter name, or return the argument unchanged so a check can sit
 * inline in an assignment or call. The combined checks call the simpler ones, so their order
 * decides which exception a bad value gets.
 */
using System;
using Exception = System.Exception;

namespace NetExtensions {
	public static class Contracts {
		/// <summary>
		/// Both bounds are inclusive: with 1 and 10, the values 1 and 10 pass, while 0 and 11 throw
		/// ArgumentOutOfRangeException with the value attached.
		/// </summary>
		public static int RequireBoundedArg(int minorValue, int majorValor, int arg, string paramName) {
			if (arg < minorValue || arg > majorValor) {
				throw new ArgumentOutOfRangeException(paramName, arg, $"The argument must be between {minorValue} and {majorValor}.");
			}

			return arg;
		}

		/// <summary>
		/// Zero is rejected here; RequireArgPositiveOrZero is the check that allows zero.
		/// </summary>
		public static int RequireArgPositive(int arg, string paramName) {
			if (arg <= 0) {
				throw new ArgumentOutOfRangeException(paramName, arg, "The argument must be positive.");
			}

			return arg;
		}

		public static int RequireArgPositiveOrZero(int arg, string paramName) {
			if (arg < 0) {
				throw new ArgumentOutOfRangeException(paramName, arg, "The argument must be positive or zero.");
			}

			return arg;
		}

		public static long RequireArgPositiveOrZero(long arg, string paramName) {
			if (arg < 0) {
				throw new ArgumentOutOfRangeException(paramName, arg, "The argument must be positive or zero.");
			}

			return arg;
		}

		public static float RequireArgNotNan(float arg, string paramName) {
			if (float.IsNaN(arg)) {
				throw new ArgumentException("The argument must not be a not a number.", paramName);
			}

			return arg;
		}

		public static float RequireArgNotInfinity(float arg, string paramName) {
			if (float.IsInfinity(arg)) {
				throw new ArgumentException("The argument must not be an infinity number.", paramName);
			}

			return arg;
		}

		/// <summary>
		/// NaN is tested first, so it gets the not-a-number message; either infinity passes that
		/// test and then fails the second.
		/// </summary>
		public static float RequireArgNotNanOrNotInfinity(float arg, string paramName) {
			RequireArgNotNan(arg, paramName);
			RequireArgNotInfinity(arg, paramName);

			return arg;
		}
	
		/// <summary>
		/// The class constraint limits this to reference types, and a failure throws
		/// ArgumentNullException rather than plain ArgumentException.
		/// </summary>
		public static TObject RequireArgNotNull<TObject>(TObject arg, string paramName) where TObject : class {
			if (arg == null) {
				throw new ArgumentNullException(paramName);
			}

			return arg;
		}

		/// <summary>
		/// Null fails first with ArgumentNullException; only non-null blank text such as "  "
		/// reaches the plain ArgumentException.
		/// </summary>
		public static string RequireArgNotNullOrWhiteSpace(string arg, string paramName) {
			RequireArgNotNull(arg, paramName);
			if (string.IsNullOrWhiteSpace(arg)) {
				throw new ArgumentException("Argument cannot be empty or with white space.", paramName);
			}

			return arg;
		}

		public static Guid RequireArgNotEmpty(Guid arg, string paramName) {
			if (arg == Guid.Empty) {
				ThrowArgumentCannotBeEmpty(paramName);
			}

			return arg;
		}

		public static void Require(bool condition, string paramName, string message) {
			if (!condition) {
				throw new ArgumentException(message, paramName);
			}
		}

		private static void ThrowArgumentCannotBeEmpty(string paramName) {
			throw new ArgumentException("Argument cannot be empty.", paramName);
		}
	}
}
