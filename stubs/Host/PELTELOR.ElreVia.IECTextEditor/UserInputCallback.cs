// Stands in for the host framework's UserInputCallback: asked for each character typed; false rejects it.
using System;

namespace PELTELOR.ElreVia.IECTextEditor
{
	public delegate bool UserInputCallback(char c);
}
