// Stands in for the host framework's OnlineOptionsHelper: the online options (the display mode of monitored values) under their option key.
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Options;

namespace PELTELOR.ElreVia.OnlineUI
{
	public static class OnlineOptionsHelper
	{
		public const string SUB_KEY = "{2D4B5D0C-6E8B-4C59-9C2D-3F1A7E0B5A61}";

		private const string DISPLAY_MODE = "DisplayMode";

		/// <summary>
		/// 0 binary, 1 decimal, 2 hexadecimal; decimal while none is set.
		/// </summary>
		public static int DisplayMode
		{
			get
			{
				IOptionKey key = OptionKey;
				return key != null && key.HasValue(DISPLAY_MODE, typeof(int)) ? (int)key[DISPLAY_MODE] : 1;
			}
			set
			{
				IOptionKey key = OptionKey;
				if (key != null)
					key[DISPLAY_MODE] = value;
			}
		}

		private static IOptionKey OptionKey
		{
			get { return ComponentManager.Singleton.TryGetSystemInstance<IOptionStorage>()?.GetRootKey(OptionRoot.CurrentUser).CreateSubKey(SUB_KEY); }
		}
	}
}
