/*
 * Wraps a Revit ElementType on top of ElementBase and keeps the typed reference in m_elementType;
 * the document-and-id constructor throws ArgumentException when the element that the base resolves
 * is not an ElementType.
 */
using System;
using Autodesk.Revit.DB;
using Welvidor.BelviLix.Common.Element;

namespace Welvidor.BelviLix
{
	public class CRevElementType : ElementBase
	{
		protected ElementType m_elementType;

		public CRevElementType(Document doc, ElementId id): base(doc,id)
		{
			m_elementType = this.ApiElement as ElementType;
			if (m_elementType == null)
				throw new ArgumentException("Element is not ElementType");
		}

		public CRevElementType(ElementType elemType) : base(elemType)
		{
			m_elementType = elemType;
		}

		public ElementType elementType
		{ 
			get 
			{ 
				ElementType res = m_elementType; 
				return res; 
			} 
		}
	}
}
