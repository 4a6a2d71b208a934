using System.Threading.Tasks;
using Welvidor.BelviLix.GUI.ViewModels;
using Xunit;

namespace BelviLix.Tests;

// The progress message box: open while its task runs, closed when the task is done.
public class ProgressMsgBoxTests
{
	[Fact]
	public void ATaskAlreadyDoneOpensNoDialog()
	{
		CRevProgressMsgBoxVM dialog = new CRevProgressMsgBoxVM(0, 100);
		bool opened = false;
		dialog.PropertyChanged += (s, e) => opened |= e.PropertyName == nameof(dialog.IsOpen) && dialog.IsOpen;

		dialog.Show(Task.CompletedTask, null);

		Assert.False(opened);
	}
}
