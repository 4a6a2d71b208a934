using Welvidor.BelviLix.ViewModels;
using Xunit;

namespace BelviLix.Tests;

// The IFC type tool's project tree: Remove Mappings and the set command act on its selection.
public class SetIfcTypeTests
{
	[Fact]
	public void SelectingAnotherItemReplacesTheSelection()
	{
		CRevIfcTypeProjectTreeVM tree = new CRevIfcTypeProjectTreeVM();
		CRevIfcTypeProjectTreeItemVM first = new CRevIfcTypeProjectTreeItemVM(tree, null, "Pipe", null);
		CRevIfcTypeProjectTreeItemVM second = new CRevIfcTypeProjectTreeItemVM(tree, null, "Duct", null);

		tree.SelectedItem = first;
		tree.SelectedItem = second;
		tree.SelectedItem = second;

		Assert.Equal(new[] { second }, tree.selection);
	}
}
