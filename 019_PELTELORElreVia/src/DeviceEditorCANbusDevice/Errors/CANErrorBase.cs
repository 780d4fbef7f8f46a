using System;
using System.Diagnostics.CodeAnalysis;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.Errors
{
	/// <summary>
	/// Base Error class.
	/// </summary>
	/// <seealso cref="PELTELOR.ElreVia.DeviceEditorCANbusDevice.Error.ICANError" />
	public abstract class CANErrorBase : ICANError
	{
		#region Constructor
		/// <summary>
		/// Default Constructor.
		/// </summary>
		/// <param name="nProjectHandle">The project handle.</param>
		/// <param name="objectGuid">The object unique identifier.</param>
		[SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
		protected CANErrorBase(int nProjectHandle, Guid objectGuid)
		{
			ProjectHandle = nProjectHandle;
			ObjectGuid = objectGuid;
		}
		#endregion

		#region Public Attributes & Interfaces
		/// <summary>
		/// Gets the project handle.
		/// </summary>
		/// <value>
		/// The handle of the project.
		/// </value>
		public int ProjectHandle { get; }

		/// <summary>
		/// Gets the object unique identifier.
		/// </summary>
		/// <value>
		/// The unique identifier of the object.
		/// </value>
		public Guid ObjectGuid { get; }


		/// <inheritdoc />
		public string LanguageModel
		{
			get
			{
				string text = Text.Replace("$", "$$").Replace("'", "$'");
				string bitmap = string.Empty;
				string severity;
				switch (Severity)
				{
						case Severity.Error: severity = "error"; break;
						case Severity.Warning: severity = "warning"; break;
						case Severity.Information: severity = "info"; break;
						default: severity = string.Empty; break;
				}

				// Without an object GUID, the message has no GUID or position entries.
				if (ObjectGuid != Guid.Empty)
				{
					bitmap += string.Format("{{messageguid '{0}'}}\n", ObjectGuid);
					bitmap += string.Format("{{p {0} }}\n", Position);
				}
				// The text goes into single quotes, so a quote or dollar sign in it is escaped
				// with '$' above.
				bitmap += string.Format("{{{0} '{1}' show_precompile}}\n", severity, text);
				bitmap += string.Format("{{{0} '{1}' show_compile}}\n\r", severity, text);

				return bitmap;
			}
		}

		/// <inheritdoc />
		public virtual long Position { get; } = 0;

		/// <inheritdoc />
		public virtual short PositionOffset { get; } = 0;

		/// <inheritdoc />
		public virtual short Length { get; } = 0;

		/// <inheritdoc />
		public System.Drawing.Icon Icon => null;

		/// <inheritdoc />
		public virtual uint? Number => null;

		/// <inheritdoc />
		public virtual string Prefix => null;

		/// <inheritdoc />
		public virtual MessageDetailsHandler DetailsHandler => null;

		/// <inheritdoc />
		public virtual object DetailsHandlerData => null;

		/// <inheritdoc />
		public virtual System.Drawing.Color FontColor => System.Drawing.Color.Empty;

		/// <inheritdoc />
		public abstract Severity Severity { get; }

		/// <inheritdoc />
		public abstract string Text { get; }

		#endregion
	}
}
