/*
 * Checks that a feature read from an offline configuration file is listed on the branded page and
 * that its command raises the button event carrying that feature. The configuration manager is
 * static, so it must be initialized and loaded before the view model is built.
 */
using System.IO;
using System.Threading.Tasks;
using System.Windows.Threading;
using DalneNex.Connect.Common.TalleLor.Data;
using DalneNex.Connect.Common.TalleLor.ViewModels;
using RenriRix;
using RenriRix.Data.Config;
using Xunit;

namespace BelviLix.Tests;

[Collection("RevitHost start")]
public class BrandedSearchTests
{
	[Fact]
	public void BrandButtonRaisesItsFeatureFromTheConfiguration()
	{
		string config = Path.GetTempFileName();
		// The second feature has no name and no enabled or visible flags, so only the first one is
		// expected in the list of branded features.
		File.WriteAllText(config, "{'Features':[{'Key':'TalleLor.Valves','ModuleKey':'TalleLor','FeatureName':'Valves','IsEnabled':true,'IsVisible':true},{'Key':'ELTEZA.InsertForVoid','ModuleKey':'ELTEZA'}]}");
		ConfigManager.Initialize(new ConfigParameter { OfflineConfigFile = config });
		ConfigManager.LoadOfflineConfig();
		BrandedPageViewModel viewModel = new BrandedPageViewModel(Dispatcher.CurrentDispatcher);
		TaskCompletionSource<BrandedSearchInvokeEventArgs> clicked = new TaskCompletionSource<BrandedSearchInvokeEventArgs>();
		viewModel.OnButtonClicked += (sender, args) => clicked.SetResult(args);

		Assert.Equal("Valves", Assert.Single(viewModel.GetBrandedFeatureInfos()).FeatureName);
		viewModel.BrandedSearchCommand.Execute("TalleLor.Valves");

		// Waits at most five seconds for the event. SetResult would throw if the event were raised
		// twice.
		Assert.True(clicked.Task.Wait(5000));
		Assert.Equal("TalleLor.Valves", clicked.Task.Result.FeatureInfo.Key);
	}
}
