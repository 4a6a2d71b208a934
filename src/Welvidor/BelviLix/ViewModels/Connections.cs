/*
 * View models for radiator, water-point and other pipe connections apply auto-solver route
 * settings to a connection's fields. Each setAutoSolverSettings sets settingInitOngoing, calls the
 * base, maps the settings' connection kind onto connectionType, flags the changed type, replaces
 * the error list with one localized info message, then clears settingInitOngoing and
 * settingsChanged. The radiator model also ties useExactL to the connection type.
 * connectionTypeChanged sets connectionTypeChangingOngoing so the useExactL setter skips
 * updateConfiguration while a value is forced. lastUsedDirectUseExactL keeps the choice made under
 * type 2 for when direct is picked again.
 */
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using Welvidor.BelviLix;
using Welvidor.BelviLix.ViewModels;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.ViewModels.Utils;
using static Welvidor.BelviLix.ViewModels.CRevErrorType;

namespace Welvidor.BelviLix.ViewModels
{
    [DefaultMember("Item")]
    public partial class CRevRadiatorConnectionVM : CRevPipeConnectionVM
    {
        /// <summary>
        /// Chooses which settings predicates setAutoSolverSettings checks, and makes
        /// connectionTypeChanged force exact L on for every type.
        /// </summary>
        public bool isMultiConnection { set; get; }

        public override bool useExactL
        {
            get => PropertyValue<bool>();
            set
            {
                SetPropertyValue(value);

                // The value is recorded whenever connectionType equals 2, whoever assigns it.
                if (connectionType == 2)
                {
                    lastUsedDirectUseExactL = value;
                }

                // Values forced by connectionTypeChanged are stored but never passed to
                // updateConfiguration; assignments made at any other time are.
                if (!connectionTypeChangingOngoing)
                {
                    updateConfiguration(value);
                }
            }
        }

        /// <summary>
        /// Holds the exact-L choice last set under connection type 2; the direct branch of
        /// connectionTypeChanged reads it back for single connections.
        /// </summary>
        [RestorableProperty]
        public virtual bool lastUsedDirectUseExactL
        {
            get => PropertyValue<bool>();
            set => SetPropertyValue(value);
        }

        public override unsafe void setAutoSolverSettings(CRouteSettings* settings)
        {
            settingInitOngoing = true;

            base.setAutoSolverSettings(settings);

            if (isMultiConnection == false)
            {
                // Checks run in order, and each one requires the current type to differ. If the
                // settings report single and the type is already single, the chain goes on to test
                // direct and Danish. At most one type and one flag change per call.
                if (settings->IsConnectionSingle() && connectionType != (int)EConnectionType.SINGLE)
                {
                    connectionType = (int)EConnectionType.SINGLE;
                    isAutoSolverConnType1Changed = true;
                }
                else if (settings->IsConnectionDirect() && connectionType != (int)EConnectionType.DIRECT)
                {
                    connectionType = (int)EConnectionType.DIRECT;
                    isAutoSolverConnType2Changed = true;
                }
                else if (settings->IsConnectionDanish() && connectionType != (int)EConnectionType.DANISH)
                {
                    connectionType = (int)EConnectionType.DANISH;
                    isAutoSolverConnType3Changed = true;
                }
            }
            else
            {
                // Multi connections only test the multi predicates for single and direct; there is
                // no Danish case here.
                if (settings->IsConnectionMultiSingle() && connectionType != (int)EConnectionType.SINGLE)
                {
                    connectionType = (int)EConnectionType.SINGLE;
                    isAutoSolverConnType1Changed = true;
                }
                else if (settings->IsConnectionMultiDirect() && connectionType != (int)EConnectionType.DIRECT)
                {
                    connectionType = (int)EConnectionType.DIRECT;
                    isAutoSolverConnType2Changed = true;
                }
            }


            // Exact L is copied only when it differs, so isAutoSolverExactL marks a real change,
            // not every call.
            if (settings->ExactL() != useExactL)
            {
                useExactL = settings->ExactL();
                isAutoSolverExactL = true;
            }

            // Earlier entries are dropped and the view refreshed, so the info message is the only
            // entry this method adds.
            errorList.Clear();
            errors.Refresh();

            addErrors(CRevString.localStr(67928,
                    "Connections to device(s) are attempting to resolve automatically and any resulting changed fields are highlighted in green."),
                CRevErrorType.info);

            settingInitOngoing = false;

            // Reset after all assignments above, so settingsChanged is false when the method
            // returns.
            settingsChanged = false;
        }

