namespace Welvidor.BelviLix
{
	public partial class CRevDocument
	{
		/// <summary>
		/// True when the session's shared parameter file opens, so the add-in's shared parameters
		/// can be defined and bound in the document.
		/// </summary>
		public bool checkParameters()
		{
			return m_doc.Application.OpenSharedParameterFile() != null;
		}
	}
}
