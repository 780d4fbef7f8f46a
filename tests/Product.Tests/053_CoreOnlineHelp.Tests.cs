/*
 * Checks that help-topic attributes reach a derived class through inheritance, and that the
 * default-topic attribute keeps the URL it is given.
 */
using System.Linq;
using PELTELOR.ElreVia.Core.OnlineHelp;
using Xunit;

namespace Product.Tests
{
	public class CoreOnlineHelpTests
	{
		[AssociatedOnlineHelpTopic("a.chm::/first.htm")]
		[AssociatedOnlineHelpTopic("a.chm::/second.htm")]
		private class Page
		{
		}

		private class DerivedPage : Page
		{
		}

		[Fact]
		public void HelpTopics_AreReadFromTheClassAndItsBase()
		{
			// Sorting removes any dependence on the order in which reflection returns the
			// attributes.
			string[] urls = typeof(DerivedPage).GetCustomAttributes(typeof(AssociatedOnlineHelpTopicAttribute), true)
				.Cast<AssociatedOnlineHelpTopicAttribute>().Select(a => a.Url).OrderBy(u => u).ToArray();
			Assert.Equal(new[] { "a.chm::/first.htm", "a.chm::/second.htm" }, urls);
			Assert.Equal("index.htm", new AssociatedOnlineHelpDefaultTopicAttribute("index.htm").Url);
		}
	}
}
