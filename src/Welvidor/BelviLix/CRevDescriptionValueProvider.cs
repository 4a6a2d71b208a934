namespace Welvidor.BelviLix
{
  using System;
  using Autodesk.Revit.DB;
  using Welvidor.BelviLix.Common;
  using Welvidor.RevitCommonUtils;

  /// <summary>
  /// Singleton class to provide descriptions from both
  /// - type of product's MagiDescription properties
  /// - instance of product's MagiDescription properties
  /// </summary>
  public class CRevDescriptionValueProvider
  {
    /// <summary>
    /// Member variable holding product type code value provider
    /// </summary>
    private ParameterValueProvider m_codeProvider;

    /// <summary>
    /// Member variable holding product type short description value provider
    /// </summary>
    private ParameterValueProvider m_shortProvider;

    /// <summary>
    /// Member variable holding product type long description value provider
    /// </summary>
    private ParameterValueProvider m_longProvider;

    /// <summary>
    /// Member variable holding product code value provider
    /// </summary>
    private ParameterValueProvider m_codeProvider_inst;

    /// <summary>
    /// Member variable holding product short description value provider
    /// </summary>
    private ParameterValueProvider m_shortProvider_inst;

    /// <summary>
    /// Member variable holding product long description value provider
    /// </summary>
    private ParameterValueProvider m_longProvider_inst;

    /// <summary>
    /// Flag to indicate that type init has done
    /// </summary>
    private bool m_typeInitDone;

    /// <summary>
    /// Flag to indicate that instance init has done
    /// </summary>
    private bool m_intsInitDone;

    /// <summary>
    /// Member variable holding singleton instance
    /// </summary>
    private static CRevDescriptionValueProvider sm_instance;

    /// <summary>
    /// Property to access this singleton instance
    /// </summary>
    public static CRevDescriptionValueProvider instance
    {
       // The instance is created lazily on first access with no locking, so it is meant to be used
       // from a single thread only.
       get
       {
          if (sm_instance == null)
          {
             sm_instance = new CRevDescriptionValueProvider();
          }

          return sm_instance;
       }
    }

    /// <summary>
    /// Get CRevDescription from an element
    /// </summary>
    /// <param name="e"> Element</param>
    /// <returns>CRevDescription</returns>
    public CRevDescription description_instance(Element e)
    {
      string code = null;
      string shortD = null;
      string longD = null;

      code = "";
      shortD = "";
      longD = "";
      // Providers are built once from the parameter ids of the first element seen and then reused
      // for every later element until reset is called.
      if (!m_intsInitDone)
      {
        initInstance(e);
      }

      // If an element does not support a parameter, its field falls back to an empty string, so
      // the result never holds null from this path.
      code = (m_codeProvider_inst.IsStringValueSupported(e) ? m_codeProvider_inst.GetStringValue(e) : "");
      shortD = (m_shortProvider_inst.IsStringValueSupported(e) ? m_shortProvider_inst.GetStringValue(e) : "");
      longD = (m_longProvider_inst.IsStringValueSupported(e) ? m_longProvider_inst.GetStringValue(e) : "");
      GC.KeepAlive(this);
      return new CRevDescription(code, shortD, longD);
    }

    /// <summary>
    /// Get CRevDescription from type of an element
    /// </summary>
    /// <param name="e">Element</param>
    /// <returns>CRevDescription</returns>
    public CRevDescription description_type(Element e)
    {
      string code = null;
      string shortD = null;
      string longD = null;

      code = "";
      shortD = "";
      longD = "";
      if (!m_typeInitDone)
      {
        initType(e);
      }

      // These providers read the type-level parameters, using the ids captured from whichever
      // element first reached initType.
      code = (m_codeProvider.IsStringValueSupported(e) ? m_codeProvider.GetStringValue(e) : "");
      shortD = (m_shortProvider.IsStringValueSupported(e) ? m_shortProvider.GetStringValue(e) : "");
      longD = (m_longProvider.IsStringValueSupported(e) ? m_longProvider.GetStringValue(e) : "");
      GC.KeepAlive(this);
      return new CRevDescription(code, shortD, longD);
    }

    /// <summary>
    /// Clearing both flags makes the next call rebuild its providers, which is needed once cached
    /// parameter ids may no longer apply, for example in another document.
    /// </summary>
    public void reset()
    {
      m_typeInitDone = false;
      m_intsInitDone = false;
    }

    /// <summary>
    /// Init member variables for instance
    /// </summary>
    /// <param name="e"> Element</param>
    private void initInstance(Element e)
    {
      CElementParameters pars = null;

      // The provider keeps only the parameter id, so the wrapper can be disposed once the ids are
      // read.
      using (pars = new CElementParameters(e))
      {      
        m_codeProvider_inst = new ParameterValueProvider(pars.parameter(CSharedParamId.BelvilixProductDescription).parameter.Id);
        m_shortProvider_inst = new ParameterValueProvider(pars.parameter(CSharedParamId.BelvilixProductShortDescription).parameter.Id);
        m_longProvider_inst = new ParameterValueProvider(pars.parameter(CSharedParamId.BelvilixProductLongDescription).parameter.Id);
        // The flag is set only after all three providers are built; if any lookup throws, the next
        // call retries initialisation.
        m_intsInitDone = true;
      }
    }

    /// <summary>
    /// Init member variables for type
    /// </summary>
    /// <param name="e">Element</param>
    private void initType(Element e)
    {
      CElementParameters pars = null;

      using (pars = new CElementParameters(e))
      {
        m_codeProvider = new ParameterValueProvider(pars.parameter(CSharedParamId.BelvilixProductTypeCode).parameter.Id);
        m_shortProvider = new ParameterValueProvider(pars.parameter(CSharedParamId.BelvilixProductTypeShortDescription).parameter.Id);
        m_longProvider = new ParameterValueProvider(pars.parameter(CSharedParamId.BelvilixProductTypeLongDescription).parameter.Id);
        m_typeInitDone = true;
      }
    }
  }
}
