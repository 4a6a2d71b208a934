/*
 * Lets the user pick a start element or a branch in the Revit UI and builds a calculation network
 * from it for ventilation, heating, domestic water, sprinkler, drainage or gas piping.
 * tryGetNetwork chooses a per-discipline get*Network method by m_discipline; each one clears the
 * shared m_pickFilter and fills it with system-classification rules, calls pickNetworkStart to
 * take the caller's start elements or prompt the user, then sets up a CRevNetWorkBuilderNew from
 * the link, project and group flags. With branchRange the builder builds a branch from the start
 * elements; otherwise it builds a whole network seeded by the first start element. Link exceptions
 * become an error message and a false result, and a network of one element or fewer counts as
 * failure.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

using Welvidor.BelviLix.Interop.Utils;
using Welvidor.BelviLix.Common.Exception;

namespace Welvidor.BelviLix.Interop.Calculation
{
    public class CRevPickNetworkProvider : CRevUiSelectionNetworkProvider
    {
        #region Members

        private bool m_linkedNetworks;
        private bool m_thisProjOnly;
        private bool m_insideGroups;
        private bool m_oneBranchEnough;

        /// <summary>
        /// Reused by every pick: each get*Network clears and refills its rules before
        /// pickNetworkStart assigns it to the selection, so the rules always belong to the last
        /// discipline method run.
        /// </summary>
        private CRevElementFilter m_pickFilter;
        /// <summary>
        /// Set only in the constructors and read through branchRange; it picks between branch
        /// selection and building and whole-network selection and building.
        /// </summary>
        private bool m_branch;
        /// <summary>
        /// Read only by the sprinkler path, where it becomes the builder's systemBehavior and
        /// decides whether the sprinkler rule also filters traversal.
        /// </summary>
        private SystemFilterMode m_systemFilterMode;
        /// <summary>
        /// Read only by the sprinkler path as matchExactly on its FireProtectWet rule; drainage
        /// always matches exactly.
        /// </summary>
        private bool m_matchSystemsExactly;

        #endregion

        #region Constructors

        /// <summary>
        /// linkedNetworks is forced to true and oneBranchEnough to false; callers change them
        /// through the properties after construction.
        /// </summary>
        public CRevPickNetworkProvider(UIDocument uidoc, CalculationDiscipline discipline,
            bool isBranch, bool thisProjOnly, bool insideGroups,
            SystemFilterMode systemFilterMode, Boolean matchSystemsExactly)
            : base(uidoc, discipline)
        {
            m_branch = isBranch;

            m_pickFilter = new CRevElementFilter();

            this.linkedNetworks = true;
            this.onlyThisProject = thisProjOnly;
            this.insideGroups = insideGroups;
            m_systemFilterMode = systemFilterMode;
            m_matchSystemsExactly = matchSystemsExactly;
            oneBranchEnough = false;
        }

        /// <summary>
        /// Same as the full constructor, but uses SystemFilterMode.SystemTypes and non-exact system
        /// matching.
        /// </summary>
        public CRevPickNetworkProvider(UIDocument uidoc, CalculationDiscipline discipline,
            bool isBranch, bool thisProjOnly, bool insideGroups)
            : base(uidoc, discipline)
        {
            m_branch = isBranch;

            m_pickFilter = new CRevElementFilter();

            this.linkedNetworks = true;
            this.onlyThisProject = thisProjOnly;
            this.insideGroups = insideGroups;
            m_systemFilterMode = SystemFilterMode.SystemTypes;
            m_matchSystemsExactly = false;
            oneBranchEnough = false;
        }

        public bool branchRange { get { return m_branch; } }
        public bool linkedNetworks { get { return m_linkedNetworks; } set { m_linkedNetworks = value; } }
        public bool onlyThisProject { get { return m_thisProjOnly; } set { m_thisProjOnly = value; } }
        public bool insideGroups { get { return m_insideGroups; } set { m_insideGroups = value; } }
        /// <summary>
        /// Used only by heating: passed to selectHeatingPipeBranch and to the heating builder.
        /// </summary>
        public bool oneBranchEnough { get { return m_oneBranchEnough; } set { m_oneBranchEnough = value; } }

        #endregion Constructors

        [return: MarshalAs(UnmanagedType.U1)]
        public bool tryGetNetwork(ref CRevNetworkNew network, List<Element> startElems)
        {
            InvalidLinkException invalidLinkException = null;
            LinkTargetNotFoundException linkTargetNotFoundException = null;

            // Set to null first, so an exception or an unhandled discipline leaves it null and the
            // result false.
            network = null;

            try
            {
                // A discipline without a case leaves network null, giving false. For Gas in branch
                // mode with no caller start elements, pickNetworkStart throws
                // NotImplementedException, which is not caught here.
                switch (m_discipline)
                {
                    case CalculationDiscipline.Ventilation:
                        network = getDuctNetwork(startElems);
                        break;
                    case CalculationDiscipline.Thermal:
                        network = getHeatingPipeNetwork(startElems);
                        break;
                    case CalculationDiscipline.DomesticWater:
                        network = getWaterPipeNetwork(startElems);
                        break;
                    case CalculationDiscipline.Sprinkler:
                        network = getSprinklerPipeNetwork(startElems);
                        break;
                    case CalculationDiscipline.Drainage:
                        network = getDrainageNetwork(startElems);
                        break;
                    case CalculationDiscipline.Gas:
                        network = getGasPipeNetwork(startElems);
                        break;
                }
            }
            catch (LinkTargetNotFoundException e)
            {
                linkTargetNotFoundException = e;
                CRevUIUtils.errMsg(Module1.LINK_ERROR, linkTargetNotFoundException.Message);
                return false;
            }
            catch (InvalidLinkException e)
            {
                invalidLinkException = e;
                CRevUIUtils.errMsg(Module1.LINK_ERROR, invalidLinkException.Message);
                return false;
            }
            // A single-element result counts as failure. Example: one unconnected duct picked
            // gives elemCount 1, so the method returns false, but the caller's network still
            // refers to that one-element network.
            if (network == null || network.elemCount <= 1)
            {
                GC.KeepAlive(this);
                return false;
            }
            // network is non-null here, so this always yields true.
            return network != null ? true : false;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public override bool tryGetNetwork(ref CRevNetworkNew network)
        {
            // Passing null makes the discipline methods prompt the user for the start.
            return tryGetNetwork(ref network, null);
        }

        /// <summary>
        /// Returns the start elements, tagged by part class where a discipline splits them. It
        /// never returns null, but the result can be empty when nothing is selected.
        /// </summary>
        private CRevNetworkStartElements pickNetworkStart(List<Element> elems)
        {
            CRevNetworkStartElements startElems = null;
            CRevSelection selection = null;
            try
            {
                selection = new CRevSelection(m_uidoc);
                // The filter must already hold the discipline's rules, so the get*Network methods
                // set m_pickFilter before calling here.
                selection.filter = m_pickFilter;

                startElems = new CRevNetworkStartElements();

                var list = default(List<Element>);
                // Caller elements are used directly, untagged, except for Thermal and
                // DomesticWater in branch mode. There they go to the branch selection as a
                // preselection so they can be split into supply/return or cold/hot/fire lists.
                if (elems != null && elems.Count > 0)
                {
                    if (!(branchRange && (m_discipline == CalculationDiscipline.Thermal
                        || m_discipline == CalculationDiscipline.DomesticWater)))
                    {
                        startElems.add(elems);
                        GC.KeepAlive(this);
                        return startElems;
                    }
                }

                if (branchRange)
                {
                    switch (m_discipline)
                    {
                        case CalculationDiscipline.Ventilation:
                            {
                                list = selection.selectDuctBranch();
                                startElems.add(list);
                            }
                            break;
                        case CalculationDiscipline.Thermal:
                            {
                                var supplyList = default(List<Element>);
                                var returnList = default(List<Element>);
                                // When the heating branch selection fails, nothing is added and
                                // the caller sees an empty start set.
                                if (selection.selectHeatingPipeBranch(
                                        supplyList: ref supplyList,
                                        returnList: ref returnList,
                                        elems, oneBranchEnough)
                                   )
                                {
                                    // The supply list is always tagged ProjectPipingHeatingWater;
                                    // the return list is added only when it is non-empty, under
                                    // its own part class.
                                    startElems.add(supplyList, (int)RevitPartClass.ProjectPipingHeatingWater);

                                    if (returnList != null && returnList.Count > 0)
                                    {
                                        startElems.add(returnList, (int)RevitPartClass.PipingHeatingWaterReturn);
                                    }
                                }
                            }
                            break;
                        case CalculationDiscipline.DomesticWater:
                            {
                                var coldList = default(List<Element>);
                                var hotzList = default(List<Element>);
                                var fireList = default(List<Element>);
                                if (selection.selectWaterPipeBranch(
                                        coldList: ref coldList,
                                        hotzList: ref hotzList,
                                        fireList: ref fireList,
                                        preSelection: elems)
                                   )
                                {
                                    // Each list carries its part class so getWaterPipeNetwork can
                                    // fetch cold, hot and fire-protection starts separately.
                                    startElems.add(coldList, (int)RevitPartClass.ProjectPipingColdWater);
                                    startElems.add(hotzList, (int)RevitPartClass.ProjectPipingHotWater);
                                    startElems.add(fireList, (int)RevitPartClass.PipingFireProtection);
                                }
                            }
                            break;
                        case CalculationDiscipline.Sprinkler:
                            {
                                list = selection.selectSprinklerPipeBranch();
                                startElems.add(list);
                            }
                            break;
                        case CalculationDiscipline.Drainage:
                            {
                                list = selection.selectPipeBranch();
                                startElems.add(list);
                            }
                            break;
                        case CalculationDiscipline.Gas:
                            // Branch picking for gas is not available and throws. The early return
                            // above avoids this only when the caller supplies start elements.
                            throw new NotImplementedException("Discipline support not implemented.");
                    }
                }
                else
                {
                    // Whole-network mode picks one element; if the selection returns null, the
                    // result stays empty and the caller builds nothing.
                    var elem = default(Element);

                    switch (m_discipline)
                    {
                        case CalculationDiscipline.Ventilation:
                            elem = selection.selectDuctNetwork(false);
                            break;
                        case CalculationDiscipline.Thermal:
                        case CalculationDiscipline.DomesticWater:
                        case CalculationDiscipline.Sprinkler:
                        case CalculationDiscipline.Drainage:
                        case CalculationDiscipline.Gas:
                            elem = selection.selectPipeNetwork(false);
                            break;
                    }

                    if (elem != null)
                    {
                        list = new List<Element> { elem };
                        startElems.add(list);
                    }
                }

                GC.KeepAlive(this);
                return startElems;
            }
            finally
            {
                if (selection != null)
                {
                    selection.Dispose();
                }
            }
        }

        /// <summary>
        /// Each parameterless overload in this class forwards null, which means the user is always
        /// prompted.
        /// </summary>
        private CRevNetworkStartElements pickNetworkStart()
        {
            return pickNetworkStart(null);
        }

        private CRevNetworkNew getDuctNetwork(List<Element> startElems)
        {
            CRevNetworkNew network = null;
            CRevSystemClassificationFilterRule rule = null;

            CRevNetworkStartElements startPicks = null;
            List<Element> startElements = null;

            CRevNetWorkBuilderNew buider = null;

            network = null;

            // The pick accepts elements in supply, return or exhaust air systems.
            rule = new CRevSystemClassificationFilterRule();
            rule.addCondition((int)MEPSystemClassification.SupplyAir);
            rule.addCondition((int)MEPSystemClassification.ReturnAir);
            rule.addCondition((int)MEPSystemClassification.ExhaustAir);

            m_pickFilter.clearRules();
            m_pickFilter.addRule(rule);

            startPicks = pickNetworkStart(startElems);
            if (startPicks != null && startPicks.count > 0)
            {
                startElements = startPicks.elements();
                if (startElements.Count > 0)
                {
                    // Each discipline method creates a fresh builder and copies the same three
                    // link, project and group flags onto it.
                    buider = new CRevNetWorkBuilderNew();
                    buider.projectLinksSupported = linkedNetworks;
                    buider.thisDocumentOnly = onlyThisProject;
                    buider.insideGroup = insideGroups;

                    // Branch mode hands every start element to the builder; whole-network mode
                    // seeds traversal from only the first element and ignores the rest.
                    if (branchRange)
                    {
                        network = buider.buildDuctBranch(startElements, true);
                    }
                    else
                    {
                        network = buider.buildDuctNetwork(new CRevElement(startElements[0]));
                    }
                }
            }

            GC.KeepAlive(this);
            return network;
        }

        private CRevNetworkNew getDuctNetwork()
        {
            return getDuctNetwork(null);
        }

        private CRevNetworkNew getHeatingPipeNetwork(List<Element> startElems)
        {
            CRevNetworkNew network = null;

            CRevSystemClassificationFilterRule rule = null;

            CRevNetworkStartElements startPicks = null;
            List<Element> startElements = null;

            network = null;

            // The heating pick accepts supply and return hydronic systems and also supply air.
            rule = new CRevSystemClassificationFilterRule();
            rule.addCondition((int)MEPSystemClassification.SupplyHydronic);
            rule.addCondition((int)MEPSystemClassification.ReturnHydronic);
            rule.addCondition((int)MEPSystemClassification.SupplyAir);

            m_pickFilter.clearRules();
            m_pickFilter.addRule(rule);

            startPicks = pickNetworkStart(startElems);
            if (startPicks != null && startPicks.count > 0)
            {
                // Only supply-tagged starts decide whether anything is built. If the pick yielded
                // only return elements, the network stays null.
                startElements = startPicks.elements((int)RevitPartClass.ProjectPipingHeatingWater);
                if (startElements.Count > 0)
                {
                    var buider = new CRevNetWorkBuilderNew();
                    buider.projectLinksSupported = linkedNetworks;
                    buider.thisDocumentOnly = onlyThisProject;
                    buider.insideGroup = insideGroups;
                    buider.oneBranchEnough = oneBranchEnough;

                    if (branchRange)
                    {
                        // The return-tagged elements picked together with the supply branch are
                        // passed alongside, so the builder gets both halves of the branch.
                        var retList = startPicks.elements((int)RevitPartClass.PipingHeatingWaterReturn);

                        network = buider.buildHeatingBranch(startElements, retList, true);
                    }
                    else
                    {
                        // In whole-network mode the same classification rule also filters builder
                        // traversal, and the builder gets an allowAllSystemsRule listing the
                        // ReturnPipe part class.
                        buider.filter.addRule(rule);
                        buider.allowAllSystemsRule = new SystemRuleForPartClassNew();
                        buider.allowAllSystemsRule.addPartClass((int)PartClass.ReturnPipe);

                        network = buider.buildHeatingNetwork(new CRevElement(startElements[0]));
                    }
                }
            }

            GC.KeepAlive(this);
            return network;
        }

        private CRevNetworkNew getHeatingPipeNetwork()
        {
            return getHeatingPipeNetwork(null);
        }

        private CRevNetworkNew getWaterPipeNetwork(List<Element> startElems)
        {
            CRevNetworkNew network = null;

            CRevSystemClassificationFilterRule rule = null;
            CRevSystemClassificationFilterRule filter = null;

            CRevNetworkStartElements startPicks = null;
            List<Element> startElements = null;

            network = null;

            // The base rule accepts domestic cold and hot water. The second rule adds return
            // hydronic and sanitary, and it is used for picking only in whole-network mode.
            rule = new CRevSystemClassificationFilterRule();
            rule.addCondition((int)MEPSystemClassification.DomesticColdWater);
            rule.addCondition((int)MEPSystemClassification.DomesticHotWater);

            filter = new CRevSystemClassificationFilterRule();
            filter.addCondition((int)MEPSystemClassification.DomesticColdWater);
            filter.addCondition((int)MEPSystemClassification.DomesticHotWater);
            filter.addCondition((int)MEPSystemClassification.ReturnHydronic);
            filter.addCondition((int)MEPSystemClassification.Sanitary);

            m_pickFilter.clearRules();

            // Branch picking uses one rule extended with return hydronic; whole-network picking
            // adds both rules to the pick filter.
            if (branchRange)
            {
                rule.addCondition((int)MEPSystemClassification.ReturnHydronic);

                m_pickFilter.addRule(rule);
            }
            else
            {
                m_pickFilter.addRule(rule);
                m_pickFilter.addRule(filter);
            }

            var startElements1 = new List<Element>();
            var startElements2 = new List<Element>();

            startPicks = pickNetworkStart(startElems);
            if (startPicks != null && startPicks.count > 0)
            {
                var buider = new CRevNetWorkBuilderNew();
                buider.projectLinksSupported = linkedNetworks;
                buider.thisDocumentOnly = onlyThisProject;
                buider.insideGroup = insideGroups;

                // Branch mode passes the three part-class lists straight to buildWaterBranch
                // without checking whether they are empty.
                if (branchRange)
                {
                    startElements1 = startPicks.elements((int)RevitPartClass.ProjectPipingColdWater);
                    startElements2 = startPicks.elements((int)RevitPartClass.ProjectPipingHotWater);
                    var startElements3 = startPicks.elements((int)RevitPartClass.PipingFireProtection);

                    network = buider.buildWaterBranch(startElements1, startElements2, startElements3, true);
                }
                else
                {
                    startElements = startPicks.elements();
                    if (startElements != null && startElements.Count > 0)
                    {
                        Element startElem = startElements[0];

                        // rule is the same instance already in m_pickFilter, so adding return
                        // hydronic here also changes the pick filter until the next clearRules;
                        // the builder's traversal filter then accepts cold, hot and return
                        // hydronic.
                        rule.addCondition((int)MEPSystemClassification.ReturnHydronic);
                        buider.filter.addRule(rule);

                        // Connections through substations are limited to domestic cold and hot
                        // water systems, and the DomesticColdWaterMeter part class is listed in
                        // allowAllSystemsRule.
                        var substRule = new CRevSystemClassificationFilterRule();
                        substRule.addCondition((int)MEPSystemClassification.DomesticColdWater);
                        substRule.addCondition((int)MEPSystemClassification.DomesticHotWater);
                        buider.substationConnFilter = new CRevElementFilter();
                        buider.substationConnFilter.addRule(substRule);
                        buider.allowAllSystemsRule = new SystemRuleForPartClassNew();
                        buider.allowAllSystemsRule.addPartClass((int)PartClass.DomesticColdWaterMeter);

                        // Traversal spans both HVAC and piping domains, restricted to the water
                        // pipe type.
                        network = buider.buildNetwork(new CRevElement(startElem), (Domain.DomainHvac | Domain.DomainPiping), (int)HvacPipeType.Water);
                    }
                }
            }

            GC.KeepAlive(this);
            
            return network;
        }

        private CRevNetworkNew getWaterPipeNetwork()
        {
            return getWaterPipeNetwork(null);
        }

        private CRevNetworkNew getSprinklerPipeNetwork(List<Element> startElems)
        {
            CRevNetworkNew network = null;

            CRevSystemClassificationFilterRule rule = null;

            CRevNetworkStartElements startPicks = null;
            List<Element> startElements = null;

            network = null;

            rule = new CRevSystemClassificationFilterRule();
            // Only wet fire-protection systems are picked; whether the classification must match
            // exactly comes from the constructor argument.
            rule.addCondition((int)MEPSystemClassification.FireProtectWet);
            rule.matchExactly = m_matchSystemsExactly;

            m_pickFilter.clearRules();
            m_pickFilter.addRule(rule);

            startPicks = pickNetworkStart(startElems);
            if (startPicks != null && startPicks.count > 0)
            {
                startElements = startPicks.elements();
                if (startElements != null && startElements.Count > 0)
                {
                    var buider = new CRevNetWorkBuilderNew();
                    // Only the sprinkler builder receives the system filter mode.
                    buider.systemBehavior = m_systemFilterMode;
                    buider.projectLinksSupported = linkedNetworks;
                    buider.thisDocumentOnly = onlyThisProject;
                    buider.insideGroup = insideGroups;

                    if (branchRange)
                    {
                        network = buider.buildPipeBranch(startElements, true);
                    }
                    else
                    {
                        // In SystemTypes mode the FireProtectWet rule also restricts traversal; in
                        // any other mode the builder gets no classification rule here.
                        if (m_systemFilterMode == SystemFilterMode.SystemTypes)
                        {
                            buider.filter.addRule(rule);
                        }

                        network = buider.buildNetwork(new CRevElement(startElements[0]), (Domain.DomainHvac | Domain.DomainPiping));
                    }
                }
            }
            GC.KeepAlive(this);

            return network;
        }

        private CRevNetworkNew getSprinklerPipeNetwork()
        {
            return getSprinklerPipeNetwork(null);
        }

        private CRevNetworkNew getDrainageNetwork(List<Element> startElems)
        {
            CRevNetworkNew network = null;

            CRevSystemClassificationFilterRule rule = null;

            CRevNetworkStartElements startPicks = null;
            List<Element> startElements = null;

            network = null;

            rule = new CRevSystemClassificationFilterRule();
            rule.addCondition((int)MEPSystemClassification.Sanitary);
            // Drainage always requires an exact Sanitary match, regardless of the constructor's
            // matching option.
            rule.matchExactly = true;

            m_pickFilter.clearRules();
            m_pickFilter.addRule(rule);

            startPicks = pickNetworkStart(startElems);
            if (startPicks != null && startPicks.count > 0)
            {
                var buider = new CRevNetWorkBuilderNew();
                buider.projectLinksSupported = linkedNetworks;
                buider.thisDocumentOnly = onlyThisProject;
                buider.insideGroup = insideGroups;

                startElements = startPicks.elements();
                if (startElements != null && startElements.Count > 0)
                {
                    // Like ducts, branch mode uses all start elements and whole-network mode uses
                    // only the first, with the sanitary rule added to the builder filter.
                    if (branchRange)
                    {
                        network = buider.buildPipeBranch(startElements, true);
                    }
                    else
                    {
                        var startElem = startElements[0];

                        buider.filter.addRule(rule);
                        network = buider.buildNetwork(new CRevElement(startElem), (Domain.DomainHvac | Domain.DomainPiping));
                    }
                }
            }
            GC.KeepAlive(this);

            return network;
        }

        private CRevNetworkNew getDrainageNetwork()
        {
            return getDrainageNetwork(null);
        }

        private CRevNetworkNew getGasPipeNetwork(List<Element> startElems)
        {
            CRevNetworkNew network = null;

            CRevSystemClassificationFilterRule rule = null;

            CRevNetworkStartElements startPicks = null;
            List<Element> startElements = null;

            network = null;

            rule = new CRevSystemClassificationFilterRule();
            // Gas piping is picked through the OtherPipe system classification.
            rule.addCondition((int)MEPSystemClassification.OtherPipe);

            m_pickFilter.clearRules();
            m_pickFilter.addRule(rule);

            startPicks = pickNetworkStart(startElems);
            if (startPicks != null && startPicks.count > 0)
            {
                var buider = new CRevNetWorkBuilderNew();
                buider.projectLinksSupported = linkedNetworks;
                buider.thisDocumentOnly = onlyThisProject;
                buider.insideGroup = insideGroups;

                startElements = startPicks.elements();
                // No branch handling exists here, so any start set, including caller-supplied
                // elements in branch mode, yields a whole network from the first element with the
                // gas pipe type.
                if (startElements != null && startElements.Count > 0)
                {
                    Element startElem = startElements[0];

                    buider.filter.addRule(rule);

                    network = buider.buildNetwork(new CRevElement(startElem), (Domain.DomainHvac | Domain.DomainPiping), (int)HvacPipeType.Gas);
                }
            }
            GC.KeepAlive(this);

            return network;
        }

        private CRevNetworkNew getGasPipeNetwork()
        {
            return getGasPipeNetwork(null);
        }

    }
}
