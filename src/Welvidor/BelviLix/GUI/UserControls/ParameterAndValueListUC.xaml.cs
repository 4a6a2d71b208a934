/*
 * Exposes a bindable SourceParameters collection and, as a data-grid template provider, chooses
 * templates for SimpleItemVM rows. Only editable-name columns get one, picked from the control's
 * resources by the item's value role.
 */
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.Utils.Interfaces;

namespace Welvidor.BelviLix.GUI.UserControls
{
	/// <summary>
	/// Interaction logic for ParameterAndValueListUC.xaml
	/// </summary>
	public partial class ParameterAndValueListUC : UserControl, IDataGridTemplateProvider
	{
		public static readonly DependencyProperty SourceParametersProperty = 
			DependencyProperty.Register(nameof(SourceParameters), typeof(IEnumerable), typeof(ParameterAndValueListUC));

		public ParameterAndValueListUC()
		{
			this.InitializeComponent();
		}

		public DataTemplate SelectTemplate(object item, DataGridColumnTemplateType type)
		{
			// Rows of any other type get no template.
			if (!(item is SimpleItemVM simpleItem))
				return null;

			switch (type)
			{
				// Read-only columns, and column types not listed here, return null.
				case DataGridColumnTemplateType.ReadOnlyName:
				case DataGridColumnTemplateType.ReadOnlyValue:
					return null;
				case DataGridColumnTemplateType.EditableName:
					// String and Bool roles map to resource keys; other roles fall through to
					// null.
					switch (simpleItem.Role)
					{
						case ValueRole.String:
							return this.Resources["StringTemplate"] as DataTemplate;
						case ValueRole.Bool:
							return this.Resources["BooleanTemplate"] as DataTemplate;
					}
					break;
			}

			return null;
		}

		public IEnumerable SourceParameters
		{
			get => (IEnumerable)this.GetValue(SourceParametersProperty);
			set => this.SetValue(SourceParametersProperty, value);
		}
	}
}
