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

		/// <summary>
		/// When saving is needed, opens the transaction group that gathers the command's changes
		/// and the saves under the undo text. The result is never null.
		/// </summary>
		public CRevOperationResult checkDemand(Document doc)
		{
			if (m_saveNeeded && m_trGroup == null)
			{
				m_trGroup = new TransactionGroup(doc, m_undoTextId);
				m_trGroup.Start();
			}
			return new CRevOperationResult();
		}

		/// <summary>
		/// At the end of the command the group is merged into one undo step (once).
		/// </summary>
		public CRevOperationResult checkEndDemand(Document doc)
		{
			if (!m_endChecked && m_trGroup != null)
			{
				if (m_trGroup.GetStatus() == TransactionStatus.Started)
					m_trGroup.Assimilate();
				m_trGroup.Dispose();
				m_trGroup = null;
			}
			m_endChecked = true;
			return new CRevOperationResult();
		}

	}


}
