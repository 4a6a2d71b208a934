/*
 * Presents one CRevArrayLayout as a solution row, exposing its device count, spacing values and
 * warnings for display. The constructor copies the layout's Module1.bbrr value of points and its
 * column, row and wall distances into InputFieldVM<int> instances with empty labels. It also reads
 * the warning text and flags once. The warnings are collapsed into three booleans, and
 * warningDistance combines the device spacing and wall distance flags. Apart from arrayLayout,
 * each property is stored through the VMBase PropertyValue and SetPropertyValue helpers under its
 * own name.
 */
using System.Security.Principal;
using System.Windows.Controls;
using Welvidor;
using Welvidor.BelviLix;
using Welvidor.BelviLix.Install;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.BelviLix.ViewModels;

namespace Welvidor.BelviLix.ViewModels
{   
    [System.Reflection.DefaultMember("Item")]
    public class CRevArraySolutionItemVM : Welvidor.WPFAPI.ViewModels.VMBase
    {
        
        /// <summary>
        /// Backing field for arrayLayout, held directly rather than in the named property store.
        /// </summary>
        private BelviLix.Install.CRevArrayLayout m_arrayLayout;
        
        public unsafe CRevArraySolutionItemVM(BelviLix.Install.CRevArrayLayout arrayLayout) {
            // The layout is stored before the fields are built; a null layout is stored and then
            // throws a NullReferenceException when its points are read on the next line.
            this.arrayLayout = arrayLayout;
            arrayCount = new Welvidor.WPFAPI.ViewModels.InputFieldVM<int>(string.Empty, global::Module1.bbrr(arrayLayout.points));
            columnDistance = new Welvidor.WPFAPI.ViewModels.InputFieldVM<int>(string.Empty, arrayLayout.columnDistance);
            rowDistance = new Welvidor.WPFAPI.ViewModels.InputFieldVM<int>(string.Empty, arrayLayout.rowDistance);
            wallDistance = new Welvidor.WPFAPI.ViewModels.InputFieldVM<int>(string.Empty, arrayLayout.wallDistance);
            warning = arrayLayout.warningText();
            // True if either spacing flag is set, e.g. a layout flagged only for wall distance
            // still sets warningDistance. This property alone does not tell which of the two was
            // raised; warning carries the text.
            warningDistance = (arrayLayout.hasWarningFlag(BelviLix.Install.CRevArrayLayout.WarningFlags.wfDistanceBetweenDevices) || arrayLayout.hasWarningFlag(BelviLix.Install.CRevArrayLayout.WarningFlags.wfDistanceToWall));
            warningPressureDrop = arrayLayout.hasWarningFlag(BelviLix.Install.CRevArrayLayout.WarningFlags.wfPressureDrop);
            warningSound = arrayLayout.hasWarningFlag(BelviLix.Install.CRevArrayLayout.WarningFlags.wfSound);
        }
        
        public virtual Welvidor.WPFAPI.ViewModels.InputFieldVM<int> arrayCount {
            get {
                Welvidor.WPFAPI.ViewModels.InputFieldVM<int> lResult = PropertyValue<Welvidor.WPFAPI.ViewModels.InputFieldVM<int>>("arrayCount");
                return lResult;
            }
            set {
                this.SetPropertyValue<Welvidor.WPFAPI.ViewModels.InputFieldVM<int>>("arrayCount", value);
            }
        }
        public virtual Welvidor.WPFAPI.ViewModels.InputFieldVM<int> columnDistance {
            get {
                Welvidor.WPFAPI.ViewModels.InputFieldVM<int> lResult = PropertyValue<Welvidor.WPFAPI.ViewModels.InputFieldVM<int>>("columnDistance");
                return lResult;
            }
            set {
                this.SetPropertyValue<Welvidor.WPFAPI.ViewModels.InputFieldVM<int>>("columnDistance", value);
            }
        }
        public virtual Welvidor.WPFAPI.ViewModels.InputFieldVM<int> rowDistance {
            get {
                Welvidor.WPFAPI.ViewModels.InputFieldVM<int> lResult = PropertyValue<Welvidor.WPFAPI.ViewModels.InputFieldVM<int>>("rowDistance");
                return lResult;
            }
            set {
                this.SetPropertyValue<Welvidor.WPFAPI.ViewModels.InputFieldVM<int>>("rowDistance", value);
            }
        }
        public virtual Welvidor.WPFAPI.ViewModels.InputFieldVM<int> wallDistance {
            get {
                Welvidor.WPFAPI.ViewModels.InputFieldVM<int> lResult = PropertyValue<Welvidor.WPFAPI.ViewModels.InputFieldVM<int>>("wallDistance");
                return lResult;
            }
            set {
                this.SetPropertyValue<Welvidor.WPFAPI.ViewModels.InputFieldVM<int>>("wallDistance", value);
            }
        }
        public virtual bool warningDistance {
            // The MarshalAs U1 attributes only govern how the bool is marshalled across interop as
            // one byte; in managed code it behaves like the other properties.
            [return: System.Runtime.InteropServices.MarshalAs( System.Runtime.InteropServices.UnmanagedType.U1)]get {
                bool lResult = PropertyValue<bool>("warningDistance");
                return lResult;
            }
            [param: System.Runtime.InteropServices.MarshalAs( System.Runtime.InteropServices.UnmanagedType.U1)]set {
                this.SetPropertyValue<bool>("warningDistance", value);
            }
        }
        public virtual bool warningPressureDrop {
            [return: System.Runtime.InteropServices.MarshalAs( System.Runtime.InteropServices.UnmanagedType.U1)]get {
                bool lResult = PropertyValue<bool>("warningPressureDrop");
                return lResult;
            }
            [param: System.Runtime.InteropServices.MarshalAs( System.Runtime.InteropServices.UnmanagedType.U1)]set {
                this.SetPropertyValue<bool>("warningPressureDrop", value);
            }
        }
        public virtual bool warningSound {
            [return: System.Runtime.InteropServices.MarshalAs( System.Runtime.InteropServices.UnmanagedType.U1)]get {
                bool lResult = PropertyValue<bool>("warningSound");
                return lResult;
            }
            [param: System.Runtime.InteropServices.MarshalAs( System.Runtime.InteropServices.UnmanagedType.U1)]set {
                this.SetPropertyValue<bool>("warningSound", value);
            }
        }
        /// <summary>
        /// Filled from warningText() at construction and set separately from the three flags, so it
        /// holds whatever text the layout produced.
        /// </summary>
        public virtual string warning {
            get {
                string lResult = PropertyValue<string>("warning");
                return lResult;
            }
            set {
                this.SetPropertyValue<string>("warning", value);
            }
        }
        /// <summary>
        /// Replacing the layout through this setter does not rebuild arrayCount, the distances or
        /// the warnings, which keep the values copied from the layout given to the constructor.
        /// </summary>
        public BelviLix.Install.CRevArrayLayout arrayLayout {
            get {
                BelviLix.Install.CRevArrayLayout lResult = m_arrayLayout;
                return lResult;
            }
            set {
                m_arrayLayout = value;
            }
        }
    }
}
