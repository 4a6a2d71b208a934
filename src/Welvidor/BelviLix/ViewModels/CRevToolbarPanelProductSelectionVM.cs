/*
 * Backs a product selection toolbar panel. The constructor copies the attached product class from
 * the installation options, keeps the options and wires up three commands. Select product and
 * create similar report through the base ButtonClicked callback with a CRevInstallationResult
 * code. Select attached product calls selectAttachedProductAction with the current
 * attachedProductClass. Setting productPlacementOngoing also updates createSimilarAllowed, which
 * stays false whenever the options ask for a single instance.
 */
using System;
using System.Runtime.CompilerServices;
using Welvidor.WPFAPI.Utils;
using Welvidor.BelviLix.Interfaces;
using Welvidor.BelviLix.Install;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels
{
    [System.Reflection.DefaultMember("Item")]
	public class CRevToolbarPanelProductSelectionVM : CRevToolbarPanelVM
	{

		/// <summary>
		/// Assigned by the caller; while it is null, the attached product command does nothing.
		/// </summary>
		public System.Action<int> selectAttachedProductAction;

		public virtual int attachedProductClass
		{
			get
			{
				int expr_09 = base.PropertyValue<int>("attachedProductClass");
				return expr_09;
			}
			set
			{
				base.SetPropertyValue<int>("attachedProductClass", value);
			}
		}

		public bool productPlacementOngoing
		{
			[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
			get
			{
				bool expr_09 = base.PropertyValue<bool>("productPlacementOngoing");
				return expr_09;
			}
			[param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
			set
			{
				base.SetPropertyValue<bool>("productPlacementOngoing", value);
				// With installOneInstance set, create similar is never allowed. Otherwise it is
				// allowed exactly when no placement is ongoing, so setting true gives false and
				// setting false gives true.
				if (this.m_installationOptions.installOneInstance == true)
				{
					base.SetPropertyValue<bool>("createSimilarAllowed", false);
					return;
				}
				base.SetPropertyValue<bool>("createSimilarAllowed", !value);
			}
		}

		public virtual bool createSimilarAllowed
		{
			[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
			get
			{
				bool expr_09 = base.PropertyValue<bool>("createSimilarAllowed");
				return expr_09;
			}
			[param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
			set
			{
				base.SetPropertyValue<bool>("createSimilarAllowed", value);
			}
		}

		public RelayCommand selectProductClicked { get; set; }

		public RelayCommand selectAttachedProductClicked { get; set; }

		public RelayCommand createSimilarClicked { get; set; }

		public CRevToolbarPanelProductSelectionVM(IRevInstallationOptions options)
		{
			attachedProductClass = options.attachedProductClass;
			// The options must be stored before productPlacementOngoing is set on the next line.
			// Its setter reads m_installationOptions and would throw NullReferenceException on a
			// null field.
			m_installationOptions = options;
			productPlacementOngoing = false;
			Action<object> execute = new Action<object>(this.selectProductCmdExecute);
			this.selectProductClicked = new RelayCommand(execute, null);
			execute = new Action<object>(this.selectAttachedProductCmdExecute);
			this.selectAttachedProductClicked = new RelayCommand(execute, null);
			execute = new Action<object>(this.createSimilarCmdExecute);
			this.createSimilarClicked = new RelayCommand(execute, null);
		}

		public override string OptionTemplateName()
		{
			string expr_0B = "ProductSelectionPanelTemplate";
			return expr_0B;
		}

		public void selectProductCmdExecute(object dmy)
		{
			// Nothing is reported when no handler is attached to ButtonClicked; the same holds for
			// create similar.
			if (base.ButtonClicked != null)
			{
				base.ButtonClicked((int)CRevInstallationResult.SelectProduct);
			}
			GC.KeepAlive(this);
		}

		public void selectAttachedProductCmdExecute(object dmy)
		{
			if (this.selectAttachedProductAction != null)
			{
				this.selectAttachedProductAction(this.attachedProductClass);
			}
			GC.KeepAlive(this);
		}

		public void createSimilarCmdExecute(object dmy)
		{
			if (base.ButtonClicked != null)
			{
				base.ButtonClicked((int)CRevInstallationResult.CreateSimilar);
			}
			GC.KeepAlive(this);
		}

		private IRevInstallationOptions m_installationOptions;
	}
}
