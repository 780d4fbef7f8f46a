using System;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.POUObject;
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

		// The host's language model asks the POU's SFC body for its ST snippets: the chart that the
		// factory makes becomes the step-switching code, and a jump to no step is reported instead.
		[Fact]
		public void ImplementationSnippet_SwitchesFromInitBackToInitAndReportsAJumpToNoStep()
		{
			WithSfcPou((pou, pouGuid) =>
			{
				var factory = ComponentManager.Singleton.CreateInstance<IImplementationObjectFactory>(new Guid("{BA020298-5C00-4558-8DA5-551CFF5B4AA9}"));
				var sfc = (ISFCImplementationObject)factory.Create();
				pou.Implementation = sfc;
				sfc.OwnerObject = pou;

				string declarations = sfc.GetDeclarationSnippet();
				string code = sfc.GetImplementationSnippet();
				Assert.Contains("\tInit : IecSfc.SFCStepType := (_x := TRUE);", declarations);
				Assert.Contains("\tInit__to__Init : BOOL;", declarations);
				Assert.Contains("Init.x := Init._x;\r\n", code);
				// The transition deactivates its step before it activates the jump's target, the same step.
				Assert.Contains("Init__to__Init := {p " + ((ISFCTransition)sfc.Root.GetElement(1)).Name.Id + "}TRUE;\r\n"
					+ "IF ((Init__to__Init)) AND (Init.x) THEN\r\n\tInit._x := FALSE;\r\n\tInit.t := t#0ms;\r\n\tInit._x := TRUE;\r\n", code);

				// SFCErrorCollector: the body becomes the error at the jump and no step switching.
				((ISFCJump)sfc.Root.GetElement(2)).Name.Value.Value = "Nowhere";
				sfc.GetDeclarationSnippet();
				string errors = sfc.GetImplementationSnippet();
				Assert.Contains("{p " + sfc.Root.GetElement(2).Id + "}{error 'The jump target $'Nowhere$' is not defined.'}", errors);
				Assert.DoesNotContain("Init__to__Init", errors);
			});
		}

		// With meta steps on, each of two jumps to Init gets its own instance, and the jump that ends
		// a segment of an alternative branch is no predecessor of the step after the branch.
		[Fact]
		public void MetaSteps_DeclareEachJumpToAStepOnceAndGiveAJumpInABranchNoFollower()
		{
			var info = new PELTELOR.ElreVia.ProjectInfoObject.HostProjectInfoObject();
			info.PutValue("UseMetaStepsEnabled", true);
			WithSfcPou((pou, pouGuid) =>
			{
				var prop = new SFCProperty();
				prop.GetFlagData(Flags.MetaSteps).Use = true;
				ComponentManager.Singleton.GetSystemInstance<IObjectManager>().GetObjectToRead(108, pouGuid).AddProperty(prop);
				// Init, then T1 jumping to Init or T2 going on to S2, then T3 jumping to Init.
				var elements = new SFCElementFactory();
				var sfc = (ISFCImplementationObject)ComponentManager.Singleton.CreateInstance<IImplementationObjectFactory>(new Guid("{BA020298-5C00-4558-8DA5-551CFF5B4AA9}")).Create();
				var branch = elements.CreateBranch();
				foreach (string transition in new[] { "T1", "T2" })
				{
					var segment = elements.CreateSegment();
					var t = elements.CreateTransition();
					t.Name.Value.Value = transition;
					segment.AppendElement((ISFCSegmentElement)t);
					if (transition == "T1")
					{
						var jump = elements.CreateJump();
						jump.Name.Value.Value = "Init";
						segment.AppendElement((ISFCSegmentElement)jump);
					}
					branch.AppendSegment(segment);
				}
				var step = elements.CreateStep();
				step.Name.Value.Value = "S2";
				sfc.Root.InsertElement(1, (ISFCSegmentElement)step);
				sfc.Root.InsertElement(1, (ISFCSegmentElement)branch);
				((ISFCTransition)sfc.Root.GetElement(3)).Name.Value.Value = "T3";
				pou.Implementation = sfc;
				sfc.OwnerObject = pou;

				string declarations = sfc.GetDeclarationSnippet();
				Assert.Contains("\t__implObj_T1_Jump_to_Init: SFCJump := (wsName := \"T1_Jump_to_Init\", itfStep := __implObj_Init,paPreElements := ADR(__implObj_T1_Jump_to_Init_PRE),uiPreElements := 1);", declarations);
				Assert.Contains("\t__implObj_T3_Jump_to_Init: SFCJump", declarations);
				Assert.Contains("\t__implObj_S2_PRE : ARRAY [0..0] OF ISFCElement := [__implObj_T2];", declarations);
			}, (info, "Project Information"));
		}

		// Adds to project 108 the project's own library manager, which gets the SFC library when the compiler version asks for
		// it, the objects given and an SFC POU, makes 108 the primary project and hands the POU and its guid to the job;
		// afterwards the objects are removed and the primary project and the loaded libraries are put back.
		private static void WithSfcPou(Action<HostPOUObject, Guid> job, params (IObject obj, string name)[] objects)
		{
			var projects = (HostProjects)ComponentManager.Singleton.GetSystemInstance<IEngine>().Projects;
			var objectMgr = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
			var primary = projects.PrimaryProject;
			var loader = ComponentManager.Singleton.GetSystemInstance<HostLibraryLoader>();
			var libraries = loader.LoadedLibraries.ToArray();
			var placeholders = loader.LoadedPlaceholders.ToArray();
			var added = new[] { (ComponentManager.Singleton.CreateInstance<IObject>(new Guid("{adb5cb65-8e1d-4a00-b70a-375ea27582f3}")), "Library Manager") }.Concat(objects)
				.Select(o => objectMgr.AddObject(108, Guid.Empty, Guid.NewGuid(), o.Item1, o.Item2, -1)).ToList();
			var pou = new HostPOUObject { UniqueIdGenerator = new CountingIdGenerator() };
			added.Add(objectMgr.AddObject(108, Guid.Empty, Guid.NewGuid(), pou, "SfcPrg", -1));
			projects.PrimaryProject = new HostProject { Handle = 108 };
			try
			{
				job(pou, added.Last());
			}
			finally
			{
				projects.PrimaryProject = primary;
				added.Reverse();
				added.ForEach(guid => objectMgr.RemoveObject(108, guid));
				loader.LoadedLibraries.Clear();
				loader.LoadedLibraries.AddRange(libraries);
				loader.LoadedPlaceholders.Clear();
				loader.LoadedPlaceholders.AddRange(placeholders);
			}
		}
	}
}
