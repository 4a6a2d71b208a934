/*
 * Holds three bindable dependency properties: the source parameter collection, the target
 * parameter's name, and a flag marking the target as an instance parameter.
 */
using System.Collections;
using System.Windows;
using System.Windows.Controls;

namespace Welvidor.BelviLix.GUI.UserControls
{
	/// <summary>
	/// Interaction logic for ParameterConfigurationPreviewUC.xaml
	/// </summary>
	public partial class ParameterConfigurationPreviewUC : UserControl
	{
		/// <summary>
		/// This and the target-name property register no metadata, so each defaults to null until
		/// set.
		/// </summary>
		public static readonly DependencyProperty SourceParametersProperty = 
			DependencyProperty.Register(nameof(SourceParameters), typeof(IEnumerable), typeof(ParameterConfigurationPreviewUC));
		public static readonly DependencyProperty TargetParameterProperty = 
			DependencyProperty.Register(nameof(TargetParameter), typeof(string), typeof(ParameterConfigurationPreviewUC));
		/// <summary>
		/// Defaults to false; the getter's bool cast reads this value until one is set.
		/// </summary>
		public static readonly DependencyProperty TargetIsInstanceParameterProperty = 
			DependencyProperty.Register(nameof(TargetIsInstanceParameter), typeof(bool), typeof(ParameterConfigurationPreviewUC), new PropertyMetadata(false));

		public ParameterConfigurationPreviewUC()
		{
			this.InitializeComponent();
		}

		/// <summary>
		/// Bindings set the dependency property directly and skip these wrappers, so logic added to
		/// a setter would not run for them.
		/// </summary>
		public bool TargetIsInstanceParameter
		{
			get => (bool)this.GetValue(TargetIsInstanceParameterProperty);
			set => this.SetValue(TargetIsInstanceParameterProperty, value);
		}

		public string TargetParameter
		{
			get => (string)this.GetValue(TargetParameterProperty);
			set => this.SetValue(TargetParameterProperty, value);
		}

		public IEnumerable SourceParameters
		{
			get => (IEnumerable)this.GetValue(SourceParametersProperty);
			set => this.SetValue(SourceParametersProperty, value);
		}
	}
}
