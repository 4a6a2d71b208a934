/*
 * Wraps one Revit family document and edits it through short transactions. The family is either
 * opened for editing from a family already in a project, or tied to an .rfa path to be opened
 * later. Nearly every instance method works on m_familyDocument, so it must be set by the Family
 * constructor, the document setter or an opening step before they run. m_document is the project
 * that families are loaded back into and whose Application receives journal comments. The usual
 * flow is to edit hosting, parameters, types or 2D annotation instances, then load the family into
 * the project and close it. loadNewTypeToExistingFamily chains these steps and copies product
 * metadata from the old family to the new one.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitAPI.Unit;
using Welvidor.RevitCommonUtils;
using Welvidor.BelviLix.Common.Element;
using Autodesk.Revit.UI;

namespace Welvidor.BelviLix
{
    public partial class CRevFamilyDocument
    {
        /// <summary>
        /// Project document the family came from, or the one given with an .rfa path. Families are
        /// loaded back into it, and exceptions are written to its application journal.
        /// </summary>
        private Document m_document;
        /// <summary>
        /// Family document being edited. The path constructor leaves it null, so the document
        /// setter or an opening step must fill it before most methods are called.
        /// </summary>
        private Document m_familyDocument;
        /// <summary>
        /// .rfa path passed to the path constructor. It is null when the wrapper is built from a
        /// Family.
        /// </summary>
        private string m_rfaFileName;
        /// <summary>
        /// Symbol whose instances are placed as 2D annotations. createAirArrows returns false when
        /// it is null, and AssociateElementParameterToFamilyParameter reads it without a null
        /// check.
        /// </summary>
        private FamilySymbol m_twoDSymbol;
        /// <summary>
        /// Part class id that addParamsTo3rdPartyRfa hands to the template reader and to the
        /// parameter and formula steps.
        /// </summary>
        private int m_datasetProductPartClassId;

        /// <summary>
        /// Despite its name, this property reads and writes the family document (m_familyDocument),
        /// not the project document m_document.
        /// </summary>
        public Document document
        {
            get
            {
                Document document = this.m_familyDocument;
                return document;
            }
            set
            {
                this.m_familyDocument = value;
            }
        }

        public FamilySymbol twoDSymbol
        {
            get
            {
                FamilySymbol familySymbol = this.m_twoDSymbol;
                return familySymbol;
            }
            set
            {
                this.m_twoDSymbol = value;
            }
        }

        public int datasetProductPartClassId
        {
            get
            {
                int partClassId = this.m_datasetProductPartClassId;
                int result = partClassId;
                return result;
            }
            set
            {
                this.m_datasetProductPartClassId = value;
            }
        }

        /// <summary>
        /// EditFamily opens a separate, editable family document for the family, and that becomes
        /// m_familyDocument. The project document stays in m_document, so loadDocumentAndClose can
        /// later load the edited copy back into that same project.
        /// </summary>
        public CRevFamilyDocument(Family family)
        {
            this.m_document = family.Document;
            this.m_rfaFileName = null;
            this.m_familyDocument = this.m_document.EditFamily(family);
            // GC.KeepAlive(this) only keeps this wrapper reachable up to this point. It has the
            // same purpose wherever it appears below.
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Opens nothing. Methods that use the family document need it set first;
        /// loadNewTypeToExistingFamily calls open() on a wrapper built this way before using it.
        /// </summary>
        public CRevFamilyDocument(Document doc, string rfaFileName)
        {
            this.m_document = doc;
            this.m_rfaFileName = rfaFileName;
            this.m_familyDocument = null;
        }
        
        /// <summary>
        /// Makes a non-hosted family work-plane based and clears Always Vertical, each only if the
        /// current value differs. Hosted families (hosting behavior above 0) return false without
        /// starting a transaction. The result is true only when at least one value was written. For
        /// example, Always Vertical 1 and Work Plane Based 0 are both changed, giving true. Values
        /// that are already 0 and 1 give false after an empty commit.
        /// </summary>
        public bool changeWorkPlaneParameter()
        {
            Transaction transaction = null;
            Parameter workPlaneBasedParameter = null;
            Parameter alwaysVerticalParameter = null;
            bool result;
            int hostingBehavior = 0;
            // hostingBehavior starts at 0, so the family counts as unhosted unless tryGetValue
            // writes a positive value into it.
            using (CElementParameters cElementParameters = new CElementParameters(this.m_familyDocument.OwnerFamily))
            {
                cElementParameters.tryGetValue(BuiltInParameter.FAMILY_HOSTING_BEHAVIOR, ref hostingBehavior);
            }
            if (hostingBehavior > 0)
            {
                GC.KeepAlive(this);
                result = false;
            }
            else
            {
                using (Transaction newTransaction = new Transaction(this.m_familyDocument, "changeWorkPlaneParameter"))
                {
                    transaction = newTransaction;
                    transaction.Start();
                    bool parameterChanged = false;
                    // When the category name is null, neither parameter is touched and the method
                    // returns false after committing.
                    if (this.m_familyDocument.OwnerFamily.FamilyCategory.Name != null)
                    {
                        alwaysVerticalParameter = this.m_familyDocument.OwnerFamily.get_Parameter(BuiltInParameter.FAMILY_ALWAYS_VERTICAL);
                        // For yes/no parameters AsInteger is 0 or 1. Any non-zero value here means
                        // Always Vertical is on.
                        if (alwaysVerticalParameter != null && alwaysVerticalParameter.AsInteger() != 0)
                        {
                            alwaysVerticalParameter.Set(0);
                            parameterChanged = true;
                        }
                        workPlaneBasedParameter = this.m_familyDocument.OwnerFamily.get_Parameter(BuiltInParameter.FAMILY_WORK_PLANE_BASED);
                        if (workPlaneBasedParameter != null && workPlaneBasedParameter.AsInteger() != 1)
                        {
                            workPlaneBasedParameter.Set(1);
                            parameterChanged = true;
                        }
                    }
                    // The transaction is committed even when nothing changed, so the caller sees
                    // the false result rather than a rollback.
                    transaction.Commit();
                    GC.KeepAlive(this);
                    bool anyChanged = parameterChanged;
                    result = anyChanged;
                }
            }
            return result;
        }
        
        /// <summary>
        /// Sets any built-in integer parameter of the owner family in its own transaction. The
        /// result is true when the parameter exists on the family. The boolean returned by
        /// Parameter.Set is not checked, so true means "found", not "accepted".
        /// </summary>
        public bool changeFamilyParameterInt(BuiltInParameter builtInIntParameter, int parameterValue)
        {
            Transaction transaction = null;
            Parameter parameter = null;
            bool result;
            using (Transaction newTransaction = new Transaction(this.m_familyDocument, "changeWorkPlaneParameter"))
            {
                transaction = newTransaction;
                transaction.Start();
                bool found = false;
                parameter = this.m_familyDocument.OwnerFamily.get_Parameter(builtInIntParameter);
                if (parameter != null)
                {
                    parameter.Set(parameterValue);
                    found = true;
                }
                transaction.Commit();
                GC.KeepAlive(this);
                bool setResult = found;
                result = setResult;
            }
            return result;
        }
        
        /// <summary>
        /// The family name is the file-name part of the document path, extension included. For
        /// example, a path ending in \Parts\Pump.rfa gives "Pump.rfa". An unsaved document has an
        /// empty PathName, so the name is empty.
        /// </summary>
        public Family loadToProjectAndClose()
        {
            string familyName = null;
            familyName = Path.GetFileName(m_familyDocument.PathName);
            Family result = this.loadToProjectAndClose(familyName);
            return result;
        }
        
        /// <summary>
        /// Loads the edited family into m_document with the caller's load options, then closes the
        /// family document without saving. The close happens on success and on failure alike, so
        /// this wrapper must not be used afterwards. If loading throws, the exception text goes to
        /// the application journal and the method returns null.
        /// </summary>
        public Family loadDocumentAndClose(IFamilyLoadOptions iFamilyLoadOptions)
        {
            Family family = null;
            try
            {
                family = this.m_familyDocument.LoadFamily(this.m_document, iFamilyLoadOptions);
            }
            catch (Exception ex)
            {
                this.m_document.Application.WriteJournalComment("CRevFamilyDocument::loadDocumentAndClose exception:\n" + ex.ToString(), false);
                this.m_familyDocument.Close(false);
                return null;
            }
            this.m_familyDocument.Close(false);
            GC.KeepAlive(this);
            return family;
        }
        
        /// <summary>
        /// Same as the overload above, with a new FamilyLoadOptions instance as the load options.
        /// </summary>
        public Family loadDocumentAndClose()
        {
            FamilyLoadOptions familyLoadOptions = null;
            familyLoadOptions = new FamilyLoadOptions();
            Family result = this.loadDocumentAndClose(familyLoadOptions);
            return result;
        }
        
        /// <summary>
        /// Finds the family type whose magiProductId value equals qpdProductId and returns that
        /// type's name. The comparison is ordinal and case-sensitive. It returns null for a null or
        /// empty id, or when no type matches. Types are visited in FamilyManager order and the
        /// first match wins, so duplicate ids resolve to the earliest type.
        /// </summary>
        public string typeNameOfFamily(string qpdProductId)
        {
            Transaction transaction = null;
            string result;
            if (string.IsNullOrEmpty(qpdProductId))
            {
                GC.KeepAlive(this);
                result = null;
            }
            else
            {
                FamilyType matchingType = null;
                foreach (FamilyType familyType in this.m_familyDocument.FamilyManager.Types)
                {
                    // A type named with a single space is skipped and never becomes current.
                    if (familyType.Name.Equals(" "))
                    {
                        continue;
                    }
                    // Each visited type is made current in its own committed transaction. As a
                    // result, the family's current type ends up as the matched type, or as the
                    // last type examined.
                    using (Transaction newTransaction = new Transaction(this.m_familyDocument, "set current type"))
                    {
                        transaction = newTransaction;
                        transaction.Start();
                        this.m_familyDocument.FamilyManager.CurrentType = familyType;
                        transaction.Commit();
                    }
                    // The parameter is looked up by name on every pass. If the family has no
                    // magiProductId parameter, every type is skipped and the result is null.
                    FamilyParameter familyParameter = this.m_familyDocument.FamilyManager.get_Parameter("magiProductId");
                    if (familyParameter == null)
                    {
                        continue;
                    }
                    string productId = familyType.AsString(familyParameter);
                    // A type with an empty or unset product id can never match, even when
                    // qpdProductId is also empty, because that case already returned earlier.
                    if (string.IsNullOrEmpty(productId))
                    {
                        continue;
                    }
                    if (productId.Equals(qpdProductId))
                    {
                        matchingType = familyType;
                        break;
                    }
                }
                if (matchingType != null)
                {
                    string name = matchingType.Name;
                    GC.KeepAlive(this);
                    result = name;
                }
                else
                {
                    GC.KeepAlive(this);
                    result = null;
                }
            }
            return result;
        }
        
        /// <summary>
        /// Rebuilds a product family from revFamilySymbol.rfaFileName and loads a matching type
        /// into the project. The steps are: open the new .rfa; nest a copy of the existing 2D
        /// symbol family into it; add the operating area and arrows or a 2D instance; then, inside
        /// a project transaction, load the type whose product id matches and copy the old product
        /// data onto the new family. It returns the loaded FamilySymbol, or null when opening,
        /// saving or nesting fails or no type matches.
        /// </summary>
        public unsafe FamilySymbol loadNewTypeToExistingFamily(CRevFamilySymbol revFamilySymbol)
        {
            CRevFamilyDocument newFamilyDocument = new CRevFamilyDocument(this.m_document, revFamilySymbol.rfaFileName);
            // When the .rfa cannot be opened, the method returns null before anything else is
            // done.
            if (!newFamilyDocument.open())
            {
                GC.KeepAlive(this);
                return null;
            }
            FamilySymbol existingSymbol = null;
            // The symbol is looked up in this wrapper's family document by symbolId, and the first
            // hit is used. With no hit, the whole nesting block is skipped and the flow goes
            // straight to the project load.
            List<FamilySymbol> symbols = ElementIterGeneric.ElementTypes<FamilySymbol>(this.m_familyDocument, revFamilySymbol.symbolId);
            if (symbols.Count != 0)
            {
                existingSymbol = symbols[0];
            }
            try
            {
                if (existingSymbol != null)
                {
                    // The temporary file is named after the symbol's family in the temp folder.
                    // For a family named Arrow2D it is the temp path followed by Arrow2D.rfa.
                    string tempRfaPath = StaticUtils.getTempPath() + existingSymbol.Family.Name + ".rfa";
                    Document symbolFamilyDocument = existingSymbol.Document.EditFamily(existingSymbol.Family);
                    if (!StaticUtils.saveDocumentAs(symbolFamilyDocument, tempRfaPath))
                    {
                        GC.KeepAlive(this);
                        return null;
                    }
                    // The load runs inside a transaction on the new family document, because
                    // LoadFamily modifies that document.
                    using (Transaction transaction = new Transaction(newFamilyDocument.document, CRevString.localStr(22452, "LoadFamily")))
                    {
                        transaction.Start();
                        Family loadedFamily = null;
                        FamilyLoadOptions familyLoadOptions = new FamilyLoadOptions();
                        newFamilyDocument.document.LoadFamily(tempRfaPath, familyLoadOptions, out loadedFamily);
                        transaction.Commit();
                        // Once the family has been nested, the temporary family document is closed
                        // without saving and the temp file is deleted. The nested copy then exists
                        // only inside the new family.
                        symbolFamilyDocument.Close(false);
                        StaticUtils.deleteDiskFile(tempRfaPath);
                        // An operating area is placed only when one is present and its shapeType
                        // is positive. The design data folder is the native data path with \Design
                        // appended.
                        if (revFamilySymbol.operatingAreaMMDeg != null && revFamilySymbol.operatingAreaMMDeg.shapeType > 0)
                        {
                            string designPath = new string(NativeModule.getDataPath());
                            designPath = designPath + "\\Design";
                            COperatingArea operatingArea = revFamilySymbol.operatingAreaMMDeg;
                            COperatingAreaInfo operatingAreaInfo = new COperatingAreaInfo(revFamilySymbol.category);
                            operatingAreaInfo.operatingAreaMMDeg = operatingArea;
                            CProductImportedContentInfoSet contentInfoSet = new CProductImportedContentInfoSet();
                            contentInfoSet.addImportedContentInfo(ImportedContentType.OperatingArea, operatingAreaInfo);
                            CFamilyCreator.placeOprTo3DRFA(newFamilyDocument.document, contentInfoSet, designPath, 0, revFamilySymbol.category);
                        }
                        FamilySymbol loadedSymbol = null;
                        // Only the first symbol of the loaded family is taken; the loop breaks on
                        // its first pass. That symbol becomes the 2D symbol used by the next
                        // steps.
                        foreach (FamilySymbol familySymbol in FamilyExtension.Symbols(loadedFamily))
                        {
                            loadedSymbol = familySymbol;
                            break;
                        }
                        newFamilyDocument.twoDSymbol = loadedSymbol;
                        // Duct terminal families get four rotated air arrow instances. All other
                        // categories get parameter associations and a single 2D instance instead.
                        if (ElemId.GetCategoryValue(newFamilyDocument.document.OwnerFamily.FamilyCategory.Id) == BuiltInCategory.OST_DuctTerminal)
                        {
                            newFamilyDocument.createAirArrows();
                        }
                        else
                        {
                            newFamilyDocument.associateParameters();
                            newFamilyDocument.createTwoDInstance();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception in the nesting stage closes the new family document without
                // saving, writes the exception to the journal and returns null. The project
                // document is not touched in that case.
                newFamilyDocument.close();
                this.m_document.Application.WriteJournalComment("CRevFamilyDocument::updateFamily exception:\n" + ex.ToString(), false);
                GC.KeepAlive(this);
                return null;
            }
            FamilySymbol result;
            // The remaining steps run inside one transaction on the project document.
            using (Transaction newTransaction = new Transaction(this.m_document, "load family"))
            {
                newTransaction.Start();
                // The result is not used. For hosted families this call changes nothing.
                newFamilyDocument.changeWorkPlaneParameter();
                int flags = 0;
                string productFamilyId = null;
                string qpdHex = null;
                string additionalSymbolId = null;
                string symbolId = null;
                string xml = null;
                string symbolFileName = null;
                // Product data is read from the old family before the new one is loaded. When that
                // data is in legacy format, none of the seven values is copied. The new family
                // then keeps whatever CMagiProductData gives it by default.
                CMagiProductData oldProductData = new CMagiProductData(revFamilySymbol.family);
                bool dataInLegacyFormat = oldProductData.dataInLegacyFormat;
                if (!dataInLegacyFormat)
                {
                    flags = oldProductData.flags;
                    productFamilyId = oldProductData.productFamilyId;
                    qpdHex = oldProductData.qpdHex;
                    additionalSymbolId = oldProductData.additionalSymbolId;
                    symbolId = oldProductData.symbolId;
                    xml = oldProductData.XML;
                    symbolFileName = oldProductData.symbolFileName;
                }
                FamilySymbol newSymbol = null;
                // The type to load is chosen by product id, using typeNameOfFamily. If no type
                // matches, nothing is loaded and the method returns null.
                string typeName = newFamilyDocument.typeNameOfFamily(revFamilySymbol.productId);
                if (!string.IsNullOrEmpty(typeName))
                {
                    // The family is loaded under its family name plus ".rfa", and only the matched
                    // type is loaded.
                    newSymbol = newFamilyDocument.loadFamilySymbolToProjectAndClose(revFamilySymbol.familyName + ".rfa", typeName);
                    if (newSymbol != null && !dataInLegacyFormat)
                    {
                        // The seven values read at the start are written onto the newly loaded
                        // family's product data, one for one.
                        CMagiProductData newProductData = new CMagiProductData(newSymbol.Family);
                        newProductData.flags = flags;
                        newProductData.productFamilyId = productFamilyId;
                        newProductData.qpdHex = qpdHex;
                        newProductData.additionalSymbolId = additionalSymbolId;
                        newProductData.symbolId = symbolId;
                        newProductData.XML = xml;
                        newProductData.symbolFileName = symbolFileName;
                    }
                }
                newTransaction.Commit();
                GC.KeepAlive(this);
                result = newSymbol;
            }
            return result;
        }
        
        /// <summary>
        /// Closes the family document without saving. Unsaved edits are lost, and the wrapper
        /// cannot be used against that document afterwards.
        /// </summary>
        public void close()
        {
            this.m_familyDocument.Close(false);
            GC.KeepAlive(this);
        }
        
        /// <summary>
        /// Links the parameter named paramId on m_twoDSymbol to the family parameter of the same
        /// name. The link is made only when both exist; otherwise an empty transaction is
        /// committed. m_twoDSymbol must be set before calling.
        /// </summary>
        public void AssociateElementParameterToFamilyParameter(string paramId)
        {
            Transaction transaction = null;
            FamilyParameter familyParameter = null;
            Parameter param = null;
            familyParameter = null;
            using (Transaction newTransaction = new Transaction(this.m_familyDocument, "AssociateElementParameterToFamilyParameter"))
            {
                transaction = newTransaction;
                transaction.Start();
                if (this.m_twoDSymbol.LookupParameter(paramId) != null && this.m_familyDocument.FamilyManager.get_Parameter(paramId) != null)
                {
                    param = this.m_twoDSymbol.LookupParameter(paramId);
                    familyParameter = this.m_familyDocument.FamilyManager.get_Parameter(paramId);
                    this.m_familyDocument.FamilyManager.AssociateElementParameterToFamilyParameter(param, familyParameter);
                }
                transaction.Commit();
            }
            GC.KeepAlive(this);
        }
        
        /// <summary>
        /// Has the builder add its 2D symbol to this family document. It then sets magiPipeGap and
        /// InverseViewScaleFactor to fixed values, in the internal units FamilyManager.Set expects,
        /// for whichever of the two exist. The result is always true once the transaction commits.
        /// </summary>
        public bool add2DSymbol(CFamilyBuilder familyBuilder)
        {
            Transaction transaction = null;
            FamilyParameter scaleFactorParameter = null;
            FamilyParameter pipeGapParameter = null;
            scaleFactorParameter = null;
            familyBuilder.add2DSymbol(true, this.m_familyDocument);
            bool result;
            using (Transaction newTransaction = new Transaction(this.m_familyDocument, "set visibility"))
            {
                transaction = newTransaction;
                transaction.Start();
                pipeGapParameter = this.m_familyDocument.FamilyManager.get_Parameter("magiPipeGap");
                if (pipeGapParameter != null)
                {
                    this.m_familyDocument.FamilyManager.Set(pipeGapParameter, 0.49212598425196846);
                }
                scaleFactorParameter = this.m_familyDocument.FamilyManager.get_Parameter("InverseViewScaleFactor");
                if (scaleFactorParameter != null)
                {
                    this.m_familyDocument.FamilyManager.Set(scaleFactorParameter, 0.02);
                }
                transaction.Commit();
                GC.KeepAlive(this);
                bool flag = true;
                result = flag;
            }
            return result;
        }
        
        /// <summary>
        /// Places four instances of m_twoDSymbol at the origin, rotated 0, 90, 180 and 270 degrees
        /// about the Z axis. Each instance's dX is bound to L_ARR_Ins (0 and 180 degrees) or
        /// W_ARR_Ins (90 and 270 degrees). Each ang2D is bound to angARR. The text parameters are
        /// bound to AirArrow_R, _U, _L and _D in that order. When the symbol is null or the first
        /// placement returns null, the result is false and the transaction is disposed uncommitted,
        /// which rolls it back.
        /// </summary>
        public bool createAirArrows()
        {
            Document document = null;
            FamilyInstance familyInstance = null;
            Parameter detailStartParameter = null;
            Parameter dXParameter = null;
            Parameter ang2DParameter = null;
            Parameter textParameter = null;
            FamilySymbol familySymbol = null;
            Transaction transaction = null;
            FamilyParameter insertWidthParameter = null;
            FamilyParameter angleParameter = null;
            XYZ insertPoint = null;
            FamilyParameter insertLengthParameter = null;
            FamilyParameter arrowUpParameter = null;
            FamilyParameter arrowRightParameter = null;
            FamilyParameter arrowDownParameter = null;
            FamilyParameter arrowLeftParameter = null;
            FamilyParameter widthParameter = null;
            FamilyParameter lengthParameter = null;
            Line line = null;
            bool result;
            using (Transaction newTransaction = new Transaction(this.m_familyDocument, "createAirArrows"))
            {
                transaction = newTransaction;
                transaction.Start();
                document = this.m_familyDocument;
                double arrowLength = 0.0;
                double arrowWidth = 0.0;
                familySymbol = this.m_twoDSymbol;
                familyInstance = null;
                detailStartParameter = null;
                insertPoint = new XYZ(0.0, 0.0, 0.0);
                // Each family parameter is looked up by name. A missing one only skips the
                // associations that use it; it does not stop the arrows from being placed.
                insertLengthParameter = document.FamilyManager.get_Parameter("L_ARR_Ins");
                insertWidthParameter = document.FamilyManager.get_Parameter("W_ARR_Ins");
                angleParameter = document.FamilyManager.get_Parameter("angARR");
                arrowLeftParameter = document.FamilyManager.get_Parameter("AirArrow_L");
                arrowRightParameter = document.FamilyManager.get_Parameter("AirArrow_R");
                arrowUpParameter = document.FamilyManager.get_Parameter("AirArrow_U");
                arrowDownParameter = document.FamilyManager.get_Parameter("AirArrow_D");
                widthParameter = document.FamilyManager.get_Parameter("W_ARR");
                lengthParameter = document.FamilyManager.get_Parameter("L_ARR");
                // arrowLength and arrowWidth are always 0.0 here, so W_ARR and L_ARR are never set.
                // 0.006561679790026247 ft is 2 mm.
                if (widthParameter != null && arrowWidth > 0.006561679790026247)
                {
                    document.FamilyManager.Set(widthParameter, arrowWidth);
                }
                if (lengthParameter != null && arrowLength > 0.006561679790026247)
                {
                    document.FamilyManager.Set(lengthParameter, arrowLength);
                }
                if (familySymbol == null)
                {
                    GC.KeepAlive(this);
                    result = false;
                }
                else
                {
                    // The first instance stays unrotated and carries the right-hand arrow text.
                    familyInstance = document.NewFamilyInstance(insertPoint, familySymbol, StructuralType.NonStructural);
                    if (familyInstance == null)
                    {
                        GC.KeepAlive(this);
                        result = false;
                    }
                    else
                    {
                        detailStartParameter = familyInstance.get_Parameter(BuiltInParameter.GENERIC_ANNOTATION_DETAIL_START);
                        if (detailStartParameter != null)
                        {
                            // The same detail start value is written to all four instances, so
                            // they match apart from rotation and bindings.
                            detailStartParameter.Set(24638);
                        }
                        dXParameter = familyInstance.LookupParameter("dX");
                        ang2DParameter = familyInstance.LookupParameter("ang2D");
                        textParameter = familyInstance.get_Parameter(BuiltInParameter.GENERIC_TEXT);
                        if (dXParameter != null && insertLengthParameter != null)
                        {
                            document.FamilyManager.AssociateElementParameterToFamilyParameter(dXParameter, insertLengthParameter);
                        }
                        if (ang2DParameter != null && angleParameter != null)
                        {
                            document.FamilyManager.AssociateElementParameterToFamilyParameter(ang2DParameter, angleParameter);
                        }
                        if (textParameter != null && arrowRightParameter != null)
                        {
                            document.FamilyManager.AssociateElementParameterToFamilyParameter(textParameter, arrowRightParameter);
                        }
                        // The axis runs from the origin along +Z. RotateElement takes its angle in
                        // radians about this line, so pi/2, pi and 3pi/2 give 90, 180 and 270
                        // degrees.
                        line = Line.CreateBound(XYZ.Zero, XYZ.BasisZ);
                        if (familySymbol != null)
                        {
                            familyInstance = document.NewFamilyInstance(insertPoint, familySymbol, StructuralType.NonStructural);
                            ElementTransformUtils.RotateElement(document, familyInstance.Id, line, 1.5707963267948966);
                        }
                        // The lookups below now target the rotated second instance, because
                        // familyInstance was reassigned above.
                        detailStartParameter = familyInstance.get_Parameter(BuiltInParameter.GENERIC_ANNOTATION_DETAIL_START);
                        if (detailStartParameter != null)
                        {
                            detailStartParameter.Set(24638);
                        }
                        dXParameter = familyInstance.LookupParameter("dX");
                        ang2DParameter = familyInstance.LookupParameter("ang2D");
                        textParameter = familyInstance.get_Parameter(BuiltInParameter.GENERIC_TEXT);
                        if (dXParameter != null && insertWidthParameter != null)
                        {
                            document.FamilyManager.AssociateElementParameterToFamilyParameter(dXParameter, insertWidthParameter);
                        }
                        if (ang2DParameter != null && angleParameter != null)
                        {
                            document.FamilyManager.AssociateElementParameterToFamilyParameter(ang2DParameter, angleParameter);
                        }
                        if (textParameter != null && arrowUpParameter != null)
                        {
                            document.FamilyManager.AssociateElementParameterToFamilyParameter(textParameter, arrowUpParameter);
                        }
                        if (familySymbol != null)
                        {
                            familyInstance = document.NewFamilyInstance(insertPoint, familySymbol, StructuralType.NonStructural);
                            // The third instance is turned half a turn. It reuses the length
                            // insert parameter, like the first instance, and carries the left-hand
                            // arrow text.
                            ElementTransformUtils.RotateElement(document, familyInstance.Id, line, 3.141592653589793);
                        }
                        detailStartParameter = familyInstance.get_Parameter(BuiltInParameter.GENERIC_ANNOTATION_DETAIL_START);
                        if (detailStartParameter != null)
                        {
                            detailStartParameter.Set(24638);
                        }
                        dXParameter = familyInstance.LookupParameter("dX");
                        ang2DParameter = familyInstance.LookupParameter("ang2D");
                        textParameter = familyInstance.get_Parameter(BuiltInParameter.GENERIC_TEXT);
                        if (dXParameter != null && insertLengthParameter != null)
                        {
                            document.FamilyManager.AssociateElementParameterToFamilyParameter(dXParameter, insertLengthParameter);
                        }
                        if (ang2DParameter != null && angleParameter != null)
                        {
                            document.FamilyManager.AssociateElementParameterToFamilyParameter(ang2DParameter, angleParameter);
                        }
                        if (textParameter != null && arrowLeftParameter != null)
                        {
                            document.FamilyManager.AssociateElementParameterToFamilyParameter(textParameter, arrowLeftParameter);
                        }
                        if (familySymbol != null)
                        {
                            familyInstance = document.NewFamilyInstance(insertPoint, familySymbol, StructuralType.NonStructural);
                            // The fourth instance is turned three quarters of a turn. It reuses
                            // the width insert parameter, like the second instance, and carries
                            // the down arrow text.
                            ElementTransformUtils.RotateElement(document, familyInstance.Id, line, 4.71238898038469);
                        }
                        detailStartParameter = familyInstance.get_Parameter(BuiltInParameter.GENERIC_ANNOTATION_DETAIL_START);
                        if (detailStartParameter != null)
                        {
                            detailStartParameter.Set(24638);
                        }
                        dXParameter = familyInstance.LookupParameter("dX");
                        ang2DParameter = familyInstance.LookupParameter("ang2D");
                        textParameter = familyInstance.get_Parameter(BuiltInParameter.GENERIC_TEXT);
                        if (dXParameter != null && insertWidthParameter != null)
                        {
                            document.FamilyManager.AssociateElementParameterToFamilyParameter(dXParameter, insertWidthParameter);
                        }
                        if (ang2DParameter != null && angleParameter != null)
                        {
                            document.FamilyManager.AssociateElementParameterToFamilyParameter(ang2DParameter, angleParameter);
                        }
                        if (textParameter != null && arrowDownParameter != null)
                        {
                            document.FamilyManager.AssociateElementParameterToFamilyParameter(textParameter, arrowDownParameter);
                        }
                        // All four placements and their bindings are committed together, so a
                        // failure before this point leaves none of them.
                        transaction.Commit();
                        GC.KeepAlive(this);
                        bool flag = true;
                        result = flag;
                    }
                }
            }
            return result;
        }
        
        /// <summary>
        /// Adds one family parameter of the given group and data type, as an instance or type
        /// parameter, in its own transaction. The group and type are ForgeTypeId values.
        /// </summary>
        public void addFamilyParameter(string parameterName, ForgeTypeId group, ForgeTypeId type, [MarshalAs(UnmanagedType.U1)] bool isInstance)
        {
            Transaction transaction = null;
            using (Transaction newTransaction = new Transaction(this.m_familyDocument, "add parameter"))
            {
                transaction = newTransaction;
                transaction.Start();
                Welvidor.RevitAPI.Unit.ForgeSupport.ForgeCalls.FamilyManager_AddParameter(this.m_familyDocument.FamilyManager, parameterName, group, type, isInstance);
                transaction.Commit();
            }
            GC.KeepAlive(this);
        }
        
        /// <summary>
        /// Looks up a family parameter by name. Like the Guid and BuiltInParameter overloads below,
        /// it returns null instead of throwing when no family document is set.
        /// </summary>
        public FamilyParameter familyParameter(string parameterGuid)
        {
            FamilyParameter result;
            if (this.m_familyDocument != null)
            {
                FamilyParameter familyParameter = this.m_familyDocument.FamilyManager.get_Parameter(parameterGuid);
                GC.KeepAlive(this);
                result = familyParameter;
            }
            else
            {
                GC.KeepAlive(this);
                result = null;
            }
            return result;
        }
        
        public FamilyParameter familyParameter(Guid parameterGuid)
        {
            FamilyParameter result;
            if (this.m_familyDocument != null)
            {
                FamilyParameter familyParameter = this.m_familyDocument.FamilyManager.get_Parameter(parameterGuid);
                GC.KeepAlive(this);
                result = familyParameter;
            }
            else
            {
                GC.KeepAlive(this);
                result = null;
            }
            return result;
        }
        
        public FamilyParameter familyParameter(BuiltInParameter builtInParamId)
        {
            FamilyParameter result;
            if (this.m_familyDocument != null)
            {
                FamilyParameter familyParameter = this.m_familyDocument.FamilyManager.get_Parameter(builtInParamId);
                GC.KeepAlive(this);
                result = familyParameter;
            }
            else
            {
                GC.KeepAlive(this);
                result = null;
            }
            return result;
        }
        
        /// <summary>
        /// Delegates to the overload that reports whether anything changed, and discards that flag.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool addSharedParameters(Family family, BuiltInCategory cat, int partClassId, ICollection<CSharedParamId> paramIds)
        {
            bool result = false;
            bool changed = false;
            result = CRevFamilyDocument.addSharedParameters(family, cat, partClassId, paramIds, ref changed);
            return result;
        }
        
        /// <summary>
        /// Resolves each id to its shared parameter definition, then checks that the symbol has all
        /// of them. Any id without a definition returns false before the symbol is inspected. Null
        /// arguments raise ArgumentException.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        protected static bool hasSharedParameters(FamilySymbol symbol, ICollection<CSharedParamId> paramIds)
        {
            List<CSharedParamDef> list = null;
            if (symbol == null)
            {
                throw new ArgumentException("symbol is null");
            }
            if (paramIds == null)
            {
                throw new ArgumentException("paramIds is null");
            }
            list = new List<CSharedParamDef>(paramIds.Count);
            using (IEnumerator<CSharedParamId> enumerator = paramIds.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    CSharedParamId paramId = enumerator.Current;
                    CSharedParamDef cSharedParamDef = GalbeFenModule.paramDefinitions.definition(paramId);
                    if (cSharedParamDef == null)
                    {
                        return false;
                    }
                    list.Add(cSharedParamDef);
                }
            }
            bool result = CRevFamilyDocument.hasSharedParameters(symbol, list);
            return result;
        }
        
        /// <summary>
        /// Returns true only when the collection is non-empty and the symbol has a parameter for
        /// every definition's GUID. An empty collection gives false. A null entry throws only when
        /// it is reached: for [A, null], a missing A returns false first, while a present A leads
        /// to the throw.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        protected static bool hasSharedParameters(FamilySymbol symbol, ICollection<CSharedParamDef> paramDefs)
        {
            CSharedParamDef current = null;
            if (symbol == null)
            {
                throw new ArgumentException("symbol is null");
            }
            if (paramDefs == null)
            {
                throw new ArgumentException("paramDefs is null");
            }
            bool hasAny = false;
            using (IEnumerator<CSharedParamDef> enumerator = paramDefs.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    current = enumerator.Current;
                    if (current == null)
                    {
                        throw new ArgumentException("Null object in paramDefs");
                    }
                    hasAny = true;
                    if (symbol.get_Parameter(current.guid) == null)
                    {
                        return false;
                    }
                }
            }
            return hasAny;
        }
        
        /// <summary>
        /// Instance form of the id check. Ids are resolved the same way, and the check then runs
        /// against the family document's FamilyManager instead of a symbol.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool hasSharedParameters(ICollection<CSharedParamId> paramIds)
        {
            CSharedParamDef current = null;
            List<CSharedParamDef> list = null;
            if (paramIds == null)
            {
                throw new ArgumentException("paramIds is null");
            }
            list = new List<CSharedParamDef>(paramIds.Count);
            using (IEnumerator<CSharedParamId> enumerator = paramIds.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    CSharedParamId paramId = enumerator.Current;
                    current = GalbeFenModule.paramDefinitions.definition(paramId);
                    if (current == null)
                    {
                        GC.KeepAlive(this);
                        return false;
                    }
                    list.Add(current);
                }
            }
            GC.KeepAlive(this);
            // Calls the ICollection<CSharedParamDef> overload, which applies the empty-collection
            // and null-entry rules described for the static version.
            bool result = this.hasSharedParameters(list);
            return result;
        }
        
        /// <summary>
        /// Returns true when paramDefs is non-empty and the FamilyManager has a family parameter
        /// for every GUID. Empty input gives false, and null entries throw.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool hasSharedParameters(ICollection<CSharedParamDef> paramDefs)
        {
            CSharedParamDef current = null;
            if (paramDefs == null)
            {
                throw new ArgumentException("paramDefs is null");
            }
            bool hasAny = false;
            using (IEnumerator<CSharedParamDef> enumerator = paramDefs.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    current = enumerator.Current;
                    if (current == null)
                    {
                        throw new ArgumentException("Null object in paramDefs");
                    }
                    hasAny = true;
                    if (this.m_familyDocument.FamilyManager.get_Parameter(current.guid) == null)
                    {
                        GC.KeepAlive(this);
                        return false;
                    }
                }
            }
            GC.KeepAlive(this);
            return hasAny;
        }
        
        /// <summary>
        /// Returns true when a type named typeName exists, using an exact case-sensitive
        /// comparison. Failing that, it returns true when a .txt file with the same base name sits
        /// next to the .rfa; for example, a family at C:\F\Pump.rfa is checked against
        /// C:\F\Pump.txt.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool hasType(string typeName)
        {
            IEnumerator enumerator = null;
            string folder = null;
            FamilyType familyType = null;
            folder = null;
            string textFilePath = null;
            enumerator = this.m_familyDocument.FamilyManager.Types.GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    familyType = (FamilyType)enumerator.Current;
                    if (familyType.Name == typeName)
                    {
                        GC.KeepAlive(this);
                        bool result = true;
                        return result;
                    }
                }
            }
            finally
            {
                IDisposable disposable;
                if ((disposable = (enumerator as IDisposable)) != null)
                {
                    disposable.Dispose();
                }
            }
            folder = Path.GetDirectoryName(this.m_familyDocument.PathName);
            textFilePath = folder + "\\" + Path.GetFileNameWithoutExtension(this.m_familyDocument.PathName) + ".txt";
            bool textFileExists;
            if (File.Exists(textFilePath))
            {
                GC.KeepAlive(this);
                textFileExists = true;
            }
            else
            {
                textFileExists = false;
            }
            return textFileExists;
        }
        
        /// <summary>
        /// Throws when no family document is set. It returns true when the type set is null or
        /// holds no types.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool isTypeless()
        {
            if (this.m_familyDocument == null)
            {
                throw new InvalidOperationException("Family document is not opened.");
            }
            bool result;
            if (this.m_familyDocument.FamilyManager.Types == null || this.m_familyDocument.FamilyManager.Types.Size == 0)
            {
                GC.KeepAlive(this);
                result = true;
            }
            else
            {
                result = false;
            }
            return result;
        }
        
        /// <summary>
        /// Adds one type named after the family document, but only when the family has no types
        /// yet. With onlyForManuallyMadeRfas set, the document must also have a saved path that
        /// exists on disk. The type is created in its own transaction.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool addTypeByFamilyName([MarshalAs(UnmanagedType.U1)] bool onlyForManuallyMadeRfas)
        {
            string typeName = null;
            string extension = null;
            Transaction transaction = null;
            if (this.m_familyDocument == null)
            {
                return false;
            }
            if (!this.isTypeless())
            {
                return false;
            }
            typeName = "";
            extension = "";
            if (onlyForManuallyMadeRfas)
            {
                string pathName;
                if ((pathName = this.m_familyDocument.PathName) == null || pathName.Length == 0)
                {
                    GC.KeepAlive(this);
                    return false;
                }
                if (!File.Exists(pathName))
                {
                    GC.KeepAlive(this);
                    return false;
                }
            }
            using (Transaction newTransaction = new Transaction(this.m_familyDocument, "Add a type"))
            {
                transaction = newTransaction;
                transaction.Start();
                // The type name is the document title with ".rfa" removed. "Pump.rfa" becomes
                // "Pump", and a title without the extension is unchanged. Replace removes every
                // occurrence, not just a trailing one.
                if (string.IsNullOrEmpty(typeName))
                {
                    typeName = this.m_familyDocument.Title.ToString();
                    extension = ".rfa";
                }
                typeName = typeName.Replace(extension, "");
                this.m_familyDocument.FamilyManager.NewType(typeName);
                transaction.Commit();
            }
            GC.KeepAlive(this);
            return false;
        }
        
        /// <summary>
        /// Adds a type named newTypeName, then deletes every type named oldTypeName by making each
        /// one current and deleting the current type. A null or empty oldTypeName only adds the new
        /// type. No transaction is opened here, so the caller must already have one running on the
        /// family document.
        /// </summary>
        public void renameType(string oldTypeName, string newTypeName)
        {
            IEnumerator enumerator = null;
            FamilyType familyType = null;
            this.m_familyDocument.FamilyManager.NewType(newTypeName);
            if (!string.IsNullOrEmpty(oldTypeName))
            {
                enumerator = this.m_familyDocument.FamilyManager.Types.GetEnumerator();
                try
                {
                    while (enumerator.MoveNext())
                    {
                        familyType = (FamilyType)enumerator.Current;
                        if (familyType.Name.Equals(oldTypeName))
                        {
                            this.m_familyDocument.FamilyManager.CurrentType = familyType;
                            this.m_familyDocument.FamilyManager.DeleteCurrentType();
                        }
                    }
                }
                finally
                {
                    IDisposable disposable;
                    if ((disposable = (enumerator as IDisposable)) != null)
                    {
                        disposable.Dispose();
                    }
                }
            }
            GC.KeepAlive(this);
        }
        
        /// <summary>
        /// Shows or hides the reference line category (OST_CLines) in every view of a family
        /// document; other documents are ignored. A missing category leaves the views as they are.
        /// Each view is changed directly first. Only when that fails because no transaction is open
        /// is the change retried inside a new one, so callers with or without an open transaction
        /// both work.
        /// </summary>
        public static void setReferenceLineVisibility(Document famDoc, [MarshalAs(UnmanagedType.U1)] bool visible)
        {
            Category settingsCategory = null;
            Transaction transaction = null;
            if (!famDoc.IsFamilyDocument)
            {
                return;
            }
            settingsCategory = null;
            try
            {
                settingsCategory = famDoc.Settings.Categories.get_Item(BuiltInCategory.OST_CLines);
            }
            catch (Exception)
            {
                settingsCategory = null;
            }
            if (settingsCategory != null)
            {
                List<View> list = famDoc.ViewInstances();
                foreach (View current in list)
                {
                    try
                    {
                        bool hidden = !visible;
                        current.SetCategoryHidden(settingsCategory.Id, hidden);
                    }
                    catch (Autodesk.Revit.Exceptions.ModificationOutsideTransactionException)
                    {
                        using (Transaction newTransaction = new Transaction(famDoc, "Reference line visibility"))
                        {
                            transaction = newTransaction;
                            transaction.Start();
                            bool hidden = !visible;
                            current.SetCategoryHidden(settingsCategory.Id, hidden);
                            transaction.Commit();
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Returns the first open family document whose title, as given by CRevDocument.getTitle,
        /// equals family.Name exactly. It returns null when none matches. Null arguments throw
        /// ArgumentNullException.
        /// </summary>
        public static Document findDocumentFromApp(UIApplication uiApp, Family family)
        {
            Document document = null;
            document = null;
            if (uiApp == null)
            {
                throw new ArgumentNullException("uiApp was null");
            }
            if (family == null)
            {
                throw new ArgumentNullException("family was null");
            }
            IEnumerator enumerator = uiApp.Application.Documents.GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    document = (Document)enumerator.Current;
                    if (document.IsFamilyDocument && CRevDocument.getTitle(document).Equals(family.Name))
                    {
                        return document;
                    }
                }
            }
            finally
            {
                IDisposable disposable;
                if ((disposable = (enumerator as IDisposable)) != null)
                {
                    disposable.Dispose();
                }
            }
            return null;
        }
        
        /// <summary>
        /// Adds the template parameters and formulas for the family's category and part class to a
        /// family from an outside source, all in one transaction. The category is passed to the
        /// reader as its enum name, such as "OST_DuctTerminal". Parameters are added before
        /// formulas are attached. The result is true once committed; exceptions propagate and leave
        /// the transaction uncommitted.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool addParamsTo3rdPartyRfa()
        {
            CFamilyDocument cFamilyDocument = null;
            Transaction transaction = null;
            Autodesk.Revit.DB.BuiltInCategory builtInCategory;
            ITemplateResourceReader iTemplateResourceReader = null;
            Autodesk.Revit.ApplicationServices.Application application = null;
            iTemplateResourceReader = null;
            cFamilyDocument = null;
            bool result;
            using (Transaction newTransaction = new Transaction(this.m_familyDocument, "set visibility"))
            {
                transaction = newTransaction;
                transaction.Start();
                application = this.m_familyDocument.Application;
                builtInCategory = ElemId.GetCategoryValue(this.m_familyDocument.OwnerFamily.FamilyCategoryId);
                iTemplateResourceReader = new CTemplateResourceReaderXML(application, builtInCategory.ToString(), this.m_datasetProductPartClassId, 200, 0, parameterValidity.vaNatural);
                iTemplateResourceReader.loadParametersToProperties();
                cFamilyDocument = new CFamilyDocument(this.m_familyDocument.Application, this.m_familyDocument);
                // The family document helper is flagged as non-MC before any parameters are loaded
                // into it or added.
                cFamilyDocument.isNonMC = true;
                cFamilyDocument.loadParameters(iTemplateResourceReader);
                cFamilyDocument.addParameters(builtInCategory, this.m_datasetProductPartClassId);
                cFamilyDocument.addFormulaToFamilyParameters(builtInCategory, this.m_datasetProductPartClassId);
                transaction.Commit();
                GC.KeepAlive(this);
                bool flag = true;
                result = flag;
            }
            return result;
        }
        
        /// <summary>
        /// Collects the mcx 2D symbol families of this document, then passes them to
        /// deleteElements. The ids of deleted elements go into deletedElementIds.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool clean2DSymbols(List<ElementId> deletedElementIds)
        {
            List<Family> list = null;
            list = new List<Family>();
            this.get2DSymbolFamilies(list);
            bool result = this.deleteElements(list, deletedElementIds);
            return result;
        }
        
        /// <summary>
        /// Appends families whose names start with "mcx" from three categories: detail components,
        /// generic annotations and generic models. It returns how many were added, or -1 for a null
        /// list. Entries already in the list are kept. For example, a list holding 2 families that
        /// gains 3 returns 3.
        /// </summary>
        public int get2DSymbolFamilies(List<Family> mcxFamilies)
        {
            int result;
            if (mcxFamilies == null)
            {
                result = -1;
            }
            else
            {
                int countBefore = mcxFamilies.Count;
                this.getFamiliesWithNameStart("mcx", BuiltInCategory.OST_DetailComponents, mcxFamilies);
                this.getFamiliesWithNameStart("mcx", BuiltInCategory.OST_GenericAnnotation, mcxFamilies);
                this.getFamiliesWithNameStart("mcx", BuiltInCategory.OST_GenericModel, mcxFamilies);
                int addedCount = mcxFamilies.Count - countBefore;
                GC.KeepAlive(this);
                result = addedCount;
            }
            return result;
        }
        
        /// <summary>
        /// Looks up a family in the family document by symbolId and writes its id into elemId only
        /// on success. An empty symbolId returns false without searching, and a null one throws. A
        /// family found but no longer valid also gives false.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool find2DFamilyId(string symbolId, ref ElementId elemId)
        {
            Family family = null;
            family = null;
            if (symbolId.Length > 0)
            {
                family = CElementIter.findFamily(this.m_familyDocument, symbolId);
                if (family != null && family.IsValidObject)
                {
                    elemId = family.Id;
                    GC.KeepAlive(this);
                    bool result = true;
                    return result;
                }
            }
            return false;
        }
        
        /// <summary>
        /// Returns true only when the family itself and each of its valid symbols pass the element
        /// edit permission check. Null or invalid symbol ids are skipped. A null family throws
        /// ArgumentException.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        protected static bool canEditFamily(Family family)
        {
            if (family == null)
            {
                throw new ArgumentException("family is null");
            }
            Document document = family.Document;
            if (!ElementBase.PermissionToEditElement(document, family.Id))
            {
                return false;
            }
            ISet<ElementId> familySymbolIds = family.GetFamilySymbolIds();
            if (familySymbolIds != null)
            {
                foreach (ElementId elementId in familySymbolIds)
                {
                    if (elementId == null || elementId == ElementId.InvalidElementId)
                    {
                        continue;
                    }
                    if (!ElementBase.PermissionToEditElement(document, elementId))
                    {
                        return false;
                    }
                }
            }
            return true;
        }
        
        /// <summary>
        /// Binds an element's visibility parameter to a family parameter and returns true on
        /// success. It returns false when either argument is null. If the binding throws, a
        /// writable visibility parameter is set to 1 and false is returned.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        protected bool associateVisibility(Parameter isVisibleParm, FamilyParameter hideGeomParam)
        {
            bool result;
            try
            {
                if (isVisibleParm != null && hideGeomParam != null)
                {
                    this.m_familyDocument.FamilyManager.AssociateElementParameterToFamilyParameter(isVisibleParm, hideGeomParam);
                    result = true;
                    return result;
                }
            }
            catch (Exception)
            {
                if (isVisibleParm != null && !isVisibleParm.IsReadOnly)
                {
                    isVisibleParm.Set(1);
                }
                result = false;
                return result;
            }
            GC.KeepAlive(this);
            return false;
        }
        
        /// <summary>
        /// Builds a six-slot element visibility and applies it through setFamilyElementVisibility.
        /// With no 2D file and no mcs2Dsymbol, all slots are hidden. Otherwise the fourth slot is
        /// visible, and so is the fifth unless the part class group is 8, 16 or 32.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        protected unsafe bool setVisibility(CProductFamily productFamily)
        {
            Welvidor.RevitAPI.FamilyDocument.ElementVisibility elementVisibility = Welvidor.RevitAPI.FamilyDocument.ElementVisibility.HIDE;
            Welvidor.RevitAPI.FamilyDocument.ElementVisibility visibleVisibility = Welvidor.RevitAPI.FamilyDocument.ElementVisibility.VISIBLE;
            Welvidor.RevitAPI.FamilyDocument.FamilyElementVisibility familyElementVisibility = null;
            int partClassGroup = (int)NativeModule.getPartClassGroup((CQpd.partClassId)productFamily.partClassId);
            if (!string.IsNullOrEmpty(productFamily.twoDFilename) || productFamily.mcs2Dsymbol != null)
            {
                if (partClassGroup == 8 || partClassGroup == 16 || partClassGroup == 32)
                {
                    familyElementVisibility = new Welvidor.RevitAPI.FamilyDocument.FamilyElementVisibility(elementVisibility, elementVisibility, elementVisibility, visibleVisibility, elementVisibility, elementVisibility);
                }
                else
                {
                    familyElementVisibility = new Welvidor.RevitAPI.FamilyDocument.FamilyElementVisibility(elementVisibility, elementVisibility, elementVisibility, visibleVisibility, visibleVisibility, elementVisibility);
                }
            }
            else
            {
                familyElementVisibility = new Welvidor.RevitAPI.FamilyDocument.FamilyElementVisibility(elementVisibility, elementVisibility, elementVisibility, elementVisibility, elementVisibility, elementVisibility);
            }
            GC.KeepAlive(this);
            bool result = this.setFamilyElementVisibility(familyElementVisibility);
            return result;
        }
        
        /// <summary>
        /// Snapshots, for each instance, the string values of the requested parameters it actually
        /// has. The result is keyed by element id and then by parameter id. Instances with none of
        /// the parameters are left out, and a repeated instance keeps its first entry. A paramId
        /// listed twice and found both times makes Dictionary.Add throw. Null lists throw
        /// ArgumentNullException.
        /// </summary>
        protected Dictionary<ElementId, Dictionary<string, string>> saveInstanceParamValues(List<FamilyInstance> instances, List<string> paramIds)
        {
            Dictionary<ElementId, Dictionary<string, string>> valuesByInstance = null;
            FamilyInstance familyInstance = null;
            Dictionary<string, string> instanceValues = null;
            CElementParameters cElementParameters = null;
            string paramId = null;
            Parameter parm = null;
            CParameter cParameter = null;
            if (instances == null || paramIds == null)
            {
                throw new ArgumentNullException("param is null");
            }
            valuesByInstance = new Dictionary<ElementId, Dictionary<string, string>>();
            using (List<FamilyInstance>.Enumerator enumerator = instances.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    familyInstance = enumerator.Current;
                    instanceValues = new Dictionary<string, string>();
                    using (CElementParameters instanceParameters = new CElementParameters(familyInstance))
                    {
                        cElementParameters = instanceParameters;
                        using (List<string>.Enumerator paramIdEnumerator = paramIds.GetEnumerator())
                        {
                            while (paramIdEnumerator.MoveNext())
                            {
                                paramId = paramIdEnumerator.Current;
                                parm = null;
                                // Parameters the instance lacks are skipped silently, so each
                                // inner dictionary can hold fewer entries than paramIds.
                                if (cElementParameters.getParameter(ref parm, paramId))
                                {
                                    using (CParameter wrappedParameter = new CParameter(parm))
                                    {
                                        cParameter = wrappedParameter;
                                        instanceValues.Add(paramId, cParameter.asString());
                                    }
                                }
                            }
                        }
                        // Leaving here disposes the instance's CElementParameters before moving
                        // on, and no empty dictionary is stored.
                        if (instanceValues.Count <= 0)
                        {
                            continue;
                        }
                    }
                    // A second occurrence of the same instance id is ignored, so the values saved
                    // first are the ones kept.
                    if (valuesByInstance.ContainsKey(familyInstance.Id))
                    {
                        continue;
                    }
                    valuesByInstance.Add(familyInstance.Id, instanceValues);
                }
            }
            GC.KeepAlive(this);
            Dictionary<ElementId, Dictionary<string, string>> result = valuesByInstance;
            return result;
        }
    }
}
