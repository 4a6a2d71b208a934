/*
 * Plain record of a cable's name, weight, width and height, set once by its constructor.
 */
namespace Welvidor.BelviLix
{
	public class CableData
	{
		public string name;
		public double weight;
		public double width;
		public double height;

		public CableData(string name, double weight, double width, double height)
		{
			this.name = name;
			this.weight = weight;
			this.width = width;
			this.height = height;
		}
	}
}
