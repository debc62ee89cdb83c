/*
 * Reuses the 2014 reinforced design unchanged, setting the section's design method to AASHTO LRFD
 * 2020.
 */
using CydaZo;

namespace CydaZo
{
	public class ReinDesignAASHTOLRFD2020 : ReinDesignAASHTOLRFD2014
	{
		public ReinDesignAASHTOLRFD2020(Section section)
			: base(section)
		{
			section.DesignMethod = TDesignMethod.AASHTO_LRFD_2020;
		}
	}
}
