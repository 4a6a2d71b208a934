namespace Welvidor.BelviLix.Interop.Utils
{
	/// <summary>
	/// Определения свойств файлов инсталлирования продуктов + методы работы с ними
	/// </summary>
	public partial class CRevProductUtils
	{
		public CRevProductUtils()
		{
		}
	}
}
