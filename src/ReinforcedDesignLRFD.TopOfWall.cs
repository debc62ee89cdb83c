/*
 * Checks overturning of the wall part above the first reinforcing layer's origin. It forces
 * gravity mode and swaps in a reduced design height, runs the full force and moment chain, then
 * restores both settings before returning.
 */
namespace CydaZo
{
    public partial class ReinforcedDesignLRFD : ReinforcedDesign
    {
        public override bool CalcStabilityOfTopOfWall()
        {
            bool llGravity = GlobalVar.Gravity;
            GlobalVar.Gravity = true;

            // For example, Ht 3.0 with origin Y 0.6 gives 2.4. Reinforcing must hold at least one
            // entry, or the index throws.
            double dDesignHt = WallStructureRef.Geometry.Ht - WallStructureRef.Reinforcing[0].ReinOrigin.Y;
            double _Ht = WallStructureRef.Geometry.DesignHt;
            WallStructureRef.Geometry.DesignHt = dDesignHt;

            CalcGeometry(dDesignHt);

            CalcEarthForces(WallStructureRef);
            CalcWeights();
            CalcVerticals();
            CalcHorizontals();

            CalcCenterOfMassBlock();
            // Both soil center-of-mass calculations run, Soil2 before Soil0.
            CalcCenterOfMassSoil2();
            CalcCenterOfMassSoil0();
            CalcLengths();
            CalcLengthsCenter();
            CalcMoments();
            CalcMomentsCenter();

            SumForces();
            SumMoments();
            SumMomentsCenter();
            bool stabilityOfTopOfWall = CalcOverturning();

            // CalcEccentricity still runs after the overturning result is taken and before the
            // settings are restored.
            CalcEccentricity();

            GlobalVar.Gravity = llGravity;
            WallStructureRef.Geometry.DesignHt = _Ht;

            return stabilityOfTopOfWall;
        }
    }
}
