/*
 * Row view model with five checkbox columns, each with a checked flag and an enabled flag. Setting
 * any checked flag raises its change notification and then calls CheckEvent, so the owner can
 * react; enabled flags only notify. Columns start unchecked and enabled.
 */
namespace BelviLix.Plugins.Features1.UI.ViewModels
{
  /// <summary>
  /// Parameterless callback for any checked-flag change; the row passes no sender or column.
  /// </summary>
  public delegate void CheckEventHandler();

  public class AHUSidePosRow : CBaseViewModel
  {
    /// <summary>
    /// Public delegate field; null means nobody listens, and += combines handlers.
    /// </summary>
    public CheckEventHandler CheckEvent;

    public bool IfCheckedColum1
    {
      get
      {
        return this.m_IfCheckedColum1;
      }

      set
      {
        this.m_IfCheckedColum1 = value;
        OnPropertyChanged("IfCheckedColum1");
        // Fires after the notification, and on every set, even when the value is unchanged.
        OnCheckUpdate();
      }
    }

    public bool IfCheckedColum1Enabled
    {
      get
      {
        return this.m_IfCheckedColum1Enabled;
      }

      set
      {
        this.m_IfCheckedColum1Enabled = value;
        // Enabled changes only notify; they never call CheckEvent and don't touch the checked
        // value.
        OnPropertyChanged("IfCheckedColum1Enabled");
      }
    }

    public bool IfCheckedColum2
    {
      get
      {
        return this.m_IfCheckedColum2;
      }

      set
      {
        this.m_IfCheckedColum2 = value;
        OnPropertyChanged("IfCheckedColum2");
        OnCheckUpdate();
      }
    }

    public bool IfCheckedColum2Enabled
    {
      get
      {
        return this.m_IfCheckedColum2Enabled;
      }

      set
      {
        this.m_IfCheckedColum2Enabled = value;
        OnPropertyChanged("IfCheckedColum2Enabled");
      }
    }

    public bool IfCheckedColum3
    {
      get
      {
        return this.m_IfCheckedColum3;
      }

      set
      {
        this.m_IfCheckedColum3 = value;
        OnPropertyChanged("IfCheckedColum3");
        OnCheckUpdate();
      }
    }

    public bool IfCheckedColum3Enabled
    {
      get
      {
        return this.m_IfCheckedColum3Enabled;
      }

      set
      {
        this.m_IfCheckedColum3Enabled = value;
        OnPropertyChanged("IfCheckedColum3Enabled");
      }
    }

    public bool IfCheckedColum4
    {
      get
      {
        return this.m_IfCheckedColum4;
      }

      set
      {
        this.m_IfCheckedColum4 = value;
        OnPropertyChanged("IfCheckedColum4");
        OnCheckUpdate();
      }
    }

    public bool IfCheckedColum4Enabled
    {
      get
      {
        return this.m_IfCheckedColum4Enabled;
      }

      set
      {
        this.m_IfCheckedColum4Enabled = value;
        OnPropertyChanged("IfCheckedColum4Enabled");
      }
    }

    public bool IfCheckedColum5
    {
      get
      {
        return this.m_IfCheckedColum5;
      }

      set
      {
        this.m_IfCheckedColum5 = value;
        OnPropertyChanged("IfCheckedColum5");
        OnCheckUpdate();
      }
    }

    public bool IfCheckedColum5Enabled
    {
      get
      {
        return this.m_IfCheckedColum5Enabled;
      }

      set
      {
        this.m_IfCheckedColum5Enabled = value;
        OnPropertyChanged("IfCheckedColum5Enabled");
      }
    }

    /// <summary>
    /// Skips the call when no handler is attached.
    /// </summary>
    private void OnCheckUpdate()
    {
      if (CheckEvent != null)
        CheckEvent();
    }

    /// <summary>
    /// Checked state of columns 1 to 5, all false at construction.
    /// </summary>
    private bool m_IfCheckedColum1;

    private bool m_IfCheckedColum2;

    private bool m_IfCheckedColum3;

    private bool m_IfCheckedColum4;

    private bool m_IfCheckedColum5;

    /// <summary>
    /// Enabled flags default to true, so every column is editable until the owner disables it.
    /// </summary>
    private bool m_IfCheckedColum1Enabled = true;

    private bool m_IfCheckedColum2Enabled = true;

    private bool m_IfCheckedColum3Enabled = true;

    private bool m_IfCheckedColum4Enabled = true;

    private bool m_IfCheckedColum5Enabled = true;
  }
}
