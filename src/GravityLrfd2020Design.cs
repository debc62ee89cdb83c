/*
 * Runs the 2014 gravity design unchanged, tagging the section as AASHTO LRFD 2020 after the base
 * constructor has run.
 */
using CydaZo;

namespace CydaZo
{
	public class GravityLrfd2020Design : GravityLrfd2014Design
	{
		public GravityLrfd2020Design(Section section)
			: base(section)
		{
			Section.DesignMethod = TDesignMethod.AASHTO_LRFD_2020;
		}
	}
}
