/*
 * Gravity-wall design tied to the NCMA method; building it with a section sets that section's
 * DesignMethod. When seismic is on, CalcInitialize goes on to SetupSeismic. SetupSeismic derives
 * the external, internal and global horizontal coefficients from the acceleration and the allowed
 * displacement.
 */
using System;

namespace CydaZo
{
    public class GravityNCMA97 : GravityDesign
    {
        public GravityNCMA97()
        {
            
        }

        public GravityNCMA97(Section section)
            : base(section)
        {
            section.DesignMethod = TDesignMethod.NCMA_09_3rd_Ed;
        }

        public override void CalcInitialize(Section section, WallStructure wallStructure)
        {
            base.CalcInitialize(section, wallStructure);
            if (wallStructure.Seismic.SeismicOn)
            {
                SetupSeismic();
            }
        }

        public override void SetupSeismic()
        {
            // Am = A(1.45 - A). For A = 0.3 this gives 0.3 × 1.15 = 0.345. Convert.ToSingle rounds
            // the result to float precision before it is stored as a double.
            double a = Convert.ToSingle(WallStructureRef.Seismic.Acceleration * (1.45 - WallStructureRef.Seismic.Acceleration));
            this.WallStructureRef.Seismic.SeismicAm = a;

            // A displacement below 1.0 gives an external coefficient of A/2. Otherwise it is
            // 0.74·A·(A/d)^0.25, which for A = 0.3 and d = 2 is about 0.14.
            if (WallStructureRef.Seismic.Displacement < 1.0)
            {
                WallStructureRef.Seismic.FKhext = WallStructureRef.Seismic.Acceleration / 2;
            }
            else
            {
                WallStructureRef.Seismic.FKh_d = 0.74 * WallStructureRef.Seismic.Acceleration * System.Math.Pow(WallStructureRef.Seismic.Acceleration / WallStructureRef.Seismic.Displacement, 0.25);
                // The NCMA method uses that reduced value directly. Other methods apply (1.45 -
                // kh)·kh to it.
                if (this.Section.DesignMethod == TDesignMethod.NCMA_09_3rd_Ed)
                {
                    WallStructureRef.Seismic.FKhext = WallStructureRef.Seismic.FKh_d;
                }
                else
                {
                    WallStructureRef.Seismic.FKhext = (1.45 - WallStructureRef.Seismic.FKh_d) * WallStructureRef.Seismic.FKh_d;
                }
            }

            WallStructureRef.Seismic.FKh_global = WallStructureRef.Seismic.Acceleration / 2;
            // The internal coefficient uses Am for small displacements and the reduced value
            // otherwise.
            if (WallStructureRef.Seismic.Displacement < 1.0)
            {
                // < 1
                WallStructureRef.Seismic.FKhint = a;
            }
            else
            {
                WallStructureRef.Seismic.FKhint = WallStructureRef.Seismic.FKh_d;
            }
        }
    }
}
