// Stands in for the host framework's AddLanguageModelEventHandler.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public delegate void AddLanguageModelEventHandler(object sender, AddLanguageModelEventArgs e);
}
