using System;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels
{
  /// <summary>
  /// Класс представляет ViewModel элемента окна ввода значения с доступом к offset'ам
  /// </summary>
  /// <typeparam name="TInput">Тип представляемого ввода</typeparam>
  public class CRevInputInputFieldWithOffsetVM<TInput> : InputFieldVM<TInput>
  {
    #region Constructors
    /// <summary>
    /// Конструктор
    /// </summary>
    /// <param name="inputFormatError">Сообщение об ошибке ввода</param>
    /// <param name="defaultValue">Значение по умолчанию</param>
    public CRevInputInputFieldWithOffsetVM (string inputFormatError, TInput defaultValue)
      : base(inputFormatError, defaultValue) {
      // Offset starts at default(TInput), zero for numeric types, so the relative views equal the
      // stored values until Offset is assigned.
      Offset = default(TInput);
    }

    /// <summary>
    /// Конструктор
    /// </summary>
    /// <param name="inputFormatError">Сообщение об ошибке ввода</param>
    public CRevInputInputFieldWithOffsetVM(string inputFormatError)
      : this(inputFormatError, default(TInput)) {
    }

    /// <summary>
    /// Конструктор
    /// </summary>
    /// <param name="inputFormatError">Сообщение об ошибке ввода</param>
    /// <param name="validation">метод валидации первоначального значения вводимого поля</param>
    /// <param name="defaultValue">Значение по умолчанию</param>
    public CRevInputInputFieldWithOffsetVM(string inputFormatError, ValidationDelegate validation, TInput defaultValue)
      : base(inputFormatError, validation, defaultValue) {
      Offset = default(TInput);
    }

    /// <summary>
    /// Конструктор
    /// </summary>
    /// <param name="inputFormatError">Сообщение об ошибке ввода</param>
    /// <param name="validation">метод валидации первоначального значения вводимого поля</param>
    public CRevInputInputFieldWithOffsetVM (string inputFormatError, ValidationDelegate validation)
      : this(inputFormatError, validation, default(TInput)) {
    }
    #endregion

    #region Properties
    /// <summary>
    /// Offset в вводимом значении
    /// </summary>
    public TInput Offset { get; set; }

    /// <summary>
    /// Вводимое значение относительно offset'а
    /// </summary>
    public TInput ValueRelativeToOffset
    {
      // The subtraction is bound at run time through dynamic, so a TInput without a matching
      // operator fails here rather than at compile time. Example: Value 150, Offset 100 gives 50.
      get => (TInput)((dynamic)base.Value - (dynamic)Offset);
      // The stored Value stays absolute: assigning 50 with Offset 100 stores 150.
      set => base.Value = ((dynamic)value + (dynamic)Offset);
    }

    /// <summary>
    /// Значение по умолчанию относительно offset'а
    /// </summary>
    public TInput DefaultValueRelativeToOffset
    {
      get => (TInput)((dynamic)base.DefaultValue - (dynamic)Offset);
      set => base.DefaultValue = ((dynamic)value + (dynamic)Offset);
    }

    /// <summary>
    /// Предыдущее вводимое значение относительно offset'а
    /// </summary>
    public TInput PreviousValueRelativeToOffset
    {
      get => (TInput)((dynamic)base.PreviousValue - (dynamic)Offset);
      private set => base.PreviousValue = ((dynamic)value + (dynamic)Offset);
    }

    /// <summary>
    /// Назначение значения вводимого поля (в обход InputGroup)
    /// Если экземпляр представляет собой часть InputGroup, этот метод должен использоваться
    /// только самой InputGroup, внешний код никогда не должен вызывать его
    /// </summary>
    /// <param name="value">значение, которое нужно присвоить</param>
    public void SetValueInternalRelativeToOffset(TInput value) => SetValueInternal(value + (dynamic)Offset);
    #endregion

    #region Methods
    /// <summary>
    /// Клонирование
    /// </summary>
    /// <returns>Копия текущего объекта</returns>
    public override object Clone()
    {
      // This constructor chain ends with default(TInput) as the default value, so the clone does
      // not carry over DefaultValue or PreviousValue.
      var cloned = new CRevInputInputFieldWithOffsetVM<TInput>(FormatErrorMessage.Clone().ToString(), ValueValidation);
      if (Value is ICloneable item)
        cloned.SetPropertyValue(() => cloned.Value, (TInput)item.Clone());
      else if (Value != null)
        cloned.SetPropertyValue(() => cloned.Value, Value);
      // Value is copied in absolute form, so copying Offset is what keeps the clone's relative
      // views equal to the source's.
      cloned.Offset = Offset;
      if (StringRepresentationFormat != null)
        cloned.StringRepresentationFormat = StringRepresentationFormat.Clone().ToString();
      // The text is rebuilt only after value, offset and format are all set, so it shows the
      // copied state.
      cloned.UpdateValueString();
      return cloned;
    }
    #endregion
  }
}
