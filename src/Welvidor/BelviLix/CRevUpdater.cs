using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Autodesk.Revit.Exceptions;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitCommonUtils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Welvidor.RevitAPI.Common;

namespace Welvidor.BelviLix
{
  /// <summary>
  /// Base class for updaters.
  /// </summary>
  public partial class CRevUpdater : IUpdater, IDisposable
  {
    /// <summary>
    /// Flags for change type creation. 
    /// </summary>
    [Flags]
    public enum CRevChangeTypeFlag
    {
      /// <summary>
      /// To get change type for added elements.
      /// </summary>
      addChange = 0x1,
      /// <summary>
      /// To get change type for deleted elements.
      /// </summary>
      delChange = 0x2,
      /// <summary>
      /// To get change type for any changes.
      /// </summary>
      anyChange = 0x4,
      /// <summary>
      /// To get change type for geometrical changes.
      /// </summary>
      geomChange = 0x8
    }

    #region member variables
    
    /// <summary>
    /// When true, Execute clears the UI selection and posts an Escape key press as soon as any
    /// element has been added.
    /// </summary>
    private bool m_addOnlyOneElement = false;

    /// <summary>
    /// List of element id's that are added to Revit document after changes in document.
    /// </summary>
    protected List<ElementId> m_addedElementIds;
    /// <summary>
    /// List of element id's that are deleted to Revit document after changes in document.
    /// </summary>
    protected List<ElementId> m_deletedElementIds;
    /// <summary>
    /// List of element id's that are modified to Revit document after changes in document.
    /// </summary>
    protected List<ElementId> m_modifiedElementIds;
    /// <summary>
    /// References to updater.
    /// </summary>
    protected UpdaterId m_updaterId;
    /// <summary>
    /// Referring to our Revit document.
    /// </summary>
    /// <remarks>This doesn't refer to any kind of active document, but rather our Revit document.</remarks>
    protected Document m_document;
    #endregion

    /// <summary>
    /// Constructor for updater.
    /// </summary>
    /// <param name="updaterId">Id of updater.</param>
    /// <param name="filter">Filter for updater.</param>
    /// <param name="cFlags">Change flag for updater.</param>
    public CRevUpdater(UpdaterId updaterId, ElementFilter filter, Enum cFlags) : this(updaterId)
    {
    }
    
    /// <summary>
    /// Constructor for updater.
    /// </summary>
    /// <param name="updaterId">Id of updater.</param>
    public CRevUpdater(UpdaterId updaterId)
    {
      // init must run in this constructor, because Execute and the property getters dereference
      // the three lists unguarded.
      m_updaterId = updaterId;
      init();
    }

    /// <summary>
    /// Free updater allocated data.
    /// </summary>
    private void freeUnmanagedData()
    {
      // Disposing unregisters the updater, so Revit stops calling Execute on an object that is
      // being torn down.
      unRegisterUpdater();
    }

    #region properties accessors
    /// <summary>
    /// Property has Element id's that are added to Revit document after changes in document.
    /// </summary>
    public List<ElementId> addedElementIds
    {
      get
      {
        // Only ids that still resolve to a valid element in the last seen document are returned;
        // ids deleted since being recorded are dropped.
        Element element;
        ElementId elementId;
        List<ElementId> checkElementId = null;

        elementId = null;
        element = null;
        checkElementId = new List<ElementId>();
        // The stored lists are never cleared here, so ids gather across every Execute call for as
        // long as this updater lives.
        foreach (ElementId addedId in m_addedElementIds)
        {
          elementId = addedId;
          element = m_document.GetElement(elementId);
          if (element != null && element.IsValidObject == true)
          {
            checkElementId.Add(elementId);
          }
        }
        GC.KeepAlive(this);
        return checkElementId;
      }
    }

    /// <summary>
    /// Property has Element id's that are deleted to Revit document after changes in document.
    /// </summary>
    public List<ElementId> deletedElementIds
    {
      get
      {
        return m_deletedElementIds;
      }
    }

    /// <summary>
    /// Property has Element id's that are modified to Revit document after changes in document.
    /// </summary>
    public List<ElementId> modifiedElementIds
    {
      get
      {
        return m_modifiedElementIds;
      }
    }

    /// <summary>
    /// Property has how many times element is added in updater.
    /// </summary>
    public bool addOnlyOneElement
    {
      get
      {
        return m_addOnlyOneElement;
      }
      set
      {
        m_addOnlyOneElement = value;
      }
    }
    #endregion


