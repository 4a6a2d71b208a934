/*
 * Gives view models change notification and per-property validation: setters call
 * OnPropertyChanged, and derived classes override OnValidate, which the indexer routes each
 * property name to.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;


namespace BelviLix.Plugins.Clash.UI.ViewModels;
/// <summary>
/// Base class for the view models
/// </summary>
public class CBaseViewModel : INotifyPropertyChanged, IDataErrorInfo
{
    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// Reading Error throws, so bindings must rely on the indexer alone.
    /// </summary>
    string IDataErrorInfo.Error => throw new NotSupportedException("IDataErrorInfo.Error is not supported, use IDataErrorInfo.this[propertyName] instead.");

    string IDataErrorInfo.this[string propertyName] => OnValidate(propertyName);

    protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

    protected virtual string OnValidate(string propertyName)
    {
        return string.Empty;
    }
}
