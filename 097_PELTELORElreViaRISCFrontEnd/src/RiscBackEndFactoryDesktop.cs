using System;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.RISCFrontEnd
{
	/// <summary>
	/// Backend factory for the desktop applications
	/// </summary>
	class RiscBackEndFactoryDesktop : IRiscBackEndFactory
	{
		/// <summary>
		/// Creates by the backend specific GUID typed backend instance.
		/// </summary>
		/// <param name="typeGuid">Backend specific GUID of the backend class.</param>
		/// <returns>New instance of <see cref="IRiscBackEnd"/> object.</returns>
		public IRiscBackEnd CreateRiscBackEnd(Guid typeGuid)
		{
			// Passes the GUID on to the injected backend provider; the GUID alone selects the
			// backend class.
			return APEnvironment.CreateRiscBackEnd(typeGuid);
		}
	}
}
