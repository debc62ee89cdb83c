/*
 * Reuses the 2012 design unchanged and only records the 2014 method on the section, after the base
 * constructor has run.
 */
using System.Windows.Forms;
using CydaZo.Routines;

namespace CydaZo
{
    public class ReinDesignAASHTOLRFD2014 : ReinDesignAASHTOLRFD2012
    {
        public ReinDesignAASHTOLRFD2014(Section section)
            : base(section)
        {
            section.DesignMethod = TDesignMethod.AASHTO_LRFD_2014;
        }
    }
}
