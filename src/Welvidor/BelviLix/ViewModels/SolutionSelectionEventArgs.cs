/*
 * Event arguments that carry a boolean result for a solution selection; it stays false until a
 * handler sets it.
 */
using System;
using QProductBrowse.Common;
using QProductProperties;
using Welvidor.BelviLix.Interfaces;
using Welvidor.BelviLix.Common;
using System.Windows;
using Welvidor.WPFAPI.Utils;

namespace Welvidor.BelviLix.ViewModels
{
public class SolutionSelectionEventArgs : EventArgs
    {
        public bool result { get; set; }

        public SolutionSelectionEventArgs() : base()
        {
            result = false;
        }
    }
}
