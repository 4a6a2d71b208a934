/*
 * Checks which saved configuration items pass a filter for instance parameters, across plain, host
 * and system kinds.
 */
using Welvidor.BelviLix;
using Welvidor.BelviLix.ViewModels;
using Xunit;

namespace BelviLix.Tests;

// The parameter merge configuration: the items of a saved configuration as its dialog lists them.
public class ParameterMergeConfigTests
{
	/// <summary>
	/// Builds a view model for one saved Width item of the given kind. The second argument is
	/// passed as null.
	/// </summary>
	private static CRevParameterItemVM Listed(CRevConfigItemType type) =>
		CRevParameterItemVM.create(new CRevParameterConfigItem("1", "Width", "Width") { type = type }, null);

	[Fact]
	public void SavedItemsAreListedUnderTheirParameterKind()
	{
		// Shared and non-shared are both included, so only the instance or type kind decides the
		// result: each instance kind passes and each type kind fails.
		ParameterFilters instances = ParameterFilters.Instance | ParameterFilters.Shared | ParameterFilters.NonShared;

		Assert.True(Listed(CRevConfigItemType.InstanceParam).passesFilter(instances));
		Assert.False(Listed(CRevConfigItemType.TypeParam).passesFilter(instances));
		Assert.True(Listed(CRevConfigItemType.HostInstanceParam).passesFilter(instances));
		Assert.False(Listed(CRevConfigItemType.HostTypeParam).passesFilter(instances));
		Assert.True(Listed(CRevConfigItemType.SystemInstanceParam).passesFilter(instances));
		Assert.False(Listed(CRevConfigItemType.SystemTypeParam).passesFilter(instances));
	}
}
