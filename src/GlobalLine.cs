/*
 * Holds a line segment with an ID, a layer number and a bottom flag, which the full constructor
 * sets all at once and the properties set one by one.
 */
using System.Drawing;

namespace CydaZo
{
	public class GlobalLine
	{
		public int ID { get; set; }
		public PointF StartPt{ get; set; }
		public PointF EndPt { get; set; }

		public int Layer { get; set; }
		public bool Bottom { get; set; }


		public GlobalLine()
		{
		}

		public GlobalLine(int vid, PointF vstart, PointF vend, int vlayer, bool vbottom)
		{
			ID = vid;
			StartPt = vstart;
			EndPt = vend;
			Layer = vlayer;
			Bottom = vbottom;
		}
	}
}
