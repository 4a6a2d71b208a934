/*
 * Feature metadata that extends FeatureData with a command type and per-feature options. The
 * nullable flags start as null, which is distinct from false.
 */
using System;
using System.Diagnostics;

using RenriRix.Data;

namespace DalneNex.Connect.Common.Data
{
    [DebuggerDisplay("{" + nameof(FeatureData.ModuleKey) + "} {" + nameof(FeatureData.Key) + "}: {" + nameof(IsEnabled) + "} {" + nameof(IsVisible) + "} {" + nameof(IsEnabledByDefault) + "} {" + nameof(IsEnabledByUser) + "}")]
    public class ConnectFeatureInfo : FeatureData
    {

        public Type CommandType { get; set; } = null;
        /// <summary>
        /// Null while CommandType is unset.
        /// </summary>
        public string ClassName { get => CommandType?.FullName; }
        /// <summary>
        /// False for both a null and an empty FeatureGroupKey.
        /// </summary>
        public bool HasFeatureGroup { get => !string.IsNullOrEmpty(FeatureGroupKey); }
        public bool? IsEnabledByUser { get; set; } = null;
        public bool? UseBelviLixDialogs { get; set; } = null;

        public bool CollectObjectHandles { get; set; } = false;
        public bool ShouldGetDatasetStream { get; set; } = false;
        public bool ShouldInitDatasetMetaImmediatelyAfterReceivingStream { get; set; } = false;

        public ConnectFeatureInfo()
        {
        }
    }
}
