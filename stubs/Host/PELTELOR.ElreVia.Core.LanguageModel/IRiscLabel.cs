// Stands in for the host framework's IRiscLabel.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.IO;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IRiscLabel
	{
		int InstructionIndex { get; set; }
		int[] Usages { get; }
	}
}
