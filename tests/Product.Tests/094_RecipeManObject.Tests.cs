/*
 * Tests the recipe management component. Second-level placeholder resolution answers only the
 * RecipeManagement placeholder. The persistent value storage, offline, writes a recipe manager and
 * definition holding a list's variables. The definition wizard page builds its controls from
 * resources. Each storage test creates its own uniquely named primary project in the temp folder,
 * adds an application with a list below it, and describes the list by a signature built from
 * property dictionaries; offline, SaveActualValues reads no values and works from that signature
 * alone.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.GVLObject;
using PELTELOR.ElreVia.RecipeManObject;
using Xunit;

namespace Product.Tests
{
	public class RecipeManObjectTests
	{
		/// <summary>
		/// Component GUID of the persistent value storage, shared by both storage tests.
		/// </summary>
		private static readonly Guid StorageGuid = new Guid("{ABD59FCC-1239-4AA7-B387-A94DFCC0F50D}");

		[Fact]
		public void SecondLevelResolution_ResolvesTheRecipeManagementPlaceholderOnly()
		{
			var resolution = ComponentManager.Singleton.CreateInstance<ISecondLevelPlaceholderResolution2>(new Guid("{664F7D4A-C031-46CA-9E48-E8A8239AE038}"));
			// The library string gives library, version and the system tag, and the info text
			// includes this assembly's version.
			string stLibrary = resolution.ResolvePlaceholder(null, Guid.Empty, "RecipeManagement", null, out string stNamespace, out string stInfo);
			Assert.Equal("Recipe Management, 4.5.0.0 (System)", stLibrary);
			Assert.Equal("RecipeManagement", stNamespace);
			Assert.Contains(typeof(RecipeDefinitionObject).Assembly.GetName().Version.ToString(), stInfo);
			// Through the older interface an unknown placeholder resolves to null.
			Assert.Null(((ISecondLevelPlaceholderResolution)resolution).ResolvePlaceholder(null, Guid.Empty, "Other", null, out stNamespace));
		}

		[Fact]
		public void SaveActualValues_OfflineStoresThePrefixedVariablesInANewRecipeDefinition()
		{
			var engine = ComponentManager.Singleton.GetSystemInstance<IEngine3>();
			// A unique project name per run keeps the tests from finding each other's recipe
			// objects.
			IProject project = engine.Projects.CreateProject(Path.GetTempPath(), "Recipes" + Guid.NewGuid().ToString("N"), ProjectAttributes.Primary);
			var objectMgr = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
			Guid appGuid = objectMgr.AddObject(project.Handle, Guid.Empty, Guid.NewGuid(), HostObjectProxy<IObject>.Of(new Dictionary<string, object>()), "App", -1);
			Guid listGuid = objectMgr.AddObject(project.Handle, appGuid, Guid.NewGuid(), HostObjectProxy<IObject>.Of(new Dictionary<string, object>()), "PersistentVars", -1);
			// One Int type serves both variables; unlike the Userdef struct in the next test, an
			// Int is stored offline.
			var type = HostObjectProxy<ICompiledType>.Of(new Dictionary<string, object> { ["Class"] = TypeClass.Int });
			var signature = HostObjectProxy<ISignature2>.Of(new Dictionary<string, object>
			{
				["OrgName"] = "PersistentVars",
				["All"] = new[] { "a", "PersistentVars.b" }.Select(n => HostObjectProxy<IVariable>.Of(new Dictionary<string, object> { ["OrgName"] = n, ["Type"] = type })).ToArray(),
			});

			var storage = ComponentManager.Singleton.CreateInstance<IVarPersistentValueStorage>(StorageGuid);
			// The application is not logged in: the structure is stored, no values are read.
			Assert.Equal(-1, storage.SaveActualValues(project.Handle, listGuid, signature));
			Assert.False(storage.RestoreValues(project.Handle, listGuid));

			// The recipe manager is taken as the application's last child, the one that
			// SaveActualValues added after the list.
			IMetaObjectStub manager = objectMgr.GetMetaObjectStub(project.Handle, objectMgr.GetMetaObjectStub(project.Handle, appGuid).SubObjectGuids.Last());
			Assert.False(((IRecipeManObject3)objectMgr.GetObjectToRead(project.Handle, manager.ObjectGuid).Object).RecipesInPlc);
			// The manager holds exactly one definition, named PersistentVariables, and it has one
			// recipe, PersVars.
			IMetaObjectStub definition = objectMgr.GetMetaObjectStub(project.Handle, manager.SubObjectGuids.Single());
			Assert.Equal("PersistentVariables", definition.Name);
			var rdo = (IRecipeDefinitionObject)objectMgr.GetObjectToRead(project.Handle, definition.ObjectGuid).Object;
			Assert.Equal("PersVars", rdo.Recipes.Single().Name);
			Assert.Equal(new[] { "PersistentVars.a", "PersistentVars.b" }, rdo.Variables.Select(v => v.VariableName));

			// Saving again finds the manager, the definition and the variables: nothing is added twice.
			Assert.Equal(-1, storage.SaveActualValues(project.Handle, listGuid, signature));
			Assert.Single(objectMgr.GetMetaObjectStub(project.Handle, manager.ObjectGuid).SubObjectGuids);
			Assert.Equal(2, ((IRecipeDefinitionObject)objectMgr.GetObjectToRead(project.Handle, definition.ObjectGuid).Object).Variables.Count);
		}

		// Offline no compile context resolves the type of a struct variable: the struct is left out, its neighbour is stored.
		[Fact]
		public void SaveActualValues_OfflineLeavesOutAStructWhoseTypeIsNotResolved()
		{
			var engine = ComponentManager.Singleton.GetSystemInstance<IEngine3>();
			IProject project = engine.Projects.CreateProject(Path.GetTempPath(), "Recipes" + Guid.NewGuid().ToString("N"), ProjectAttributes.Primary);
			var objectMgr = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
			Guid appGuid = objectMgr.AddObject(project.Handle, Guid.Empty, Guid.NewGuid(), HostObjectProxy<IObject>.Of(new Dictionary<string, object>()), "App", -1);
			Guid listGuid = objectMgr.AddObject(project.Handle, appGuid, Guid.NewGuid(), HostObjectProxy<IObject>.Of(new Dictionary<string, object>()), "PersistentVars", -1);
			// Builds a variable from its original name and a compiled type of the given class.
			Func<string, TypeClass, IVariable> variable = (stName, typeClass) => HostObjectProxy<IVariable>.Of(new Dictionary<string, object>
			{
				["OrgName"] = stName,
				["Type"] = HostObjectProxy<ICompiledType>.Of(new Dictionary<string, object> { ["Class"] = typeClass }),
			});
			var signature = HostObjectProxy<ISignature2>.Of(new Dictionary<string, object>
			{
				["OrgName"] = "PersistentVars",
				["All"] = new[] { variable("s", TypeClass.Userdef), variable("a", TypeClass.Int) },
			});

			Assert.Equal(-1, ComponentManager.Singleton.CreateInstance<IVarPersistentValueStorage>(StorageGuid).SaveActualValues(project.Handle, listGuid, signature));

			IMetaObjectStub manager = objectMgr.GetMetaObjectStub(project.Handle, objectMgr.GetMetaObjectStub(project.Handle, appGuid).SubObjectGuids.Last());
			var rdo = (IRecipeDefinitionObject)objectMgr.GetObjectToRead(project.Handle, manager.SubObjectGuids.Single()).Object;
			Assert.Equal(new[] { "PersistentVars.a" }, rdo.Variables.Select(v => v.VariableName));
		}

		[Fact]
		public void ConfigWizardPage_IsLaidOutFromItsResources()
		{
			// The using block disposes the page and its controls after the checks.
			using (var page = new RecipeDefinitionConfigWizardPage())
			{
				Assert.IsType<TextBox>(page.NameControl);
				// A Top above zero shows that the layout from resources placed the name control.
				Assert.True(page.NameControl.Top > 0);
				// Every label on the page must have received text from the resources.
				Assert.All(page.Controls.OfType<Label>(), label => Assert.False(string.IsNullOrEmpty(label.Text)));
			}
		}
	}
}
