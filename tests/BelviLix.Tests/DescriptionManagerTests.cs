using Welvidor.BelviLix.ViewModels;
using Xunit;

namespace BelviLix.Tests;

// The description manager's project tree: Remove Mappings and the set command act on its selection.
public class DescriptionManagerTests
{
	[Fact]
	public void SelectingAnotherItemReplacesTheSelection()
	{
		CRevDescProjectTreeVM tree = new CRevDescProjectTreeVM();
		CRevDescProjectTreeItemVM first = new CRevDescProjectTreeItemVM(tree, null, "Pipe", null);
		CRevDescProjectTreeItemVM second = new CRevDescProjectTreeItemVM(tree, null, "Duct", null);

		tree.SelectedItem = first;
		tree.SelectedItem = second;
		tree.SelectedItem = second;

		Assert.Equal(new[] { second }, tree.selection);
	}
}
