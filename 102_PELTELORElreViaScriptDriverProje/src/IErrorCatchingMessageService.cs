/*
 * Declares a disposable service that exposes a read-only error message string.
 */
using System;

namespace PELTELOR.ElreVia.ScriptDriverProjects
{
	internal interface IErrorCatchingMessageService : IDisposable
	{
		string ErrorMessage { get; }
	}
}
