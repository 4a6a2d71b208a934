/*
 * Models a placeable Revit product and the rules for placing it. The factory overloads pick a
 * subclass from an assembly type, a family symbol's part type parameter, a dataset item or a
 * built-in category, then fill it through fetchMrvData or fetchProjectData. The object holds
 * identifiers, rfa file names, placement flags and native pointers to size, page and symbol
 * models. The ...Allowed properties combine these with the family symbol and the active view to
 * decide which installation and array methods are offered. loadToProjectAndSetParams brings the
 * family into a document, and setOffset, setInstanceParameters and the connection-size helpers
 * adjust placed instances. Replacement runs in two steps: fetchReplacementData records the old
 * element's schematic link and unique id, and setInstanceParameters later moves them onto the new
 * element.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Welvidor.RevitCommonUtils;
using Welvidor.BelviLix.Interfaces;
using Welvidor.BelviLix.Common.Data.Serialization;
using Welvidor.BelviLix.Common.Parameter;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitAPI.Common;
using QProductBrowse.Interfaces;

namespace Welvidor.BelviLix
{
    public partial class CRevProduct : IRevProduct, IRevInstallationOptions, IUserParameterSource, IDisposable
    {
        /// <summary>
        /// Parameter id given as a raw negative value cast to BuiltInParameter. setInsulationCode
        /// reads a string from it and copies that string into the MagiProductId shared parameter.
        /// </summary>
        private const BuiltInParameter InsulationCodeParameter = (BuiltInParameter)(-1150430);

        /// <summary>
        /// The factories and fetch methods write category and partClassId through the
        /// classification property, which reads and replaces this field.
        /// </summary>
        private CRevProductClassification m_classification = CRevProductClassification.empty;
        /// <summary>
        /// Backs the isMC property. It is a separate field from the protected m_isMc, which is the
        /// flag has2DSymbol tests before searching the family document.
        /// </summary>
        private bool m_isMcProduct = false;
        private bool m_isOneSizeOnly = false;
        private int m_attachedProductClass = 0;
        /// <summary>
        /// When true, isArrayAllowed and isGridInstallationAllowed both return false, so no array
        /// or grid placement is offered.
        /// </summary>
        private bool m_installOneInstance = false;
        private bool m_isSystemSelectionAllowed = false;
        /// <summary>
        /// Each product gets its own COperatingArea instance, and the property setter can replace
        /// it.
        /// </summary>
        private COperatingArea m_operatingAreaMMDeg = new COperatingArea();
        private bool m_hasAdjustableCollar = false;
        /// <summary>
        /// double.MinValue marks a collar dimension as not set. These six fields start that way and
        /// return it until a setter supplies a value. setOffset uses the same sentinel for its
        /// collarLength argument to skip all collar changes.
        /// </summary>
        private double m_collarDiameter = double.MinValue;
        private double m_collarWidth = double.MinValue;
        private double m_collarHeight = double.MinValue;
        private double m_collarLength = double.MinValue;
        private double m_collarLengthMin = double.MinValue;
        private double m_collarLengthMax = double.MinValue;
        /// <summary>
        /// ObjectId.Empty means no schematic link. fetchReplacementData fills this from the element
        /// being replaced, and setInstanceParameters applies it to one new element and then resets
        /// it to Empty.
        /// </summary>
        private ObjectId m_schematicLinkId = ObjectId.Empty;
        /// <summary>
        /// Unique id of the element being replaced, stored by fetchReplacementData.
        /// setInstanceParameters swaps this id for the new element's id in its device group
        /// whenever the value is neither null nor empty.
        /// </summary>
        private string m_frSchematicDeviceId = "";

        protected string m_productId;
        protected string m_productCode;
        protected string m_productFamilyId;
        protected string m_desc;
        /// <summary>
        /// Source of the category property, converted through CRevUtil.getBuiltInCategory. It is
        /// independent of classification.category, which create(BuiltInCategory) sets.
        /// </summary>
        protected CQpd.rfaCategoryId m_qpdCategory;
        protected CMrvDeviceType.deviceTypeEnum m_mrvClass;
        /// <summary>
        /// has2DSymbol treats a non-empty 2D rfa file name as proof that the product has a 2D
        /// symbol, without looking at the family.
        /// </summary>
        protected string m_rfa3dFileName;
        protected string m_rfa2dFileName;
        protected string m_rfaAdditional2dFileName;
        protected string m_familyName;
        protected string m_rfaParams;
        /// <summary>
        /// These native pointers are released by releaseNativeData, which frees dimensions, page
        /// data, both symbol models and the geometry model, then sets each to null.
        /// </summary>
        protected unsafe CQpdSize* m_dimensions;
        protected unsafe CMrvProductPageData* m_productPageData;
        protected double m_offset_mm;
        /// <summary>
        /// Most placement checks depend on this field. While it is null, isArrayAllowed,
        /// isGridInstallationAllowed and isFaceAllowed all return false, and has2DSymbol skips the
        /// family search.
        /// </summary>
        protected FamilySymbol m_familySymbol;
        protected bool m_isOndemand;
        protected unsafe CMcSymbolModel* m_mcs2DSymbol;
        protected unsafe CMcSymbolModel* m_mcsAdditional2DSymbol;
        /// <summary>
        /// Limited by the rfaHostType setter to 0, 100 or 200.
        /// </summary>
        protected short m_rfaHostType;
        protected string m_manufacturer;
        protected unsafe CGmModel* m_gmModel;
        protected string m_datasetHeaderId;
        /// <summary>
        /// Set by fetchProjectData from the document's virtual data. Unlike the other pointer
        /// fields, releaseNativeData does not free it.
        /// </summary>
        protected unsafe CMrvProject* m_sourceProject;
        /// <summary>
        /// When false and a family symbol is known, has2DSymbol opens the family to look for 2D
        /// symbol families.
        /// </summary>
        protected bool m_isMc;
        protected bool m_functionalAreaLimitsEnabled;
        protected Welvidor.SymbolUtils.symbolTemplateType m_twoDtemplateType;
        protected double m_weight_kg;
        protected string m_manufacturerArticleNumber;
        protected string m_descriptionOfType;
        protected bool m_keepTextsReadable;
        protected string m_symbolSubCategoryName;

        // Memory deallocation needs to be done if QuickProduct object has been created.
        private unsafe void releaseNativeData()
        {
            // Each block is freed at most once and its pointer is nulled afterwards. A second
            // call, or a call on a product that never received that data, therefore frees nothing.
            if (this.m_dimensions != null)
            {
                // Dimensions are released with deleteSized and the size argument shown, while the
                // other blocks go through their own destroy functions.
                NativeMethods.deleteSized(this.m_dimensions, 12uL);
                this.m_dimensions = null;
            }

            if (this.m_productPageData != null)
            {
                CMrvProductPageData* productPageData = this.m_productPageData;
                if (productPageData != null)
                {
                    NativeMethods.destroyProductPageData(productPageData, 1u);
                    this.m_productPageData = null;
                }
            }

            if (this.m_mcs2DSymbol != null)
            {
                CMcSymbolModel* mcs2DSymbol = this.m_mcs2DSymbol;
                if (mcs2DSymbol != null)
                {
                    NativeMethods.destroySymbolModel(mcs2DSymbol, 1u);
                    this.m_mcs2DSymbol = null;
                }
            }

            if (this.m_mcsAdditional2DSymbol != null)
            {
                CMcSymbolModel* mcsAdditional2DSymbol = this.m_mcsAdditional2DSymbol;
                if (mcsAdditional2DSymbol != null)
                {
                    NativeMethods.destroySymbolModel(mcsAdditional2DSymbol, 1u);
                    this.m_mcsAdditional2DSymbol = null;
                }
            }

            if (this.m_gmModel != null)
            {
                CGmModel* gmModel = this.m_gmModel;
                if (gmModel != null)
                {
                    NativeMethods.destroyGmModel(gmModel, 1u);
                    this.m_gmModel = null;
                }
            }
            // Keeps this object reachable until the native calls above have returned, so it cannot
            // be collected while its pointers are still being freed.
            GC.KeepAlive(this);
        }
        
        public static CRevProduct create(CRevAssemblyType assemblyType)
        {
            // An assembly type always yields a CRevAssemblyProduct, returned through the base
            // type.
            CRevProduct assemblyProduct = new CRevAssemblyProduct(assemblyType);
            return assemblyProduct;
        }

        public static CRevProduct create(FamilySymbol familySymbol)
        {
            CRevProduct product = null;

            // partTypeQpd starts at 0. If tryGetValue does not supply a non-zero value, the
            // category-only path below is taken.
            int partTypeQpd = 0;
            using (CElementParameters familyParameters = new CElementParameters(familySymbol))
            {
                familyParameters.tryGetValue<int>(CParamId.PartTypeQpd, ref partTypeQpd);
            }

            if (partTypeQpd == 0)
            {
                // Without a part class only the category decides the subclass, and no project data
                // or on-demand flag is fetched.
                product = create(ElemId.GetCategoryValue(familySymbol.Category.Id));
            }
            else
            {
                // The part class and category pick the subclass. fetchProjectData then fills the
                // ids, source project and family symbol, so the returned product is bound to
                // familySymbol.
                product = create((CQpd.partClassId)partTypeQpd, ElemId.GetCategoryValue(familySymbol.Category.Id));

                product.fetchProjectData(familySymbol);

                // While this is checking shared family instead of family type, there is
                // no need to check the instances, because shared family is the same for all
                product.isOndemand = CRevProductElement.onDemandConversionFormat(familySymbol) != -1;
            }

            return product;
        }

        public static CRevProduct create(BuiltInCategory cat)
        {
            CRevProduct product = null;
            // Several categories share a class. The four lighting and electrical categories map to
            // CRevElectrical and the six device categories to CRevDataTele, which are the same
            // sets that isElectricalDiscipline and isDataDiscipline test. Fittings, mechanical
            // equipment and any unlisted category fall to the base CRevProduct.
            switch (cat)
            {
            case BuiltInCategory.OST_PlumbingFixtures:
                product = new CRevWaterPoint();
                break;
            case BuiltInCategory.OST_Sprinklers:
                product = new CRevSprinkler();
                break;
            case BuiltInCategory.OST_LightingDevices:
            case BuiltInCategory.OST_LightingFixtures:
            case BuiltInCategory.OST_ElectricalFixtures:
            case BuiltInCategory.OST_ElectricalEquipment:
                product = new CRevElectrical();
                break;
            case BuiltInCategory.OST_FireAlarmDevices:
            case BuiltInCategory.OST_DataDevices:
            case BuiltInCategory.OST_CommunicationDevices:
            case BuiltInCategory.OST_SecurityDevices:
            case BuiltInCategory.OST_NurseCallDevices:
            case BuiltInCategory.OST_TelephoneDevices:
                product = new CRevDataTele();
                break;
            case BuiltInCategory.OST_PipeAccessory:
                product = new CRevPipeComponent();
                break;
            case BuiltInCategory.OST_DuctAccessory:
                product = new CRevDuctComponent();
                break;
            case BuiltInCategory.OST_DuctTerminal:
                product = new CRevAirTerminal();
                break;
            case BuiltInCategory.OST_DuctFitting:
            case BuiltInCategory.OST_PipeFitting:
            case BuiltInCategory.OST_MechanicalEquipment:
            default:
                product = new CRevProduct();
                break;
            }
            // The category is recorded only on the classification. The category property still
            // derives its value from m_qpdCategory.
            product.classification.category = cat;
            return product;
        }

        #region Factory methods

        public static unsafe CRevProduct create(Document document, CMrvProject* prj, CRevDatasetProductItem datasetProductItem)
        {
            CRevProduct product = null;

            CRevRadiator radiator = null;
            
            DimensionData dimensions = null;
            CRevDocument rdoc = null;

            // The dataset item's numeric classification serves twice: as the part class passed to
            // the factory, and below to choose between the radiator path and the general path.
            product = CRevProduct.create((CQpd.partClassId)(int)datasetProductItem.classification, datasetProductItem.category);
            rdoc = CRevDocument.get(document);
            // A null project falls back to the document's dataset project, which is how the
            // two-argument overload gets its data.
            if (prj == null)
            {
                prj = rdoc.datasetProject();
            }

            // Classifications 301 and 302 take the radiator path. The "Width" and "Height" entries
            // of bimData are cast to double and passed as DimensionData. The cast to CRevRadiator
            // throws InvalidCastException if the factory returned another type for these classes.
            if (datasetProductItem.classification == 301 || datasetProductItem.classification == 302)
            {
                double width = (double)datasetProductItem.bimData["Width"];
                double height = (double)datasetProductItem.bimData["Height"];
                dimensions = new DimensionData(width, height);
                radiator = (CRevRadiator)product;
                radiator.fetchMrvData(prj, (CQpd.partClassId)(int)datasetProductItem.classification, datasetProductItem.productFamilyId, datasetProductItem.productId, datasetProductItem.rfaName, dimensions);
            }
            else
            {
                // Every other class uses the five-argument fetchMrvData with the item's family id,
                // product id and rfa name.
                product.fetchMrvData(prj, (CQpd.partClassId)(int)datasetProductItem.classification, datasetProductItem.productFamilyId, datasetProductItem.productId, datasetProductItem.rfaName);
            }
            
            return product;
        }

        public static unsafe CRevProduct create(Document document, CRevDatasetProductItem datasetProductItem)
        {
            CRevProduct product = null;

            // Passes a null project, so the three-argument overload uses the document's dataset
            // project.
            product = CRevProduct.create(document, null, datasetProductItem);

            return product;
        }

        public static unsafe FamilySymbol createNewProductInProject(Document doc, CRevDocument rdoc, CQpd.partClassId pcId, BuiltInCategory cat, CWsz* familyId, CWsz* magiProdId, CWsz* rfaName)
        {
            CRevProduct product = null;

            string familyIdTxt = null;
            string prodIdTxt = null;
            string rfaFileName = null;

            product = CRevProduct.create(pcId, cat);
            // The three native wide strings are copied into managed strings here. The pointers
            // must reference valid strings for the duration of this call.
            familyIdTxt = new string(NativeMethods.wszChars(familyId));
            prodIdTxt = new string(NativeMethods.wszChars(magiProdId));
            rfaFileName = new string(NativeMethods.wszChars(rfaName));

            // Data comes from the document's dataset project, and the same project is given to the
            // load step below.
            product.fetchMrvData(rdoc.datasetProject(), pcId, familyIdTxt, prodIdTxt, rfaFileName);

            // Returns the symbol produced by loadToProjectAndSetParams. The temporary product
            // object itself is not returned to the caller.
            FamilySymbol changedSymbol = product.loadToProjectAndSetParams(doc, rdoc.datasetProject());
            return changedSymbol;
        }

       #endregion

        /// <summary>
        /// Returns QPD product id.
        /// </summary>
        public virtual string id
        {
            get
            {
                // id and code only forward to productId and productCode. A subclass overriding
                // them does not change what productId or productCode return.
                string returnValue = productId;
                return returnValue;
            }

            set
            {
                productId = value;
            }
        }

        /// <summary>
        /// Returns QPD product short code.
        /// </summary>
        public virtual string code
        {
            get
            {
                string returnValue = productCode;
                return returnValue;
            }

            set
            {
                productCode = value;
            }
        }

       
        /// <summary>
        /// Returns product description.
        /// </summary>
        public virtual string description
        {
            get
            {
                string returnValue = m_desc;
                return returnValue;
            }

            set
            {
                m_desc = value;
            }
        }

        /// <summary>
        /// Returns dataset header id for dataset used.
        /// </summary>
        public virtual string headerId
        {
            get
            {
                string returnValue = m_datasetHeaderId;
                return returnValue;
            }

            set
            {
                m_datasetHeaderId = value;
            }
        }

        /// <summary>
        /// Returns product QPD classification data.
        /// </summary>
        public virtual CRevProductClassification classification
        {
            get
            {
                CRevProductClassification returnValue = m_classification;
                return returnValue;
            }

            set
            {
                m_classification = value;
            }
        }

        /// <summary>
        /// Returns true is product is MC product, false if not.
        /// </summary>
        public virtual bool isMC
        {
            get
            {
                bool returnValue = m_isMcProduct;
                return returnValue;
            }

            set
            {
                m_isMcProduct = value;
            }
        }

        /// <summary>
        /// Returns true if product is available only in one size, false if not.
        /// </summary>
        public virtual bool isOneSizeOnly
        {
            get
            {
                bool returnValue = m_isOneSizeOnly;
                return returnValue;
            }

            set
            {
                m_isOneSizeOnly = value;
            }
        }

        /// <summary>
        /// Returns true if product is dimension driven component, false if not.
        /// </summary>
        public virtual bool isDimensionDrivenComponent
        {
            get
            {
                // Default implementation
                bool returnValue = false;
                return returnValue;
            }
        }

        /// <summary>
        /// Returns true if product is placed on another BelviLix product (i.e. tap on duct), false if not.
        /// </summary>
        public virtual bool componentInstallation
        {
            get
            {
                // Default implementation
                bool returnValue = false;
                // isArrayAllowed returns false when this is true, so a subclass that reports
                // component installation disables every array method.
                return returnValue;
            }
        }

        /// <summary>
        /// Returns true if product is angled components installation on another BelviLix product (i.e. tap on angled duct), false if not.
        /// </summary>
        public virtual bool angledComponentInstallation
        {
            get
            {
                // Default implementation
                bool returnValue = false;
                return returnValue;
            }
        }

        /// <summary>
        /// Returns true if product able to use selected face's (i.e. modify duct family) offset value.
        /// </summary>
        public virtual bool isFaceOffsetAllowed
        {
            get
            {
                // Default implementation
                bool returnValue = false;
                return returnValue;
            }
        }

        /// <summary>
        /// Returns true only if top and bottom are allowed to be selected.
        /// </summary>
        public virtual bool onlyTopAndBottomAllowed
        {
            get
            {
                // Default implementation
                bool returnValue = false;
                return returnValue;
            }
        }

        /// <summary>
        /// Returns attached products class, if product can be attached to other product.
        /// </summary>
        public virtual int attachedProductClass
        {
            get
            {
                int returnValue = m_attachedProductClass;
                return returnValue;
            }

            set
            {
                m_attachedProductClass = value;
            }
        }

        /// <summary>
        /// True is product is allowed to be installed on end of duct.
        /// </summary>
        public virtual bool isEndOfDuctAllowed
        {
            get
            {
                bool returnValue = false;
                return returnValue;
            }
        }

        /// <summary>
        /// True is product is allowed to be installed on side of duct.
        /// </summary>
        public virtual bool isSideOfDuctAllowed
        {
            get
            {
                bool returnValue = false;
                return returnValue;
            }
        }


        /// <summary>
        /// Returns true if array creation is allowed.
        /// </summary>
        public virtual bool isArrayAllowed
        {
            get
            {
                // The checks run in order, and the first failing one returns false. They are:
                // single-instance mode, no family symbol, component installation, a face-based
                // family without grid installation, and an active view that is neither a floor
                // plan nor a ceiling plan.
                if (this.installOneInstance == true)
                {
                    return false;
                }

                if (this.familySymbol == null)
                {
                    return false;
                }

                if (this.componentInstallation == true)
                {
                    return false;
                }

                // Other than grid installation is allowed on face based only when it can be grid instllation.
                if ((CRevElement.isFaceBased(this.familySymbol.Family) == true) && (this.isGridInstallationAllowed == false))
                {
                    return false;
                }

                // For a face-based family that passed the check above, isGridInstallationAllowed
                // has already required a plan view. This check therefore only adds a condition for
                // families that are not face based.
                if ((this.familySymbol.Document.ActiveView.ViewType != ViewType.FloorPlan) && (this.familySymbol.Document.ActiveView.ViewType != ViewType.CeilingPlan))
                {
                    GC.KeepAlive(this);
                    return false;
                }

                return true;
            }
        }


        /// <summary>
        /// Returns true if array draw area method is allowed.
        /// </summary>
        public virtual bool isArrayDrawAreaAllowed
        {
            get
            {
                // The draw-area, define-area, draw-line, pick-space and pick-detail-line checks
                // all require isArrayAllowed and a family that is not face based. With these base
                // implementations, grid installation is the only array method a face-based family
                // can be offered.
                if (this.isArrayAllowed == false)
                {
                    return false;
                }

                // Other than grid installation is allowed on face based only when it can be grid instllation
                bool retval = CRevElement.isFaceBased(this.familySymbol.Family) == false;
                GC.KeepAlive(this);
                return retval;
            }
        }

        /// <summary>
        /// Returns true if array define area method is allowed.
        /// </summary>
        public virtual bool isArrayDefineAreaAllowed
        {
            get
            {
                if (this.isArrayAllowed == false)
                {
                    return false;
                }

                // Work plane is needed.
                if (this.familySymbol.Document.ActiveView.SketchPlane == null)
                {
                    GC.KeepAlive(this);
                    return false;
                }

                // Other than grid installation is allowed on face based only when it can be grid instllation
                bool retval = CRevElement.isFaceBased(this.familySymbol.Family) == false;
                GC.KeepAlive(this);
                return retval;
            }
        }

        /// <summary>
        /// Returns true if array draw line method is allowed.
        /// </summary>
        public virtual bool isArrayDrawLineAllowed
        {
            get
            {
                if (this.isArrayAllowed == false)
                {
                    return false;
                }

                // Other than grid installation is allowed on face based only when it can be grid instllation
                bool retval = CRevElement.isFaceBased(this.familySymbol.Family) == false;
                GC.KeepAlive(this);
                return retval;
            }
        }

        /// <summary>
        /// Returns true if array pick space method is allowed.
        /// </summary>
        public virtual bool isArrayPickSpaceAllowed
        {
            get
            {
                if (this.isArrayAllowed == false)
                {
                    return false;
                }

                // Other than grid installation is allowed on face based only when it can be grid instllation
                bool retval = CRevElement.isFaceBased(this.familySymbol.Family) == false;
                GC.KeepAlive(this);
                return retval;
            }
        }

        /// <summary>
        /// Returns true if array pick detail line method is allowed.
        /// </summary>
        public virtual bool isArrayPickDetailLineAllowed
        {
            get
            {
                if (this.isArrayAllowed == false)
                {
                    return false;
                }

                // Other than grid installation is allowed on face based only when it can be grid instllation
                bool retval = CRevElement.isFaceBased(this.familySymbol.Family) == false;
                GC.KeepAlive(this);
                return retval;
            }
        }


        /// <summary>
        /// Returns true if array grid installation is allowed.
        /// </summary>
        public virtual bool isArrayGridInstallationAllowed
        {
            get
            {
                // Requires both checks. For a face-based family, isArrayAllowed already depends on
                // isGridInstallationAllowed, so the two agree there.
                if ((this.isArrayAllowed == false) || (this.isGridInstallationAllowed == false))
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }

        /// <summary>
        /// Returns true if product needs to show radiator "preview"
        /// Default behavior is to return false.
        /// </summary>
        public virtual bool showRadiatorPreview
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Is face allowed for instance.
        /// </summary>
        public virtual bool isFaceAllowed
        {
            get
            {
                // False when there is no family symbol, or when the application reports the
                // version string "2016". Otherwise the result follows whether the family is face
                // based.
                if ((this.familySymbol != null) && (this.familySymbol.Document.Application.VersionNumber != "2016"))
                {
                    bool retval = CRevElement.isFaceBased(this.familySymbol.Family);
                    GC.KeepAlive(this);
                    return retval;
                }

                GC.KeepAlive(this);
                return false;
            }
        }

        /// <summary>
        /// Is vertical face allowed for faced based instance.
        /// </summary>
        public virtual bool isVerticalFaceAllowed
        {
            get
            {
                // True only for face-based families while the active view is a floor or ceiling
                // plan. In any other view, vertical faces are not offered.
                if (this.isFaceAllowed == true)
                {
                    if ((this.familySymbol.Document.ActiveView.ViewType == ViewType.FloorPlan) || (this.familySymbol.Document.ActiveView.ViewType == ViewType.CeilingPlan))
                    {
                        GC.KeepAlive(this);
                        return true;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Is grid installation allowed for instance.
        /// </summary>
        public virtual bool isGridInstallationAllowed
        {
            get
            {
                // Only one instance per placement operation.
                if (this.installOneInstance == true)
                {
                    return false;
                }

                if (this.familySymbol == null)
                {
                    return false;
                }

                // Grid installation is limited to floor and ceiling plans, the same view test
                // isArrayAllowed applies.
                if ((this.familySymbol.Document.ActiveView.ViewType != ViewType.FloorPlan) && (this.familySymbol.Document.ActiveView.ViewType != ViewType.CeilingPlan))
                {
                    GC.KeepAlive(this);
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Is vertical rotation allowed for product.
        /// </summary>
        public virtual bool isVerticalRotationAllowed
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Is smart collar adjustment allowed for product.
        /// </summary>
        public virtual bool isSmartCollarAllowed
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Returns true if only one instance can be installed per placement operation, false if not.
        /// </summary>
        public virtual bool installOneInstance
        {
            get
            {
                return this.m_installOneInstance;
            }

            set
            {
                this.m_installOneInstance = value;
            }
        }

        /// <summary>
        /// Returns true if selecting system is allowed, false if not.
        /// </summary>
        public virtual bool isSystemSelectionAllowed
        {
            get
            {
                return this.m_isSystemSelectionAllowed;
            }

            set
            {
                this.m_isSystemSelectionAllowed = value;
            }
        }

        public virtual BuiltInCategory category
        {
            get
            {
                // Not stored directly; derived from m_qpdCategory on each read. A product whose
                // m_qpdCategory was never set reports whatever the converter returns for that
                // enum's default value.
                BuiltInCategory retval = CRevUtil.getBuiltInCategory(m_qpdCategory);
                GC.KeepAlive(this);
                return retval;
            }
        }

        /// <summary>
        /// Get or set MRV device type.
        /// </summary>
        public CMrvDeviceType.deviceTypeEnum mrvClass
        {
            get
            {
                return this.m_mrvClass;
            }

            set
            {
                this.m_mrvClass = value;
            }
        }

        /// <summary>
        /// Revit-Family name if inside project.
        /// </summary>
        public string familyName
        {
            get
            {
                return this.m_familyName;
            }

            set
            {
                this.m_familyName = value;
            }
        }

        public Autodesk.Revit.DB.FamilySymbol familySymbol
        {
            get
            {
                return this.m_familySymbol;
            }

            set
            {
                this.m_familySymbol = value;
            }
        }

        /// <summary>
        /// Pointer to 3d C++ symbol model.
        /// </summary>
        public unsafe CGmModel* gmModel
        {
            get
            {
                return this.m_gmModel;
            }
        }

        public unsafe CMrvProject*  sourceProject
        {
            get
            {
                return this.m_sourceProject;
            }

            set
            {
                this.m_sourceProject = value;
            }
        }

        /// <summary>
        /// Returns distance between datum reference and symbol origin. 
        /// </summary>
        public double offset
        {
            get
            {
                return this.m_offset_mm;
            }

            set
            {
                this.m_offset_mm = value;
            }
        }

        /// <summary>
        /// Returns product page data.
        /// </summary>
        public unsafe CMrvProductPageData* productPageData
        {
            get
            {
                return this.m_productPageData;
            }
        }

        /// <summary>
        /// Returns product id.
        /// </summary>
        public string productId
        {
            get
            {
                return this.m_productId;
            }

            set
            {
                this.m_productId = value;
            }
        }

        /// <summary>
        /// Get or set product code.
        /// </summary>
        public string productCode
        {
            get
            {
                return this.m_productCode;
            }

            set
            {
                this.m_productCode = value;
            }
        }

        /// <summary>
        /// Get or set product family id.
        /// </summary>
        public string productFamilyId
        {
            get
            {
                return this.m_productFamilyId;
            }

            set
            {
                this.m_productFamilyId = value;
            }
        }

        /// <summary>
        /// Returns product manufacturer.
        /// </summary>
        public string manufacturer
        {
            get
            {
                return this.m_manufacturer;
            }

            set
            {
                this.m_manufacturer = value;
            }
        }

        /// <summary>
        /// Returns QPD category.
        /// </summary>
        public CQpd.rfaCategoryId qpdCategory
        {
            get
            {
                return m_qpdCategory;
            }

            set
            {
                m_qpdCategory = value;
            }
        }

        /// <summary>
        /// Returns 3D rfa file name or empty string if not specified.
        /// </summary>
        public string rfa3dFileName
        {
            get
            {
                return this.m_rfa3dFileName;
            }

            set
            {
                this.m_rfa3dFileName = value;
            }
        }

        /// <summary>
        /// Returns 2D rfa file name or empty string if not specified.
        /// </summary>
        public string rfa2dFileName
        {
            get
            {
                return this.m_rfa2dFileName;
            }

            set
            {
                this.m_rfa2dFileName = value;
            }
        }

        /// <summary>
        /// Returns additional 2D rfa file name or empty string if not specified.
        /// </summary>
        public string rfaAdditional2dFileName
        {
            get
            {
                return this.m_rfaAdditional2dFileName;
            }

            set
            {
                this.m_rfaAdditional2dFileName = value;
            }
        }


        /// <summary>
        /// Returns rfa parameters.
        /// </summary>
        public string rfaParams
        {
            get
            {
                return this.m_rfaParams;
            }

            set
            {
                this.m_rfaParams = value;
            }
        }

        /// <summary>
        /// Returns pointer to dimension data.
        /// </summary>
        public unsafe CQpdSize* dimensions
        {
            get
            {
                return this.m_dimensions;
            }
        }

        /// <summary>
        /// Returns product symbol name, usually BelviLix product code.
        /// </summary>
        public virtual string symbolName
        {
            get
            {
                string retval;
                // Prefers the product code and falls back to the product id when the code is null
                // or empty. Either value is passed through replaceIllegalRevitCharacters before
                // being used as the symbol name.
                if (!string.IsNullOrEmpty(m_productCode))
                {
                    retval = CRevString.replaceIllegalRevitCharacters(m_productCode);
                }
                else
                {
                    retval = CRevString.replaceIllegalRevitCharacters(m_productId);
                }

                GC.KeepAlive(this);
                return retval;
            }
        }

        /// <summary>
        /// Get or set product to activate ondemand conversion.
        /// </summary>
        public bool isOndemand
        {
            get
            {
                return this.m_isOndemand;
            }

            set
            {
                this.m_isOndemand = value;
            }
        }
        
        /// <summary>
        /// Returns tag category for product, OST_Category.INVALID if unknown.
        /// </summary>
        public BuiltInCategory tagCategory
        {
            get
            {
                BuiltInCategory retval;
                // Maps the product category to its matching tag category; for example,
                // OST_DuctTerminal gives OST_DuctTerminalTags. Any category without a case yields
                // BuiltInCategory.INVALID.
                switch (this.category)
                {
                case BuiltInCategory.OST_DuctCurves:
                    retval = BuiltInCategory.OST_DuctTags;
                    break;
                case BuiltInCategory.OST_FlexDuctCurves:
                    retval = BuiltInCategory.OST_FlexDuctTags;
                    break;
                case BuiltInCategory.OST_DuctFitting:
                    retval = BuiltInCategory.OST_DuctFittingTags;
                    break;
                case BuiltInCategory.OST_DuctAccessory:
                    retval = BuiltInCategory.OST_DuctAccessoryTags;
                    break;
                case BuiltInCategory.OST_DuctTerminal:
                    retval = BuiltInCategory.OST_DuctTerminalTags;
                    break;
                case BuiltInCategory.OST_PipeCurves:
                    retval = BuiltInCategory.OST_PipeTags;
                    break;
                case BuiltInCategory.OST_FlexPipeCurves:
                    retval = BuiltInCategory.OST_FlexPipeTags;
                    break;
                case BuiltInCategory.OST_PipeFitting:
                    retval = BuiltInCategory.OST_PipeFittingTags;
                    break;
                case BuiltInCategory.OST_PipeAccessory:
                    retval = BuiltInCategory.OST_PipeAccessoryTags;
                    break;
                case BuiltInCategory.OST_Sprinklers:
                    retval = BuiltInCategory.OST_SprinklerTags;
                    break;
                case BuiltInCategory.OST_LightingDevices:
                    retval = BuiltInCategory.OST_LightingDeviceTags;
                    break;
                case BuiltInCategory.OST_FireAlarmDevices:
                    retval = BuiltInCategory.OST_FireAlarmDeviceTags;
                    break;
                case BuiltInCategory.OST_DataDevices:
                    retval = BuiltInCategory.OST_DataDeviceTags;
                    break;
                case BuiltInCategory.OST_CommunicationDevices:
                    retval = BuiltInCategory.OST_CommunicationDeviceTags;
                    break;
                case BuiltInCategory.OST_SecurityDevices:
                    retval = BuiltInCategory.OST_SecurityDeviceTags;
                    break;
                case BuiltInCategory.OST_NurseCallDevices:
                    retval = BuiltInCategory.OST_NurseCallDeviceTags;
                    break;
                case BuiltInCategory.OST_TelephoneDevices:
                    retval = BuiltInCategory.OST_TelephoneDeviceTags;
                    break;
                case BuiltInCategory.OST_ElectricalCircuit:
                    retval = BuiltInCategory.OST_ElectricalCircuitTags;
                    break;
                case BuiltInCategory.OST_Wire:
                    retval = BuiltInCategory.OST_WireTags;
                    break;
                case BuiltInCategory.OST_Conduit:
                    retval = BuiltInCategory.OST_ConduitTags;
                    break;
                case BuiltInCategory.OST_CableTray:
                    retval = BuiltInCategory.OST_CableTrayTags;
                    break;
                case BuiltInCategory.OST_ConduitFitting:
                    retval = BuiltInCategory.OST_ConduitFittingTags;
                    break;
                case BuiltInCategory.OST_CableTrayFitting:
                    retval = BuiltInCategory.OST_CableTrayFittingTags;
                    break;
                case BuiltInCategory.OST_PlumbingFixtures:
                    retval = BuiltInCategory.OST_PlumbingFixtureTags;
                    break;
                case BuiltInCategory.OST_MechanicalEquipment:
                    retval = BuiltInCategory.OST_MechanicalEquipmentTags;
                    break;
                case BuiltInCategory.OST_LightingFixtures:
                    retval = BuiltInCategory.OST_LightingFixtureTags;
                    break;
                case BuiltInCategory.OST_ElectricalFixtures:
                    retval = BuiltInCategory.OST_ElectricalFixtureTags;
                    break;
                case BuiltInCategory.OST_ElectricalEquipment:
                    retval = BuiltInCategory.OST_ElectricalEquipmentTags;
                    break;
                case BuiltInCategory.OST_GenericModel:
                    retval = BuiltInCategory.OST_GenericModelTags;
                    break;
                default:
                    retval = BuiltInCategory.INVALID;
                    break;
                }

                return retval;
            }
        }

        /// <summary>
        /// Returns pointer to 2D symbol.
        /// </summary>
        public unsafe CMcSymbolModel* mcs2DSymbol
        {
            get
            {
                return this.m_mcs2DSymbol;
            }
        }

        /// <summary>
        /// Returns pointer to additional 2D symbol.
        /// </summary>
        public unsafe CMcSymbolModel* mcsAdditional2DSymbol
        {
            get
            {
                return this.m_mcsAdditional2DSymbol;
            }
        }

        public COperatingArea operatingAreaMMDeg
        {
            get
            {
                return this.m_operatingAreaMMDeg;
            }
            set
            {
                this.m_operatingAreaMMDeg = value;
            }
        }
        
        /// <summary>
        /// Get or set source project type, can be ventilation or pipe (CRevProductTraceInfo::TYPE_PIPE or CRevProductTraceInfo::TYPE_MECH only)
        /// </summary>
        public virtual short rfaHostType
        {
            get
            {
                return this.m_rfaHostType;
            }
            set
            {
                // Stores 0, 100 or 200. Any other value throws ArgumentException and leaves the
                // stored value unchanged.
                switch (value)
                {
                case 0:
                case 100:
                case 200:
                {
                    this.m_rfaHostType = value;
                    break;
                }
                default:
                {
                    throw new System.ArgumentException("Value must be either 100 or 200", "value");
                }
                }
            }
        }
        
        /// <summary>
        /// Set symbol template type.
        /// </summary>
        public Welvidor.SymbolUtils.symbolTemplateType twoDtemplateType {
            // Write-only property; the stored template type is read only through the field.
            set {m_twoDtemplateType = value;}
        }
        
        /// <summary>
        /// Get or set boolean value indicating should texts be copied from template.
        /// </summary>
        public bool keepTextsReadable
        {
            get
            {
                return this.m_keepTextsReadable;
            }
            set
            {
                this.m_keepTextsReadable = value;
            }
        }


        public string symbolSubCategoryName
        {
            get
            {
                return this.m_symbolSubCategoryName;
            }
            set
            {
                this.m_symbolSubCategoryName = value;
            }
        }

        public bool hasAdjustableCollar
        {
            get
            {
                return this.m_hasAdjustableCollar;
            }

            set
            {
                this.m_hasAdjustableCollar = value;
            }
        }

        /// <summary>
        /// Each of the six collar properties returns double.MinValue until a value is assigned.
        /// That value means "not set" to setOffset's collar handling.
        /// </summary>
        public double collarDiameter
        {
            get
            {
                return this.m_collarDiameter;
            }

            set
            {
                this.m_collarDiameter = value;
            }
        }

        public double collarWidth
        {
            get
            {
                return this.m_collarWidth;
            }

            set
            {
                this.m_collarWidth = value;
            }
        }

        public double collarHeight
        {
            get
            {
                return this.m_collarHeight;
            }

            set
            {
                this.m_collarHeight = value;
            }
        }

        public double collarLength
        {
            get
            {
                return this.m_collarLength;
            }

            set
            {
                this.m_collarLength = value;
            }
        }

        public double collarLengthMin
        {
            get
            {
                return this.m_collarLengthMin;
            }

            set
            {
                this.m_collarLengthMin = value;
            }
        }

        public double collarLengthMax
        {
            get
            {
                return this.m_collarLengthMax;
            }

            set
            {
                this.m_collarLengthMax = value;
            }
        }

        public ObjectId schematicLinkId
        {
            get
            {
                return this.m_schematicLinkId;
            }
            set
            {
                this.m_schematicLinkId = value;
            }
        }

        public string FRSchematicDeviceId
        {
            get
            {
                return this.m_frSchematicDeviceId;
            }
            set
            {
                this.m_frSchematicDeviceId = value;
            }
        }

        public virtual BuiltInCategory CategoryForParameterSource
        {
            get
            {
                // Follows the product category unless a subclass overrides it, so parameter
                // lookups use the same category as tagging.
                return this.category;
            }
        }

        /// <summary>
        /// Weight in kg.
        /// </summary>
        public double weight_kg
        {
            get
            {
                return this.m_weight_kg;
            }
        }

        /// <summary>
        /// Manufacturers article number.
        /// </summary>
        public string manufacturerArticleNumber
        {
            get
            {
                return this.m_manufacturerArticleNumber;
            }
        }

        /// <summary>
        /// Get description of type.
        /// </summary>
        public string descriptionOfType
        {
            get
            {
                return this.m_descriptionOfType;
            }
        }

        public virtual void activatePredefinedInstallationProperties(List<Welvidor.RevitCommonUtils.MCREVAPIProductPropertiesItem> properties)
        {
            // Default behavior doesn't do anything
        }

        /// <summary>
        /// Initializes instance.
        /// </summary>
        /// <param name="instanceElement">Instances element wrapper</param>
        public virtual void initInstanceData(CRevElement instanceElement)
        {
            // Default implementation doesn't do anything.
        }

        /// <summary>
        /// Fetches calculation data from instance.
        /// </summary>
        /// <param name="productElement">Element wrapper</param>
        public virtual void fetchCalculationData(CRevProductElement productElement)
        {
            // QPD id from element parameter.
            string qpdId = productElement.productId;
            // The identifiers are copied straight from the element wrapper, and productCode is
            // reset to empty, so values from an earlier fetch do not survive.
            string productFamilyIdValue = productElement.productFamilyId;
            this.productId = qpdId;
            this.productFamilyId = productFamilyIdValue;

            // Initialize to empty string just in case
            this.productCode = "";
            // A zero part type leaves the classification untouched and flags the element as an
            // unknown family instead.
            if (productElement.PartTypeQpd != 0)
            {
                this.classification.partClassId = (CQpd.partClassId)productElement.PartTypeQpd;
            }
            else
            {
                productElement.unknownFamily = true;
            }

            // Set instance on demand.
            // Skip this if category is not one of the duct or pipe accessories
            if (productElement.Category64 == (long)BuiltInCategory.OST_DuctAccessory ||
                productElement.Category64 == (long)BuiltInCategory.OST_PipeAccessory)
            {
                // The symbol comes from the placed instance when there is one, or from the element
                // itself when it is a FamilySymbol. If hasInstance is true but famInstance is
                // null, fs stays null and isOndemand keeps its previous value.
                FamilySymbol fs = null;
                bool hasInstance = productElement.hasInstance();
                if (hasInstance == true && productElement.famInstance != null)
                {
                    fs = productElement.famInstance.Symbol;
                }
                else if (hasInstance == false)
                {
                    fs = productElement.element as FamilySymbol;
                }
                
                if (fs != null)
                {
                    // While we are checking family instead of symbol, there is no need to loop
                    // through all the instances, because all of them would have the same family loaded.
                    this.isOndemand = CRevProductElement.onDemandConversionFormat(fs) != -1;
                }
            }

            GC.KeepAlive(this);
        } // fetchCalculationData()


        /// <summary>
        /// Fetch product MRV data.
        /// </summary>
        /// <param name="activePrj">active MRV project</param>
        /// <param name="prElem">element wrapper (product instance)</param>
        /// <returns>true if product is in MRV data</returns>
        public virtual unsafe bool fetchMrvData(CMrvProject* activePrj, CRevProductElement prElem)
        {
            // The explicit bool conversion of prElem and the symbol checks guard the call, and the
            // symbol's family name is passed as the rfa name argument. Otherwise nothing is
            // fetched and false is returned.
            if ((bool)prElem && prElem.famInstance != null && prElem.famInstance.Symbol != null)
            {
                bool retval = fetchMrvData(activePrj, (CQpd.partClassId)prElem.PartTypeQpd, prElem.productFamilyId, prElem.productId, prElem.famInstance.Symbol.FamilyName);

                GC.KeepAlive(this);
                return retval;
            }
            else
            {
                GC.KeepAlive(this);
                return false;
            }
        }
        
        public virtual void fetchDefaultPropertyValues(IProductItem productItem)
        {
        }

        public virtual unsafe void fetchProductSelectionDlgData(CMrvProjectQb* qbPrj, CQpd.partClassId pcId, CPrjProduct* pr, CMrvProject* activePrj)
        {
        }

        /// <summary>
        /// Fetch project family data from project.
        /// </summary>
        /// <param name="fs">Family instance symbol</param>
        public virtual unsafe void fetchProjectData(FamilySymbol fs)
        {
            // sourceProject comes from the document's virtual data, not from the dataset project
            // that the dataset factories use.
            CRevDocument rdoc = CRevDocument.get(fs.Document);
            this.sourceProject = rdoc.virtualData.project;

            // Part type and product id are read through separate parameter wrappers and start as 0
            // and an empty string. A part type of 0 is stored on the classification as it is.
            int partTypeId = 0;
            using (CElementParameters cRevProperties = new CElementParameters(fs))
            {
                cRevProperties.tryGetValue<int>(CParamId.PartTypeQpd, ref partTypeId);
            }
            this.classification.partClassId = (CQpd.partClassId)partTypeId;

            string prodId = "";
            using (CElementParameters familyParameters = new CElementParameters(fs))
            {
                familyParameters.tryGetValue<string>(CParamId.ProductId, ref prodId);
            }
            this.productId = prodId;

            // The family id is read from the family rather than the symbol, so every type of one
            // family yields the same productFamilyId.
            CMagiProductData data = new CMagiProductData(fs.Family);
            this.productFamilyId = data.productFamilyId;

            // The symbol is stored last. isArrayAllowed and the related checks return false until
            // it is set.
            this.familySymbol = fs;
        } // fetchProjectData()


        /// <summary>
        /// Fetch replacement data.
        /// </summary>
        /// <param name="elem">Device element.</param>
        /// <returns>result object to inform about possible problems</returns>
        public virtual CRevResultMessage fetchReplacementData(CRevProductElement elem)
        {
            string error = null;
            CRevResultMessage result = null;


            // A link carrying a ProjectId points to another document, and replacement is then
            // refused with an error naming that document's path. A link without a ProjectId is
            // kept for setInstanceParameters to re-create on the new element.
            this.schematicLinkId = CRevSchematicUtils.linkIdFromElement(elem.element);
            if (!this.schematicLinkId.IsEmpty && !string.IsNullOrEmpty(this.schematicLinkId.ProjectId))
            {
                error = CRevString.localStr(66064, "Element has schematic link reference to the external document(*). Unlink is needed before replacement can be done.");
                error += $"\n* {CRevSchematicUtils.projectPathByLinkId(elem.OwnerDocument, this.schematicLinkId)}";
                result = new CRevResultMessage(error, 0, CRevResultMessage.ResultType.Error);
            }

            // The old element's unique id is stored even when an error is returned.
            // setInstanceParameters later uses it to move device-group membership.
            this.FRSchematicDeviceId = elem.ApiElement.UniqueId;
            if (result == null)
            {
                // Without an error, CRevResultMessage.empty is returned. In both cases the
                // replaced element is attached as the reference.
                result = CRevResultMessage.empty;
            }

            result.reference = elem.element;
            
            GC.KeepAlive(this);

            return result;
        }

        /// <summary>
        /// Fetch replacement type data.
        /// </summary>
        /// <param name="elem">QuickProduct's Revit element wrapper</param>
        public virtual void fetchReplacementTypeData(CRevElement elem)
        {
        }

        /// <summary>
        /// Returns product installation properties.
        /// </summary>
        /// <param name="rdoc">document used</param>
        /// <returns>list of product installation properties</returns>
        public virtual List<CRevProductPropertyGroup> installationProperties(CRevDocument rdoc)
        {
            List<CRevProductPropertyGroup> propertyGroups = null;
            CRevProductPropertyGroup obv = null;

            CRevProductParameterProperty<string> stringProperty = null;

            // Initalize
            propertyGroups = new List<CRevProductPropertyGroup>();
            // Builds a new list and a new General group on each call. The group holds four string
            // parameter properties for ObjectVariable1 to ObjectVariable4, each marked to prefer
            // its default value.
            obv = new CRevProductPropertyGroup(CRevProductPropertyGroupType.General);

            stringProperty = new CRevProductParameterProperty<string>(CRevString.localStr(63306, "Object Variable 1"), CSharedParamId.ObjectVariable1);
            stringProperty.defaultValuePreferred = true;
            obv.add(stringProperty);

            stringProperty = new CRevProductParameterProperty<string>(CRevString.localStr(63308, "Object Variable 2"), CSharedParamId.ObjectVariable2);
            stringProperty.defaultValuePreferred = true;
            obv.add(stringProperty);

            stringProperty = new CRevProductParameterProperty<string>(CRevString.localStr(63310, "Object Variable 3"), CSharedParamId.ObjectVariable3);
            stringProperty.defaultValuePreferred = true;
            obv.add(stringProperty);

            stringProperty = new CRevProductParameterProperty<string>(CRevString.localStr(63312, "Object Variable 4"), CSharedParamId.ObjectVariable4);
            stringProperty.defaultValuePreferred = true;
            obv.add(stringProperty);

            propertyGroups.Add(obv);
            GC.KeepAlive(this);
            return propertyGroups;
        }


        /// <summary>
        /// Get product connection data.
        /// </summary>
        /// <param name="connection">BelviLix connection wrapper</param>
        public virtual void getConnectionData(CRevProductConnection connection)
        {
        }


        /// <summary>
        /// Get product connection properties.
        /// </summary>
        /// <param name="con">BelviLix connector wrapper</param>
        /// <param name="connection">BelviLix connection wrapper</param>
        public virtual void getConnectionProperties(CRevConnector con, CRevProductConnection connection)
        {
            CRevConnector otherConnector = null;
            Autodesk.Revit.DB.MEPSystemClassification systemClassification;
            bool connectionValid = true;
            CRevDocument rdoc = null;


            // For a paired connection, the other connector is looked up on the owner's end
            // connectors by connectorIdPair. When both connectors resolve, the connection counts
            // only if both are piping with Preset pipe flow, or both are HVAC with Preset duct
            // flow. If either lookup fails, connectionValid stays true.
            if (connection.isPaired)
            {
                CRevProductElement element = new CRevProductElement(con.owner);
                otherConnector = element.endConnectors.connectorById(connection.connectorIdPair);
                if ((bool)con && (bool)otherConnector)
                {
                    connectionValid = false;
                    if ((con.connector.Domain == Domain.DomainPiping) && (con.connector.AssignedPipeFlowConfiguration == PipeFlowConfigurationType.Preset) &&
                        (otherConnector.connector.Domain == Domain.DomainPiping) && (otherConnector.connector.AssignedPipeFlowConfiguration == PipeFlowConfigurationType.Preset))
                    {
                        connectionValid = true;
                    }
                    else if ((con.connector.Domain == Domain.DomainHvac) && (con.connector.AssignedDuctFlowConfiguration == DuctFlowConfigurationType.Preset) &&
                        (otherConnector.connector.Domain == Domain.DomainHvac) && (otherConnector.connector.AssignedDuctFlowConfiguration == DuctFlowConfigurationType.Preset))
                    {
                        connectionValid = true;
                    }
                }
            }

            if (connectionValid)
            {
                double existingFlow = 0.0;
                // The current flow is read and written back. The properties below are created only
                // when both the read and the write report success.
                if (con.getFlow(ref existingFlow) == true)
                {
                    if (con.setFlow(existingFlow) == true)
                    {
                        rdoc = CRevDocument.get(connection.document);
                        // The system classification is read only after the flow round trip, and it
                        // decides whether the domestic-water branch applies.
                        systemClassification = (Autodesk.Revit.DB.MEPSystemClassification)con.systemClassification();

                        if (con.connector.Domain == Domain.DomainPiping)
                        {
                            // Domestic hot or cold water under the finnish domestic water standard
                            // gets separate hot and cold flow properties instead of one flow. For
                            // example, an unpaired cold-water connector gets only coldFlow on
                            // connectorId, while a paired connection gets both, hot on
                            // connectorIdPair and cold on connectorId.
                            if ((systemClassification == Autodesk.Revit.DB.MEPSystemClassification.DomesticHotWater) || (systemClassification == Autodesk.Revit.DB.MEPSystemClassification.DomesticColdWater))
                            {
                                if ((rdoc != null) && (rdoc.domesticWaterStandard == (int)CMrvSymbolDefinition.domesticWaterStandard.finnish))
                                {
                                    if (connection.isPaired || (systemClassification == Autodesk.Revit.DB.MEPSystemClassification.DomesticHotWater))
                                    {
                                        connection.hotFlow = new CRevMappedConnectorProperty(CRevString.localStr(30027, "Hot Water Flow"), connection.connectorIdPair, SpecTypeId.Flow);
                                    }

                                    if (connection.isPaired || (systemClassification == Autodesk.Revit.DB.MEPSystemClassification.DomesticColdWater))
                                    {
                                        connection.coldFlow = new CRevMappedConnectorProperty(CRevString.localStr(30028, "Cold Water Flow"), connection.connectorId, SpecTypeId.Flow);
                                    }

                                    // We don't want to add the default flow parameter when we have created the dual flow parameters for DWS
                                    GC.KeepAlive(this);
                                    return;
                                }
                            }
                        }// Domain.DomainPiping

                        // All other piping connections get a single Flow property on this
                        // connector's id with the Flow spec.
                        if (con.connector.Domain == Domain.DomainPiping)
                        {
                            connection.flow = new CRevMappedConnectorProperty(CRevString.localStr(63314, "Flow"), con.connector.Id, SpecTypeId.Flow);
                        }

                        if (con.connector.Domain == Domain.DomainHvac)
                        {
                            // HVAC connections use the AirFlow spec. They also receive a VAV flag
                            // and minimum, normal and boost flow properties, added to
                            // parameterProperties in that order. Connectors in other domains get
                            // no properties here.
                            connection.flow = new CRevMappedConnectorProperty(CRevString.localStr(63314, "Flow"), con.connector.Id, SpecTypeId.AirFlow);
                            connection.isVavDevice = new CRevProductBooleanParameterProperty(CRevString.localStr(62832, "VAV Device"), CSharedParamId.IsVavDevice);
                            connection.minimumFlow = new CRevProductDoubleParameterProperty(CRevString.localStr(62833, "Minimum flow"), CSharedParamId.MinimumFlow, SpecTypeId.AirFlow);
                            connection.normalFlow = new CRevProductDoubleParameterProperty(CRevString.localStr(62834, "Normal flow"), CSharedParamId.NormalFlow, SpecTypeId.AirFlow);
                            connection.boostFlow = new CRevProductDoubleParameterProperty(CRevString.localStr(62835, "Boost flow"), CSharedParamId.BoostFlow, SpecTypeId.AirFlow);
                            connection.parameterProperties.Add(connection.isVavDevice);
                            connection.parameterProperties.Add(connection.minimumFlow);
                            connection.parameterProperties.Add(connection.normalFlow);
                            connection.parameterProperties.Add(connection.boostFlow);
                        }// Domain.DomainHvac
                    }
                }
            }

            GC.KeepAlive(this);
        }


        /// <summary>
        /// Get product information properties.
        /// </summary>
        /// <param name="propertyContainer">CRevPropertyContainer class with BelviLix parameters</param>
        /// <param name="rdoc">document used</param>
        public virtual void getInfoProperties(CRevPropertyContainer propertyContainer, CRevDocument rdoc)
        {
        }

        /// <summary>
        /// Checks whether product family and product symbol exist in project.
        /// </summary>
        /// <param name="doc">document used</param>
        /// <returns>family found, symbol found</returns>
        public virtual Tuple<bool, bool> isInProject(Document doc)
        {
            FamilySymbol fs = null;

            // A symbol matching the category, family name and product id means both the family and
            // the symbol exist. Otherwise the family is looked up by category and name alone; for
            // example, a loaded family without this product's type gives (true, false).
            fs = CRevElementIter.productFamilySymbol(doc, this.category, this.familyName, this.productId);
            if (fs != null)
            {
                GC.KeepAlive(this);
                return Tuple.Create(true, true);
            }

            Family f = ElementIter.Family(doc, this.category, this.familyName);
            GC.KeepAlive(this);
            return Tuple.Create(f != null, false);
        }


        /// <summary>
        /// Loads product to project.
        /// </summary>
        /// <param name="document">document used</param>
        /// <param name="prj">active MRV project</param>
        /// <param name="forceParameterSetting">true if parameter(s) are verified to be set in family</param>
        /// <returns>created FamilySymbol or null if creation failed</returns>
        public unsafe FamilySymbol loadToProject(Document document, CMrvProject* prj, ref bool forceParameterSetting)
        {
            IDictionary errorData = null;
            // Forwards a null error dictionary to the overload that reports errors; any error data
            // it fills is discarded here.
            FamilySymbol result = loadToProject(document, prj, ref forceParameterSetting, ref errorData);
            return result;
        }

        public unsafe FamilySymbol loadToProjectAndSetParams(Document document, CMrvProject* prj, ref IDictionary errorData)
        {

            FamilySymbol result = null;
            CRevElement familyElem = null, symbolElem = null;
            int ftc = 0;

            Family f = null;
            // Counts the family's types before loading, finding the family by name only. ftc stays
            // 0 if the family is not in the document yet.
            f = ElementIter.Family(document, this.familyName);
            if (f != null)
            {
                ftc = FamilyExtension.SymbolCount(f);
            }

            // Starts false; loadToProject can set it to true to demand that type parameters be
            // written.
            bool forceParameterSetting = false;
            result = loadToProject(document, prj, ref forceParameterSetting, ref errorData);

            if (result != null)
            {
                // An inactive symbol is activated before regeneration. The document is regenerated
                // in both branches, so the counts and parameter writes below see the loaded state.
                if (!result.IsActive)
                {
                    result.Activate();
                    document.Regenerate();
                }
                else
                {
                    document.Regenerate();
                }

                // The family is re-read from the loaded symbol, because it may not have existed
                // when ftc was counted.
                f = result.Family;
                int fta = 0;
                if (f != null)
                {
                    fta = FamilyExtension.SymbolCount(f);
                }

                // Family parameters are written only when the family had no types before loading,
                // which covers a family loaded for the first time.
                if (ftc == 0)
                {
                    using (familyElem = new CRevElement(result.Family))
                    {
                        this.setFamilyParameters(familyElem);
                    }

                }


                // Type parameters are written when loadToProject forces it or when loading added
                // types. For example, 3 types before and 4 after writes them, while reloading an
                // existing type (3 and 3) with no force writes nothing.
                if ((forceParameterSetting == true) || (ftc < fta))
                {
                    using (symbolElem = new CRevElement(result))
                    {
                        this.setSymbolParameters(symbolElem);
                    }
                }
            }

            return result;
        }

        public unsafe FamilySymbol loadToProjectAndSetParams(Document document, CMrvProject* prj)
        {
            FamilySymbol result = null;
            IDictionary errorData = null;
            result = loadToProjectAndSetParams(document, prj, ref errorData);

            return result;
        }

        public virtual unsafe bool setInstallationData(CMrvDeviceInstallationInfo* iData)
        {
            // The base class accepts any installation data without reading it.
            bool retval = true;
            return retval;
        }


        public virtual bool setFamilyParameters(CRevElement productFamily)
        {
            bool retval = true;
            return retval;
        }

        /// <summary>
        /// Set Revit instance parameters.
        /// </summary>
        /// <param name="productElement"></param>
        /// <returns></returns>
        public virtual bool setInstanceParameters(CRevElement productElement)
        {
            // A stored schematic link is attached to the new element. For a link without a
            // ProjectId, the linked element is also pointed back at this element using an ObjectId
            // built from the element's unique id.
            if (!this.schematicLinkId.IsEmpty)
            {
                CRevSchematicUtils.createLink(productElement.element, this.schematicLinkId, 0);

                if (string.IsNullOrEmpty(this.schematicLinkId.ProjectId))
                {
                    ObjectId objectLinkId = new ObjectId("", productElement.element.UniqueId.ToString());
                    Element techelem = CRevSchematicUtils.elementByLinkId(this.schematicLinkId);
                    if (techelem != null)
                    {
                        CRevSchematicUtils.createLink(techelem, objectLinkId, 0);
                    }
                }

                // Clearing the link means it is applied to only one placed element, even if this
                // product places several.
                this.schematicLinkId = ObjectId.Empty;
            }

            // When a replaced element's id was stored, the device group containing it swaps that
            // id for the new element's unique id, and the groups are saved. If no group contains
            // it, nothing changes. FRSchematicDeviceId itself stays set.
            if (!string.IsNullOrEmpty(this.FRSchematicDeviceId))
            {
                CRevDeviceGroupManager gmanager = null;
                ElementGroups dg = null;
                ElementGroup group = null;

                gmanager = new CRevDeviceGroupManager(productElement.ApiElement.Document);
                dg = gmanager.readGroups();
                group = dg.FindGroup(this.FRSchematicDeviceId);
                if (group != null)
                {
                    group.RemoveDevice(this.FRSchematicDeviceId);
                    group.AddDevice(productElement.ApiElement.UniqueId);
                    gmanager.saveGroups(dg);
                }
            }

            GC.KeepAlive(this);
            bool retval = true;
            return retval;
        }

        /// <summary>
        /// Set Revit installation parameters.
        /// </summary>
        /// <param name="productElement"></param>
        /// <returns></returns>
        public virtual bool setInstallationParameters(CRevElement productElement)
        {
            bool retval = true;
            return retval;
        }

        /// <summary>
        /// Update Revit instance parameters.
        /// </summary>
        /// <param name="prElem">BelviLix's Revit element wrapper</param>
        /// <param name="datasetParameterSelection">user's dataset parameter (re)selection</param>
        /// <returns>true if parameters were updated as expected, false if not</returns>
        public virtual bool updateInstanceParameters(CRevProductElement prElem, List<int> datasetParameterSelection)
        {
            // The base class makes no update and reports false.
            bool retval = false;
            return retval;
        }

        public virtual CProductFamily createProductFamily()
        {
            CProductFamily famObj = null;

            return famObj;
        }

        /// <summary>
        /// Get normal angle and facing direction angle of an instance 
        /// </summary>
        /// <param name="instanceElem">Element instance</param>
        /// <param name="angNormToZ">Output normal angle</param>
        /// <param name="angFacingDir">Output facing direction axis angle</param>
        public unsafe void instanceOrientation(CRevElement instanceElem, double* angNormToZ, double* angFacingDir)
        {
            FamilyInstance fam = null;
            XYZ cross = null;
            XYZ cross2 = null;

            // The instance normal is facing × hand, rounded to 6 decimals before the parallel
            // test. If the normal is parallel to Z the result is 0; otherwise it is π minus its
            // angle to +Z. For example, a normal of (1,0,0) gives π − π/2 = π/2, and (0,0,1) and
            // (0,0,−1) both give 0.
            fam = instanceElem.famInstance;
            cross = fam.FacingOrientation.CrossProduct(fam.HandOrientation);
            cross2 = new XYZ(Math.Round(cross.X, 6), Math.Round(cross.Y, 6), Math.Round(cross.Z, 6));
            if (cross2.CrossProduct(XYZ.BasisZ).GetLength() < 1e-07)
            {
                *angNormToZ = 0;
            }
            else
            {
                *angNormToZ = Math.PI - cross2.AngleTo(XYZ.BasisZ);
            }

            // The facing angle follows the same rule on the unrounded facing orientation. Both
            // outputs are written through the pointers, which must be valid, and instanceElem must
            // wrap a family instance.
            if (fam.FacingOrientation.CrossProduct(XYZ.BasisZ).GetLength() < 1e-07)
            {
                *angFacingDir = 0;
            }
            else
            {
                *angFacingDir = Math.PI - fam.FacingOrientation.AngleTo(XYZ.BasisZ);
            }

            GC.KeepAlive(this);
        }


        public void setOffset(FamilyInstance instance, double offset_mm, double faceOffset_mm, double collarLength, bool allowComponent)
        {
            // A null instance throws. Component-installed products are left unchanged unless
            // allowComponent is set.
            if (instance == null)
            {
                throw new ArgumentNullException("instance");
            }

            if ((this.componentInstallation == true) && (!allowComponent))
            {
                return;
            }

            using (CRevElement instanceElem = new CRevElement(instance))
            {
                List<Tuple<CRevConnector, CRevConnector>> reconnections = new List<Tuple<CRevConnector, CRevConnector>>();
                // A collarLength above double.MinValue on an instance with a Collar_Length
                // parameter triggers a disconnect first. Each former neighbour is paired with this
                // instance's non-electrical connector at the neighbour's origin, using positions
                // from before the length changes. Collar_Length is then set in millimetres, and
                // the pairs are rejoined at the end.
                if (collarLength > double.MinValue && instanceElem.Parameters.paramExists("Collar_Length"))
                {
                    List<CRevConnector> disconnected = instanceElem.disconnect();
                    foreach (CRevConnector otherConnector in disconnected)
                    {
                        if (otherConnector == null)
                        {
                            continue;
                        }

                        CRevConnector ownConnector = instanceElem.endConnectors.connectorsExcludingDomain(Domain.DomainElectrical).connectorByPos(otherConnector.connector.Origin);
                        if (ownConnector != null)
                        {
                            reconnections.Add(Tuple.Create(ownConnector, otherConnector));
                        }
                    }

                    instanceElem.Parameters.setValue("Collar_Length", collarLength, UnitTypeId.Millimeters);
                }

                // The shared CollarLength parameter is also set when it exists, independently of
                // the Collar_Length branch and without disconnecting anything.
                if (collarLength > double.MinValue && instanceElem.Parameters.paramExists(CSharedParamId.CollarLength))
                {
                    instanceElem.Parameters.setValue(CSharedParamId.CollarLength, collarLength, UnitTypeId.Millimeters);
                }

                // For face-based families, the elevation is written only outside elevation,
                // section and 3D views and only when it is not read-only, while the host offset
                // always gets faceOffset_mm. Other families get offset_mm as the host offset
                // unless it is at or below int.MinValue, which skips the write.
                if (CRevElement.isFaceBased(instance.Symbol.Family))
                {
                    if ((instance.Document.ActiveView.ViewType != ViewType.Elevation) && (instance.Document.ActiveView.ViewType != ViewType.Section) && (instance.Document.ActiveView.ViewType != ViewType.ThreeD) && (!instanceElem.Parameters.parameter(BuiltInParameter.INSTANCE_ELEVATION_PARAM).isReadOnly))
                    {
                        instanceElem.Parameters.setValue(BuiltInParameter.INSTANCE_ELEVATION_PARAM, offset_mm, UnitTypeId.Millimeters);
                    }

                    instanceElem.Parameters.setValue(BuiltInParameter.INSTANCE_FREE_HOST_OFFSET_PARAM, faceOffset_mm, UnitTypeId.Millimeters);
                }
                else if (offset_mm > int.MinValue)
                {
                    instanceElem.Parameters.setValue(BuiltInParameter.INSTANCE_FREE_HOST_OFFSET_PARAM, offset_mm, UnitTypeId.Millimeters);
                }

                // Rejoins the pairs recorded before the collar change. The list is empty when no
                // disconnect happened.
                if ((reconnections != null) && (reconnections.Count > 0))
                {
                    foreach (Tuple<CRevConnector, CRevConnector> pair in reconnections)
                    {
                        pair.Item1.connector.ConnectTo(pair.Item2.connector);
                    }
                }
            }

            GC.KeepAlive(this);
        }

        /// <summary>
        /// Makes sure that element has size info.
        /// </summary>
        /// <param name="instanceElem"></param>
        public static void setDuctConnectionSize(CRevElement instanceElem)
        {
            CRevConnectorSet conset = null;
            CRevConnector con = null;

            // Uses only the first HVAC end connector. With none, nothing is written, and connector
            // shapes other than round and rectangular are ignored.
            conset = instanceElem.endConnectors.connectorsByDomain(Domain.DomainHvac);
            if (conset.size > 0)
            {
                con = new CRevConnector(conset[0]);
                if (con.shape == ConnectorProfileType.Round)
                {
                    // Round connectors give both diameter and width twice the radius, so a radius
                    // of 0.25 gives 0.5 for both. Instance values are written only when neither
                    // parameter is read-only, while type values are always attempted.
                    if ((!instanceElem.Parameters.isReadOnlyParam(CSharedParamId.LDuctDiam)) && (!instanceElem.Parameters.isReadOnlyParam(CSharedParamId.LDuctWidth)))
                    {
                        instanceElem.Parameters.setValue<double>(CSharedParamId.LDuctDiam, conset[0].Radius * 2);
                        instanceElem.Parameters.setValue<double>(CSharedParamId.LDuctWidth, conset[0].Radius * 2);
                    }

                    CElementParameters.setValue<double>(instanceElem.TypeElement, CSharedParamId.LDuctDiam, conset[0].Radius * 2);
                    CElementParameters.setValue<double>(instanceElem.TypeElement, CSharedParamId.LDuctWidth, conset[0].Radius * 2);
                }
                else if (con.shape == ConnectorProfileType.Rectangular)
                {
                    // Rectangular connectors put the width into LDuctDiam and the height into
                    // LDuctWidth, on both instance and type, under the same read-only rule for the
                    // instance.
                    if ((!instanceElem.Parameters.isReadOnlyParam(CSharedParamId.LDuctDiam)) && (!instanceElem.Parameters.isReadOnlyParam(CSharedParamId.LDuctWidth)))
                    {
                        instanceElem.Parameters.setValue<double>(CSharedParamId.LDuctDiam, conset[0].Width);
                        instanceElem.Parameters.setValue<double>(CSharedParamId.LDuctWidth, conset[0].Height);
                    }

                    CElementParameters.setValue<double>(instanceElem.TypeElement, CSharedParamId.LDuctDiam, conset[0].Width);
                    CElementParameters.setValue<double>(instanceElem.TypeElement, CSharedParamId.LDuctWidth, conset[0].Height);
                }
            }
        }


        /// <summary>
        /// Makes sure that element has diameter info.
        /// </summary>
        /// <param name="instanceElem"></param>
        public static void setPipeConnectionSize(CRevElement instanceElem)
        {
            CRevConnector con = null;

            // Only a valid element whose first piping connector is round is changed. Inner and
            // outer diameter both get twice the radius, on the instance and on its type; for
            // example, a radius of 0.05 sets both to 0.1.
            if ((bool)instanceElem)
            {
                CRevConnectorSet conset = instanceElem.endConnectors.connectorsByDomain(Domain.DomainPiping);
                if (conset.size > 0)
                {
                    con = conset.connectorAt(0);
                    if (((bool)con) && (con.shape == ConnectorProfileType.Round))
                    {
                        instanceElem.Parameters.setValue<double>(CSharedParamId.LPipeDiam, con.connector.Radius * 2);
                        instanceElem.Parameters.setValue<double>(CSharedParamId.LPipeOutDiam, con.connector.Radius * 2);

                        instanceElem.TypeParameters.setValue<double>(CSharedParamId.LPipeDiam, con.connector.Radius * 2);
                        instanceElem.TypeParameters.setValue<double>(CSharedParamId.LPipeOutDiam, con.connector.Radius * 2);
                    }
                }
            }
        }


        /// <summary>
        /// Determine if product should exclude specific generated symbols.
        /// Excluded can be searched with CRevElementFilter:getExcludedCategories()
        /// and CRevElementFilter:getExcludedInstances() methods.
        /// </summary>
        /// <returns>CRevElementFilter or null by default</returns>
        public virtual CRevElementFilter targetElementFilter()
        {
            // The base class returns null, so it asks for no category or instance exclusions.
            CRevElementFilter efilter = null;
            return efilter;
        }
        
        
        /// <summary>
        /// Rotates BelviLix product instance.
        /// </summary>
        /// <param name="instanceElem">wrapper for revit instance element</param>
        /// <param name="orientationProperty">rotation instructions</param>
        public virtual bool rotate(CRevElement instanceElem, CRevProductDirectionProperty orientationProperty)
        {
            // The base class performs no rotation and reports false.
            bool rotated = false;

            return rotated;
        }


        /// <summary>
        /// Determine if product is related to Electrical Disciplene.
        /// </summary>
        /// <returns>true if revit element is related to discipline</returns>
        public bool isElectricalDiscipline()
        {
            bool retval;
            // The four categories are the same ones that create(BuiltInCategory) maps to
            // CRevElectrical.
            if (category == BuiltInCategory.OST_LightingFixtures || category == BuiltInCategory.OST_LightingDevices || category == BuiltInCategory.OST_ElectricalFixtures || category == BuiltInCategory.OST_ElectricalEquipment)
            {
                retval = true;
            }
            else
            {
                retval = false;
            }

            return retval;
        }


        /// <summary>
        /// Determine if product is related to Presence & Data Disciplene.
        /// </summary>
        /// <returns>true if revit element is related to discipline</returns>
        public bool isDataDiscipline()
        {
            bool retval;
            // The six categories are the same ones that create(BuiltInCategory) maps to
            // CRevDataTele.
            if (category == BuiltInCategory.OST_TelephoneDevices || category == BuiltInCategory.OST_CommunicationDevices 
                || category == BuiltInCategory.OST_DataDevices || category == BuiltInCategory.OST_FireAlarmDevices
                || category == BuiltInCategory.OST_SecurityDevices || category == BuiltInCategory.OST_NurseCallDevices)
            {
                retval = true;
            }
            else
            {
                retval = false;
            }

            return retval;
        }


        /// <summary>
        /// Called after installation to allow post installation operations to be performed for the instance.
        /// 
        /// For example new instance can be attached to some other instance.
        /// </summary>
        /// <param name="instance">placed instance</param>
        public virtual void installationPostOperation(FamilyInstance instance)
        {
        }

        /// <summary>
        /// Updates 2D symbols of the family.
        /// </summary>
        /// <param name="rdoc">document used</param>
        /// <param name="productClass">product class</param>
        /// <param name="family">family to update</param>
        /// <param name="skipOldSymbolCheck">true if old symbol check is skipped</param>
        /// <param name="updateParams">true if parameters are updated</param>
        /// <returns>true if symbols were updated</returns>
        public unsafe bool update2DSymbols(CRevDocument rdoc, int productClass, ref Family family, bool skipOldSymbolCheck, bool updateParams)
        {
            // Forwards null for the fourth argument of the six-argument overload and passes the
            // other values through unchanged.
            bool retval = update2DSymbols(rdoc, productClass, ref family, null, skipOldSymbolCheck, updateParams);
            return retval;
        }

        /// <summary>
        /// Returns true if product has 2d symbol, false if not.
        /// </summary>
        public virtual unsafe bool has2DSymbol()
        {
            // A named 2D rfa file or a native 2D symbol model is enough, and no family document is
            // opened.
            if (!string.IsNullOrEmpty(this.m_rfa2dFileName) || this.m_mcs2DSymbol != null)
            {
                return true;
            }

            // Otherwise, for products whose m_isMc is false and whose symbol is known, the family
            // is opened as a family document and searched for 2D symbol families. The document is
            // closed before the result is checked.
            if (!this.m_isMc && this.m_familySymbol != null)
            {
                List<Family> listRfa2d = null;
                CRevFamilyDocument fdoc = null;

                fdoc = new CRevFamilyDocument(this.m_familySymbol.Family);
                listRfa2d = new List<Family>();
                fdoc.get2DSymbolFamilies(listRfa2d);
                fdoc.close();
                if (listRfa2d.Count > 0)
                {
                    GC.KeepAlive(this);
                    return true;
                }
            }

            return false;
        }


        /// <summary>
        /// Should all hexadata sizes be fetched to CGmModel when fetching magi data.
        /// </summary>
        protected virtual bool fetchHexaDataForAllSizes
        {
            get
            {
                // The base class asks for hexa data of the current size only.
                return false;
            }
        }

        protected void setInsulationCode(CRevElement instanceElem)
        {
            string magiProductId = null;

            // Starts empty and is copied to MagiProductId only when the read succeeds. When the
            // source parameter is absent, the target is left untouched.
            magiProductId = "";

            if (instanceElem.Parameters.tryGetValue<string>(InsulationCodeParameter, ref magiProductId))
            {
                instanceElem.Parameters.setValue<string>(CSharedParamId.MagiProductId, magiProductId);
            }
            GC.KeepAlive(this);
        }


        /// <summary>
        /// Check if parameter has to be updated and if it is update it.
        /// </summary>
        /// <param name="elem">element</param>
        /// <param name="paramId">dataset parameter flag</param>
        /// <param name="selection">current selection</param>
        /// <param name="id">parameter id</param>
        /// <param name="value">value to set</param>
        /// <returns>true if updated, false if not</returns>
        protected bool updateStringParameterFromDataset(Element elem, CPrjProduct.productParameterFlag paramId, List<int> selection, CSharedParamId id, string value)
        {
            // Writes only when the user's selection contains the flag's integer value, and then
            // returns the setValue result; otherwise it returns false. selection must not be null.
            if (selection.Contains((int)paramId) == true)
            {
                bool successfully = CElementParameters.setValue<string>(elem, id, value);
                GC.KeepAlive(this);
                return successfully;
            }

            GC.KeepAlive(this);
            return false;
        }


        /// <summary>
        /// Build BelviLix product code from user defined properties.
        /// </summary>
        /// <param name="qb">Quick Product wrapper object</param>
        /// <param name="prElem">product's Revit element wrapper</param>
        /// <param name="productCode">generated product code</param>
        /// <returns>true if product code was generated, false otherwise</returns>
        protected virtual unsafe bool buildProductCode(CQbase* qb, CRevProductElement prElem, ref string productCode)
        {
            // The base class builds no code and returns false, leaving productCode unchanged.
            bool retval = false;
            return retval;
        }

        /// <summary>
        /// Group with Volume parameter.
        /// </summary>
        /// <returns>created CRevProductPropertyGroup</returns>
        protected static CRevProductPropertyGroup mechanicalGroupWithVolume()
        {
            // group that holds all information identified for this group
            CRevProductPropertyGroup group = null;

            // the actual properties
            CRevProductDoubleParameterProperty prop = null;

            // initializing
            group = new CRevProductPropertyGroup(CRevProductPropertyGroupType.Mechanical);

            // volume
            prop = new CRevProductDoubleParameterProperty(CRevString.localStr(63608, "Volume"), CSharedParamId.Volume, SpecTypeId.Volume);
            // Volume defaults to 0, and that default is marked as preferred.
            prop.setDefaultValue(0);
            prop.defaultValuePreferred = true;
            group.add(prop);

            return group;
        }


        /// <summary>
        /// Dispose function.
        /// </summary>
        /// <param name="bDisposing">true if managed resources are released, false if not</param>
        protected virtual void Dispose(bool bDisposing)
        {
            // Native memory is released only on the disposing path, so Dispose(false) releases
            // nothing in this class.
            if (bDisposing)
            {
                this.releaseNativeData();
            }
        }

        /// <summary>
        /// Implementation of IDisposable's.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // Dispose(true) has already freed the native data, so finalization is suppressed.
            GC.SuppressFinalize(this);
            GC.KeepAlive(this);
        }
    }
}
