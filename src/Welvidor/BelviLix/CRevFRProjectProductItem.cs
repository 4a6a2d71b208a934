namespace Welvidor.BelviLix
{
  using System;
  using Autodesk.Revit.DB;
  using Autodesk.Revit.DB.Structure;
  using Welvidor.BelviLix.Common.Element;
  using Welvidor.RevitAPI.Element;
  using Welvidor.RevitCommonUtils;

  /// <summary>
  /// Class to represent project product items
  /// </summary>
  public partial class CRevFRProjectProductItem : CRevProjectProductItem
  {
    #region Members

    /// <summary>
    /// Member variable bound to family
    /// </summary>
    protected Family m_family;

    /// <summary>
    /// Member variable bound to family id.
    /// </summary>
    protected long m_famId;

    /// <summary>
    /// Member variable for flag to tell is this product family
    /// </summary>
    protected bool m_isFamily;

    /// <summary>
    /// Member variable for flag to tell is this product assembly
    /// </summary>
    protected bool m_isAssembly;

    /// <summary>
    /// Member variable for flag to tell whether product type has instances or not
    /// </summary>
    protected bool m_hasInstances;

    #endregion

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the CRevFRProjectProductItem class.
    /// </summary>
    /// <param name="fam">Family</param>
    /// <param name="hasInstances">Item has any instances at all</param>
    public CRevFRProjectProductItem(Family fam, bool hasInstances)
    {
      // If validation fails, the partly built object is disposed before the exception is rethrown,
      // so callers never keep a half-initialised item.
      try
      {
        if (fam == null)
        {
          throw new ArgumentNullException("fam");
        }

        m_isFamily = true;
        m_isAssembly = false;
        m_family = fam;
        m_famId = fam.Id.GetValue();
        m_doc = fam.Document;
        m_name = fam.Name;
        if (!m_family.HasSymbols())
        {
          throw new InvalidOperationException("Family without symbols");
        }

        // Only the first symbol is kept as the representative type; a family with several symbols
        // is still one item.
        foreach (FamilySymbol fs in m_family.Symbols())
        {
          m_type = fs;
          m_typeId = fs.Id.GetValue();
          break;
        }

        m_hasInstances = hasInstances;
      }
      catch (Exception)
      {
        Dispose(true);
        throw;
      }
    }

    /// <summary>
    /// Initializes a new instance of the CRevFRProjectProductItem class.
    /// </summary>
    /// <param name="type">Element type</param>
    /// <param name="hasInstances">Has instances</param>
    public CRevFRProjectProductItem(ElementType type, bool hasInstances)
      : base(type)
    {
      try
      {
        m_isFamily = false;
        m_isAssembly = type is AssemblyType;

        // Assembly types always count as having instances, so they always report as active.
        m_hasInstances = m_isAssembly ? true : hasInstances;
      }
      catch (Exception)
      {
        Dispose(true);
        throw;
      }
    }

    #endregion

    #region Properties

    /// <summary>
    /// Gets BelviLix classification value
    /// </summary>
    public override long classification
    {
      get
      {
        AssemblyType asmType = null;

        asmType = m_type as AssemblyType;
        if (asmType != null)
        {
          // An assembly's classification comes from its assembly category rather than from the
          // base product classification.
          long asmCategory = (long)CRevAssemblyType.categoryOf(asmType);

          GC.KeepAlive(this);
          return asmCategory;
        }
        else
        {
          GC.KeepAlive(this);
          return base.classification;
        }
      }
    }

    /// <summary>
    /// Gets family
    /// </summary>
    public override Family family
    {
      get
      {
        FamilySymbol ft = null;

        if (m_isFamily)
        {
          if (m_family != null)
          {
            // A family element can become invalid after document changes; it is looked up again
            // first through the representative symbol, then through the stored id.
            if (!m_family.IsValidObject)
            {
              Element famElem = null;

              m_family = null;
              ft = m_type as FamilySymbol;
              if ((ft != null) && ft.IsValidObject && (ft.Family != null))
              {
                famElem = m_doc.GetElement(ft.Family.Id);
                m_family = famElem as Family;
              }
              else if (m_doc != null)
              {
                // Used when the symbol itself is no longer valid; the stored 64-bit id is the only
                // remaining link to the family.
                famElem = m_doc.GetElement(ElemId.Create(m_famId));

                m_family = famElem as Family;
              }
            }
          }
        }

        return m_family;
      }
    }

    /// <summary>
    /// Gets a value indicating whether product type is active or not
    /// </summary>
    public override bool isActive
    {
      get
      {
        return m_hasInstances;
      }
    }

    /// <summary>
    /// Gets a value indicating whether product type is a component or not
    /// </summary>
    public bool isComponent
    {
      get
      {
        if (this.type == null)
        {
          return false;
        }

        bool isComponent = isComponentType(this.type);
        GC.KeepAlive(this);
        return isComponent;
      }
    }

    /// <summary>
    /// Gets a value indicating whether product type is a family or not
    /// </summary>
    public bool isFamily
    {
      get
      {
        return m_isFamily;
      }
    }

    /// <summary>
    /// Gets a value indicating whether product type is an assembly or not
    /// </summary>
    public bool isAssembly
    {
      get
      {
        return m_isAssembly;
      }
    }

    #endregion

    #region Methods

    /// <summary>
    /// Get a value indicating whether ielement with category of eref can be considered a component type
    /// </summary>
    /// <param name="eType">Element type to check</param>
    /// <returns>type is a component</returns>
    public static bool isComponentType(ElementType eType)
    {
      long category = BelviLix.Common.Element.ElementBase.CategoryOf64(eType);

      // Only pipe and duct accessories can be components, and even then not when they are
      // classified as plain pipe or duct.
      if ((category == (long)BuiltInCategory.OST_PipeAccessory) || (category == (long)BuiltInCategory.OST_DuctAccessory))
      {
        int classification = 0;

        using (CElementParameters pars = new CElementParameters(eType))
        {
          // If the parameter is missing, classification stays 0 and the accessory is treated as a
          // component.
          pars.tryGetValue(CParamId.MagiClassification, ref classification);
        }

        if ((classification == (int)CRevDbPartqpQpd.Classification.PIPE) || (classification == (int)CRevDbPartqpQpd.Classification.DUCT))
        {
          return false;
        }
        else
        {
          return true;
        }
      }

      return false;
    }

    /// <summary>
    /// Get a value indicating whether CRevFRProjectProductItem is similar to CRevDatasetProductItem or not
    /// </summary>
    /// <param name="otherItem">Item to compare to</param>
    /// <returns>Is similar</returns>
    public bool isSimilar(CRevDatasetProductItem otherItem)
    {
      if (this.type == null)
      {
        // Dummy item
        return false;
      }
      else if (this.type is AssemblyType)
      {
        return false;
      }
      else if (isMcItem)
      {
        int fanFlags = 0;
        FamilySymbol fs = this.type as FamilySymbol;
        if (fs != null)
        {
          CMagiProductData mgProduct = new CMagiProductData(fs.Family);
          fanFlags = mgProduct.flags;
        }

        // Fan-type matching applies only when both sides are ventilation fans and this family
        // carries nonzero flags; otherwise classification decides.
        if (fanMatch(otherItem) && (fanFlags != 0))
        {
          // Match only similar type of FAN
          if ((fanFlags & 2) != 0)
          {
            // Duct fan can be used - only other duct fan
            bool match = (otherItem.deviceType == "DUCTFAN");

            GC.KeepAlive(this);
            return match;
          }
          else if ((fanFlags & 1024) != 0)
          {
            // One system fan
            bool match = (otherItem.deviceType == "FAN_ONE_SYSTEM");

            GC.KeepAlive(this);
            return match;
          }
          else if ((fanFlags & 4) != 0)
          {
            // Roof fan model
            bool match = (otherItem.deviceType == "ROOFFAN");

            GC.KeepAlive(this);
            return match;
          }
          else
          {
            // Any fan
            bool match = ((otherItem.deviceType != "DUCTFAN") && (otherItem.deviceType != "ROOFFAN") && (otherItem.deviceType != "AHU_ONE_SYSTEM"));

            GC.KeepAlive(this);
            return match;
          }
        }
        else
        {
          bool sameClass = (this.classification == otherItem.classification);

          GC.KeepAlive(this);
          return sameClass;
        }
      }
      else
      {
        // Items that are not BelviLix products are compared by this classification against the
        // dataset item's category.
        bool sameCategory = (this.classification == (int)otherItem.category);

        GC.KeepAlive(this);
        return sameCategory;
      }
    }

    /// <summary>
    /// Get a value indicating whether CRevFRProjectProductItem is similar to CRevFRProjectProductItem or not
    /// </summary>
    /// <param name="otherItem"> Item to compare to </param>
    /// <returns>Is similar</returns>
    public bool isSimilar(CRevFRProjectProductItem otherItem, bool exactly)
    {
      if ((this.type == null) || (otherItem.type == null))
      {
        GC.KeepAlive(this);
        return false;
      }

      bool fansChecked = false;

      int thisFanFlags = 0, otherFanFlags = 0;
      // Masking both flag sets with the same value before comparing lets fans match even when they
      // differ in bits outside this mask.
      int clearMask = 1918;

      FamilySymbol thisSymbol = (this.type as FamilySymbol);
      FamilySymbol otherSymbol = (otherItem.type as FamilySymbol);

      if ((thisSymbol != null) && (otherSymbol != null))
      {
        CMagiProductData mpTemplate = new CMagiProductData(thisSymbol.Family);
        thisFanFlags = mpTemplate.flags;

        CMagiProductData mpOtherProduct = new CMagiProductData(otherSymbol.Family);
        otherFanFlags = mpOtherProduct.flags;
      }

      fansChecked = (fanMatch(otherItem) && (thisFanFlags != 0) && (otherFanFlags != 0));
      // In exact mode, anything other than two flagged fans must match on classification alone.
      if (exactly && !fansChecked)
      {
        bool match = (this.classification == otherItem.classification);
        GC.KeepAlive(this);
        return match;
      }
      else if ((this.partTypeQpd != 0) && (otherItem.partTypeQpd != 0))
      {
        if (fansChecked)
        {
          // Can be matched if compatible to "outlet"
          thisFanFlags &= clearMask;
          otherFanFlags &= clearMask;
          GC.KeepAlive(this);
          return (thisFanFlags == otherFanFlags);
        }
        else
        {
          // But others go just by product type.
          bool match = (this.partTypeQpd == otherItem.partTypeQpd);
          GC.KeepAlive(this);
          return match;
        }
      }

      bool isSimilar = false;

      BuiltInCategory thisCategory = this.type.Category.Id.GetCategoryValue();
      BuiltInCategory otherCategory = otherItem.type.Category.Id.GetCategoryValue();

      AssemblyType thisAssembly = this.type as AssemblyType;
      AssemblyType otherAssembly = otherItem.type as AssemblyType;

      if ((thisAssembly != null) && (otherAssembly != null))
      {
	      // Two assemblies match when their assembly categories are the same.
	      isSimilar = CRevAssemblyType.haveSameCategory(CRevAssemblyType.get(thisAssembly), CRevAssemblyType.get(otherAssembly));
      }
      else if (thisAssembly == null && otherAssembly != null)
      {
		    // A plain element can match an assembly only for electrical-type categories, and only
		    // when the assembly contains at least one member of that category.
		    if (canMatchElementToAssembly(thisCategory))
		    {
          isSimilar = (CRevAssemblyType.get(otherAssembly).getCategoryCount(thisCategory) > 0) ? true : false;
		    }
	    }
      else if (thisAssembly == null && otherAssembly == null)
      {
		    // An assembly on this side compared with a plain element on the other side falls
		    // through to here and stays not similar.
		    isSimilar = thisCategory == otherCategory;
	    }

      GC.KeepAlive(this);
      return isSimilar;
    }

    /// <summary>
    /// Method to check description says element category can be matched assembly type or not
    /// </summary>
    /// <param name="elemCat">Element cateogry</param>
    /// <returns>Is suitable category or not</returns>
    public static bool canMatchElementToAssembly(BuiltInCategory elemCat)
    {
	    switch (elemCat)
	    {
        case BuiltInCategory.OST_LightingFixtures:
        case BuiltInCategory.OST_LightingDevices:
        case BuiltInCategory.OST_FireAlarmDevices:
        case BuiltInCategory.OST_DataDevices:
        case BuiltInCategory.OST_CommunicationDevices:
        case BuiltInCategory.OST_SecurityDevices:
        case BuiltInCategory.OST_NurseCallDevices:
        case BuiltInCategory.OST_TelephoneDevices:
        case BuiltInCategory.OST_ElectricalFixtures:
        case BuiltInCategory.OST_ElectricalEquipment:
		    return true;
	    }
	    return false;
    }

    /// <summary>
    /// Refresh family
    /// </summary>
    /// <param name="doc">New document</param>
    /// <param name="familyId">Element id to find family from specified document</param>
    /// <returns>true or false depending does new family exisit or not</returns>
    public bool refreshFamily(Document doc, ElementId familyId)
    {
      if (!isFamily)
      {
        return false;
      }

      // Rebinding only swaps the family reference; the stored family id and representative type
      // are left unchanged.
      Element fe = doc.GetElement(familyId);
      if (fe == null)
      {
        throw new InvalidOperationException("Family not found from given document by given id (" + familyId.GetValue() + ")");
      }

      m_family = (Family)fe;
      return true;
    }

    /// <summary>
    /// Both items are fan and internally other is a family instance
    /// </summary>
    /// <param name="prItem">Other item</param>
    /// <returns>Match or not</returns>
    protected bool fanMatch(CRevProjectItem prItem)
    {
      bool match = ((classification == (int)CRevMcFamilyInfo.Category.VENTILATION_FAN) && (prItem.classification == (int)CRevMcFamilyInfo.Category.VENTILATION_FAN));

      GC.KeepAlive(this);
      return match;
    }

    #endregion
  }
}
