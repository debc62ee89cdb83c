using System;
using System.Linq;


namespace CydaZo
{
	public partial class GravityAASHTOLRFDDesign : GravityAASHTO96
	{
      public GravityAASHTOLRFDDesign(Section section) : base(section)
      {
         section.DesignMethod = TDesignMethod.AASHTO_LRFD;
      }

		/// <summary>
		/// Selects the wall-friction angle for external earth pressure; the simple code formulas
		/// apply only when the face angle equals batter plus tilt or is zero.
		/// </summary>
		public override double CalcDeltaExternal(double phiRetained, double phiStone, bool insideGravelZone)
		{
			// AASHTO LRFD 11.9.1.3-2           (Static on Page 11-91; Seismic on Page 11-140)

			 if (WallStructureRef.ExternalEP.FFaceAngle == WallStructureRef.Geometry.Batter + Section.WallStructure.Geometry.Tilt || WallStructureRef.ExternalEP.FFaceAngle == 0)
			 {
				 // Crushed stone over the block or select fill caps delta at half the stone
				 // friction angle, never above the retained soil angle.
				 if (WallStructureRef.CrushStoneOverBlock || WallStructureRef.SelectFill)
				 {
					 // AASHTO 7.6.3.2-1
					 return (Math.Min(phiRetained, 0.5*phiStone));
				 }
				 else
				 {
					 // AASHTO 7.6.3.2-2
					 return (0.50 * phiRetained);
				 }
			 }
			 // Calculate delta for a sloping face based on theory in Section 7.6.3.2 of
			 // AASHTO LRFD.
			 else
			 {
				 return (SetMultDepth(phiRetained, phiStone, insideGravelZone));
			 }		
		}

		public override void SumForces()
		{
			// It has been determined (as of 12 July 2012) that service, seismic, and
			// and static forces will never be mixed in an analysis.
		
            SumForcesStatic();
            // Both static and seismic totals are always computed; the seismic sum runs after the
            // static one.
            SumForcesSeismic();
		}

      private double CalcLevelingPadLoadService()
      {
         // The factors.GdDc/GdEs[4] values are obtained from tables
         // in the instruction manual.
         double ReturnValue;

         if (WallStructureRef.LevelingPad == LevelingPdTypes.lpConcrete)
         {
            // Concrete pads take the DC dead-load factor; any other pad type is treated as soil
            // and takes the ES factor.
            ReturnValue = WallStructureRef.ResultData.Vert[18] * WallStructureRef.Factors.GdDc[4];
         }
         else
         {
            // Must be soil pad
            ReturnValue = WallStructureRef.ResultData.Vert[18] * WallStructureRef.Factors.GdEs[4];
         }

         return (ReturnValue);
      }

      /// <summary>
      /// Same vertical load as the service case, but scaled by the index 1 factors.
      /// </summary>
      private double CalcLevelingPadLoadMinS1A()
      {
         double ReturnValue;

         // The factors.GdDc/GdEs[1] values are obtained from tables
         // in the instruction manual.
         if (Section.WallStructure.LevelingPad == LevelingPdTypes.lpConcrete)
         {
            ReturnValue = WallStructureRef.ResultData.Vert[18] * WallStructureRef.Factors.GdDc[1];
         }
         else
         {
            // Must be soil pad
            ReturnValue = WallStructureRef.ResultData.Vert[18] * WallStructureRef.Factors.GdEs[1];
         }

         return (ReturnValue);
      }
   }
}
