/*
 * Standard sewer connection view model that keeps the engine's routing settings pointer and
 * toggles whether connection type and main pipe connection can be chosen. On OK it saves the
 * last-used angles and the selected branch angle, and neither OK nor Cancel ever blocks closing.
 */
using System.ComponentModel.DataAnnotations;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

using Autodesk.Revit.DB;

using Welvidor.BelviLix.GUI.Interfaces;
using Welvidor.BelviLix.GUI.ViewModels;
using Welvidor.BelviLix.ViewModels;


using Welvidor.RevitAPI.Common;

using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels.Interfaces;
using Welvidor.WPFAPI.Views.Utils;

namespace Welvidor.BelviLix.ViewModels
{
	[DefaultMember("Item")]
	public class CRevSewerStandardConnectionVM : CRevSewerConnectionVM, IConfirmOnExitVM
	{
		private unsafe CRouteSettings* m_settings;
		private Document m_document;

		private bool m_isVerticalConnection;

		public CRevSewerStandardConnectionVM(Document document) : base(document)
		{
			m_document = document;
		}

		private void cleanMemory()
		{
		}


		/// <summary>
		/// Stores the pointer without copying, and cleanMemory here frees nothing; it also
		/// re-enables both selections.
		/// </summary>
		public unsafe void init(CRouteSettings* settings)
		{
			m_settings = settings;
			connectionTypeIsEnabled = true;
			connectionToMainPipeEnabled = true;
		}


    public override unsafe bool getRoutingSettings(CRouteSettings* settings)
    {
		
		  // Adds nothing to the base; the base alone fills the settings and decides the result.
		  bool result = base.getRoutingSettings(settings);
			return result;
    }
    public override void disableSelections()
		{
      connectionTypeIsEnabled = false;
      connectionToMainPipeEnabled = false;
    }


    #region IConfirmOnExitVM
    /// <summary>
    /// Saves the angles before returning, so they persist only when the window is confirmed.
    /// </summary>
    public virtual bool ConfirmOnOK()
    {
      saveLastUsedAngles();
      saveBranchAngle = this.selectedBranchAngle;
      return true;
    }

    public virtual bool ConfirmOnCancel()
    {
      return true;
    }
    #endregion

    protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				try
				{
					cleanMemory();
				}
				finally
				{
					base.Dispose(true);
				}
			}
			else
			{
				base.Dispose(false);
			}
		}
	}
}
