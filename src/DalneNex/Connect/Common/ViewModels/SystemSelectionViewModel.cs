/*
 * Backs a dialog where the user picks a project system and enters a user code. The constructor
 * prepares the system list and wires the OK and Cancel commands. UserCode's setter recomputes
 * whether OK is enabled. Continue and Cancel both close the window through the CloseWindow
 * delegate and then report DialogResult.
 */
using BelviLix.Plugins;
using BelviLix.Plugins.MagiDefines;
using DalneNex.Connect.Common.Enums;
using DalneNex.Connect.Common.Models;
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;

namespace DalneNex.Connect.Common.ViewModels;

public class SystemSelectionViewModel : VMBase
{
    private string userCode;

    private PluginPlatform platform;

    private bool controlVisibility;

    public string Title { get; private set; }

    public List<BelviLixProjectSystem> BelviLixSystems { get; private set; }

    public BelviLixProjectSystem BelviLixSystem { get; private set; }

    public Visibility ControlVisibility
    {
        get
        {
            if (!controlVisibility)
            {
                return Visibility.Collapsed;
            }
            return Visibility.Visible;
        }
    }

    public string UserCode
    {
        get
        {
            return userCode;
        }
        set
        {
            userCode = value;
            // Expects a non-null value, since Length is read directly. For Revit the button
            // enables even with an empty code; on other platforms at least one character is
            // needed.
            OkButtonEnabled = userCode.Length > 0 || platform == PluginPlatform.Revit;
            NotifyPropertyChanged("OkButtonEnabled");
        }
    }

    public bool DialogResult { get; private set; }

    public bool OkButtonEnabled { get; private set; }

    public ICommand OkCommand { get; set; }

    public ICommand CancelCommand { get; set; }

    public Action CloseWindow { get; set; }

    public SystemSelectionViewModel(string title, PluginPlatform platform, List<BelviLixProjectSystem> systems)
    {
        Title = title;
        BelviLixSystems = systems;
        DialogResult = false;
        OkButtonEnabled = false;
        this.platform = platform;
        // This is fixed at construction: ControlVisibility reports Visible only for AutoCAD.
        controlVisibility = this.platform == PluginPlatform.AutoCAD;
        if (BelviLixSystems != null && BelviLixSystems.Count() > 0)
        {
            if (this.platform == PluginPlatform.Revit)
            {
                // Inserts a placeholder at index 0 of the list passed in. The caller's list
                // therefore changes, and the placeholder becomes the default selection below.
                BelviLixSystems.Insert(0, BelviLixProjectSystem.DummySystem("Can be defined later", EWA_SystemType.Unknown, BelviLix.Plugins.Utils.PipeSystemType.Supply));
            }
            // BelviLixSystem stays null when the list is null or empty.
            BelviLixSystem = BelviLixSystems.FirstOrDefault();
        }
        OkCommand = new RelayCommand(delegate
        {
            Continue();
        });
        CancelCommand = new RelayCommand(delegate
        {
            Cancel();
        });
    }

    public bool Continue()
    {
        // DialogResult turns true only while OK is enabled, but the window closes either way.
        // CloseWindow must therefore be assigned before either command runs.
        if (OkButtonEnabled)
        {
            DialogResult = true;
        }
        CloseWindow();
        return DialogResult;
    }

    public bool Cancel()
    {
        CloseWindow();
        return DialogResult;
    }
}
