/*
 * Backs a simple dialog that shows a title and description and collects one value of type T, then
 * reports completion through OnDialogCompleted. Every assignment to ValueEntered is mirrored into
 * SelectedOrEnteredItem, which is what a caller reads once the event fires. Cancel resets the
 * value to default(T) before raising the event, while Ok keeps it.
 */
namespace JaltaVan.Mix2WinNext.Shared.ViewModels
{
  using System;
  using System.Windows.Input;
  using JaltaVan.Mix2WinNext.Common;
  using JaltaVan.Mix2WinNext.Services.Contracts.Interfaces;
  using JaltaVan.Mix2WinNext.ViewModels.Shared;
  using JaltaVan.Mix2WinNext.ViewModels.Shared.Interfaces;

  public class GenericDialogViewModel<T> : GalaSoft.MvvmLight.ViewModelBase, ISelectOrEnterSomething<T>
  {
    private readonly ILocalizationService _localization;
    private string _title;
    private T _value;
    private string _description;

    private INamedRelayCommand _cmdCancel;
    private INamedRelayCommand _cmdOk;

    /// <summary>
    /// Protected, so only derived dialogs construct it. The initial value is written straight to
    /// the field, so SelectedOrEnteredItem stays unset until the ValueEntered setter runs, at the
    /// latest inside Ok.
    /// </summary>
    protected GenericDialogViewModel(string title, string description, T value, ILocalizationService localization)
    {
      _localization = localization;
      this._title = title;
      this._description = description;
      this._value = value;
    }

    public event DialogCommandDelegate OnDialogCompleted;

    public bool SkipSelectingOrEntering { get; set; }

    public T SelectedOrEnteredItem { get; set; }

    public string Title
    {
      get
      {
        return this._title;
      }

      set
      {
        this._title = value;
        this.RaisePropertyChanged(() => this.Title);
      }
    }

    public string Description
    {
      get
      {
        return this._description;
      }

      set
      {
        this._description = value;
        this.RaisePropertyChanged(() => this.Description);
      }
    }

    public T ValueEntered
    {
      get
      {
        return this._value;
      }

      set
      {
        this._value = value;
        // Keeps SelectedOrEnteredItem in step with every assignment, including the reset to
        // default(T) done by Cancel.
        this.SelectedOrEnteredItem = this._value;
        this.RaisePropertyChanged(() => this.ValueEntered);
      }
    }

    public INamedRelayCommand CancelCommand
    {
      get
      {
        // Built once, on first access; the label is translated at that moment and Escape is bound
        // as its key.
        return _cmdCancel ?? (_cmdCancel = new NamedRelayCommand(_localization.Translate(Translations.CANCEL), Cancel, null, Key.Escape));
      }
    }

    public void Cancel()
    {
      ValueEntered = default(T);
      OnDialogCompleted?.Invoke(this, EventArgs.Empty);
    }

    public INamedRelayCommand OkCommand
    {
      get
      {
        // Built once, on first access, with a translated label and Return bound as its key.
        return _cmdOk ?? (_cmdOk = new NamedRelayCommand(_localization.Translate(Translations.OK), Ok, null, Key.Return));
      }
    }

    private void Ok()
    {
      // For any T this assigns the current value back to itself, because a null value maps to
      // default(T), which is null; running the setter copies the value into SelectedOrEnteredItem
      // even if the user never edited it.
      ValueEntered = ValueEntered == null ? default(T) : ValueEntered;
      OnDialogCompleted?.Invoke(this, EventArgs.Empty);
    }
  }
}
