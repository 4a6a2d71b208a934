/*
 * Reads custom attributes declared on a given type, including inherited ones, and turns each
 * attribute kind into a demand object. Six private readers feed the environment list and one feeds
 * the application list. Each public property builds its list on first access and returns that same
 * cached list afterwards, so anything a caller adds or removes persists for later callers.
 */
using System;
using System.Collections.Generic;

using Autodesk.Revit.DB;

using Welvidor;
using Welvidor.BelviLix;
using Welvidor.BelviLix.Interfaces;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// RevEnvironmentDemandProvider via class attributes
    /// </summary>
    public class CRevAttributeEnvDemandProvider : IRevEnvironmentDemandProvider
    {
        /// <summary>
        /// Type whose attributes every reader inspects; a null passed to the constructor fails with
        /// a NullReferenceException at the first attribute lookup.
        /// </summary>
        private Type m_attributeOwner;

        /// <summary>
        /// environment demands
        /// </summary>
        private List<IRevEnvironmentDemand> m_environmentDemands = null;

        /// <summary>
        /// application demands
        /// </summary>
        private List<IRevEnvironmentDemand> m_applicationDemands = null;

        public CRevAttributeEnvDemandProvider(Type attributeOwner)
        {
            m_attributeOwner = attributeOwner;
        }

        /// <summary>
        /// Collection of environment demands origins
        /// </summary>
        public virtual List<IRevEnvironmentDemand> environmentDemands
        {
            get
            {
                IRevEnvironmentDemand demand = null;
                // Cached result: later calls return the same instance without reading attributes
                // again.
                if (m_environmentDemands != null)
                {
                    return m_environmentDemands;
                }

                m_environmentDemands = new List<IRevEnvironmentDemand>();

                // Entries are added in this call order: dataset, save, view, category, content id,
                // property array. Only datasetDemand (attribute missing) and viewDemand (view
                // checking ignored) can yield null here. The other four readers always construct a
                // demand, so those are added even when their attribute is absent.
                demand = this.datasetDemand;
                if (demand != null)
                    m_environmentDemands.Add(demand);

                demand = this.datasetSaveDemand;
                if (demand != null)
                    m_environmentDemands.Add(demand);

                demand = this.viewDemand;
                if (demand != null)
                    m_environmentDemands.Add(demand);

                demand = this.categoryDemand;
                if (demand != null)
                    m_environmentDemands.Add(demand);

                demand = this.virtualDataContentIdDemand;
                if (demand != null)
                    m_environmentDemands.Add(demand);

                demand = this.propertyArrayDemand;
                if (demand != null)
                    m_environmentDemands.Add(demand);

                GC.KeepAlive(this);


                return m_environmentDemands;

            }
        }

        /// <summary>
        /// Collection of application demands origins
        /// </summary>
        public virtual List<IRevEnvironmentDemand> applicationDemands
        {
            get
            {
                IRevEnvironmentDemand demand = null;
                if (m_applicationDemands != null)
                {
                    return m_applicationDemands;
                }

                // Same lazy caching as environmentDemands; because sharedParamDefinitionDemand
                // always constructs an object, the list ends up with exactly one entry.
                m_applicationDemands = new List<IRevEnvironmentDemand>();

                demand = this.sharedParamDefinitionDemand;
                if (demand != null)
                    m_applicationDemands.Add(demand);

                GC.KeepAlive(this);


                return m_applicationDemands;

            }
        }


		//*************************************************************
		//  this_group:		analyzers for atribute demands
		//*************************************************************

		/// <summary>
		/// dataset changes demand
		/// </summary>
		private IRevEnvironmentDemand datasetDemand
        {
			get
			{
                object[] attributes = null;

                // Passing true includes attributes inherited from base types; only the first
                // element of the returned array is used.
                attributes = m_attributeOwner.GetCustomAttributes(typeof(ARevDatasetDemandAttribute), true);

                // Without the attribute no dataset demand exists, and the caller leaves it out of
                // the list.
                if (attributes.Length > 0)
                {
                    bool datasetNeeded = ((ARevDatasetDemandAttribute)attributes[0]).datasetNeeded;

                    bool canBeIgnored = ((ARevDatasetDemandAttribute)attributes[0]).canBeIgnored;

                    IRevEnvironmentDemand retVal = CRevDatasetDemand.create(datasetNeeded, canBeIgnored);

                    GC.KeepAlive(this);

                    return retVal;
                }


				GC.KeepAlive(this);


				return null;

			}
		}

   		/// <summary>
		/// data set save command demand
		/// </summary>
		private IRevEnvironmentDemand datasetSaveDemand
        {
			get
			{
                object[] attributes = null;

                // Created up front, so a demand with saving disabled is returned even when the
                // attribute is absent.
                CRevDatasetSaveDemand retVal = new CRevDatasetSaveDemand();
					
				attributes = m_attributeOwner.GetCustomAttributes(typeof(ARevDatasetSaveDemandAttribute), true);

				if (attributes.Length > 0)
				{
					ARevDatasetSaveDemandAttribute demandAttribute = (ARevDatasetSaveDemandAttribute)attributes[0];
					// enableSaveNeeded throws InvalidOperationException for a null or empty
					// undoTextId, so an attribute that asks for saving must carry a text id. With
					// datasetSaveNeeded false, the id is never checked.
					if (demandAttribute.datasetSaveNeeded)
					{
						retVal.enableSaveNeeded(demandAttribute.undoTextId);
					}							
				}

				GC.KeepAlive(this);

                return retVal;

			}
		}

   		/// <summary>
		/// view changes demand
		/// </summary>
		private IRevEnvironmentDemand viewDemand
        {
			get
			{
                bool ignore = true;

                object[] attributes = null;

                CRevViewDemand retVal = null;

				attributes = m_attributeOwner.GetCustomAttributes(typeof(ARevIgnoreViewCheckingAttribute), true);
					
				// The view demand is dropped only when the attribute says true; an attribute set
				// to false behaves as if absent.
				if (attributes.Length > 0 && ((ARevIgnoreViewCheckingAttribute)attributes[0]).ignoreViewChecking == ignore)
				{
					GC.KeepAlive(this);

                    return null;
				}

				// Each remaining attribute refines the demand independently; a missing one leaves
				// that setting at the value CRevViewDemand starts with.
				retVal = new CRevViewDemand();

				attributes = m_attributeOwner.GetCustomAttributes(typeof(ARevValidViewTypeAttribute), true);
					
				if (attributes.Length > 0)
				{
					// Appends the declared view types to the demand's list rather than replacing
					// it.
					retVal.validViewTypes.AddRange(((ARevValidViewTypeAttribute)attributes[0]).viewTypes);
				}

				attributes = m_attributeOwner.GetCustomAttributes(typeof(ARevViewWorkPlaneAttribute), true);
					
				if (attributes.Length > 0)
				{
					retVal.isWorkPlaneNeeded = ((ARevViewWorkPlaneAttribute)attributes[0]).workPlaneNeeded;
				}

				attributes = m_attributeOwner.GetCustomAttributes(typeof(ARevViewLocked3DAttribute), true);
					
				if (attributes.Length > 0)
				{
					retVal.isLocked3DViewNeeded = ((ARevViewLocked3DAttribute)attributes[0]).locked3DViewNeeded;
				}


				GC.KeepAlive(this);


				return retVal;

			}
		}

		/// <summary>
		/// virtual data base categoory demand
		/// </summary>
		private IRevEnvironmentDemand categoryDemand
        {
			get
			{
                object[] attributes = null;

                // As in the content id and property array readers below, the demand is returned
                // even without the attribute, carrying an empty list.
                CRevVirtualDataCateroryDemand retVal = new CRevVirtualDataCateroryDemand();

				attributes = m_attributeOwner.GetCustomAttributes(typeof(ARevVirtualDbCategoriesAttribute), true);

				if (attributes.Length > 0)
				{
					retVal.categories.AddRange(((ARevVirtualDbCategoriesAttribute)attributes[0]).categories);

				}

				GC.KeepAlive(this);

				return retVal;

			}
		}


		/// <summary>
		/// virtual data base id demand
		/// </summary>
		private IRevEnvironmentDemand virtualDataContentIdDemand
        {
			get
			{
                object[] attributes = null;

                CRevVirtualDataContentIdDemand retVal = new CRevVirtualDataContentIdDemand();

				attributes = m_attributeOwner.GetCustomAttributes(typeof(ARevVirtualDbContentIdAttribute), true);

				if (attributes.Length > 0)
				{
					retVal.virtualDataContentIds.AddRange(((ARevVirtualDbContentIdAttribute)attributes[0]).virtualDataContentIds);

				}

				GC.KeepAlive(this);

				return retVal;

			}
		}

		/// <summary>
		/// property arrays demand
		/// </summary>
		private IRevEnvironmentDemand propertyArrayDemand
        {
			get
			{
                object[] attributes = null;

                CRevPropertyArrayDemand retVal = new CRevPropertyArrayDemand();

				attributes = m_attributeOwner.GetCustomAttributes(typeof(ARevPropertyArrayAttribute), true);

				if (attributes.Length > 0)
				{
					// CRevPropertyArrayDemand.checkDemand does nothing while this list is empty,
					// so without the attribute this demand has no effect.
					retVal.requiredArrays.AddRange(((ARevPropertyArrayAttribute)attributes[0]).propertyArrayIds);

				}

				GC.KeepAlive(this);

				return retVal;

			}
		}


		/// <summary>
		/// shared paramater definitions demand
		/// </summary>
		private IRevEnvironmentDemand sharedParamDefinitionDemand
        {
			get
			{
                object[] attributes = null;

                // isContentFolderSelectionAllowed keeps its initial value unless the attribute is
                // present.
                CRevSharedParamDefinitionDemand retval = new CRevSharedParamDefinitionDemand();

				attributes = m_attributeOwner.GetCustomAttributes(typeof(ARevContentFolderSelectionAttribute), true);
					
				if (attributes.Length > 0)
				{
					retval.isContentFolderSelectionAllowed = ((ARevContentFolderSelectionAttribute)attributes[0]).selectionAllowed;
				}

				GC.KeepAlive(this);

				return retval;

			}
		}

    }

}
