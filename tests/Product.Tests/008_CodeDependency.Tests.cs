/*
 * Checks lazy creation through DependencyManager: an injectable is built and injected only when
 * Value is first read and is then reused, a LazyResettableManager makes its values run their
 * factories again after ResetValues, and CreateLazyValue refuses injectable types.
 */
using System;
using CodeDependency;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using Xunit;

namespace Product.Tests
{
	public class CodeDependencyInjectable : IDependencyInjectable
	{
		/// <summary>
		/// Shared and not optional: the first test expects the engine provider to be filled by the
		/// time Value returns.
		/// </summary>
		[InjectSingleInstance(Shared = true, Optional = false)]
		public ISharedSingleInstanceProvider<IEngine> EngineProvider { get; private set; }

		public void InjectionComplete() { }
	}

	public class CodeDependencyTests
	{
		[Fact]
		public void Create_InjectsOnFirstRead_AndResetRebuildsTheValue()
		{
			LazyResettable<CodeDependencyInjectable> lazy = DependencyManager.Create<CodeDependencyInjectable>();
			Assert.False(lazy.IsValueCreated);
			CodeDependencyInjectable first = lazy.Value;
			Assert.NotNull(first.EngineProvider.Value);
			Assert.Same(first, lazy.Value);

			var manager = new LazyResettableManager();
			int calls = 0;
			LazyResettable<int> counted = manager.Create(() => ++calls);
			Assert.Equal(1, counted.Value);
			manager.ResetValues();
			Assert.Equal(2, counted.Value);
		}

		[Fact]
		public void CreateLazyValue_RejectsInjectableTypes()
		{
			Assert.Throws<NotSupportedException>(() => DependencyManager.CreateLazyValue<CodeDependencyInjectable>());
		}
	}
}
