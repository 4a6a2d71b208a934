/*
 * Answers installation method queries for a Revit document by delegating to the installation code
 * map held by the EcodialParameterManager singleton. Before each lookup, a method installs a fresh
 * provider for its own document on the manager, so the map is read in the context of that
 * document. The integer conductor arrangement is cast to EcodialConductorArrangement. Active
 * methods are looked up in the dataset first, and the code map's default method is used only when
 * that lookup fails and the caller prefers defaults.
 */
using Welvidor.BelviLix.Common.Data;
using Welvidor.BelviLix.Electrical.Ecodial;
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public partial class CRevInstallationCodeDataProvider: IElecInstallationCodeData
    {
        private Document m_document;

        public CRevInstallationCodeDataProvider(Document document)
        {
            m_document = document;
        }

        /// <summary>
        /// Returns the code map's answer; strMethods is null before the call and holds whatever the
        /// map returns through its out argument.
        /// </summary>
        public virtual bool GetInstallationMethods(int conductorArrangement, out List<string> strMethods)
        {
            strMethods = null;

            EcodialParameterManager.Instance.InstallationCodeDataProvider = new CRevInstallationCodeDataProvider(m_document);
            bool retVal = EcodialParameterManager.Instance.GetInstallationCodeMap().GetInstallationMethods((EcodialConductorArrangement)conductorArrangement, out strMethods);
            GC.KeepAlive(this);

            return retVal;
        }

        public virtual bool GetReferenceMethods(int conductorArrangement, string installationMethod, out List<string> strRefs)
        {
            strRefs = null;

            EcodialParameterManager.Instance.InstallationCodeDataProvider = new CRevInstallationCodeDataProvider(m_document);
            bool retVal = EcodialParameterManager.Instance.GetInstallationCodeMap().GetReferenceMethods((EcodialConductorArrangement)conductorArrangement, installationMethod, out strRefs);
            GC.KeepAlive(this);

            return retVal;
        }

        /// <summary>
        /// Returns false when the dataset lookup fails and preferDefault is false, or when no
        /// default method exists. When a default is found, isDefaulted is set to true and the
        /// returned value is the one the dataset helper left in retVal.
        /// </summary>
        public virtual bool GetActiveInstallationMethods(string installationCode, int conductorArrangement, ref string methodNumber, ref string referenceMethod, ref bool isDefaulted, bool preferDefault)
        {
            // Starts as true and is passed by ref, so the dataset helper can change the eventual
            // return value independently of its own success result.
            bool retVal = true;
            if(!getActiveInstallationMethodsFromDataset(installationCode, conductorArrangement, ref methodNumber, ref referenceMethod, ref isDefaulted, ref retVal))
            {
                if(!preferDefault)
                    return false;

                isDefaulted = true;
                EcodialParameterManager.Instance.InstallationCodeDataProvider = new CRevInstallationCodeDataProvider(m_document);
                if (!EcodialParameterManager.Instance.GetInstallationCodeMap().GetDefaultMethod((EcodialConductorArrangement)conductorArrangement, out methodNumber, out referenceMethod))
                {
                    GC.KeepAlive(this);
                    return false;
                }
            }

            return retVal;
        }
    }
}
