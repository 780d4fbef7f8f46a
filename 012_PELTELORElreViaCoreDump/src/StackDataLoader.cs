using System;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.CoreDump
{
	/// <summary>
	/// Reads the stack memory of each call of a call stack: a frame starts at the call's stack
	/// pointer and is as large as the stack that its POU uses (its signature's callee size).
	/// </summary>
	internal class StackDataLoader
	{
		private readonly Guid _appGuid;
		private readonly int _pointerSize;

		public StackDataLoader(Guid appGuid, int pointerSize)
		{
			_appGuid = appGuid;
			_pointerSize = pointerSize;
		}

		/// <summary>
		/// False when the application cannot be read. A frame whose POU is not known, or that is read
		/// only in part, makes the result incomplete.
		/// </summary>
		public bool ReadStackValues(ICallStackEntry[] callStack, out RawStackFrame[] frames, out bool isIncomplete)
		{
			frames = new RawStackFrame[0];
			isIncomplete = false;
			var app = APEnvironment.OnlineMgr.GetApplication(_appGuid) as IOnlineApplication22;
			var comcon = APEnvironment.LanguageModelMgr.GetReferenceContextIfAvailable(_appGuid) as ICompileContext12;
			if (app == null || comcon == null)
			{
				return false;
			}

			frames = new RawStackFrame[callStack.Length];
			for (int i = 0; i < callStack.Length; i++)
			{
				var entry = (ICallStackEntry2)callStack[i];
				int frameSize = GetFrameSize(comcon, entry.LocationPOU);
				if (frameSize < 0)
				{
					isIncomplete = true;
					frameSize = 0;
				}
				int sizeRead = 0;
				byte[] data = frameSize > 0 ? app.ReadFromAddress(_pointerSize, entry.StackPointer, frameSize, out sizeRead) : new byte[0];
				if (sizeRead < frameSize)
				{
					isIncomplete = true;
				}
				frames[i] = new RawStackFrame(entry.StackPointer, data);
			}
			return true;
		}

		/// <summary>
		/// -1 when no compiled POU has its code at the location.
		/// </summary>
		private static int GetFrameSize(ICompileContext12 comcon, IDataLocation locationPOU)
		{
			foreach (var cpou in comcon.GetAllCompiledPOUsEx())
			{
				var location = cpou.CompiledCode?.Location;
				if (location != null && location.Area == locationPOU.Area && location.Offset == locationPOU.Offset)
				{
					var signature = comcon.GetSignatureById(cpou.SignatureId);
					return signature != null ? signature.CalleeSize : -1;
				}
			}
			return -1;
		}
	}
}
