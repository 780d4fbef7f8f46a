// Stands in for the host framework's Flags (the NWL object's flags of a network item: negation, edges, set/reset, jump, return).
using System;

namespace PELTELOR.ElreVia.NWLObject
{
	public class Flags : IFlags2, ICloneable
	{
		public bool Negation { get; set; }

		/// <summary>
		/// The negation, as the flags of version 2 name it.
		/// </summary>
		public bool Negation2
		{
			get { return Negation; }
			set { Negation = value; }
		}

		/// <summary>
		/// The set modifier, as the flags of version 2 name it.
		/// </summary>
		public bool Set2
		{
			get { return Set; }
			set { Set = value; }
		}

		/// <summary>
		/// The user has confirmed the modifiers as they are, so the format check warns no more about them.
		/// </summary>
		public bool Fixed { get; set; }

		public bool Rtrig { get; set; }

		public bool Ftrig { get; set; }

		public bool Set { get; set; }

		public bool Reset { get; set; }

		public bool Jump { get; set; }

		public bool Return { get; set; }

		public object Clone()
		{
			return MemberwiseClone();
		}
	}
}
