/*
 * Checks the SoftMotion version change arguments. A null old version is accepted and New holds the
 * new version, while equal versions or two nulls throw ArgumentException.
 */
using System;
using PELTELOR.ElreVia.SoftMotion;
using Xunit;

namespace Product.Tests
{
	public class SoftMotionTests
	{
		[Fact]
		public void VersionChange_CarriesBothVersionsAndRefusesAnUnchangedVersion()
		{
			var change = new SoftMotionVersionChangeEventArgs(null, new Version(4, 1));
			Assert.Equal(new Version(4, 1), change.New);
			Assert.Throws<ArgumentException>(() => new SoftMotionVersionChangeEventArgs(new Version(4, 1), new Version(4, 1)));
			Assert.Throws<ArgumentException>(() => new SoftMotionVersionChangeEventArgs(null, null));
		}
	}
}
