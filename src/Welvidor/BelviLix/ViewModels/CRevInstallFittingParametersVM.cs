using System;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels
{
  /// <summary>
  /// Класс представляет ViewModel элемента управления InstallFittingParameters
  /// </summary>
  public class CRevInstallFittingParametersVM : VMBase
  {
    #region Constructor
    public CRevInstallFittingParametersVM(InstallFittingParameters paramType)
    {
      Init(paramType);
    }
    #endregion

    #region Properties
    /// <summary>
    /// Флаг пустого параметра
    /// </summary>
    public bool IsEmpty
    {
      get => PropertyValue(() => IsEmpty);
      protected set => SetPropertyValue(() => IsEmpty, value);
    }

    /// <summary>
    /// Имя наследуемого шаблона
    /// </summary>
    public string TemplateName
    {
      get => PropertyValue(() => TemplateName);
      private set => SetPropertyValue(() => TemplateName, value);
    }

    /// <summary>
    /// Тип параметров
    /// </summary>
    public InstallFittingParameters ParametersType { get; private set; }
    #endregion

    #region Methods
    /// <summary>
    /// Метод возвращает имя наследуемого шаблона
    /// </summary>
    /// <param name="prams">Перечислитель элементов параметров</param>
    /// <returns>Имя шаблона наследника</returns>
    static private string ParametersTemplateName(InstallFittingParameters prams)
    {
      // Every enum value not listed below, including integers cast to the enum, throws, and the
      // constructor fails with it.
      switch (prams)
      {
        case InstallFittingParameters.NoParameters:
          // NoParameters has no template. IsEmpty is what marks this case, not the empty name.
          return string.Empty;

        case InstallFittingParameters.YFittingParameters:
          return "Y-FittingParameters";

        case InstallFittingParameters.SFittingParameters:
          return "S-FittingParameters";

        case InstallFittingParameters.BFittingParameters:
          return "B-FittingParameters";

        default:
          // "D" prints the numeric value, so undefined enum values still show up readably in the
          // message.
          throw new InvalidOperationException("Unsupported parameters type: " + prams.ToString("D"));
      }
    }

    /// <summary>
    /// Представление параметров в формат ViewModel 
    /// </summary>
    /// <param name="paramType">Параметры ответвления (NoParameters - параметры ответвления отсутствуют)</param>
    private void Init(InstallFittingParameters paramType)
    {
      // IsEmpty and the template name are both derived from the same type and are set only here,
      // once per instance.
      IsEmpty = paramType == InstallFittingParameters.NoParameters;
      ParametersType = paramType;
      TemplateName = ParametersTemplateName(paramType);
    }
    #endregion
  }
}
