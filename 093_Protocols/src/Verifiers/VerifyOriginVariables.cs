/*
 * Checks, after each location pass, that no two origin variables claim the same memory. Once all
 * system instances exist, the constructor hooks AfterLocation. The handler resolves every
 * registered origin variable to its data location, sorts and groups the variables by area, reports
 * overlaps as compile errors, and then raises OriginVerified with all located variables.
 */
namespace Protocols.Verifiers
{
	using CodeBase;
	using CodeBase.Expressions;
	using CodeBase.Messages;
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.Core.LanguageModel;
	using PELTELOR.ElreVia.Core.Messages;
	using System;
	using System.Collections.Generic;
	using System.Globalization;
	using System.Linq;

	[TypeGuid("{8658DBEF-1056-469f-9AA1-34EBA21B46B1}")]
	[SystemInterface("Protocols.Verifiers.IVerifyOriginVariables")]
	public class VerifyOriginVariables : IVerifyOriginVariables
	{
		public VerifyOriginVariables()
		{
			ComponentManager.Singleton.AllSystemInstancesCreated += (s, e) =>
			{
				AttachEventManager();
			};
		}

		public event EventHandler<OriginVerifiedEventArgs> OriginVerified;

		[Obsolete("MULTI-TARGET.")]
		private static IDictionary<ushort, OriginVariable[]> GetOriginsByAreas()
		{
			var variables = ComponentManager.Singleton.InstanceFactory
				.GetSystemInstance<IStoreOriginVariable>().GetVariables();

			var projectHandle = Protocols.AP.Deps.Engine.Projects.PrimaryProject.Handle;

			var factory = new ExpressionResumeFactory(projectHandle);

			// Copies the resolved location, type and size onto the origin itself and returns that
			// same object.
			Func<OriginVariable, ExpressionResume, OriginVariable> append =
				(o, e) =>
				{
					o.DataLocation = e.DataLocation;
					o.Type = e.Type;
					o.Size = e.Size;
					return o;
				};

			// Variables without a data location are dropped. Sorting by area, offset, then bit
			// number, with -1 for byte variables, puts a byte variable before the bits of its
			// start byte. The query is lazy and runs at ToDictionary.
			var origins =
				from originVariable in variables
				select new
				{
					originVariable,
					expressionResume = factory.GetExpression(originVariable.VariableName)
				} into a
				select new
				{
					a.originVariable,
					a.expressionResume,
					dataLocation = a.expressionResume.DataLocation
				} into a
				where a.dataLocation != null
				select new
				{
					a.originVariable,
					a.expressionResume,
					a.dataLocation,
					bitOffset = a.dataLocation.IsBitLocation ? a.dataLocation.BitNr : -1
				} into a
				orderby a.dataLocation.Area,
						a.dataLocation.Offset,
						a.bitOffset
				select append(a.originVariable, a.expressionResume);

			var originsByAreas = from origin in origins
								 group origin by origin.DataLocation.Area into g
								 select new { Area = g.Key, Origins = g };

			// Grouping keeps the sorted order within each area.
			var result = originsByAreas.ToDictionary(
				o => o.Area,
				o => o.Origins.Cast<OriginVariable>().ToArray());
			return result;
		}

		/// <summary>
		/// For each area, lastMaxByteOffset is the highest byte covered so far by byte variables
		/// and bitMask the bits used in the current end byte. Only the later of two overlapping
		/// variables is reported. Example: a 2-byte variable at offset 10 sets lastMaxByteOffset to
		/// 11, so a variable at 11 is reported but one at 12 is not.
		/// </summary>
		private static void VerifyOrigin(IDictionary<ushort, OriginVariable[]> originsByAreas)
		{
			foreach (var originsByArea in originsByAreas)
			{
				bool lastVariableIsBit = false;
				int lastByteOffset = -1;
				int lastMaxByteOffset = -1;
				int bitMask = 0;
				foreach (var origin in originsByArea.Value)
				{
					if (!origin.DataLocation.IsBitLocation && lastVariableIsBit)
					{
						lastMaxByteOffset = Math.Max(lastMaxByteOffset, lastByteOffset);
					}

					int startByte = origin.DataLocation.Offset, endByte = startByte + origin.Size - 1;
					// Bits are tracked only while consecutive variables end on the same byte;
					// otherwise the mask restarts.
					if (lastByteOffset != endByte)
						bitMask = 0;
					var currentBitMask = 1 << origin.DataLocation.BitNr;
					if (startByte <= lastMaxByteOffset || origin.DataLocation.IsBitLocation && (currentBitMask & bitMask) > 0)
					{
						var message = string.Format(CultureInfo.InvariantCulture, Protocols.Strings.VerifyOriginVariables_VariableInMoreThanOneOrigin, origin.VariableName);
						var compilationMessage = new Message(origin.ProjectHandle, origin.ObjectGuid, message, Severity.Error, false, origin.PositionId, origin.PositionOffset, 0);
						CompilationMessageStore.AddMessage(compilationMessage);
					}

					if (origin.DataLocation.IsBitLocation)
						bitMask |= currentBitMask;

					if (!origin.DataLocation.IsBitLocation)
					{
						lastMaxByteOffset = Math.Max(lastMaxByteOffset, endByte);
					}

					lastByteOffset = endByte;
					lastVariableIsBit = origin.DataLocation.IsBitLocation;
				}
			}
		}

		private void AttachEventManager()
		{
			Protocols.AP.Deps.EventMgr.AfterLocation += OnAfterLocation;
		}

		private void OnAfterLocation(object sender, PELTELOR.ElreVia.Core.LanguageModel.CompileEventArgs e)
		{
			var originsByAreas = GetOriginsByAreas();
			VerifyOrigin(originsByAreas);
			OnOriginVerified(originsByAreas);
		}
		
		private void OnOriginVerified(IDictionary<ushort, OriginVariable[]> originsByAreas)
		{
			// Nothing is built when no handler is attached; otherwise every origin of every area
			// is passed in one array.
			if (OriginVerified != null)
			{
				var origins = from originsByArea in originsByAreas
							  from origin in originsByArea.Value
							  select origin;

				var originArray = origins.ToArray();
				OriginVerified(this, new OriginVerifiedEventArgs(originArray));
			}
		}
	}
}
