/*
 * Creates an empty WinForms UserControl, stores it as a VMBase property keyed by the string
 * "view3DControl", and builds a CQmdControl around it, which is kept in a plain field.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.WPFAPI;
using Welvidor.WPFAPI.ViewModels;
using QProductBrowse.Common;
using System.Windows.Forms;
using winQpd;


namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// Class manages the 3d Qmode UserControl contents.
    /// </summary>
    public class CRevQmodel3DViewVM :  VMBase
    {
        CQmdControl m_QmodelView;


        public CRevQmodel3DViewVM()
            : base()
        {
            view3DControl = new UserControl();
            // The control is assigned first because it is handed to the CQmdControl constructor;
            // assigning QmodelView does not go through SetPropertyValue.
            QmodelView = new CQmdControl(view3DControl);
        }


        public virtual UserControl view3DControl
        {
            get
            {
                return PropertyValue<UserControl>("view3DControl");
            }
            set
            {
                SetPropertyValue<UserControl>("view3DControl", value);
            }
        }


        public CQmdControl QmodelView
        {
            get { return m_QmodelView; }
            set { m_QmodelView = value; }
        }

    }
}
