// Stands in for the host framework's ArrayHelper: compares arrays element by element.
using System;

namespace PELTELOR.ElreVia.Utilities
{
	public static class ArrayHelper
	{
		/// <summary>
		/// True when both are null, or both hold the same elements in the same order.
		/// </summary>
		public static new bool Equals(object a, object b)
		{
			Array arrA = a as Array;
			Array arrB = b as Array;
			if (arrA == null || arrB == null)
				return object.Equals(a, b);
			if (arrA.Length != arrB.Length)
				return false;
			for (int i = 0; i < arrA.Length; i++)
			{
				if (!object.Equals(arrA.GetValue(i), arrB.GetValue(i)))
					return false;
			}
			return true;
		}
	}
}