        protected override void connectionTypeChanged(int newConnectionType)
        {
            // Read by the useExactL setter to skip updateConfiguration while this method forces
            // values.
            connectionTypeChangingOngoing = true;

            if (isMultiConnection)
            {
                // For multi connections, exact L is on and locked for every type; only the image
                // depends on single or not.
                useExactL = true;
                enableUseExactL = false;

                if (newConnectionType == (int)EConnectionType.SINGLE)
                {
                    settingsImage = "../../Images/route-setting-radiator-connection.png";
                }
                else
                {
                    settingsImage = "../../Images/route-setting-direct-radiator-connection.png";
                }
            }
            else
            {
                // Single: exact L is off and locked. Danish: on and locked. Any other value is
                // treated as direct: unlocked and restored from lastUsedDirectUseExactL.
                if (newConnectionType == (int)EConnectionType.SINGLE)
                {
                    useExactL = false;
                    enableUseExactL = false;
                    settingsImage = "../../Images/route-setting-radiator-connection.png";
                }
                else if (newConnectionType == (int)EConnectionType.DANISH)
                {
                    useExactL = true;
                    enableUseExactL = false;
                    settingsImage = "../../Images/route-setting-danish-radiator-connection.png";
                }
                else
                {
                    // direct
                    enableUseExactL = true;
                    // The stored value is read here, so a direct connection gets back its last
                    // exact-L choice rather than the value forced by single or Danish.
                    useExactL = lastUsedDirectUseExactL;
                    settingsImage = "../../Images/route-setting-direct-radiator-connection.png";
                }
            }

            connectionTypeChangingOngoing = false;
        }
    }

    [DefaultMember("Item")]
    public partial class CRevWaterPointConnectionVM : CRevPipeConnectionVM
    {
        /// <summary>
        /// Same sequence as the radiator's single-connection path, but only single and direct are
        /// tested, and exact L is not touched.
        /// </summary>
        public override unsafe void setAutoSolverSettings(CRouteSettings* settings)
        {
            settingInitOngoing = true;

            base.setAutoSolverSettings(settings);

            if (settings->IsConnectionSingle() && connectionType != (int)EConnectionType.SINGLE)
            {
                connectionType = (int)EConnectionType.SINGLE;
                isAutoSolverConnType1Changed = true;
            }
            else if (settings->IsConnectionDirect() && connectionType != (int)EConnectionType.DIRECT)
            {
                connectionType = (int)EConnectionType.DIRECT;
                isAutoSolverConnType2Changed = true;
            }

            errorList.Clear();
            errors.Refresh();

            addErrors(CRevString.localStr(67928,
                    "Connections to device(s) are attempting to resolve automatically and any resulting changed fields are highlighted in green."),
                CRevErrorType.info);

            settingInitOngoing = false;

            settingsChanged = false;
        }
    }

    [DefaultMember("Item")]
    public partial class CRevOtherPipeConnectionVM : CRevPipeConnectionVM
    {
        /// <summary>
        /// Same as the water-point model: only single or direct is applied, then the error list is
        /// reset and the flags are cleared.
        /// </summary>
        public override unsafe void setAutoSolverSettings(CRouteSettings* settings)
        {
            settingInitOngoing = true;

            base.setAutoSolverSettings(settings);

            if (settings->IsConnectionSingle() && connectionType != (int)EConnectionType.SINGLE)
            {
                connectionType = (int)EConnectionType.SINGLE;
                isAutoSolverConnType1Changed = true;
            }
            else if (settings->IsConnectionDirect() && connectionType != (int)EConnectionType.DIRECT)
            {
                connectionType = (int)EConnectionType.DIRECT;
                isAutoSolverConnType2Changed = true;
            }

            errorList.Clear();
            errors.Refresh();

            addErrors(CRevString.localStr(67928,
                    "Connections to device(s) are attempting to resolve automatically and any resulting changed fields are highlighted in green."),
                CRevErrorType.info);

            settingInitOngoing = false;

            settingsChanged = false;
        }
    }
}
