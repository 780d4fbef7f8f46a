/*
 * Tests how the SFC editor lays out two versions of a chart side by side for comparison. The first
 * test creates the comparing layouter through reflection and runs it three times. One pass
 * computes shared row heights from the left chart, then one pass per side uses those heights so
 * both sides line up. The second test registers two POU versions with the object manager and lets
 * the host's diff service build the embedded viewer, removing both objects afterwards.
 */
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.OnlineUI;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.SFCEditor;
using PELTELOR.ElreVia.SFCObject;
using PELTELOR.ElreVia.Utilities;
using Xunit;

namespace Product.Tests
{
	[Collection("SFC")]
	public class SFCEditorTests
	{
		private static LDictionary<int, HeightInfo> Layout(ISFCImplementationObject sfc, SFCDiff diff, bool bLeft, LDictionary<int, HeightInfo> heights, SFCGfxAdapter adapter)
		{
			// The layouter type is looked up by name in the SFCEditor assembly and built with
			// these constructor arguments in order. Visiting the root segment fills the Heights
			// property that is returned.
			Type layouterType = typeof(HeightInfo).Assembly.GetType("PELTELOR.ElreVia.SFCEditor.SFCComparisingCellLayouter");
			object layouter = Activator.CreateInstance(layouterType, 1, Guid.Empty, adapter, default(OnlineState), true, false, true, diff, bLeft, heights);
			((ISFCElementVisitor)layouter).VisitSegment(sfc.Root);
			return (LDictionary<int, HeightInfo>)layouterType.GetProperty("Heights").GetValue(layouter, null);
		}

		[Fact]
		public void ComparingLayout_MarksAnAddedStepOnTheLeftAndKeepsItsPlaceOnTheRightByAVirtualCell()
		{
			var factory = ComponentManager.Singleton.CreateInstance<IImplementationObjectFactory>(new Guid("{BA020298-5C00-4558-8DA5-551CFF5B4AA9}"));
			var left = (ISFCImplementationObject)factory.Create();
			var right = (ISFCImplementationObject)factory.Create();
			var diff = new SFCDiff();
			for (int i = 0; i < 3; i++)
			{
				// A chart outside a project has no ids yet; the cells are found by them.
				left.Root.GetElement(i).Id = right.Root.GetElement(i).Id = i + 1;
				// Element 0 is marked Added and the other two Equal, so only the first element
				// differs.
				diff.Add(left.Root.GetElement(i), right.Root.GetElement(i), i == 0 ? DiffState.Added : DiffState.Equal, AcceptState.Off);
			}

			// A first pass with null heights computes them; its cells go to a throwaway adapter.
			LDictionary<int, HeightInfo> heights = Layout(left, diff, true, null, new SFCGfxAdapter());
			var leftCells = new SFCGfxAdapter();
			var rightCells = new SFCGfxAdapter();
			Layout(left, diff, true, heights, leftCells);
			Layout(right, diff, false, heights, rightCells);

			Assert.True(leftCells.GetCell(left.Root.GetElement(0).Id, 0).Added);
			// The right side has no counterpart for the added element, so a virtual cell holds its
			// place with the rectangle of row 0 from the shared heights.
			var placeholder = Assert.IsType<SFCVirtualCell>(rightCells.GetCell(right.Root.GetElement(0).Id, 0));
			Assert.Equal(heights[0].Rectangle, placeholder.Bounds);
			Assert.IsType<SFCCell>(rightCells.GetCell(right.Root.GetElement(1).Id, 0));
		}

		// The host's compare opens two versions of an SFC POU in the viewer its factory registers; the left one has a step more.
		[Fact]
		public void HostCompare_LaysOutBothVersionsOfAnSfcPouAndMarksTheAddedStep()
		{
			var objectMgr = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
			var factory = ComponentManager.Singleton.CreateInstance<IImplementationObjectFactory>(new Guid("{BA020298-5C00-4558-8DA5-551CFF5B4AA9}"));
			var left = (ISFCImplementationObject)factory.Create();
			var right = (ISFCImplementationObject)factory.Create();
			var elements = new SFCElementFactory();
			ISFCStep step = elements.CreateStep();
			step.Name.Value.Value = "Run";
			ISFCTransition transition = elements.CreateTransition();
			transition.Name.Value.Value = "bDone";
			// Inserting at 2 and 3 gives the left chart two more elements than the right, so
			// element 4 on the left corresponds to element 2 on the right.
			left.Root.InsertElement(2, (ISFCSegmentElement)step);
			left.Root.InsertElement(3, (ISFCSegmentElement)transition);
			Guid pouGuid = Guid.NewGuid();
			// Both versions share one object Guid under different project handles, and the diff
			// compares those two.
			objectMgr.AddObject(1071, Guid.Empty, pouGuid, new HostPOUObject { Implementation = left }, "Chart", -1);
			objectMgr.AddObject(1072, Guid.Empty, pouGuid, new HostPOUObject { Implementation = right }, "Chart", -1);
			try
			{
				var diffService = (HostProjectDiffService)ComponentManager.Singleton.GetSystemInstance<IProjectDiffService>();
				var viewer = Assert.IsType<SFCEmbeddedDiffViewer>(diffService.CreateEmbeddedDiffViewer(1071, pouGuid, 1072, pouGuid, diffService.CreateDiffOptions()));

				Assert.True(viewer.LeftCells.GetCell(step.Id, 0).Added);
				Assert.True(viewer.LeftCells.GetCell(transition.Id, 0).Added);
				Assert.False(viewer.LeftCells.GetCell(left.Root.GetElement(1).Id, 0).Added);
				// The unchanged right chart keeps its three initial elements, one cell each.
				Assert.Equal(3, viewer.RightCells.Cells.Count);
				// The jump back to Init stands below the added step on both sides.
				Assert.Equal(viewer.LeftCells.GetCell(left.Root.GetElement(4).Id, 0).Bounds, viewer.RightCells.GetCell(right.Root.GetElement(2).Id, 0).Bounds);
			}
			finally
			{
				// Removing both objects in finally keeps the shared object manager clear of them
				// even when an assert fails.
				objectMgr.RemoveObject(1071, pouGuid);
				objectMgr.RemoveObject(1072, pouGuid);
			}
		}
	}
}
