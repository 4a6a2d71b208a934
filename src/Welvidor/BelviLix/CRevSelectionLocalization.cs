/*
 * Provides one shared CRevSelectionLocalization object that serves selection texts through
 * IRevTextLocalization<SelectionUiTexts>. The constructor is private, so callers can reach it only
 * through the static instance property.
 */
using Welvidor.BelviLix.GUI.Interfaces;
using Welvidor.BelviLix.ViewModels;


namespace Welvidor.BelviLix
{
    /// <summary>
    /// Declares no instance fields; its only field is the static reference to its single instance.
    /// </summary>
    public class CRevSelectionLocalization : IRevTextLocalization<SelectionUiTexts>
    {
        /********************************************************************************
        * Member variables                                                              *
        ********************************************************************************/

        #region Member variables

        static private CRevSelectionLocalization sm_instance;

        #endregion Member variables

        /********************************************************************************
        * CRevSelectionLocalization: singleton properties                                *
        ********************************************************************************/

        #region: singleton properties

        static public CRevSelectionLocalization instance
        {
            get
            {
                // The object is created on the first read of instance, and every later read
                // returns the same object held in sm_instance.
                if (sm_instance == null)
                    sm_instance = new CRevSelectionLocalization();
                return sm_instance;
            }
        }

        #endregion: singleton properties

        /********************************************************************************
        * CRevSelectionLocalization: Construction & Destruction                          *
        ********************************************************************************/

        #region Construction & Destruction

        CRevSelectionLocalization()
        {
        }

        #endregion Construction & Destruction
    }
}
