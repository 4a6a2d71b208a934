/*
 * Backs a modal dialog that edits one classification node: its code, a short text and a long text.
 * setLabelTexts picks the window title and labels for national (0) or system (1) classifications,
 * either for a main node or for a code. setValues loads the node together with a caller's
 * uniqueness check. The code field's validation is wired to checkUniqueCode, and the OK command
 * stays disabled while the code is invalid.
 */
using System;
using Welvidor.BelviLix.GUI.Interfaces.Markers;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels
{
  [System.Reflection.DefaultMember("Item")]
  public class CRevEditClassificationVM : ModalDlgVM, IRevEditClassificationDlgVM
  {
    private static string m_VmId;
    private string m_guid;
    /// <summary>
    /// Caller-supplied uniqueness check; it is null until setValues, so checkUniqueCode must not
    /// run before setValues is called.
    /// </summary>
    private CRevEditClassificationVM.ValidationDelegate m_valDelegate;

    public CRevEditClassificationVM()
    {
      // Validation of code goes through checkUniqueCode, which relies on fields that setValues
      // fills later.
      InputFieldVM<string>.ValidationDelegate validationDelegate = checkUniqueCode;
      code = new InputFieldVM<string>(string.Empty, validationDelegate);
      codePrefix = string.Empty;
      shortText = string.Empty;
      longText = string.Empty;
      m_valDelegate = null;
    }

    public virtual string header
    {
      get => PropertyValue<string>(nameof (header));
      set => SetPropertyValue(nameof (header), value);
    }

    public virtual string codeLabel
    {
      get => PropertyValue<string>(nameof (codeLabel));
      set => SetPropertyValue(nameof (codeLabel), value);
    }

    public virtual string shortTextLabel
    {
      get => PropertyValue<string>(nameof (shortTextLabel));
      set => SetPropertyValue(nameof (shortTextLabel), value);
    }

    public virtual string longTextLabel
    {
      get => PropertyValue<string>(nameof (longTextLabel));
      set => SetPropertyValue(nameof (longTextLabel), value);
    }

    public virtual InputFieldVM<string> code
    {
      get => PropertyValue<InputFieldVM<string>>(nameof (code));
      set => SetPropertyValue(nameof (code), value);
    }

    public virtual string codePrefix
    {
      get => PropertyValue<string>(nameof (codePrefix));
      set => SetPropertyValue(nameof (codePrefix), value);
    }

    public virtual string shortText
    {
      get => PropertyValue<string>(nameof (shortText));
      set => SetPropertyValue(nameof (shortText), value);
    }

    public virtual string longText
    {
      get => PropertyValue<string>(nameof (longText));
      set => SetPropertyValue(nameof (longText), value);
    }

    /// <summary>
    /// Sets codePrefix, m_valDelegate and m_guid before code, so that validation triggered by
    /// assigning code.Value sees the current prefix, delegate and item.
    /// </summary>
    public void setValues(
      string guid,
      string codePrefix,
      string code,
      string shortText,
      string longText,
      ValidationDelegate valDelegate)
    {
      this.codePrefix = codePrefix;
      m_valDelegate = valDelegate;
      m_guid = guid;
      this.code.Value = code;
      this.shortText = shortText;
      this.longText = longText;
    }

    /// <summary>
    /// Example: isClassificationMainNode false with classifType 1 gives title and header "System
    /// classification code", code label "Type code", short label "Abbreviation" and long label
    /// "Type". For a classifType other than 0 or 1, title, header and code label stay null and only
    /// the label shared by both branches is set.
    /// </summary>
    public void setLabelTexts(bool isClassificationMainNode, int classifType)
    {
      string title = (string) null;
      string header = (string) null;
      string shortTextLabel = (string) null;
      string longTextLabel = (string) null;
      string str2 = (string) null;
      if (isClassificationMainNode)
      {
        switch (classifType)
        {
          case 0:
            header = title = CRevString.localStr(71208, "National classification");
            str2 = CRevString.localStr(71212, "Name");
            shortTextLabel = CRevString.localStr(32010, "Description");
            break;
          case 1:
            header = title = CRevString.localStr(74382, "System classification");
            str2 = CRevString.localStr(71212, "Name");
            shortTextLabel = CRevString.localStr(32010, "Description");
            break;
        }
        longTextLabel = CRevString.localStr(71214, "Long description");
      }
      else
      {
        switch (classifType)
        {
          case 0:
            header = title = CRevString.localStr(71216, "National classification code");
            str2 = CRevString.localStr(32012, "Code");
            longTextLabel = CRevString.localStr(32010, "Description");
            break;
          case 1:
            header = title = CRevString.localStr(74380, "System classification code");
            str2 = CRevString.localStr(74379, "Type code");
            longTextLabel = CRevString.localStr(10002, "Type");
            break;
        }
        shortTextLabel = CRevString.localStr(71210, "Abbreviation");
      }
      setLabelTexts(title, header, str2, shortTextLabel, longTextLabel);
    }

    public void setLabelTexts(
      string title,
      string header,
      string codeLabel,
      string shortTextLabel,
      string longTextLabel)
    {
      // Tittle receives the window title as given.
      Tittle = title;
      this.header = header;
      this.codeLabel = codeLabel;
      this.shortTextLabel = shortTextLabel;
      this.longTextLabel = longTextLabel;
    }

    /// <summary>
    /// OK is enabled only while the dialog is in use and the code field holds a valid value.
    /// </summary>
    protected override bool CanExecuteOKCloseCOmmand()
    {
      bool flag;
      if (!InUse)
      {
        flag = false;
      }
      else
      {
        if (!code.IsValueValid)
        {
          GC.KeepAlive((object) this);
          return false;
        }
        flag = true;
      }
      return flag;
    }

    /// <summary>
    /// Asks m_valDelegate whether the prefixed code is free for the node m_guid; for example,
    /// prefix "A" and input "12" are checked as "A12". On false it writes the error text to err and
    /// rejects.
    /// </summary>
    public bool checkUniqueCode(string val, ref string err)
    {
      bool flag;
      if (!m_valDelegate(m_guid, codePrefix + val))
      {
        err = CRevString.localStr(71218, "Must have unique code value");
        GC.KeepAlive((object) this);
        flag = false;
      }
      else
        flag = true;
      return flag;
    }

    /// <summary>
    /// Runs once per process, giving the class one GUID string shared by all instances.
    /// </summary>
    static CRevEditClassificationVM() => m_VmId = Guid.NewGuid().ToString();

    /// <summary>
    /// The return value is marshalled as a one-byte boolean when the delegate crosses into
    /// unmanaged code.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    public delegate bool ValidationDelegate(string guid, string code);
  }
}
