/*
 * Abstract base for wall design methods: a derived class supplies the geometry, earth-force,
 * calculation and layout steps, and all of them share the Section and the WallStructure taken from
 * it.
 */
using System.Collections.Generic;
using CydaZo.Routines;

namespace CydaZo
{
    public abstract class Design
    {
        public WallStructure WallStructureRef;

        public Section Section;

        protected Design()
        {
            Section.DesignMethod = TDesignMethod.None;
        }

        public abstract void CalcGeometry(double vht);

        public abstract bool Calculate(TCalcMode calcMode, WallStructure wallStructure);

        public abstract void CalcEarthForces(WallStructure wallStructure);

        public abstract bool Calculate(TCalcMode calcMode, WallStructure wallStructure, List<Reinforcing> reinforcing);

        public abstract void Layout(TCalcMode calc);

        /// <summary>
        /// Binds the design to a section and caches that section's wall structure in
        /// WallStructureRef; derived Layout code may later point WallStructureRef at another
        /// structure.
        /// </summary>
        protected Design(Section section)
        {
            Section = section;
            WallStructureRef = section.WallStructure;
        }

        public virtual string DesignName { get; set; }

        public void RunTrialWedge(WallStructure wallStructure, double designHt)
        {
        }
    }
}
