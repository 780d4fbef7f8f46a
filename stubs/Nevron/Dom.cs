// Stands in for the Nevron document object model's identity contract (Nevron.Dom).
using System;

namespace Nevron.Dom
{
	public interface INUniquelyIdentifiable
	{
		Guid UniqueId { get; set; }
	}
}
