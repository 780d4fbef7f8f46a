using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.SFCObject;
using Xunit;

namespace Product.Tests
{
	[Collection("SFC")]
	public class SFCTests
	{
		[Fact]
		public void Factory_CreatesAChartOfInitStepTrueTransitionAndJumpBackToInit()
		{
			var factory = ComponentManager.Singleton.CreateInstance<IImplementationObjectFactory>(new Guid("{BA020298-5C00-4558-8DA5-551CFF5B4AA9}"));
			var sfc = (ISFCImplementationObject)factory.Create();

			Assert.Equal(3, sfc.Root.ElementCount);
			var step = Assert.IsAssignableFrom<ISFCStep>(sfc.Root.GetElement(0));
			Assert.Equal("Init", step.Name.Value.Value);
			Assert.True(step.InitStep);
			Assert.Equal("TRUE", Assert.IsAssignableFrom<ISFCTransition>(sfc.Root.GetElement(1)).Name.Value.Value);
			Assert.Equal("Init", Assert.IsAssignableFrom<ISFCJump>(sfc.Root.GetElement(2)).Name.Value.Value);
		}
	}
}