    /// <summary>
    /// Executes updaters functions for add, delete, modify & clear selection etc.
    /// </summary>
    /// <param name="data">Contains changes in model.</param>
    public virtual unsafe void Execute(UpdaterData data)
    {
      UIApplication uiapp;
      IEnumerator<ElementId> elementEnumerator = null;
      IEnumerator<ElementId> tmpEnum0;
      IEnumerator<ElementId> tmpEnum1;
      IEnumerator<ElementId> tmpEnum2;
      ElementId modifiedElementId;
      ElementId deletedElementId;
      ElementId addedElementId = null;

      tmpEnum2 = null;
      deletedElementId = null;
      tmpEnum1 = null;
      modifiedElementId = null;
      uiapp = null;
      // The document passed in UpdaterData is taken on every call, so m_document follows whichever
      // document fired the trigger.
      m_document = data.GetDocument();

      // It's important to NOT get the document from any outside source,
      // since changes made to the document will already take place
      // while the updater is executing.
      elementEnumerator = data.GetAddedElementIds().GetEnumerator();
      try
      {
        while (elementEnumerator.MoveNext() == true)
        {
          addedElementId = elementEnumerator.Current;
          m_addedElementIds.Add(addedElementId);
        }
      }
      finally
      {
        tmpEnum0 = elementEnumerator;
        tmpEnum0?.Dispose();
      }

      tmpEnum1 = data.GetDeletedElementIds().GetEnumerator();
      try
      {
        while (tmpEnum1.MoveNext() == true)
        {
          deletedElementId = tmpEnum1.Current;
          m_deletedElementIds.Add(deletedElementId);
        }
      }
      finally
      {
        tmpEnum2 = tmpEnum1;
        tmpEnum2?.Dispose();
      }

      tmpEnum0 = data.GetModifiedElementIds().GetEnumerator();
      try
      {
        while (tmpEnum0.MoveNext() == true)
        {
          modifiedElementId = tmpEnum0.Current;
          m_modifiedElementIds.Add(modifiedElementId);
        }
      }
      finally
      {
        tmpEnum1 = tmpEnum0;
        tmpEnum1?.Dispose();
      }

      // The count covers every Execute so far, so once anything has been added this branch also
      // runs on later calls that add nothing.
      if(m_addOnlyOneElement == true && m_addedElementIds.Count > 0)
      {
        uiapp = new UIApplication(m_document.Application);
        try
        {
          SelectionExtension.ClearSelection(uiapp.ActiveUIDocument.Selection);

          // Send an Escape key press to the add-in's message window when selection is cleared
          IntPtr hWindow = GalbeFenModule.activeAddIn.MsgWindowHandle;
          // 0x0100 is WM_KEYDOWN and 27 is the Escape virtual key code; PostMessageW queues the
          // message and does not wait for it to be handled.
          global::Module1.PostMessageW((HWND__*)hWindow.ToPointer(), 0x0100, 27, 0); // WM_KEYDOWN
        }
        finally
        {
          // The UIApplication wrapper is disposed even when clearing the selection or posting the
          // message throws.
          uiapp.Dispose();
        }
      } 
      
      GC.KeepAlive(this);
    }

    /// <summary>
    /// Returns additional information about the updater.
    /// </summary>
    /// <returns></returns>
    public virtual string GetAdditionalInformation()
    {
      string additionalInformation = "";
      return additionalInformation;
    }

    /// <summary>
    /// Returns the update ID this updater.
    /// </summary>
    /// <returns>Virtual function for UpdaterId.</returns>
    public virtual UpdaterId GetUpdaterId()
    {
      UpdaterId updaterId = m_updaterId;
      return updaterId;
    }

    /// <summary>
    /// Returns the updater name for this updater.
    /// </summary>
    /// <returns>Virtual function for updater name.</returns>
    public virtual string GetUpdaterName()
    {
      string updaterName = "BelviLix for Revit Updater";
      return updaterName;
    }

    /// <summary>
    /// Adds a trigger for the elements passing the filter on the changes the flags name; the
    /// updater must be registered first.
    /// </summary>
    public void addTrigger(ElementFilter filter, CRevChangeTypeFlag cFlags)
    {
      UpdaterRegistry.AddTrigger(m_updaterId, filter, changeTypeOf(cFlags));
    }

    /// <summary>
    /// Removes all triggers from updater.
    /// </summary>
    /// <returns>Returns <see langword="true"/> if successful.</returns>
    public bool removeAllTriggers()
    {
      try
      {
        // Revit throws InvalidOperationException, for example when the updater is not registered,
        // and that is turned into a false return.
        UpdaterRegistry.RemoveAllTriggers(m_updaterId); // no return value
        return true;
      }
      catch (Autodesk.Revit.Exceptions.InvalidOperationException)
      {
        return false;
      }
    }

