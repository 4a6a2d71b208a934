/*
 * View model for choosing the inlet and outlet connection points of a radiator on a toolbar. Most
 * state lives in VMBase's property store through PropertyValue and SetPropertyValue, while
 * showRadiatorPreview and the two connection ids are plain fields. Changing inletIndex, or
 * outletIndex while the outlet is enabled, invokes connectionIndexChanged with false; m_selfChange
 * blocks nested invocations when the callback itself sets an index. copyConnectionData writes the
 * indices straight to the store, so copying never fires the callback.
 */
using Welvidor.WPFAPI.ViewModels;
using System;
using System.Reflection;
using System.Runtime.InteropServices;

namespace Welvidor.BelviLix.ViewModels
{
	[DefaultMember("Item")]
	public class CRevToolbarRadiatorConnLocVM : VMBase
	{
		public CRevToolbarRadiatorConnLocVM([MarshalAs(UnmanagedType.U1)] bool showHeader)
			: this()
		{
			this.showHeader = showHeader;
		}



		public CRevToolbarRadiatorConnLocVM()
			: base()
		{
			m_selfChange = false;
			this.isVisible = false;
			this.isEnabled = true;
			this.isOutletEnabled = true;
			this.showHeader = true;
			this.showRadiatorPreview = false;
			// -1 marks no selected connection; connectionIndexChanged is still null at this point,
			// so these assignments fire no callback.
			this.inletIndex = -1;
			this.outletIndex = -1;
			this.inletConnectionId = 0;
			this.outletConnectionId = 0;
			this.productView = new CRevQmodel3DViewVM();
		}



		/// <summary>
		/// Show capability
		/// </summary>
		public virtual bool isVisible
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return (this.PropertyValue<bool>("isVisible"));
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				this.SetPropertyValue<bool>("isVisible", value);
			}
		}



		/// <summary>
		/// Header enable state - also controls whole groupbox state
		/// </summary>
		public virtual bool isEnabled
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return (this.PropertyValue<bool>("isEnabled"));
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				this.SetPropertyValue<bool>("isEnabled", value);
			}
		}



		/// <summary>
		/// Header show capability
		/// </summary>
		public virtual bool showHeader
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return (this.PropertyValue<bool>("showHeader"));
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				this.SetPropertyValue<bool>("showHeader", value);
			}
		}



		/// <summary>
		/// Outlet enable capability - followed the header enable state
		/// </summary>
		public bool isOutletEnabled
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				// The stored outlet flag applies only while isEnabled is true; disabling the
				// header reports the outlet as disabled without changing its stored value.
				if (!this.isEnabled)
				{
					return (false);
				}
				return (this.PropertyValue<bool>("isOutletEnabled"));
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				this.SetPropertyValue<bool>("isOutletEnabled", value);
			}
		}



		/// <summary>
		/// Selected index of inlet
		/// </summary>
		public int inletIndex
		{
			get
			{
				return (this.PropertyValue<int>("inletIndex"));
			}
			set
			{
				this.SetPropertyValue<int>("inletIndex", value);
				// The value is stored before the callback runs, so the callback sees the new
				// index; a set made from inside the callback updates the store but does not call
				// back again.
				if (this.connectionIndexChanged != null && !m_selfChange)
				{
					m_selfChange = true;
					this.connectionIndexChanged(false);
					m_selfChange = false;
				}
			}
		}



		/// <summary>
		/// Selected index of outlet
		/// </summary>
		public int outletIndex
		{
			get
			{
				return (this.PropertyValue<int>("outletIndex"));
			}
			set
			{
				this.SetPropertyValue<int>("outletIndex", value);
				// With the outlet disabled, the new index is stored but no callback fires.
				if (this.connectionIndexChanged != null && !m_selfChange && this.isOutletEnabled == true)
				{
					m_selfChange = true;
					this.connectionIndexChanged(false);
					m_selfChange = false;
				}
			}
		}



		/// <summary>
		/// How many connectors should be shown in connection points list array
		/// </summary>
		public virtual int connectionCount
		{
			get
			{
				return (this.PropertyValue<int>("connectionCount"));
			}
			set
			{
				this.SetPropertyValue<int>("connectionCount", value);
			}
		}



		/// <summary>
		/// Back-reference view model and related command for showing product-preview viewer
		/// </summary>
		public virtual CRevQmodel3DViewVM productView
		{
			get
			{
				return (this.PropertyValue<CRevQmodel3DViewVM>("productView"));
			}
			set
			{
				this.SetPropertyValue<CRevQmodel3DViewVM>("productView", value);
			}
		}



		/// <summary>
		/// The index setters invoke this callback; because it is a public field, assigning to it
		/// replaces any earlier handler.
		/// </summary>
		public System.Action<bool> connectionIndexChanged;



		public bool showRadiatorPreview
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return (m_showRadiatorPreview);
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				m_showRadiatorPreview = value;
			}
		}



		public int inletConnectionId
		{
			get
			{
				return (m_inletConnectionId);
			}
			set
			{
				m_inletConnectionId = value;
			}
		}



		public int outletConnectionId
		{
			get
			{
				return (m_outletConnectionId);
			}
			set
			{
				m_outletConnectionId = value;
			}
		}



		public void copyConnectionData(CRevToolbarRadiatorConnLocVM otherVM)
		{
			this.connectionCount = otherVM.connectionCount;
			// The getter on otherVM yields false whenever otherVM.isEnabled is false, so a stored
			// true can be copied as false.
			this.isOutletEnabled = otherVM.isOutletEnabled;

			// Writing through SetPropertyValue bypasses the index setters, so
			// connectionIndexChanged is not invoked while copying.
			this.SetPropertyValue<int>("inletIndex", otherVM.inletIndex);
			this.SetPropertyValue<int>("outletIndex", otherVM.outletIndex);

			this.inletConnectionId = otherVM.inletConnectionId;
			this.outletConnectionId = otherVM.outletConnectionId;
			GC.KeepAlive(this);
		}



		bool m_showRadiatorPreview;
		int m_inletConnectionId;
		int m_outletConnectionId;
		bool m_selfChange;
	};
}
