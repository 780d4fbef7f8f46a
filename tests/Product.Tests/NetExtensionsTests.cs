using System;
using Xunit;

namespace Product.Tests
{
	public class NetExtensionsTests
	{
		[Fact]
		public void Smoke()
		{
			Assert.True(true);
		}
	}
}
