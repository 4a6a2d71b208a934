/*
 * Holds an editable, observable list of angle rows built from a list of doubles, with commands to
 * append and delete rows. Each row's input field validates through checkAngle, which accepts
 * values above 4 and up to 90 and rejects a value that lies within 0.1 of another row. After
 * construction, append or delete, the last row shows the add button. selectedAngles reads every
 * row rounded to one decimal, and isValid reruns the same check over all rows.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels
{		
	public partial class CRevConnectionToolAngleListVM : VMBase
	{		
		public CRevConnectionToolAngleListVM(List<double> angleList)
		{
			// List.Sort sorts the caller's list in place, so the caller's list ends up sorted as
			// well.
			angleList.Sort();
			SetPropertyValue<ObservableCollection<CRevAngleInfoVM>>("angles", createStandardAngleList(angleList));

			Action<object> addAngesAction = addAngles;
			addAnglesCmd = new RelayCommand(addAngesAction);
			
			Action<object> deleteAnglesAction = deleteAngles;
			deleteAnglesCmd = new RelayCommand(deleteAnglesAction);
		}

		public RelayCommand addAnglesCmd { get; set; }
		public RelayCommand deleteAnglesCmd { get; set; }
		
		public virtual ObservableCollection<CRevAngleInfoVM> angles
		{
			get { return PropertyValue<ObservableCollection<CRevAngleInfoVM>>("angles"); }
			set { SetPropertyValue("angles", value); }
		}

		public List<double> selectedAngles 
		{
			get {
						List<double> lst = new List<double>();

						foreach(CRevAngleInfoVM angle in angles)
						{
							// Every row is returned, not only the selected ones, rounded to one
							// decimal, e.g. 22.46 becomes 22.5.
							lst.Add(Math.Round(angle.angle.Value, 1));
						}

						GC.KeepAlive(this);

						return lst; 
				}
		}

		public bool isValid
		{
			get {
					if (angles == null)
					{
						return false;
					}

					foreach (CRevAngleInfoVM info in angles)
					{								
						string err = null;
						if (!checkAngle(info.angle.Value, ref err))
						{
							GC.KeepAlive(this);

							return false;
						}
					}

					GC.KeepAlive(this);

					return true;
				}
		}
		

		/// <summary>
		/// The row holding val matches itself, so a count of 2 means exactly one other row lies
		/// within 0.1; for example, rows 30.0 and 30.05 differ by 0.05, so both fail.
		/// </summary>
		protected bool checkAngle(double val, ref string err)
		{
			if (val > 4.0 && val <= 90.0)
			{
				double sameRevisionCounter = 0;

				foreach (CRevAngleInfoVM info in angles)
				{
					//Compare with 0.1 precision
					if (Math.Round(Math.Abs(val - info.angle.Value), 2) < 0.1)
					{
						sameRevisionCounter = sameRevisionCounter + 1;
					}
				}

				if (sameRevisionCounter == 2)
				{
					err = CRevString.localStr(49186, "Same angle is not allowed to given twice");
					GC.KeepAlive(this);
					return false;
				}

				return true;
			}

			err = CRevString.localStr(Module1.med, "5 ... 90");
			GC.KeepAlive(this);

			return false;
		}
		
		/// <summary>
		/// Builds one row per value, formatted with one decimal and validated by checkAngle; only
		/// the last row starts selected with the add button, and an empty input gives an empty
		/// collection.
		/// </summary>
		protected ObservableCollection<CRevAngleInfoVM> createStandardAngleList(List<double> angleList)
		{
			ObservableCollection<CRevAngleInfoVM> retList = new ObservableCollection<CRevAngleInfoVM>();

			string error = CRevString.localStr(60554, "Invalid format");
			InputFieldVM<double>.ValidationDelegate validator = checkAngle;

			foreach (double angle in angleList)
			{
				InputFieldVM<double> valDouble = new InputFieldVM<double>(error, validator);
				valDouble.StringRepresentationFormat = "F1";
				valDouble.Value = angle;

				CRevAngleInfoVM info = new CRevAngleInfoVM(valDouble);
				info.IsSelected = false;

				retList.Add(info);
			}

			if (retList.Count > 0)
			{
				CRevAngleInfoVM listInfo = retList[retList.Count - 1];
				listInfo.IsSelected = true;
				listInfo.showAddButton = true;
			}

			GC.KeepAlive(this);
			
			return retList;
		}
		

		/// <summary>
		/// Appends a row holding the last angle, to be edited; it takes over the selection and the
		/// add button from the former last row.
		/// </summary>
		private void addAngles(object obj)
		{
			// The new row copies the last angle, or 90 when the list is empty, and is built by the
			// same factory so it gets the same validator and format.
			double value = angles.Count > 0 ? angles[angles.Count - 1].angle.Value : 90.0;
			CRevAngleInfoVM info = createStandardAngleList(new List<double> { value })[0];
			if (angles.Count > 0)
			{
				angles[angles.Count - 1].IsSelected = false;
				angles[angles.Count - 1].showAddButton = false;
			}
			angles.Add(info);
		}

		/// <summary>
		/// Removes the given row (or the selected rows); the last remaining row carries the add
		/// button.
		/// </summary>
		private void deleteAngles(object obj)
		{
			List<CRevAngleInfoVM> removed = new List<CRevAngleInfoVM>();
			// A row passed as the parameter wins; otherwise all selected rows are collected first,
			// because removing from the collection while enumerating it would throw.
			if (obj is CRevAngleInfoVM row)
				removed.Add(row);
			else
			{
				foreach (CRevAngleInfoVM info in angles)
				{
					if (info.IsSelected)
						removed.Add(info);
				}
			}

			foreach (CRevAngleInfoVM info in removed)
				angles.Remove(info);

			// The new last row takes over the add button; an emptied list has no row to carry it.
			if (angles.Count > 0)
				angles[angles.Count - 1].showAddButton = true;
		}

		private static string m_settingsVmId;

		/// <summary>
		/// Runs once per process and stores a fresh GUID string in m_settingsVmId.
		/// </summary>
		static CRevConnectionToolAngleListVM()
		{
			Guid id = System.Guid.NewGuid();
			m_settingsVmId = id.ToString();
		}
	}
}
