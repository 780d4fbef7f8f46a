using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.RISCFrontEnd
{
	/// <summary>
	/// Backend factory used by compilers.
	/// </summary>
	public static class RiscBackEndFactory
	{
		private static IRiscBackEndFactory s_riscBackendFactory;

		/// <summary>
		/// Singletone for property <see cref="IRiscBackEndFactory" />.
		/// </summary>
		public static IRiscBackEndFactory Instance
		{
			get
			{
				// The desktop factory is created only if no factory was assigned first.
				if (s_riscBackendFactory == null)
				{
					s_riscBackendFactory = new RiscBackEndFactoryDesktop();
				}
				return s_riscBackendFactory;
			}
			set
			{
				// Assigning null makes the next get fall back to a new desktop factory.
				s_riscBackendFactory = value;
			}
		}
	}
}
