/*
 * Reuses the 2012 design, marks the section with the CAN_CSA_S6 method and replaces the wall
 * structure's internal earth-pressure object with a newly built one.
 */
using System.Windows.Forms;
using CydaZo.Routines;

namespace CydaZo
{
    public class ReinDesignCSA2012LRFD : ReinDesignAASHTOLRFD2012
    {
        public ReinDesignCSA2012LRFD(Section section) : base(section) 
        {
            section.DesignMethod = TDesignMethod.CAN_CSA_S6;
            WallStructureRef.InternalEP = new EarthPressure(section,section.WallStructure,false);
        }
    }
}
