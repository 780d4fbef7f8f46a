/*
 * Declares how a RISC back end is obtained: a factory creates an IRiscBackEnd for a type Guid.
 */
using System;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.RISCFrontEnd {
	public interface IRiscBackEndFactory {
		IRiscBackEnd CreateRiscBackEnd(Guid typeGuid);
	}

} // PELTELOR.ElreVia.RISCFrontEnd 
