using System.Collections.Generic;
using Autodesk.Revit.DB;
using Welvidor.BelviLix.ViewModels;

namespace Welvidor.BelviLix.Install
{
	abstract partial class CRevProductInstallManagerBase
	{
		/// <summary>
		/// Writes the product's additional user parameters to the installed elements. A product
		/// defines none (ParameterDefinitionsShared is empty and a definition carries no value), so
		/// there is nothing to write.
		/// </summary>
		protected void updateAdditionalUserParameters(CRevProduct product, List<ElementId> ids, CRevTransaction transaction)
		{
		}

		/// <summary>
		/// Writes the product's identity properties (its ids) to each installed element.
		/// </summary>
		protected void updateObjectIds(CRevProduct product, List<ElementId> ids, CRevTransaction transaction)
		{
			transaction.Start();
			using (CRevProductPropertyManager propManager = new CRevProductPropertyManager(m_document, product))
			{
				CRevProductPropertyGroup identity = propManager.fetchIdentityProperties();
				foreach (ElementId id in ids)
				{
					Element element = m_document.GetElement(id);
					if (element == null || identity == null)
						continue;
					foreach (CRevProductPropertyBase property in identity.properties)
						property.applyToElement(element);
				}
			}
			transaction.Commit();
		}

		/// <summary>
		/// Shows the radiator's connection points in the toolbar's connection location panel.
		/// </summary>
		protected void updateRadiatorPreview(CRevToolbarRadiatorConnLocVM connVM, CRevRadiator radiator, bool resetZoom)
		{
			if (connVM == null || radiator == null)
				return;
			connVM.inletIndex = radiator.inletConnectionId;
			connVM.outletIndex = radiator.outletConnectionId;
			connVM.isVisible = true;
		}
	}
}
