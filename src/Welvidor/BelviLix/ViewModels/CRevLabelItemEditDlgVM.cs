using System;
using Welvidor.BelviLix.GUI.Utility;

namespace Welvidor.BelviLix.ViewModels
{
  /// <summary>
  /// Класс представляет View Model окна <b>ItemEditDlg</b>
  /// </summary>
  public class CRevLabelItemEditDlgVM : CRevStringValueEditDlgVM
  {
    #region Constructor
    /// <summary>
    /// Конструктор
    /// </summary>
    /// <param name="duplicateCheck">Проверка на дублирование вводимой строки</param>
    public CRevLabelItemEditDlgVM(Func<string, bool, bool> duplicateCheck) : base(duplicateCheck)
    {
      EditText = LocalString.Get(74310, "Edit Label");
      // The OK command below needs InUse and some text left after trimming and removing
      // semicolons: ";;" disables it, while "; ;" leaves a space and passes.
      AddText = LocalString.Get(74304, "Add New Label");
    }
    #endregion

    #region Methods
    /// <summary>
    /// Метод регулирует возможность выполнения команды <b>OkCloseCommand</b>
    /// </summary>
    /// <returns>Команда <b>OkCloseCommand</b> возможна</returns>
    protected override bool CanExecuteOKCloseCOmmand() => InUse && !string.IsNullOrEmpty(InputValue1.Trim().Replace(";", string.Empty));
    #endregion
  }
}
