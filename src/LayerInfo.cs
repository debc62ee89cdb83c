/*
 * Pairs an ID and a soil with a list of lines; the copy constructor carries over only the ID and
 * the soil.
 */
using System.Collections.Generic;

namespace CydaZo
{
	public class LayerInfo
	{
		public int ID { get; set; }
		public Soils SoilLayer { get; set; }
		public List<GlobalLine> Lines { get; set; }

		public LayerInfo(double vbasepoint, double vtoppoint, Soils soil)
		{
			SoilLayer = soil;
		}
		public LayerInfo(LayerInfo layer)
		{
			ID = layer.ID;
			SoilLayer = layer.SoilLayer;
		}
	}
}
