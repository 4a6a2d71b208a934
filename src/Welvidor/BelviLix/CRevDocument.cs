/*
 * Wraps a Revit document in an object that exposes its levels, parameter bindings and project
 * information, plus a set of named string settings kept by a CRevElementSettings object built on
 * the project information element. A static list holds one wrapper per open project document. get
 * finds or creates a wrapper, open creates one and registers two updaters with fresh ids, and
 * close or resetCache unregisters those updaters, removes the wrapper and disposes it. Each
 * wrapper records the id Revit passes when its document starts closing, so close can later match
 * it by that id. Typed properties convert the stored strings to and from bools, ints, lists and
 * strings, using defaults when a value is missing.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.DB.ExtensibleStorage;

using Welvidor.RevitAPI.Element;
using Welvidor.RevitCommonUtils;
using Welvidor.BelviLix.Common.Data;

namespace Welvidor.BelviLix
{
	public partial class CRevDocument : IDisposable
	{
		#region Properties

		/// <summary>
		/// The transaction is only stored and handed back here; this class neither starts nor ends
		/// it.
		/// </summary>
		public Transaction activeTransaction
		{
			get
			{
				Transaction _ret = m_activeTr;
				return _ret;
			}
			set { m_activeTr = value; }
		}
		public List<Level> allLevels
		{
			get
			{
				FilteredElementCollector _levelCollector = null;
				IEnumerator<Element> _allHostLevels = null;
				
				Element _hostLevel = null;
				Level _level = null;
				
				ICollection<Element> _allLevels = null;
				
				List<Level> _levels;
				
				_levels = new List<Level>();
				
				// Builds a new list on every read; entries that are null or are not a Level are
				// skipped, so the result holds only Level objects and is empty when the document
				// has none.
				_levelCollector = new FilteredElementCollector(m_doc);
				
				_allLevels = _levelCollector.OfClass(typeof(Level)).ToElements();
				
				if (_allLevels != null)
				{
					_allHostLevels = _allLevels.GetEnumerator();
					
					try
					{
						while (_allHostLevels.MoveNext())
						{
							_hostLevel = _allHostLevels.Current;
							
							if (_hostLevel == null)
							{
								continue;
							}
							
							_level = _hostLevel as Level;
							
							if (_level == null)
							{
								continue;
							}
							
							_levels.Add(_level);
						}
					}
					finally
					{
						// The enumerator is disposed in finally so it is released even if the loop
						// throws part way.
						if (_allHostLevels != null)
						{
							_allHostLevels.Dispose();
						}
					}
				}
				GC.KeepAlive(this);
				return _levels;
			}
		}
		public Document document
		{
			get
			{
				Document _ret = m_doc;
				return _ret;
			}
		}

		/// <summary>
		/// Returns the document's ProjectInformation, which is also the element the constructor
		/// passes to the settings object through dataCarrier.
		/// </summary>
		public Element infoElement
		{
			get
			{
				if (m_doc == null)
					throw new ArgumentException("m_doc is null");

				ProjectInfo _info = m_doc.ProjectInformation;
				GC.KeepAlive(this);
				return _info;
			}
		}
		public bool isCentral
		{
			get
			{
				bool _ret = m_doc.IsCentral();
				GC.KeepAlive(this);
				return _ret;
			}
		}

		public List<InternalDefinition> parameterDefinitions
		{
			get
			{
				InternalDefinition _definition;
				DefinitionBindingMapIterator _iterator;

				List<InternalDefinition> _parameterDefinitions;

				_parameterDefinitions = new List<InternalDefinition>();
				
				// Walks the document's parameter bindings and keeps only keys that are internal
				// definitions, still valid and visible; any other definition type becomes null
				// through the as cast and is dropped.
				_iterator = m_doc.ParameterBindings.ForwardIterator();
				while (_iterator.MoveNext())
				{
					_definition = _iterator.Key as InternalDefinition;
					if (_definition != null && _definition.IsValidObject && _definition.Visible)
					{
						_parameterDefinitions.Add(_definition);
					}
				}

				GC.KeepAlive(this);
				return _parameterDefinitions;
			}
		}

		public CRevElementSettings settings
		{
			get
			{
				CRevElementSettings _ret = m_settings;
				return _ret;
			}
		}

		public string title
		{
			get
			{
				if (m_doc == null)
					throw new ArgumentException("m_doc is null");

				string _title = getTitle(m_doc);
				GC.KeepAlive(this);
				return _title;
			}
		}
		public string versionSaved
		{
			get
			{
				if (infoElement == null)
				{
					return "";
				}

				// The version starts as an empty string, so that is the result unless the
				// parameter lookup assigns something through the ref argument.
				string _version = "";
				using (CElementParameters _params = new CElementParameters(infoElement))
				{
					_params.tryGetValue<string>(CSharedParamId.PROJECTINFO_SAVED_VERSION, ref _version);
				}

				GC.KeepAlive(this);
				return _version;
			}
		}
		/// <summary>
		/// Created from the document on first read and reused after that; releaseResources disposes
		/// and clears it, so a later read creates a fresh one.
		/// </summary>
		public CRevVirtualProjectHandling virtualData
		{
			get
			{
				if (m_virtualData == null)
				{
					m_virtualData = new CRevVirtualProjectHandling(m_doc);
				}

				CRevVirtualProjectHandling _ret = m_virtualData;
				return _ret;
			}
			set { m_virtualData = value; }
		}
		public string linkedProjectId
		{
			get
			{
				string _projectId;
				
				DataStorage _dataStorage = null;
				
				_projectId = null;
				
				Guid _schemaId = CRevElementSettings.schemaId();
				
				// Looks for a DataStorage element with the settings schema id and the project-id
				// name; when none exists the result is null, not an empty string.
				_dataStorage = m_doc.DataStorageByName(_schemaId, DataStorageNames.SchemaProjectId);
				
				_projectId = null;
				
				if (_dataStorage != null)
				{
					CRevElementSettings _settings = new CRevElementSettings(_dataStorage);
					
					_projectId = _settings.value(CRevSettingNames.SchemaProjectId);
				}

				GC.KeepAlive(this);
				return _projectId;
			}
		}
		public unsafe CRevProjectImageManager projectImageManager
		{
			get
			{
				// A new image manager is built on every read from the virtual data's project, and
				// that virtual data is itself created on demand.
				CRevProjectImageManager _ret = new CRevProjectImageManager(virtualData.project);
				GC.KeepAlive(this);
				return _ret;
			}
		}

		public unsafe CRevProjectImageManager datasetImageManager
		{
			get
			{
				// Unlike projectImageManager, this manager is created once from the dataset
				// project and cached for the wrapper's lifetime.
				if (m_datasetImageMngr == null)
				{
					m_datasetImageMngr = new CRevProjectImageManager(datasetProject());
				}

				CRevProjectImageManager _ret = m_datasetImageMngr;
				return _ret;
			}
		}
		public bool tagOnPlacement
		{
			get
			{
				string _tagOnPlacement;
				
				_tagOnPlacement = null;
				_tagOnPlacement = m_settings.value(CRevDocumentUtil.TAG_ON_PLACEMENT_SETTING);
				
				// Any non-empty stored text reads as true; the setter writes "1" or an empty
				// string, so false and never-set read the same way.
				bool _ret = !string.IsNullOrEmpty(_tagOnPlacement);
				GC.KeepAlive(this);
				return _ret;
			}
			set
			{
				string _tagOnPlacement;
				
				if (value)
				{
					_tagOnPlacement = "1";
				}
				else
				{
					_tagOnPlacement = "";
				}
				m_settings.setValue(CRevDocumentUtil.TAG_ON_PLACEMENT_SETTING, _tagOnPlacement);

				GC.KeepAlive(this);
			}
		}

		public string marketArea
		{
			get
			{
				string _marketArea;
				
				_marketArea = null;
				_marketArea = m_settings.value(CRevDocumentUtil.MARKET_AREA_SETTING);
				// A missing setting reads as empty and a null assignment is stored as empty, so
				// callers never receive null.
				if (_marketArea == null)
				{
					_marketArea = string.Empty;
				}

				GC.KeepAlive(this);
				return _marketArea;
			}
			set
			{
				if (value == null)
				{
					value = string.Empty;
				}

				m_settings.setValue(CRevDocumentUtil.MARKET_AREA_SETTING, value);

				GC.KeepAlive(this);

			}
		}
		public int ventStandard
		{
			get
			{
				string _ventStandard;
				
				_ventStandard = null;
				_ventStandard = m_settings.value(CRevSettingNames.VentStandardSetting);
				
				// Missing or empty reads as 0; stored text that is not a whole number makes
				// Convert.ToInt32 throw a FormatException. The setter stores the number as text,
				// for example 2 becomes "2".
				if (string.IsNullOrEmpty(_ventStandard))
				{
					GC.KeepAlive(this);
					return 0;
				}

				int _ret = Convert.ToInt32(_ventStandard);
				GC.KeepAlive(this);
				return _ret;
			}
			set
			{
				m_settings.setValue(CRevSettingNames.VentStandardSetting, Convert.ToString(value));

				GC.KeepAlive(this);
			}
		}
		public int pipingStandard
		{
			get
			{
				string _val;
				
				_val = null;
				_val = m_settings.value(CRevSettingNames.PipingStandardSetting);
				
				if (string.IsNullOrEmpty(_val))
				{
					GC.KeepAlive(this);
					return 0;
				}

				int _ret = Convert.ToInt32(_val);
				GC.KeepAlive(this);
				return _ret;
			}
			set
			{
				m_settings.setValue(CRevSettingNames.PipingStandardSetting, Convert.ToString(value));

				GC.KeepAlive(this);
			}
		}
		public int domesticWaterStandard
		{
			get
			{
				
				string _val;
				
				_val = null;
				_val = m_settings.value(CRevSettingNames.DomesticWaterStandardSetting);
				
				// The defaults differ per standard: this one and sewer, gas and sound level read
				// as 1 when unset, sprinkler reads as 2, and vent, piping and circulation read as
				// 0.
				if (string.IsNullOrEmpty(_val))
				{
					GC.KeepAlive(this);
					return 1;
				}

				int _ret = Convert.ToInt32(_val);
				GC.KeepAlive(this);
				return _ret;
			}
			set
			{
				m_settings.setValue(CRevSettingNames.DomesticWaterStandardSetting, Convert.ToString(value));

				GC.KeepAlive(this);
			}
		}
		public int circulationWaterStandard
		{
			get
			{
				string _val;
				int _ret;
				
				_val = null;
				_val = m_settings.value(CRevSettingNames.CirculationWaterStandardSetting);
				
				// When the domestic water standard reads as 3, the stored circulation value is
				// ignored and 101 is returned. Because domestic water reads as 1 when unset, a
				// document with no domestic setting never takes this branch.
				if (domesticWaterStandard == 3)
				{
					return 101;
				}
				if (string.IsNullOrEmpty(_val))
				{
					GC.KeepAlive(this);
					return 0;
				}

				_ret = Convert.ToInt32(_val);
				GC.KeepAlive(this);
				return _ret;
			}
			set
			{
				m_settings.setValue(CRevSettingNames.CirculationWaterStandardSetting, Convert.ToString(value));

				GC.KeepAlive(this);
			}
		}
		public int sewerStandard
		{
			get
			{
				string _val;
				
				_val = null;
				_val = m_settings.value(CRevSettingNames.SewerStandardSetting);
				
				if (string.IsNullOrEmpty(_val))
				{
					GC.KeepAlive(this);
					return 1;
				}

				int _ret = Convert.ToInt32(_val);
				GC.KeepAlive(this);
				return _ret;
			}
			set
			{
				m_settings.setValue(CRevSettingNames.SewerStandardSetting, Convert.ToString(value));

				GC.KeepAlive(this);
			}
		}
		public int sprinklerStandard
		{
			get
			{
				string _val;
				
				_val = null;
				_val = m_settings.value(CRevSettingNames.SprinklerStandardSetting);
				
				if (string.IsNullOrEmpty(_val))
				{
					GC.KeepAlive(this);
					return 2;
				}

				int _ret = Convert.ToInt32(_val);
				GC.KeepAlive(this);
				return _ret;
			}
			set
			{
				m_settings.setValue(CRevSettingNames.SprinklerStandardSetting, Convert.ToString(value));

				GC.KeepAlive(this);
			}
		}
		public int gasStandard
		{
			get
			{
				string _val;
				
				_val = null;
				_val = m_settings.value(CRevSettingNames.GasStandardSetting);
				
				if (string.IsNullOrEmpty(_val))
				{
					GC.KeepAlive(this);
					return 1;
				}

				int _ret = Convert.ToInt32(_val);
				GC.KeepAlive(this);
				return _ret;
			}
			set
			{
				m_settings.setValue(CRevSettingNames.GasStandardSetting, Convert.ToString(value));

				GC.KeepAlive(this);
			}
		}
		public bool isSprinklerCalculationDataDisabled
		{
			get
			{
				string _sprinklerDisabled;
				
				_sprinklerDisabled = null;
				// All of the boolean flags in this region share one encoding: "1" when set, an
				// empty string when cleared, and any non-empty text reads as true.
				_sprinklerDisabled = m_settings.value(CRevSettingNames.SprinklerCalculationDataDisabled);
				
				bool _ret = !string.IsNullOrEmpty(_sprinklerDisabled);
				GC.KeepAlive(this);
				return _ret;
			}
			set
			{
				string _sprinklerDisabled;
				
				if (value)
					_sprinklerDisabled = "1";
				else
					_sprinklerDisabled = "";

				m_settings.setValue(CRevSettingNames.SprinklerCalculationDataDisabled, _sprinklerDisabled);

				GC.KeepAlive(this);
			}
		}
		public bool isSimplifiedDpCalculationEnabled
		{
			get
			{
				string _dpCalculationEnabled;
				
				_dpCalculationEnabled = null;
				_dpCalculationEnabled = m_settings.value(CRevSettingNames.SimplifiedDpCalculationEnabled);
				
				bool _ret = !string.IsNullOrEmpty(_dpCalculationEnabled);
				GC.KeepAlive(this);
				return _ret;
			}
			set
			{
				string _dpCalculationEnabled;
				
				if (value)
					_dpCalculationEnabled = "1";
				else
					_dpCalculationEnabled = "";

				m_settings.setValue(CRevSettingNames.SimplifiedDpCalculationEnabled, _dpCalculationEnabled);

				GC.KeepAlive(this);
			}
		}
		public bool useZetaValue
		{
			get
			{
				string _useZetaValue;
				
				_useZetaValue = null;
				_useZetaValue = m_settings.value(CRevSettingNames.UseZetaValue);
				
				bool _ret = !string.IsNullOrEmpty(_useZetaValue);
				GC.KeepAlive(this);
				return _ret;
			}
			set
			{
				string _useZetaValue;
				
				if (value)
					_useZetaValue = "1";
				else
					_useZetaValue = "";

				m_settings.setValue(CRevSettingNames.UseZetaValue, _useZetaValue);

				GC.KeepAlive(this);
			}
		}

		public bool includeDrawnRootLength
		{
			get
			{
				string _includeDrawnRootLenght;
				
				_includeDrawnRootLenght = null;
				_includeDrawnRootLenght = m_settings.value(CRevSettingNames.IncludeDrawnRootLength);
				
				bool _ret = !string.IsNullOrEmpty(_includeDrawnRootLenght);
				GC.KeepAlive(this);
				return _ret;
			}
			set
			{
				string _includeDrawnRootLenght;
				
				if (value)
				{
					_includeDrawnRootLenght = "1";
				}
				else
				{
					_includeDrawnRootLenght = "";
				}

				m_settings.setValue(CRevSettingNames.IncludeDrawnRootLength, _includeDrawnRootLenght);

				GC.KeepAlive(this);
			}
		}

		public bool isIncludeLenFromPacketStartToPanel
		{
			get
			{
				string _includeLenFromPacketStartToPanel;
				
				_includeLenFromPacketStartToPanel = null;
				_includeLenFromPacketStartToPanel = m_settings.value(CRevSettingNames.IsIncludeLenFromPacketStartToPanel);
				
				bool _ret = !string.IsNullOrEmpty(_includeLenFromPacketStartToPanel);
				GC.KeepAlive(this);
				return _ret;
			}
			set
			{
				string _includeLenFromPacketStartToPanel;
				
				if (value)
				{
					_includeLenFromPacketStartToPanel = "1";
				}
				else
				{
					_includeLenFromPacketStartToPanel = "";
				}

				m_settings.setValue(CRevSettingNames.IsIncludeLenFromPacketStartToPanel, _includeLenFromPacketStartToPanel);

				GC.KeepAlive(this);
			}
		}

		public string projectFolderSettings
		{
			get
			{
				string _folder;
				
				_folder = null;
				_folder = m_settings.value(CRevSettingNames.ProjectFolderSettings);
				if (_folder == null)
				{
					_folder = string.Empty;
				}

				GC.KeepAlive(this);
				return _folder;
			}
			set
			{
				if (value == null)
				{
					value = string.Empty;
				}

				m_settings.setValue(CRevSettingNames.ProjectFolderSettings, value);

				GC.KeepAlive(this);

			}
		}

		public int soundLevelFilter
		{
			get
			{
				
				string _soundLvlFilter;
				
				_soundLvlFilter = null;
				_soundLvlFilter = m_settings.value(CRevSettingNames.SoundLevelFilter);
				
				if (string.IsNullOrEmpty(_soundLvlFilter))
				{
					GC.KeepAlive(this);
					return 1;
				}

				int _ret = Convert.ToInt32(_soundLvlFilter);
				GC.KeepAlive(this);
				return _ret;
			}
			set
			{
				m_settings.setValue(CRevSettingNames.SoundLevelFilter, Convert.ToString(value));

				GC.KeepAlive(this);
			}
		}

		public bool useRoomAttenuation
		{
			get
			{
				string _useRoomAtt;
				
				_useRoomAtt = null;
				_useRoomAtt = m_settings.value(CRevSettingNames.UseRoomAttenuation);
				
				// Unlike the other flags, this one reads as true when unset and is stored as "1"
				// or "0". Only the exact text "0" reads as false, so "1" or any other text reads
				// as true.
				if (string.IsNullOrEmpty(_useRoomAtt))
				{
					GC.KeepAlive(this);
					return true;
				}
				
				bool _ret = !_useRoomAtt.Equals("0");
				GC.KeepAlive(this);
				return _ret;
			}
			set
			{
				string _useRoomAtt;
				
				if (value) 
				{
					_useRoomAtt = "1";
				}
				else 
				{
					_useRoomAtt = "0";
				}
				
				m_settings.setValue(CRevSettingNames.UseRoomAttenuation, _useRoomAtt);

				GC.KeepAlive(this);
			}
		}

		public string pressureDropCategorySettings
		{
			get 
			{
				string _category;
				
				_category = null;
				_category = m_settings.value(CRevSettingNames.PressureDropCategorySettings);
				if (_category == null) 
				{
					_category = string.Empty;
				}

				GC.KeepAlive(this);
				return _category;
			}
			set 
			{
				if (value == null) 
				{
					value = string.Empty;
				}
				m_settings.setValue(CRevSettingNames.PressureDropCategorySettings, value);

				GC.KeepAlive(this);
			}
		}

		public List<string> userSharedParamFiles
		{
			get
			{
				bool _workaroundForBug__compiler = true;
				
				int _i;
				
				List<string> _files;
				
				string[] _fileArr;
				string _filesStr;
				
				char[] _sep;
				
				string[] _splitFilesStr;
				
				string _str;
				
				_splitFilesStr = null;
				
				_str = null;
				
				_files = new List<string>();
				_filesStr = m_settings.value(CRevSettingNames.UserSharedParamFiles);
				if (String.IsNullOrEmpty(_filesStr) == _workaroundForBug__compiler)
				{
					GC.KeepAlive(this);
					return _files;
				}
				
				_sep = new char[1];
				_sep[0] = ';';
				
				// The list is stored as one string joined with ';'. Splitting keeps empty pieces,
				// so "a.txt;;b.txt" reads back as three entries with an empty one in the middle,
				// and a path containing ';' comes back as two entries.
				_splitFilesStr = _filesStr.Split(_sep);
				
				_fileArr = _splitFilesStr;
				
				for (_i = 0; _i < _fileArr.Length; ++_i)
				{
					_str = _fileArr[_i];
					_files.Add(_str);
				}
				GC.KeepAlive(this);
				return _files;
			}
			set
			{
				string _filesStr = null;
				_filesStr = string.Empty;
				// A null or empty list is stored as an empty string, which the getter turns back
				// into an empty list.
				if (value != null && value.Count > 0)
				{
					_filesStr = string.Join(";", value.ToArray());
				}
				m_settings.setValue(CRevSettingNames.UserSharedParamFiles, _filesStr);

				GC.KeepAlive(this);
			}
		}
		public string symbolFolder
		{
			get
			{
				string _symbolFolder;
				
				_symbolFolder = null;
				_symbolFolder = m_settings.value(CRevSettingNames.ProjectSymbolFolder);
				if (_symbolFolder == null)
				{
					_symbolFolder = string.Empty;
				}

				GC.KeepAlive(this);
				return _symbolFolder;
			}
			set
			{
				if (value == null)
				{
					value = string.Empty;
				}

				m_settings.setValue(CRevSettingNames.ProjectSymbolFolder, value);

				GC.KeepAlive(this);

			}
		}
		public bool symbolFolderOverride
		{
			get
			{
				string _keepSymbolFolder;
				
				_keepSymbolFolder = null;
				_keepSymbolFolder = m_settings.value(CRevSettingNames.SymbolFolderOverride);
				
				bool _ret = !string.IsNullOrEmpty(_keepSymbolFolder);
				GC.KeepAlive(this);
				return _ret;
			}
			set
			{
				string _keepSymbolFolder;
				
				if (value)
				{
					_keepSymbolFolder = "1";
				}
				else
				{
					_keepSymbolFolder = "";
				}

				m_settings.setValue(CRevSettingNames.SymbolFolderOverride, _keepSymbolFolder);

				GC.KeepAlive(this);
			}
		}
		#endregion

		#region Methods
		public CRevDatasetSource datasetSource()
		{
			CRevDatasetSource _ret = new CRevDatasetSource(m_doc);
			return _ret;
		}
		/// <summary>
		/// Runs its own transaction named "Delete element", so it may only be called where the
		/// document can be modified and no other transaction is open on it.
		/// </summary>
		public void deleteElement(ElementId eId)
		{
			Transaction _t = null;
			
			using (Transaction _tr = new Transaction(m_doc, "Delete element"))
			{
				_t = _tr;
				_t.Start();
				m_doc.Delete(eId);
				_t.Commit();
			}
			GC.KeepAlive(this);
		}
		public bool getOpenUserWorksets(ref List<Workset> worksets, ref WorksetId activeWorksetId)
		{
			// Both arguments are overwritten, with the user worksets and the active workset id;
			// the result is true only when at least one workset came back.
			worksets = m_doc.GetWorksets(WorksetKind.UserWorkset, true, out activeWorksetId);
			bool _ret = worksets.Count > 0;
			GC.KeepAlive(this);
			return _ret;
		}
		/// <summary>
		/// Null arguments throw. Any exception from FetchElement is swallowed and counted as
		/// invalid, as is a null result, so false covers both a missing element and a failed
		/// lookup.
		/// </summary>
		public static bool isValidElement(Autodesk.Revit.DB.Document doc, ElementId elemId)
		{
			if (doc == null)
				throw new ArgumentNullException("doc");

			if (elemId == null)
				throw new ArgumentNullException("elemId");

			Element _element = null;

			try
			{
				_element = doc.FetchElement<Element>(elemId);
			}
			catch (Exception)
			{
				return false;
			}

			if (_element == null)
				return false;

			return true;
		}
		public bool isValidElement(ElementId elemId)
		{
			bool _ret = isValidElement(m_doc, elemId);
			GC.KeepAlive(this);
			return _ret;
		}
		/// <summary>
		/// Clears the registry for every document, not just this one. Each wrapper has its updaters
		/// unregistered and is disposed before it is dropped.
		/// </summary>
		public void resetCache()
		{
			// Walks from the end so each removal does not shift the entries still to be visited.
			// Exceptions from one entry are swallowed so the rest are still cleaned up, and the
			// final Clear drops any entry whose removal threw before RemoveAt.
			for (int _index = sm_docs.Count - 1; _index >= 0; --_index)
			{
				try
				{
					deleteDocumentAt(_index);
				}
				catch (Exception)
				{
				}
			}
			sm_docs.Clear();

			GC.KeepAlive(this);
		}
		/// <summary>
		/// The three overloads only forward to the settings object's save, with or without a
		/// transaction name and a status output.
		/// </summary>
		public void saveSettings(string transName, ref TransactionStatus status)
		{
			m_settings.save(transName, ref status);

			GC.KeepAlive(this);
		}
		public void saveSettings(string transName)
		{
			m_settings.save(transName);

			GC.KeepAlive(this);
		}
		public void saveSettings()
		{
			m_settings.save();

			GC.KeepAlive(this);
		}
		/// <summary>
		/// Returns early when a wrapper for this document already exists, so repeated calls do not
		/// add a second wrapper or register the updaters twice.
		/// </summary>
		public static void open(Autodesk.Revit.DB.Document doc)
		{
			if (doc == null)
				throw new ArgumentException("doc is null");

			CRevDocument _CRevDoc = getDocument(doc);
			if (_CRevDoc != null)
				return;

			_CRevDoc = createDocument(doc);
			if (_CRevDoc == null)
				throw new InvalidOperationException("Document object is not available");

			_CRevDoc.registerUpdaters();
		}
		/// <summary>
		/// Matches wrappers by the id recorded in OnDocumentClosing. Since m_closingId starts at 0,
		/// passing 0 matches every wrapper whose closing event has not fired.
		/// </summary>
		public static void close(int closingId)
		{
			deleteDocument(closingId);
		}
		public static void close(Autodesk.Revit.DB.Document doc)
		{
			if (doc == null)
				throw new ArgumentException("doc is null");

			deleteDocument(doc);
		}
		/// <summary>
		/// Family documents get no wrapper and yield null. Otherwise the existing wrapper is
		/// returned, or one is created through open, which also registers its updaters.
		/// </summary>
		public static CRevDocument get(Autodesk.Revit.DB.Document doc)
		{
			CRevDocument _CRevDoc = null;

			if (doc == null)
				throw new ArgumentException("doc is null");
				
			if (doc.IsFamilyDocument)
			{
				return null;
			}

			_CRevDoc = getDocument(doc);
			if (_CRevDoc == null)
			{
				open(doc);
				_CRevDoc = getDocument(doc);
				if (_CRevDoc == null)
					throw new InvalidOperationException("Document object is not available");
			}
			return _CRevDoc;
		}
		/// <summary>
		/// Decides by ProjectInformation alone: a null value is taken to mean a family document.
		/// </summary>
		public static bool isFamilyDocument(Autodesk.Revit.DB.Document doc)
		{
			if (doc.ProjectInformation == null)
			{
				// This is family document
				return true;
			}

			// This is project document
			return false;
		}

		/// <summary>
		/// Strips the extension from the title, so "Tower.rvt" gives "Tower", and a title without
		/// an extension is returned unchanged.
		/// </summary>
		public static string getTitle(Autodesk.Revit.DB.Document doc)
		{
			if (doc == null)
				throw new ArgumentException("document is null");
			
			string _title = System.IO.Path.GetFileNameWithoutExtension(doc.Title);
			return _title;
		}

		/// <summary>
		/// Releases the native and virtual project data, then suppresses finalization because that
		/// cleanup has already run.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
			GC.KeepAlive(this);
		}
		#endregion

		#region Overrides

		#endregion

		#region Constructor and destructor
		/// <summary>
		/// m_doc must be assigned first, because the settings object is built from dataCarrier,
		/// which reads the project information through m_doc. The closing handler is attached here
		/// so each wrapper records the closing id of its own document.
		/// </summary>
		protected CRevDocument(Autodesk.Revit.DB.Document doc)
		{
			m_doc = doc;
			m_typeChangeUpdater = null;
			m_prodModelUpdater = null;
			m_datasetImageMngr = null;

			m_settings = new CRevElementSettings(dataCarrier);

			unsafe
			{
				m_datasetPrj = null;
			}

			m_closingId = 0;
			m_doc.DocumentClosing += new EventHandler<DocumentClosingEventArgs>(OnDocumentClosing);
			GC.KeepAlive(this);
		}
		#endregion

		#region Private data

		#region Properties
		private Element dataCarrier
		{
			get { return this.infoElement; }
		}
		#endregion

		#region Methods
		/// <summary>
		/// Only adds to the registry; callers must check getDocument first, as open does, or the
		/// same document gets a second wrapper.
		/// </summary>
		protected static CRevDocument createDocument(Autodesk.Revit.DB.Document doc)
		{
			if (doc == null)
				throw new ArgumentException("doc is null");

			CRevDocument _doc = new CRevDocument(doc);
			sm_docs.Add(_doc);
			return _doc;
		}
		/// <summary>
		/// Both overloads delete every matching wrapper and swallow any exception, so a failure
		/// during the scan ends it without reporting.
		/// </summary>
		protected static void deleteDocument(int closingId)
		{
			try
			{
				for (int _index = 0; _index < sm_docs.Count; ++_index)
				{
					if (sm_docs[_index].m_closingId == closingId)
					{
						deleteDocumentAt(_index);
					}
				}
			}
			catch(Exception)
			{
			}
		}
		protected static void deleteDocument(Autodesk.Revit.DB.Document doc)
		{
			if (doc == null)
				throw new ArgumentException("doc is null");

			try
			{
				for (int _index = 0; _index < sm_docs.Count; ++_index)
				{
					if (sm_docs[_index].document.Equals(doc))
					{
						deleteDocumentAt(_index);
					}
				}
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// The order matters: the updaters are unregistered first, then the wrapper is removed from
		/// the list and disposed by the empty using block. An index past the end does nothing.
		/// </summary>
		private static void deleteDocumentAt(int index)
		{
			CRevDocument _doc = null;

			if (sm_docs.Count > index)
			{
				_doc = sm_docs[index];
				_doc.unregisterUpdaters();
				sm_docs.RemoveAt(index);
				using (_doc)
				{
				}
			}
		}
		private static CRevDocument getDocument(Autodesk.Revit.DB.Document doc)
		{
			CRevDocument _doc;

			if (doc == null)
				throw new ArgumentException("doc is null");

			for (int _t = 0; (_t < sm_docs.Count); ++_t)
			{
				try
				{
					// If comparing an entry throws, that entry is removed. When deleteDocumentAt
					// fails before its RemoveAt, the unchanged count reveals this and the entry is
					// removed directly. Decrementing _t makes the loop revisit the slot that now
					// holds the next entry.
					if (sm_docs[_t].document.Equals(doc))
					{
						_doc = sm_docs[_t];
						return _doc;
					}
				}
				catch (Exception)
				{
					int _count = sm_docs.Count;
					try
					{
						deleteDocumentAt(_t);
					}
					catch (Exception)
					{
						if (_count == sm_docs.Count)
							sm_docs.RemoveAt(_t);
					}
					_t--;
				}
			}

			return null;
		}
		/// <summary>
		/// Called only from open, once per new wrapper; unregisterUpdaters undoes both
		/// registrations in the same order when the wrapper is deleted.
		/// </summary>
		private void registerUpdaters()
		{
			registerTypeChangeUpdater();
			registerProductionModelUpdater();
		}

		private void unregisterUpdaters()
		{
			unregisterTypeChangeUpdater();
			unregisterProductionModelUpdater();
		}
		private void registerTypeChangeUpdater()
		{
			UpdaterId _updaterId = null;

			if (m_typeChangeUpdater == null)
			{
				// A fresh GUID for each registration gives every wrapper its own updater id under
				// the active add-in; the null check stops a second call from registering again.
				Guid _typeChangeUpdaterGuid = System.Guid.NewGuid();
				_updaterId = new UpdaterId(m_doc.Application.ActiveAddInId, _typeChangeUpdaterGuid);
				m_typeChangeUpdater = new CRevTypeChangeUpdater(_updaterId);
				m_typeChangeUpdater.registerUpdater(m_doc);
			}
			GC.KeepAlive(this);
		}
		private void unregisterTypeChangeUpdater()
		{
			if (m_typeChangeUpdater != null)
			{
				// Disposing the updater unregisters it from Revit; the field is cleared so that
				// registerTypeChangeUpdater creates a new one afterwards.
				using (m_typeChangeUpdater)
				{
				}
				m_typeChangeUpdater = null;
			}
			GC.KeepAlive(this);
		}
		private void registerProductionModelUpdater()
		{
			UpdaterId _updaterId = null;

			// Follows the same pattern as the type change updater, except that it also adds a
			// trigger after registering.
			if (m_prodModelUpdater == null)
			{
				Guid _updaterGuid = System.Guid.NewGuid();
				_updaterId = new UpdaterId(m_doc.Application.ActiveAddInId, _updaterGuid);
				m_prodModelUpdater = new CRevProductionModelUpdater(_updaterId);
				m_prodModelUpdater.registerUpdater(m_doc);
				// It copies sizes onto taps as they are added: fittings added to the model trigger it.
				m_prodModelUpdater.addTrigger(new ElementMulticategoryFilter(new List<BuiltInCategory> { BuiltInCategory.OST_DuctFitting, BuiltInCategory.OST_PipeFitting }), CRevUpdater.CRevChangeTypeFlag.addChange);
			}
			GC.KeepAlive(this);
		}
		private void unregisterProductionModelUpdater()
		{
			if (m_prodModelUpdater != null)
			{
				using (m_prodModelUpdater)
				{
				}
				m_prodModelUpdater = null;
			}
			GC.KeepAlive(this);
		}
		private unsafe void releaseResources()
		{
			CRevVirtualProjectHandling _virtualData;

			// Frees the native dataset project and clears the pointer, so a second Dispose does
			// not free it again; the virtual project data is disposed and cleared in the same way.
			if (m_datasetPrj != null)
			{
				CMrvProject* _prj = m_datasetPrj;
				if (_prj != null)
				{
					MrvNative.deleteProject(_prj, 1u);
				}
				m_datasetPrj = null;
			}

			if (m_virtualData != null)
			{
				_virtualData = m_virtualData;
				if (_virtualData != null)
				{
					_virtualData.Dispose();
				}
				m_virtualData = null;
			}
		}

		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			// Resources are released only on the explicit path, when disposing is true.
			if (disposing)
			{
				releaseResources();
			}
		}


		#endregion

		#region Event handlers
		private void OnDocumentClosing(Object sender, DocumentClosingEventArgs e)
		{
			// Stores Revit's id for the closing document so that close(int) can later find this
			// wrapper by that id.
			m_closingId = e.DocumentId;
			GC.KeepAlive(this);
		}
		#endregion

		#region Fields
		private CRevElementSettings m_settings;
		private Autodesk.Revit.DB.Document m_doc;
		private int m_closingId;
		private Transaction m_activeTr;
		private CRevTypeChangeUpdater m_typeChangeUpdater;
		private CRevProductionModelUpdater m_prodModelUpdater;
		private unsafe CMrvProject* m_datasetPrj;
		private unsafe CMrvProject* m_virtualPrj;
		private CRevProjectImageManager m_datasetImageMngr;
		private CRevVirtualProjectHandling m_virtualData;

		/// <summary>
		/// Static, so every wrapper and every static method shares the same list of per-document
		/// wrappers.
		/// </summary>
		private static readonly List<CRevDocument> sm_docs = new List<CRevDocument>();
		#endregion
		#endregion
	}
}
