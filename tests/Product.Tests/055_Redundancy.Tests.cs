using System;
using System.Collections;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Redundancy;
using Product.Tests.Redundancy;
using Xunit;

namespace Product.Tests
{
	[Collection("Redundancy")]
	public class RedundancyServiceContractTests
	{
		/// <summary>
		/// The handler that the redundancy online manager makes for an online device reads the
		/// state the controller reports; here the controller is a device double that answers the
		/// service with the given reply tags.
		/// </summary>
		[Fact]
		public void ServiceHandler_ReadsTheRedundancyStateTheControllerReports()
		{
			Assert.Equal(RedundancyState.RS_NO_LICENSE, ReadState(Reply("ZallanexOptions", "VendorId", Tag("APChannelIDs", "RedundancyState", (short)12))));
			Assert.Equal(RedundancyState.UNKNOWN, ReadState(Reply("ZallanexOptions", "VendorId", Tag("APChannelIDs", "RedundancyState", (short)99))));
			Assert.Equal(RedundancyState.RS_CYCLE_STANDALONE, ReadState(Tag("APChannelIDs", "ServiceResponseNak", (ushort)1)));
			Assert.Throws<Exception>(() => ReadState(Tag("APChannelIDs", "ServiceResponseNak", (ushort)7)));
		}

		/// <summary>
		/// From the program's start: a controller whose description names the editor's pages gets the redundancy editor with
		/// those pages, in that order.
		/// </summary>
		[Fact]
		public void Editor_FromTheProgramsStart_ShowsThePagesTheDescriptionNames()
		{
			string[] output = RedundancyProgram.Run("<Redundancy><EditorAppearance><ShowEditor>RegisteredAreasPage</ShowEditor><ShowEditor>RedundancySettingsPage</ShowEditor></EditorAppearance></Redundancy>",
				"out.write(str([page.PageName for page in editor().Pages]))");

			Assert.Equal(new[] { "['Register Areas', 'Settings']" }, output);
		}

		internal static IRedundancyServiceHandler3 Handler(params IServiceTagReader[] replies)
		{
			ITaggedServiceWriter writer = Fake<ITaggedServiceWriter>.Of("AddDataTag", (Func<object[], object>)(args => Fake<IDataNodeWriter>.Of()));
			IOnlineDevice device = Fake<IOnlineDevice>.Of("CreateService", writer,
				"BeginExecuteService", (Func<object[], object>)(args => Fake<IAsyncResult>.Of("AsyncState", args[2], "CompletedSynchronously", true)),
				"EndExecuteService", Fake<IServiceReader>.Of("GetEnumerator", (Func<object[], object>)(args => replies.GetEnumerator())));
			IRedundancyOnlineManager manager = ComponentManager.Singleton.GetSystemInstance<IRedundancyOnlineManager>();
			return (IRedundancyServiceHandler3)manager.CreateRedundancyServiceHandler(device);
		}

		private static RedundancyState ReadState(params IServiceTagReader[] replies)
		{
			IRedundancyServiceHandler3 handler = Handler(replies);
			return handler.EndReadRedundancyState(handler.BeginReadRedundancyState(null, null));
		}

		internal static long Id(string stEnum, string stName)
		{
			return Convert.ToInt64(Enum.Parse(typeof(RedundancyServiceHandler).Assembly.GetType("PELTELOR.ElreVia.Redundancy." + stEnum), stName));
		}

		/// <summary>
		/// A reply tag holding one value.
		/// </summary>
		internal static IServiceTagReader Tag(string stEnum, string stName, object value)
		{
			return Fake<IServiceTagReader>.Of("TagId", Id(stEnum, stName), "IsDataTag", true, "ReadShort", value, "ReadUShort", value, "ReadUInt", value, "ReadString", value, "ReadBytes", new byte[0]);
		}

		/// <summary>
		/// A reply tag holding other tags.
		/// </summary>
		internal static IServiceTagReader Reply(string stEnum, string stName, params IServiceTagReader[] tags)
		{
			return Fake<IServiceTagReader>.Of("TagId", Id(stEnum, stName), "GetEnumerator", (Func<IEnumerator>)(() => tags.GetEnumerator()));
		}
	}
}
