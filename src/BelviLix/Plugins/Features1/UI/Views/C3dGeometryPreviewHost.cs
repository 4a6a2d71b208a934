/*
 * Hosts the WinForms geometry preview inside WPF. The constructor creates a UserControl that fills
 * the host, makes it the host's child and builds the preview control on it. Setting GeometryModel,
 * for example through a binding, passes the new model, or null, to display. The model is also
 * stored in a static field, so ShowProductGeometry on any host redisplays the model most recently
 * set on any host.
 */
using NorroVan;
using System.Windows.Forms;

namespace BelviLix.Plugins.Features1.UI.Views
{
    class C3dGeometryPreviewHost : System.Windows.Forms.Integration.WindowsFormsHost
    {
        private readonly UserControl GeometryViewControl;
        private C3dGeometryPreviewControl GeomControl;

        public C3dGeometryPreviewHost()
        {
            GeometryViewControl = new UserControl();
            GeometryViewControl.BackColor = System.Drawing.Color.Transparent;
            GeometryViewControl.Location = new System.Drawing.Point(0, 0);
            GeometryViewControl.Name = "GeometryViewControl";
            // The 350 by 350 size is only a starting size, since Dock Fill resizes the control to
            // the host.
            GeometryViewControl.Size = new System.Drawing.Size(350, 350);
            GeometryViewControl.AutoSize = true;
            GeometryViewControl.Dock = System.Windows.Forms.DockStyle.Fill;

            // Assign the WinForms control as the host control's child.
            this.Child = GeometryViewControl;
            GeomControl = new C3dGeometryPreviewControl(GeometryViewControl);
        }

        /// <summary>
        /// Registered with type CGeometryModel, as its CLR wrapper is typed.
        /// </summary>
        public readonly static System.Windows.DependencyProperty GeometryModelProperty =
            System.Windows.DependencyProperty.Register("GeometryModel", typeof(CGeometryModel),
                                                       typeof(C3dGeometryPreviewHost), new System.Windows.PropertyMetadata(GeometryModelPropertyChanged));
        public CGeometryModel GeometryModel
        {
            get
            {
                return (CGeometryModel)GetValue(GeometryModelProperty);
            }
            set
            {
                SetValue(GeometryModelProperty, value);
            }
        }

        /// <summary>
        /// Both branches store the value and pass it on; a null value makes display reset the
        /// preview and dispose the previous geometry.
        /// </summary>
        private static void GeometryModelPropertyChanged(System.Windows.DependencyObject d,
            System.Windows.DependencyPropertyChangedEventArgs e)
        {
            C3dGeometryPreviewHost obj = (C3dGeometryPreviewHost)d;
            if (e.NewValue != null)
            {
                m_productGeometry = (CGeometryModel)e.NewValue;
                obj.GeomControl.display(m_productGeometry);
            }
            else
            {
                m_productGeometry = null;
                obj.GeomControl.display(m_productGeometry);
            }
        }

        /// <summary>
        /// Static, so it is shared by every host instance and holds whatever model was set last on
        /// any of them.
        /// </summary>
        private static CGeometryModel m_productGeometry;
        public void ShowProductGeometry()
        {
            GeomControl.display(m_productGeometry);
        }

    }
}
