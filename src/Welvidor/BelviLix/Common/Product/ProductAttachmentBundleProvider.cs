using System.Collections.Generic;
using Autodesk.Revit.DB;
using Welvidor.RevitAPI.Element;

namespace Welvidor.BelviLix.Common.Product
{
    using Element = Autodesk.Revit.DB.Element;

    /// <summary>
    /// Groups product instances with the element they are attached to (hosted by, or nested in):
    /// the instances attached to each provided element, and each provided element that is
    /// itself attached under its host, whichever role the provided elements were gathered for.
    /// </summary>
    public class ProductAttachmentBundleProvider<TFamily, TProduct>
    {
        private readonly Dictionary<ElementId, ProductAttachmentBundle<TFamily, TProduct>> bundles = new Dictionary<ElementId, ProductAttachmentBundle<TFamily, TProduct>>();

        public ProductAttachmentBundleProvider(IElementProvider provider, ElementAttachmentRole role)
        {
            foreach (Element element in provider.Elements)
            {
                foreach (FamilyInstance instance in new FilteredElementCollector(element.Document).OfClass(typeof(FamilyInstance)))
                {
                    if (hostOf(instance)?.Id == element.Id)
                        add(element, instance);
                }
                if (element is FamilyInstance attachment && hostOf(attachment) != null)
                    add(hostOf(attachment), attachment);
            }
        }

        /// <summary>The bundle of the host; null when nothing is attached to it.</summary>
        public ProductAttachmentBundle<TFamily, TProduct> FindBundleByHost(ElementId hostId)
        {
            return hostId != null && bundles.TryGetValue(hostId, out ProductAttachmentBundle<TFamily, TProduct> bundle) ? bundle : null;
        }

        private static Element hostOf(FamilyInstance instance) => instance.SuperComponent ?? instance.Host;

        private void add(Element host, FamilyInstance attachment)
        {
            if (!bundles.TryGetValue(host.Id, out ProductAttachmentBundle<TFamily, TProduct> bundle))
                bundles[host.Id] = bundle = new ProductAttachmentBundle<TFamily, TProduct>();
            bundle.AttachedElements.Add(new ProductInstance<FamilyInstance, TProduct>(attachment));
        }
    }
}