    /// <summary>
    /// Registers BelviLix-specific updater and installs virtual functions for it given a document.
    /// </summary>
    /// <param name="doc">Revit document.</param>
    public virtual void registerUpdater(Document doc)
    {
      // The document overload also records the document and calls addParameterBindings, which the
      // overload without a document does not do.
      UpdaterRegistry.RegisterUpdater(this, doc, true);
      m_document = doc;
      addParameterBindings();
    }

    /// <summary>
    /// Registers BelviLix-specific updater and installs virtual functions for it with a default document.
    /// </summary>
    public virtual void registerUpdater()
    {
      UpdaterRegistry.RegisterUpdater(this, true);
    }

    /// <summary>
    /// Un-registers BelviLix-specific updater.
    /// </summary>
    public virtual void unRegisterUpdater()
    {
      // m_document is cleared so the getters cannot reach a document after unregistering.
      UpdaterRegistry.UnregisterUpdater(m_updaterId);
      m_document = null;
    }

    /// <summary>
    /// Function to add different parameter binding per updater, if like requested.
    /// </summary>
    /// <remarks>In this class no functionality.</remarks>
    public virtual void addParameterBindings()
    {
    }

    /// <summary>
    /// Method to get required change type variable for updater.
    /// </summary>
    /// <param name="cFlags">Enumeration variable to set change type, such as add change, detele change and any change.</param>
    /// <returns>Change type.</returns>
    protected ChangeType changeTypeOf(CRevChangeTypeFlag cFlags)
    {
      // The requested change types are joined in a fixed order of add, delete, geometry and any.
      // When no flag is set the result stays null.
      ChangeType elementAddChange = null;
      ChangeType tmpChangeTypeVar = null;

      if (cFlags.HasFlag(CRevChangeTypeFlag.addChange))
      {
        elementAddChange = Element.GetChangeTypeElementAddition();
      }

      if (cFlags.HasFlag(CRevChangeTypeFlag.delChange))
      {
        tmpChangeTypeVar = Element.GetChangeTypeElementDeletion();
        if (elementAddChange != null)
        {
          elementAddChange = ChangeType.ConcatenateChangeTypes(elementAddChange, tmpChangeTypeVar);
        }
        else
        {
          elementAddChange = tmpChangeTypeVar;
        }
      }

      if (cFlags.HasFlag(CRevChangeTypeFlag.geomChange))
      {
        tmpChangeTypeVar = Element.GetChangeTypeGeometry();
        if (elementAddChange != null)
        {
          elementAddChange = ChangeType.ConcatenateChangeTypes(elementAddChange, tmpChangeTypeVar);
        }
        else
        {
          elementAddChange = tmpChangeTypeVar;
        }
      }

      if (cFlags.HasFlag(CRevChangeTypeFlag.anyChange))
      {
        tmpChangeTypeVar = Element.GetChangeTypeAny();
        if (elementAddChange != null)
        {
          elementAddChange = ChangeType.ConcatenateChangeTypes(elementAddChange, tmpChangeTypeVar);
        }
        else
        {
          elementAddChange = tmpChangeTypeVar;
        }
      }
      GC.KeepAlive(this);
      return elementAddChange;
    }

    /// <summary>
    /// Function to init updater, called from different constructors for updaters.
    /// </summary>
    protected void init()
    {
      // Fresh, empty lists; every constructor that calls Execute or the getters must call this
      // first.
      m_addedElementIds = new List<ElementId>();
      m_deletedElementIds = new List<ElementId>();
      m_modifiedElementIds = new List<ElementId>();
    }

    /// <summary>
    /// Dispose as a standard <see href="https://docs.microsoft.com/en-us/dotnet/standard/garbage-collection/implementing-dispose">C# disposable object</see>.
    /// </summary>
    /// <param name="disposing"><see langword="true"/> if disposing called by <see cref="Dispose()"/>, otherwise finalizer.</param>
    /// <remarks>Frees all used memory.</remarks>
    protected virtual void Dispose(bool disposing)
    {
      if (disposing)
      {
        // Unregistering runs only on an explicit Dispose; the finalizer path does nothing.
        freeUnmanagedData();
      }
    }

    /// <summary>
    /// Dispose of this object <para>Standard <see href="https://docs.microsoft.com/en-us/dotnet/standard/garbage-collection/implementing-dispose">garbage collection function</see></para>
    /// </summary>
    public void Dispose()
    {
      this.Dispose(true);
      GC.SuppressFinalize(this);
      GC.KeepAlive(this);
    }
  }
}
