/*
 * Before each compile, checks that no two logical devices share a destination address held in
 * their connector's extended parameter. The check is subscribed once all system instances exist,
 * and each event runs it on the primary project. Addresses are recorded with the first device's
 * name, and later repeats become compilation errors.
 */
namespace SafetySupport
{
	using System.Diagnostics.CodeAnalysis;
	using System.Linq;
	using CodeBase.Extensions;
	using CodeBase.Messages;
	using Evsatro.Utilities;
	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.Core.LanguageModel;
	using PELTELOR.ElreVia.DeviceObject;

	[TypeGuid("{ba85e9a6-37c6-4b02-a527-6f2a243ce60f}")]
	[SystemInterface("SafetySupport.ProjectConstraintsVerifier")]
	public class ProjectConstraintsVerifier : ISystemInstanceRequiresInitialization
	{
		private const int LogicalType = 151;
		private const string LogicalIoInterface = "Common.LogicalIO";

		[SuppressMessage(
			"Microsoft.Performance",
			"CA1823:AvoidUnusedPrivateFields",
			Justification = "Existent code will not be changed, only avoid this implementation in future code.")]
		private const int ExtendedDataParameterId = 0x50001;

		private const string FParameterName = "FParameter";
		private const int FHighDestAddIndex = 8;
		private const int FLowDestAddIndex = 9;

		public void OnAllSystemInstancesAvailable()
		{
			// The primary project is read on every event, not captured at subscription.
			AP.Deps.EventMgr.BeforeCompile += (s, e) =>
			{
				var primaryProject = AP.Deps.Engine.Projects.PrimaryProject;
				VerifyDuplicateProfisafeAddress(primaryProject.Handle);
			};
		}

		[SuppressMessage(
			"Microsoft.Performance",
			"CA1825:AvoidZeroLengthArrayAllocations",
			Justification = "Existent code will not be changed, only avoid this implementation in future code.")]
		private static int[] GetValues(IParameter extendedParameterData)
		{
			// Parses text such as "[1,2,3]" by trimming the brackets and splitting on commas; it
			// returns an empty array if the sub-element is absent.
			if (extendedParameterData.HasSubElements &&
				extendedParameterData.SubElements.Contains(FParameterName))
			{
				var result = extendedParameterData.SubElements[FParameterName]
					.Value
					.Trim('[', ']')
					.Split(',')
					.Select(n => ParseToInteger(n))
					.ToArray();

				return result;
			}

			return new int[0];
		}

		[SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", Justification = "Can be safely ignored")]
		private static int ParseToInteger(string text)
		{
			var result = 0;
			// A failed parse leaves 0, so an unreadable entry counts as 0 instead of throwing;
			// surrounding spaces are accepted, so " 7" gives 7.
			int.TryParse(text, out result);
			return result;
		}

		private void VerifyDuplicateProfisafeAddress(int projectHandle)
		{
			// A configuration option turns the whole check off.
			if (ConfigurationOptions.NotVerifyDuplicatedProfibusSafetyAddress.Value)
			{
				return;
			}

			var table = new System.Collections.Generic.Dictionary<int, string>();

			// Keeps devices of type `LogicalType` that have parent connectors on the logical I/O
			// interface whose host parameters hold the extended data parameter.
			var receivers = AP.Deps.ObjectMgr.GetAllDevices(projectHandle)
				.Where(device => device.DeviceIdentification.Type == LogicalType)
				.SelectMany(device => device.Connectors.Cast<IConnector>(), (device, connector) => new { device, connector })
				.Where(a => a.connector.Interface == LogicalIoInterface &&
					a.connector.ModuleType == LogicalType &&
					a.connector.ConnectorRole == ConnectorRole.Parent)
				.Where(a => a.connector.HostParameterSet.Contains(ExtendedDataParameterId))
				.Select(a => new
				{
					Guid = a.device.MetaObject.ObjectGuid,
					Name = a.device.MetaObject.Name,
					Parameter = a.connector.HostParameterSet.GetParameter(ExtendedDataParameterId),
				});

			foreach (var work in receivers)
			{
				var values = GetValues(work.Parameter);
				// At least ten values are needed so that both address bytes exist; values[8]=1 and
				// values[9]=4 give 1*256+4=260.
				if (values.Length > FLowDestAddIndex)
				{
					var addressValue = (values[FHighDestAddIndex] * 256) + values[FLowDestAddIndex];
					// The first device with an address keeps it; each later device with the same
					// address gets an error that names the first one.
					if (table.ContainsKey(addressValue))
					{
						CompilationMessageStore.AddMessage(
							projectHandle,
							work.Guid,
							PELTELOR.ElreVia.Core.Messages.Severity.Error,
							Strings.ProjectConstraintsVerifier_DuplicateProfiSafeAddress,
							addressValue,
							table[addressValue],
							work.Guid);
					}
					else
					{
						table[addressValue] = work.Name;
					}
				}
			}
		}
	}
}
