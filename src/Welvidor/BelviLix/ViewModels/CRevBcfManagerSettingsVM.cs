/*
 * Backs a modal settings dialog that edits two lists of strings, topic types and topic statuses.
 * init wraps each string in a SimpleItemVM and hands the list to a create method. That method
 * fills a fresh ObservableCollection, keeps it in a private field and returns the same instance.
 * init stores that instance in the bindable topicTypesList or topicStatusList property, so the
 * dialog edits the field's collection directly. The topicTypes and topicStatus getters read those
 * fields back, dropping blank entries, so init must run before either getter is read.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Welvidor.WPFAPI.Utils;

namespace Welvidor.BelviLix.ViewModels
{
	[global::System.Reflection.DefaultMember("Item")]
	public class CRevBcfManagerSettingsVM : global::Welvidor.WPFAPI.ViewModels.ModalDlgVM, global::Welvidor.BelviLix.GUI.Interfaces.Markers.IRevModalBcfSettingsDlgVM
	{
		/// <summary>
		/// The four command properties only store and return whatever command is assigned. Nothing
		/// in this class creates or runs them.
		/// </summary>
		private global::Welvidor.WPFAPI.Utils.RelayCommand m_addTopicTypesCmd;

		private global::Welvidor.WPFAPI.Utils.RelayCommand m_addTopicStatusCmd;

		private global::Welvidor.WPFAPI.Utils.RelayCommand m_deleteTopicTypesCmd;

		private global::Welvidor.WPFAPI.Utils.RelayCommand m_deleteTopicStatusCmd;

		/// <summary>
		/// Static, so every instance shares the one value set by the static constructor.
		/// </summary>
		private static string m_settingsVmId;

		/// <summary>
		/// Replaced by createTopicTypesList and read by topicTypes. It is the same collection
		/// stored in topicTypesList until that property is set to another collection, after which
		/// edits to the list no longer reach topicTypes.
		/// </summary>
		private global::System.Collections.ObjectModel.ObservableCollection<global::Welvidor.WPFAPI.ViewModels.SimpleItemVM> m_topicTypesItems;

		private global::System.Collections.ObjectModel.ObservableCollection<global::Welvidor.WPFAPI.ViewModels.SimpleItemVM> m_topicStatusItems;

		public global::Welvidor.WPFAPI.Utils.RelayCommand addTopicTypesCmd
		{
			get
			{
				global::Welvidor.WPFAPI.Utils.RelayCommand command = m_addTopicTypesCmd;
				return command;
			}
			set
			{
				m_addTopicTypesCmd = value;
			}
		}

		public global::Welvidor.WPFAPI.Utils.RelayCommand addTopicStatusCmd
		{
			get
			{
				global::Welvidor.WPFAPI.Utils.RelayCommand command = m_addTopicStatusCmd;
				return command;
			}
			set
			{
				m_addTopicStatusCmd = value;
			}
		}

		public global::Welvidor.WPFAPI.Utils.RelayCommand deleteTopicTypesCmd
		{
			get
			{
				global::Welvidor.WPFAPI.Utils.RelayCommand command = m_deleteTopicTypesCmd;
				return command;
			}
			set
			{
				m_deleteTopicTypesCmd = value;
			}
		}

		public global::Welvidor.WPFAPI.Utils.RelayCommand deleteTopicStatusCmd
		{
			get
			{
				global::Welvidor.WPFAPI.Utils.RelayCommand command = m_deleteTopicStatusCmd;
				return command;
			}
			set
			{
				m_deleteTopicStatusCmd = value;
			}
		}

		/// <summary>
		/// Builds a new list on every read rather than exposing the backing collection. Entries
		/// whose Text1 is null or empty are skipped: items with Text1 "A", "" and "B" give a
		/// two-item list.
		/// </summary>
		public global::System.Collections.Generic.List<global::Welvidor.WPFAPI.ViewModels.SimpleItemVM> topicTypes
		{
			get
			{
				global::Welvidor.WPFAPI.ViewModels.SimpleItemVM simpleItemVM = null;
				global::System.Collections.Generic.IEnumerator<global::Welvidor.WPFAPI.ViewModels.SimpleItemVM> enumerator = null;
				global::System.Collections.Generic.List<global::Welvidor.WPFAPI.ViewModels.SimpleItemVM> list = null;
				enumerator = null;
				try
				{
					object obj = null;
					simpleItemVM = null;
					list = new global::System.Collections.Generic.List<global::Welvidor.WPFAPI.ViewModels.SimpleItemVM>();
					// Throws NullReferenceException if init has not filled m_topicTypesItems yet.
					enumerator = m_topicTypesItems.GetEnumerator();
					while (enumerator.MoveNext())
					{
						obj = enumerator.Current;
						// The elements are already SimpleItemVM, so this cast only changes nothing
						// or yields null for a null entry. The null check then skips such entries.
						simpleItemVM = obj as global::Welvidor.WPFAPI.ViewModels.SimpleItemVM;
						if (simpleItemVM != null && !string.IsNullOrEmpty(simpleItemVM.Text1))
						{
							list.Add(simpleItemVM);
						}
					}
				}
				finally
				{
					// Disposes the enumerator even if iteration throws, for example when the
					// collection is changed during the loop.
					IDisposable disposable = enumerator as IDisposable;
					if (disposable != null)
					{
						disposable.Dispose();
					}
				}
				System.GC.KeepAlive(this);
				return list;
			}
		}

		/// <summary>
		/// Same filtering as topicTypes, applied to the status collection: a new list each read
		/// with blank Text1 entries left out.
		/// </summary>
		public global::System.Collections.Generic.List<global::Welvidor.WPFAPI.ViewModels.SimpleItemVM> topicStatus
		{
			get
			{
				global::Welvidor.WPFAPI.ViewModels.SimpleItemVM simpleItemVM = null;
				global::System.Collections.Generic.IEnumerator<global::Welvidor.WPFAPI.ViewModels.SimpleItemVM> enumerator = null;
				global::System.Collections.Generic.List<global::Welvidor.WPFAPI.ViewModels.SimpleItemVM> list = null;
				enumerator = null;
				try
				{
					object obj = null;
					simpleItemVM = null;
					list = new global::System.Collections.Generic.List<global::Welvidor.WPFAPI.ViewModels.SimpleItemVM>();
					enumerator = m_topicStatusItems.GetEnumerator();
					while (enumerator.MoveNext())
					{
						obj = enumerator.Current;
						simpleItemVM = obj as global::Welvidor.WPFAPI.ViewModels.SimpleItemVM;
						if (simpleItemVM != null && !string.IsNullOrEmpty(simpleItemVM.Text1))
						{
							list.Add(simpleItemVM);
						}
					}
				}
				finally
				{
					IDisposable disposable = enumerator as IDisposable;
					if (disposable != null)
					{
						disposable.Dispose();
					}
				}
				System.GC.KeepAlive(this);
				return list;
			}
		}

		/// <summary>
		/// The collection the dialog binds to. init sets it to the instance returned by
		/// createTopicTypesList.
		/// </summary>
		public virtual global::System.Collections.ObjectModel.ObservableCollection<global::Welvidor.WPFAPI.ViewModels.SimpleItemVM> topicTypesList
		{
			get
			{
				global::System.Collections.ObjectModel.ObservableCollection<global::Welvidor.WPFAPI.ViewModels.SimpleItemVM> result = base.PropertyValue<global::System.Collections.ObjectModel.ObservableCollection<global::Welvidor.WPFAPI.ViewModels.SimpleItemVM>>("topicTypesList");
				return result;
			}
			set
			{
				base.SetPropertyValue<global::System.Collections.ObjectModel.ObservableCollection<global::Welvidor.WPFAPI.ViewModels.SimpleItemVM>>("topicTypesList", value);
			}
		}

		public virtual global::System.Collections.ObjectModel.ObservableCollection<global::Welvidor.WPFAPI.ViewModels.SimpleItemVM> topicStatusList
		{
			get
			{
				global::System.Collections.ObjectModel.ObservableCollection<global::Welvidor.WPFAPI.ViewModels.SimpleItemVM> result = base.PropertyValue<global::System.Collections.ObjectModel.ObservableCollection<global::Welvidor.WPFAPI.ViewModels.SimpleItemVM>>("topicStatusList");
				return result;
			}
			set
			{
				base.SetPropertyValue<global::System.Collections.ObjectModel.ObservableCollection<global::Welvidor.WPFAPI.ViewModels.SimpleItemVM>>("topicStatusList", value);
			}
		}

		/// <summary>
		/// Replaces the backing field with a new collection on every call and copies the given
		/// items in order. It adds the same item objects rather than copies and returns the field
		/// itself. A null argument throws at GetEnumerator before the field is replaced, so the old
		/// collection stays.
		/// </summary>
		protected ObservableCollection<global::Welvidor.WPFAPI.ViewModels.SimpleItemVM> createTopicTypesList(List<global::Welvidor.WPFAPI.ViewModels.SimpleItemVM> topicTypes)
		{
			global::Welvidor.WPFAPI.ViewModels.SimpleItemVM simpleItemVM = null;
			global::System.Collections.Generic.List<global::Welvidor.WPFAPI.ViewModels.SimpleItemVM>.Enumerator enumerator = topicTypes.GetEnumerator();
			m_topicTypesItems = new global::System.Collections.ObjectModel.ObservableCollection<global::Welvidor.WPFAPI.ViewModels.SimpleItemVM>();
			try
			{
				while (enumerator.MoveNext())
				{
					simpleItemVM = enumerator.Current;
					m_topicTypesItems.Add(simpleItemVM);
				}
			}
			finally
			{
				((System.IDisposable)enumerator).Dispose();
			}
			System.GC.KeepAlive(this);
			return m_topicTypesItems;
		}

		/// <summary>
		/// Status counterpart of createTopicTypesList, with the same replace-copy-return steps on
		/// m_topicStatusItems.
		/// </summary>
		protected ObservableCollection<global::Welvidor.WPFAPI.ViewModels.SimpleItemVM> createTopicStatusList(List<global::Welvidor.WPFAPI.ViewModels.SimpleItemVM> topicStatus)
		{
			global::Welvidor.WPFAPI.ViewModels.SimpleItemVM simpleItemVM = null;
			global::System.Collections.Generic.List<global::Welvidor.WPFAPI.ViewModels.SimpleItemVM>.Enumerator enumerator = topicStatus.GetEnumerator();
			m_topicStatusItems = new global::System.Collections.ObjectModel.ObservableCollection<global::Welvidor.WPFAPI.ViewModels.SimpleItemVM>();
			try
			{
				while (enumerator.MoveNext())
				{
					simpleItemVM = enumerator.Current;
					m_topicStatusItems.Add(simpleItemVM);
				}
			}
			finally
			{
				((System.IDisposable)enumerator).Dispose();
			}
			System.GC.KeepAlive(this);
			return m_topicStatusItems;
		}
		/// <summary>
		/// A new Guid on every load, so the id is never the same between sessions.
		/// </summary>
		/// <summary>
		/// Fills the editable lists with the given topic types and statuses.
		/// </summary>
		public void init(List<string> topicTypes, List<string> topicStatus)
		{
			// Types are set before statuses. If topicStatus is null, the types list has already
			// been replaced when the exception is thrown.
			topicTypesList = createTopicTypesList(topicTypes.ConvertAll(text => new global::Welvidor.WPFAPI.ViewModels.SimpleItemVM(text)));
			topicStatusList = createTopicStatusList(topicStatus.ConvertAll(text => new global::Welvidor.WPFAPI.ViewModels.SimpleItemVM(text)));
		}

		/// <summary>
		/// Runs once, before the type is first used, so m_settingsVmId holds one Guid string shared
		/// by all instances for that run.
		/// </summary>
		static CRevBcfManagerSettingsVM()
		{
			global::System.Guid g = global::System.Guid.NewGuid();
			m_settingsVmId = g.ToString();
		}
	}
}
