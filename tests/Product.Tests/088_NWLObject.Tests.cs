using System;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.NWLObject;
using Xunit;

namespace Product.Tests
{
	public class NWLImplicitVariablesTests
	{
		[Fact]
		public void ImplVarList_NamesEachKindOfVariableAfterThePouAndKeepsTheFirstOfAName()
		{
			var list = new ImplVarList("PLC_PRG");

			Assert.Equal("__PLC_PRG__ImpVar5", list.Add(5, 0).Name);
			Assert.Equal("__PLC_PRG__ImpVar5_2", list.Add(5, 2, "INT").Name);
			ImplicitVariable en = list.AddEn(7);
			Assert.Equal(new[] { "__PLC_PRG__EN7", "BOOL" }, new[] { en.Name, en.Type });
			ImplicitVariable trigger = list.AddTrigger(12, 3, false);
			Assert.Equal(new[] { "__PLC_PRG__FT12_3", "F_TRIG" }, new[] { trigger.Name, trigger.Type });
			Assert.Equal("__PLC_PRG__P_OUT4", list.AddParallelBranch(4, false).Name);
			Assert.Equal("__PLC_PRG_x", list.AddLegacyBranch("x").Name);
			// Every generated variable is hidden; a name that is there already is not added again.
			Assert.All(list.List, v => Assert.Equal("hide", v.Attributes.Single().Name));
			Assert.Null(list.Add(5, 0, "BOOL"));
			Assert.Equal("__LAZY", list.GetVar(5, 0).Type);
			Assert.Equal(string.Empty, list.GetName(6, 0));
			Assert.Equal("__ImpVar5", new ImplVarList(null).Add(5, 0).Name);
		}

		[Fact]
		public void ImplicitVariablesList_NamesVariablesByTheCompilerVersion()
		{
			var versions = (HostCompilerVersionManager)ComponentManager.Singleton.GetSystemInstance<ICompilerVersionManager6>();
			Version old = versions.CompilerVersion;
			try
			{
				var list = new ImplicitVariablesList();
				versions.CompilerVersion = new Version(3, 5, 1, 0);
				list.Add("A", 5, 0);
				list.Add(null, 5, 1);
				versions.CompilerVersion = new Version(3, 4, 4, 0);
				list.Add("A", 5, 0);
				versions.CompilerVersion = new Version(3, 4, 3, 0);
				list.Add("A", 5, 2);
				list.Add("A", 5, 2);

				Assert.Equal(new[] { "__A__ImpVar5", "__ImpVar5_1", "A____ImpVar5", "A__ImpVar__5_2" }, list.List.Select(v => v.Name).ToArray());
				Assert.True(list.Contains("A", 5, 2));
				Assert.Equal(string.Empty, list.GetName("B", 5, 2));
			}
			finally
			{
				versions.CompilerVersion = old;
			}
		}
	}
}
