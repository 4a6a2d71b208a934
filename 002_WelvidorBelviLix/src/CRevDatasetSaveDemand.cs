using System;


using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;

using Welvidor;
using Welvidor.BelviLix;
using Welvidor.RevitAPI;
using Welvidor.BelviLix.Interfaces;

namespace Welvidor.BelviLix
{
	/// <summary>
	/// The demand on fact about if save data sets is needed when starting and ending the command.
	/// </summary>
	public class CRevDatasetSaveDemand : IRevFiniteScopeDemand
	{
		/// <summary>
		/// the demand on data set save when starting and ending the command, default is false
		/// </summary>
		private bool m_saveNeeded;

		/// <summary>
		/// no issues
		/// </summary>
		private bool m_endChecked;

		/// <summary>
		/// text for undo
		/// </summary>
		private string m_undoTextId;

		/// <summary>
		/// transaction group for saves and commends
		/// </summary>
		private TransactionGroup m_trGroup;



		/// <summary>
		/// only constructor
		/// </summary>
		public CRevDatasetSaveDemand()
		{
            m_saveNeeded = false;

            m_endChecked = false;

            m_trGroup = null;
		}


		/// <summary>
		/// indicates if data saves is needed
		/// </summary>
		public bool saveIsNeeded
		{
			get
			{
				return (m_saveNeeded);
			}
		}

		/// <summary>
		/// 'sets' data saves is needed
		/// </summary>
		/// <param name="undoTxtId">Id for translated text to identify operation in Undo stack</param>
		public void enableSaveNeeded(string undoTxtId)
		{
            // Rejecting an empty id keeps every enabled save paired with an entry for the undo
            // stack.
            if (string.IsNullOrEmpty(undoTxtId))
            {
                throw new System.InvalidOperationException("Text id can't be null/empty");
            }

            m_saveNeeded = true;
            m_undoTextId = undoTxtId;
		}

	}


}
