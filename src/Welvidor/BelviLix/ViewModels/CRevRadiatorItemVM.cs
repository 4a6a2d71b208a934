/*
 * View model for one radiator product: it wraps a product family and its property object, reads
 * the chosen size from the width and height list selections, and attaches its own power, flow and
 * pressure-drop calculators to a heating coil view model. Properties are stored and read by name
 * through PropertyValue and SetPropertyValue. initCoilData must run before doCalculations does any
 * work, because doCalculations skips everything while heatingCoil is null. validateSize compares
 * the selected height with maxHeight and records the result in sizeError.
 */
using System;
using System.Windows;
using System.Dynamic;
using Welvidor.BelviLix;
using Welvidor.BelviLix.Interfaces;
using Welvidor.WPFAPI.ViewModels;


namespace Welvidor.BelviLix.ViewModels
{
    internal partial class CRevRadiatorItemVM : CRevProductItemVM
    {
	    private int m_maxHeight;

	    public CRevRadiatorItemVM(IRevProductFamily prItem, IRevPropertyObject prObject)
	    {
	        // Both family fields hold the same object, and the calculators read the active size
	        // variant through m_prFam.
	        m_prFam = prItem;
	        m_prItem = prItem;
	        m_propertyObject = prObject;
	        if (prObject != null && prObject.dataProperties.hasProperty("usercode"))
	        {
		        userCode = prObject.dataProperties.propertyValue("usercode").ToString();
	        }
            radiatorConnVM = new CRevToolbarRadiatorConnLocVM(false);
            powerRatio = new InputFieldVM<double>(CRevString.localStr(41112, "Invalid format"));
            // The power ratio starts at 0, and localized string 41112 (with the given fallback) is
            // its error text.
            powerRatio.SetValueInternal(0);
	        Image = prItem.previewImage;
	        init();
	    }

	    #region Properties

	    public int width
	    {
		    get
		    {
			    var str = sizeSelVm.WidthList.CurrentItem as string;
			    // A missing selection gives 0, and "600" gives 600; a non-numeric string makes
			    // Convert.ToInt32 throw FormatException.
			    return str == null ? 0 : Convert.ToInt32(str);
		    }
	    }

	    public int height
	    {
		    get
		    {
			    var str = sizeSelVm.HeightList.CurrentItem as string;
			    return str == null ? 0 : Convert.ToInt32(str);
		    }
	    }

	    public int maxWidth
	    {
		    get
		    {
			    // The maximum width is the window width, not a separate stored value.
			    return windowWidth;
		    }
	    }

	    public int maxHeight
	    {
		    get
		    {
			    // This backing field starts at 0 until it is set, so validateSize flags any
			    // selected height above 0 until then.
			    return m_maxHeight;
		    }
		    set
		    {
			    m_maxHeight = value;
		    }
	    }

	    public virtual string userCode
	    {
		    get { return PropertyValue<string>("userCode"); }
		    set { SetPropertyValue("userCode", value); }
	    }

	    public virtual int windowIndex
	    {
		    get { return PropertyValue<int>("windowIndex"); }
		    set { SetPropertyValue("windowIndex", value); }
	    }

	    public virtual int windowWidth
	    {
		    get { return PropertyValue<int>("windowWidth"); }
		    set { SetPropertyValue("windowWidth", value); }
	    }

	    public virtual int windowOffset
	    {
		    get { return PropertyValue<int>("windowOffset"); }
		    set { SetPropertyValue("windowOffset", value); }
	    }

	    public virtual CRevDeviceCoilVM heatingCoil
	    {
		    get { return PropertyValue<CRevDeviceCoilVM>("heatingCoil"); }
		    set { SetPropertyValue("heatingCoil", value); }
	    }

	    public virtual CRevToolbarRadiatorConnLocVM radiatorConnVM
	    {
		    get { return PropertyValue<CRevToolbarRadiatorConnLocVM>("radiatorConnVM"); }
		    set { SetPropertyValue("radiatorConnVM", value); }
	    }

	    public virtual InputFieldVM<double> powerRatio
	    {
		    get { return PropertyValue<InputFieldVM<double>>("powerRatio"); }
		    set { SetPropertyValue("powerRatio", value); }
	    }


	    public virtual Boolean sizeError
	    {
		    get { return PropertyValue<Boolean>("sizeError"); }
		    set { SetPropertyValue("sizeError", value); }
	    }
	    #endregion

	    #region PublicMethods

	    public void initCoilData(CRevSystemTypeVM supplySystemType, CRevSystemTypeVM returnSystemType, InputFieldVM<int> roomTemperature)
	    {
		    heatingCoil = new CRevDeviceCoilVM(supplySystemType, returnSystemType, roomTemperature);
		    // These delegates point back at this object so the coil computes with the active
		    // radiator variant.
		    heatingCoil.powerCalcFunc = this.calculateRadiatorPower;
		    heatingCoil.flowCalcFunc = this.calculateSystemFlow;
		    heatingCoil.dpCalcFunc = this.calculateDpTot;
	    }

	    public void doCalculations()
	    {
		    if (heatingCoil != null)
		    {
			    // The order matters: calculateDpTot reads heatingCoil.calculatedFlow, so the flow
			    // must be computed before the pressure drop.
			    heatingCoil.calculatePower();
			    heatingCoil.calculateFlow();
			    heatingCoil.calculateDp();
		    }
	    }

	    public void validateSize()
	    {
		    // A height equal to the limit passes; for example, height 600 with maxHeight 600 sets
		    // no error.
		    if (height > maxHeight)
		    {
			    sizeError = true;
		    }
		    else
		    {
			    sizeError = false;
		    }
	    }

	    #endregion

	    #region PrivateMethods

	    private float calculateSystemFlow(float power, float deltaT, float waterDensity,
		    float waterSpecificHeatCapacity)
	    {
		    // A zero density or heat capacity counts as unset and is replaced with a value from
		    // Module1 before Module1.bccb is called.
		    if (waterDensity == 0)
		    {
			    waterDensity = (float)global::Module1.azjp();
		    }

		    if (waterSpecificHeatCapacity == 0)
		    {
			    waterSpecificHeatCapacity = (float)global::Module1.azjo();
		    }

		    return (float)global::Module1.bccb(power, deltaT, waterDensity, waterSpecificHeatCapacity); 
	    }

	    /// <summary>
	    /// Heat output of the active radiator size at the supply, return and room temperatures;
	    /// 0 when the active variant is not a radiator.
	    /// </summary>
	    private float calculateRadiatorPower(float supplyT, float returnT, float roomT)
	    {
		    CRevRadiator radiator = m_prFam.sizeData.activeVariant as CRevRadiator;
		    return radiator != null ? (float)radiator.calculatePower(supplyT, returnT, roomT) : 0.0f;
	    }

	    private float calculateDpTot(float flow, bool isCooling)
	    {
		    CRevRadiator radiator = m_prFam.sizeData.activeVariant as CRevRadiator;
		    if (radiator != null)
		    {
			    // The flow comes from the coil's calculated value, and false is passed for
			    // cooling.
			    return (float) radiator.calculateDpTot(heatingCoil.calculatedFlow.Value, false);
		    }
		    else
		    {
			    // -1 means no radiator variant is active, unlike calculateRadiatorPower, which
			    // returns 0 in that case.
			    return -1.0f;
		    }
	    }

	    #endregion

    }
        
}
