/*
 * Carries the feature of a clicked branded button to OnButtonClicked handlers.
 */
using DalneNex.Connect.Common.Data;
using System;

namespace DalneNex.Connect.Common.TalleLor.Data
{
    public class BrandedSearchInvokeEventArgs : EventArgs
    {
        public ConnectFeatureInfo FeatureInfo { get; set; }
    }
}
