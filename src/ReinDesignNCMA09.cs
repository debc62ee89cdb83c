/*
 * Supplies one reinforced wall design variant. It derives seismic coefficients from site
 * acceleration and displacement, lengthens reinforcement layers until each one resists seismic
 * sliding, spreads a seismic earth load equally across the layers, and lays out the wall before
 * collecting the minimum factors of safety. Layout drives the sequence: it builds the block rows,
 * tries a gravity design first and, unless that result is kept, runs the reinforced calculations
 * and then scans every layer for the governing ratios. Every method reads and writes the shared
 * WallStructureRef, so each acts on whichever structure that field points to when it is called.
 */
using System;
using System.Windows.Forms;
using CydaZo.Routines;

namespace CydaZo
{
    public class ReinDesignNCMA09 : ReinforcedDesign
    {
        public ReinDesignNCMA09(Section section) : base(section) { }

        /// <summary>
        /// Both branches use the wall batter as the face angle; they differ only in which
        /// earth-pressure object receives it. The match on "Internal" is exact and case-sensitive,
        /// so any other text, null included, sets the external object.
        /// </summary>
        public override double SetFaceAngle(string method, bool levelingPad)
        {

            double rtnValue;

            if(method == "Internal")
            {
                // The batter is read from Section.WallStructure but written through
                // WallStructureRef; these can differ after Layout repoints WallStructureRef to the
                // last structure in the section.
                WallStructureRef.InternalEP.FFaceAngle = rtnValue = Section.WallStructure.Geometry.Batter;
                return rtnValue;
            }

            //external face angle
            WallStructureRef.ExternalEP.FFaceAngle = rtnValue = Section.WallStructure.Geometry.Batter;
            return rtnValue;

        }

        public override void SetupSeismic()
        {

            //use equation 2.5 Rev 3
            var khtSeis = WallStructureRef.Seismic.Acceleration;
            var am = 0.0;

            // The value of am is continuous at the 0.45 switch. For 0.3 it is 0.3 × 1.15 = 0.345,
            // and at 0.45 it reaches 0.45 × 1.00 = 0.45, which is the value the else branch gives.
            if (khtSeis < 0.45)
            {
                am = khtSeis * (1.45 - khtSeis);
            }
            else {  am = khtSeis; }
            
            // SeismicAm is only stored here; the kh values below are taken from Acceleration, not
            // from am.
            WallStructureRef.Seismic.SeismicAm = am;
            // FKhint starts at the full acceleration and keeps that value unless the deformable
            // branch below replaces it.
            WallStructureRef.Seismic.FKhint = WallStructureRef.Seismic.Acceleration;

            // A displacement below 1.0 takes the rigid path: only the external coefficient is
            // halved, and FKh_d keeps whatever value it had before.
            if (WallStructureRef.Seismic.Displacement < 1.0)
            {
                WallStructureRef.Seismic.FKhext = WallStructureRef.Seismic.Acceleration / 2.0;
            }
            else
            {
                // deformable
                WallStructureRef.Seismic.FKh_d
                    = 0.74 * WallStructureRef.Seismic.Acceleration 
                    * Math.Pow(WallStructureRef.Seismic.Acceleration / WallStructureRef
                    .Seismic.Displacement, 0.25);

                // Worked example for the deformable case: Acceleration 0.4 and Displacement 2 give
                // 0.74 × 0.4 × 0.2^0.25 ≈ 0.296 × 0.669 ≈ 0.198. Both the internal and the
                // external coefficients then take that value.
                WallStructureRef.Seismic.FKhint = WallStructureRef.Seismic.FKh_d;
                WallStructureRef.Seismic.FKhext = WallStructureRef.Seismic.FKh_d;                
            }

            // The global coefficient is always half the acceleration, whichever branch ran.
            WallStructureRef.Seismic.FKh_global = WallStructureRef.Seismic.Acceleration / 2.0;
        }

        public override bool CalcSlidingRein()
        {
            // The base check runs first, but its result is applied only after the seismic pass, so
            // seismic lengthening still happens when the base check has failed.
            var rtnValue = base.CalcSlidingRein();

            // Called even with a fixed length; the result is not checked then
            if (WallStructureRef.Geometry.FixedLen > 0)
            {
                return true;
            }

            // The seismic pass walks the layers from the last index to the first and writes each
            // layer's SeisOFoS.SlidingRein.
            if (WallStructureRef.Seismic.SeismicOn)
            {
                for (var i = WallStructureRef.Reinforcing.Count - 1; i >= 0; i--)
                {
                    // Reactions are recomputed for this layer's elevation (ReinOrigin.Y) and
                    // length before GetNormal and GetShear are read for it.
                    CalcReactions(WallStructureRef.Reinforcing[i].ReinOrigin.Y, WallStructureRef.Reinforcing[i].Lngth);
                    var normal = GetNormal(i);
                    // Resistance is normal × tan(phi) × Cd. Math.Tan and Math.Cos work in radians,
                    // so InternalSoil.Phi and ExternalEP.ResultAngle must both be in radians.
                    var sliding = normal * Math.Tan(WallStructureRef.InternalSoil.Phi) *
                                  WallStructureRef.Reinforcing[i].Cd;
                    // Face shear adds to the resistance unless the user preference excludes it.
                    if (!GlobalVar.Preferences.ExcludeFaceShear)
                        sliding += GetShear(i);

                    // The driving force is the horizontal part of the external earth-pressure
                    // terms: Pa, plus half of Pae, plus PaS and PaSD, minus PaC.
                    var addEp = WallStructureRef.ExternalEP.FPa * Math.Cos(WallStructureRef.ExternalEP.ResultAngle);
                    var addEpE = WallStructureRef.ExternalEP.FPae * Math.Cos(WallStructureRef.ExternalEP.ResultAngle);
                    var addEpS = WallStructureRef.ExternalEP.FPaS * Math.Cos(WallStructureRef.ExternalEP.ResultAngle);
                    var addEpS2 = WallStructureRef.ExternalEP.FPaS2 * Math.Cos(WallStructureRef.ExternalEP.ResultAngle);
                    var addEpSD = WallStructureRef.ExternalEP.FPaSD * Math.Cos(WallStructureRef.ExternalEP.ResultAngle);
                    var addEpC = WallStructureRef.ExternalEP.FPaC * Math.Cos(WallStructureRef.ExternalEP.ResultAngle);
                    var driving = addEp + addEpE / 2 + addEpS + addEpSD - addEpC;

                    // Lengthening happens only on a new calculation with a positive driving force;
                    // a recalculation keeps the existing lengths and only records the ratio.
                    if (WallStructureRef.CalcMode == TCalcMode.cmNewCalc && driving > 0.0)
                    {
                        // The loop ends only when the ratio reaches 1.0 or the length cap below
                        // trips, so it relies on Geometry.Increment being positive.
                        while (sliding / driving < 1.0)
                        {
                            WallStructureRef.Reinforcing[i].Lngth += WallStructureRef.Geometry.Increment;

                            // Lngth has just been raised, and LengthenReinforcing receives the
                            // same increment for layer i.
                            LengthenReinforcing(i, WallStructureRef.Geometry.Increment);

                            // The cap is 4 × wall height, checked against both the result length
                            // and this layer's length; for example, Ht = 5 gives a limit of 20. On
                            // abort the method returns false and the layer keeps its last length.
                            if (WallStructureRef.ResultData.FreinLength > (4 * WallStructureRef.Geometry.Ht) || WallStructureRef.Reinforcing[i].Lngth > (4 * WallStructureRef.Geometry.Ht))
                            {
                                MessageBox.Show("Length exceeds 4 x height, aborting calculation");
                                return false;
                            }
                            CalcReactions(WallStructureRef.Reinforcing[i].ReinOrigin.Y, WallStructureRef.Reinforcing[i].Lngth);
                            normal = GetNormal(i);
                            // Inside the loop, resistance is split by Geometry.Rc: the Rc share
                            // uses Cd and the rest uses full soil friction. With Rc = 0.8 and Cd =
                            // 0.9, the multiplier on normal × tan(phi) is 0.72 + 0.20 = 0.92.
                            sliding = WallStructureRef.Geometry.Rc * normal
                                * Math.Tan(WallStructureRef.InternalSoil.Phi)
                              * WallStructureRef.Reinforcing[i].Cd;
                            sliding += (1 - WallStructureRef.Geometry.Rc) * normal
                                * Math.Tan(WallStructureRef.InternalSoil.Phi);
                            if (!GlobalVar.Preferences.ExcludeFaceShear)
                                sliding += GetShear(i);

                            // The driving force is recomputed from ExternalEP on each pass, using
                            // the same terms as before the loop.
                            addEp = WallStructureRef.ExternalEP.FPa * Math.Cos(WallStructureRef.ExternalEP.ResultAngle);
                            addEpE = WallStructureRef.ExternalEP.FPae * Math.Cos(WallStructureRef.ExternalEP.ResultAngle);
                            addEpS = WallStructureRef.ExternalEP.FPaS * Math.Cos(WallStructureRef.ExternalEP.ResultAngle);
                            addEpS2 = WallStructureRef.ExternalEP.FPaS2 * Math.Cos(WallStructureRef.ExternalEP.ResultAngle);
                            addEpSD = WallStructureRef.ExternalEP.FPaSD * Math.Cos(WallStructureRef.ExternalEP.ResultAngle);
                            addEpC = WallStructureRef.ExternalEP.FPaC * Math.Cos(WallStructureRef.ExternalEP.ResultAngle);
                            driving = addEp + addEpE / 2 + addEpS + addEpSD - addEpC;
                        }
                    }

                    // Single Reinforcing Sliding Factor of Safety
                    WallStructureRef.Reinforcing[i].SeisOFoS.SlidingRein = sliding / driving;
                }
            }

            // 1000 is a starting value above any expected ratio, so an empty layer list leaves it
            // unchanged and the method returns true.
            var setValue = 1000.0;

            // A failed base check returns false here, after the seismic pass has already
            // lengthened layers and stored their ratios.
            if (!rtnValue) { return false; }

            // Takes the smallest stored seismic sliding ratio over all layers, intermediate ones
            // included; the check passes only if that minimum is at least 1.0.
            foreach (var r in WallStructureRef.Reinforcing)
            {
                if (r.SeisOFoS.SlidingRein < setValue) setValue = r.SeisOFoS.SlidingRein;
            }

            return setValue >= 1.0;
        }

        /// <summary>
        /// Spreads one seismic load equally over all layers and turns each share into tension,
        /// pullout and connection demands, each divided by the layer's Rc.
        /// </summary>
        public override void CalcSeismicTension()
        {
            // The weight method is not used

            var seisWeight = WallStructureRef.Seismic.FKhint * Routines.Routines.ActiveWedge(WallStructureRef) ;

            // Example: a seismic wedge force of 30, FPif 10, FPidl 0 and 4 layers give Tmd = 40 /
            // 4 = 10 per layer, and with Rc 0.5 each Srt value becomes 20. An empty list skips the
            // loop, so the division by Count never runs with zero.
            for (var i = 0; i < WallStructureRef.Reinforcing.Count; i++)
            {
                // Only earth forces are added for this portion
                WallStructureRef.Reinforcing[i].Tmd =
                    (seisWeight + WallStructureRef.InternalEP.FPif + WallStructureRef.InternalEP.FPidl)
                    / WallStructureRef.Reinforcing.Count;

                WallStructureRef.Reinforcing[i].Srt_tn = WallStructureRef.Reinforcing[i].Tmd;
                WallStructureRef.Reinforcing[i].Srt_po = WallStructureRef.Reinforcing[i].Tmd;

                // Dividing by Rc raises the share when Rc is below 1; an Rc of 0 would give
                // infinity in double arithmetic.
                WallStructureRef.Reinforcing[i].Srt_cn = WallStructureRef.Reinforcing[i].Tmd
                                                                      / WallStructureRef.Reinforcing[i].Rc;
                WallStructureRef.Reinforcing[i].Srt_tn /= WallStructureRef.Reinforcing[i].Rc;
                WallStructureRef.Reinforcing[i].Srt_po /= WallStructureRef.Reinforcing[i].Rc;

                // Srs_po and Srs_cn are not set in this method, so they must already hold values
                // from earlier steps for these totals to be complete.
                WallStructureRef.Reinforcing[i].Tult_po = WallStructureRef.Reinforcing[i].Srt_po
                                                              + WallStructureRef.Reinforcing[i].Srs_po;

                WallStructureRef.Reinforcing[i].Tult_cn = WallStructureRef.Reinforcing[i].Srt_cn
                                                              + WallStructureRef.Reinforcing[i].Srs_cn;

                // Ttotal is not computed here; it is only clamped, so a negative stored value
                // reads as zero.
                if (WallStructureRef.Reinforcing[i].Ttotal < 0)
                    WallStructureRef.Reinforcing[i].Ttotal = 0;
            }
        }

        /// <summary>
        /// A new calculation builds the rows, tries a gravity design and falls through to
        /// reinforced design; a recalculation refreshes the rows and recomputes. Both paths end
        /// with geometry and the wall-level factors of safety, except when the gravity result is
        /// kept and the method returns early.
        /// </summary>
        public override void Layout(TCalcMode calc)
        {
            if (calc == TCalcMode.cmNewCalc)
            {
                var blockHeight = Routines.Routines.GetBlockHeight();
                var useCap = Routines.Routines.GetUseCap();

                // A zero block height leaves no rows to stack, so the new-calculation path stops
                // with an exception.
                if (blockHeight == 0)
                {
                    // should never happen
                    throw new Exception("No Block Selected");
                }

                var baseBlockOffset = Section.WallStructure.Geometry.BaseBlockOffset;

                // The cap block list is stored globally before GetTotalCount receives its count.
                var temp = GravityDesign.GetCapCount();
                GlobalVar.CapBlocks = temp.Item1;
                var values = GetTotalCount(blockHeight, GlobalVar.CapBlocks.Count, baseBlockOffset);

                var capUnit = values.Item1;
                var totalCount = values.Item2;
                // The base height starts from the third returned value less the base offset. It
                // then loses the vertical height of the top unit: the first face block when there
                // are no caps, otherwise the chosen cap. Example: 3.0 − 0.1 − 0.2 × cos(0) = 2.7.
                var baseHt = values.Item3 - baseBlockOffset;

                if (GlobalVar.CapBlocks.Count == 0)
                    baseHt -= GlobalVar.FaceBlocks[0].Height_M * Math.Cos(Section.WallStructure.Geometry.Tilt);
                else
                    baseHt -= GlobalVar.CapBlocks[capUnit].Height_M * Math.Cos(Section.WallStructure.Geometry.Tilt);
                  
                // baseHt is passed by reference, so CalcNextRows starts from whatever height
                // CalcFirstRow leaves.
                CalcFirstRow(false, totalCount, capUnit, blockHeight, useCap, ref baseHt);
                CalcNextRows(false, totalCount, blockHeight, baseHt);

                // Get last structure in list, should be current...

                WallStructureRef = Section.WallStructures[Section.WallStructures.Count - 1];

                // initial designHt = actual ht, Excavation will be determined once we set Z above ground
                WallStructureRef.Geometry.DesignHt = WallStructureRef.Geometry.Ht
                    - WallStructureRef.WallBlocks[WallStructureRef.WallBlocks.Count - 1].BlockOrigin.Y;

                // A gravity design is tried first on the same structure; its success counts only
                // if reinforcing is not forced and the base-to-height check passes.
                Design d = new GravityDesign(Section);
                var success = d.Calculate(TCalcMode.cmNewCalc, WallStructureRef);

                if ((Section.ForceReinforcing) || (!Routines.Routines.CheckBaseToHeight(WallStructureRef))) success = false;  // if true, don't do gravity check just set reinforced

                if (success)   // but, if it fails the SRW, let reinforced design happen...
                {
                    // When gravity succeeds, the method returns here, keeping the gravity result
                    // and skipping every step below. The exception is when CheckName returns true
                    // for the upper-cased vendor name, which sends the method on to reinforced
                    // design.
                    if (!Routines.Routines.CheckName(GlobalVar.BlockVendor.CompanyName.ToUpper(), 0, 7, "BASKETS")) return;
                }
                GlobalVar.Gravity = false;

                // Each layer is refreshed through UpdateReinforcing before the new calculation
                // uses it.
                foreach (var t in WallStructureRef.Reinforcing)
                    Routines.Routines.UpdateReinforcing(t);

                WallStructureRef.CalcMode = TCalcMode.cmNewCalc;
                Calculate(TCalcMode.cmNewCalc, WallStructureRef, WallStructureRef.Reinforcing);

                Routines.Routines.CheckTopOfWall(Section, WallStructureRef);

                WallStructureRef.CalcMode = TCalcMode.cmReCalc;                    // gravity calc over-wrote rein Lngth; re-calc earth forces
                Calculate(TCalcMode.cmReCalc, WallStructureRef, WallStructureRef.Reinforcing);
            }
            else
            {
                // Only the first row's density is tested, but when it is below its block's density
                // every row is reloaded from its own first block.
                if (WallStructureRef.WallBlocks[0].Density_M < WallStructureRef.WallBlocks[0].Blocks[0].Density_M)
                {
                    foreach (var rows in WallStructureRef.WallBlocks)
                    {
                        // update every row from its block type
                        rows.Density_M = rows.Blocks[0].Density_M;
                        rows.Length = rows.Blocks[0].Depth_M;
                        rows.Height_M = rows.Blocks[0].Height_M;
                        rows.Slope = rows.Blocks[0].Slope;
                        rows.Intercept_M = rows.Blocks[0].Intercept_M;
                        rows.StoneSlope = rows.Blocks[0].StoneSlope;
                        rows.StoneIntercept_M = rows.Blocks[0].StoneIntercept_M;
                    }
                }

                CalcInitialize(Section, WallStructureRef);
                // The recalculation path uses the same order as the new path: the top-of-wall
                // check runs before the recalculation.
                Routines.Routines.CheckTopOfWall(Section, WallStructureRef);
                Calculate(TCalcMode.cmReCalc, WallStructureRef, WallStructureRef.Reinforcing);
            }

            // Geometry is recalculated for the full wall height on both paths.
            CalcGeometry(WallStructureRef.Geometry.Ht);

            // initialize FoS
            if (WallStructureRef.OFoS == null)
            {
                WallStructureRef.OFoS = new FactorsOfSafety(false);
            }
            // Each minimum starts at 1000 so that the first real ratio replaces it, and an empty
            // layer list leaves 1000 in place; the pullout totals restart at zero.
            WallStructureRef.OFoS.SlidingRein = 1000;
            WallStructureRef.OFoS.ConnPeak = 1000;
            if (WallStructureRef.seisOFoS == null)
            {
                WallStructureRef.seisOFoS = new FactorsOfSafety(true);
            }
            WallStructureRef.seisOFoS.SlidingRein = 1000;
            WallStructureRef.OFoS.Pullout = 1000;
            WallStructureRef.seisOFoS.SPullout = 1000;
            WallStructureRef.TotalPullout = 0;
            WallStructureRef.TotalPulloutS = 0;

            // Find minimum Factors of Safety for the wall structure.
            for (var i = 0; i < WallStructureRef.Reinforcing.Count; i++)
            {
                // Intermediate layers never set the wall minimum for sliding, pullout or
                // connection, and they add nothing to the pullout totals.
                if ((WallStructureRef.Reinforcing[i].OFoS.SlidingRein < WallStructureRef.OFoS.SlidingRein)
                    && (!WallStructureRef.Reinforcing[i].Intermediate))
                    WallStructureRef.OFoS.SlidingRein = WallStructureRef.Reinforcing[i].OFoS.SlidingRein;

                // The seismic sliding minimum is taken only when seismic is on and the layer has a
                // SeisOFoS.
                if (WallStructureRef.Seismic.SeismicOn)
                    if (WallStructureRef.Reinforcing[i].SeisOFoS != null)
                        if ((WallStructureRef.Reinforcing[i].SeisOFoS.SlidingRein < WallStructureRef.seisOFoS.SlidingRein)
                            && (!WallStructureRef.Reinforcing[i].Intermediate))
                        {
                            WallStructureRef.seisOFoS.SlidingRein = WallStructureRef.Reinforcing[i].SeisOFoS.SlidingRein;
                        }

                if (!WallStructureRef.Reinforcing[i].Intermediate)
                {
                    // The static pullout ratio is Pullout divided by Tmax_po; a zero Tmax_po gives
                    // infinity, which never lowers the minimum.
                    if ((WallStructureRef.Reinforcing[i].Pullout / WallStructureRef.Reinforcing[i].Tmax_po) < WallStructureRef.OFoS.Pullout)
                    {
                        WallStructureRef.OFoS.Pullout = WallStructureRef.Reinforcing[i].Pullout /
                                                        WallStructureRef.Reinforcing[i].Tmax_po;
                    }

                    // The seismic pullout ratio divides SPullout by Srs_po + Srt_po, the same sum
                    // used for Tult_po, and it is taken whether or not seismic is on.
                    if ((WallStructureRef.Reinforcing[i].SPullout / (WallStructureRef.Reinforcing[i].Srs_po 
                        + WallStructureRef.Reinforcing[i].Srt_po)) < WallStructureRef.seisOFoS.SPullout)
                    {
                        WallStructureRef.seisOFoS.SPullout = WallStructureRef.Reinforcing[i].SPullout /
                                                             (WallStructureRef.Reinforcing[i].Srs_po 
                                                             + WallStructureRef.Reinforcing[i].Srt_po);
                    }

                    WallStructureRef.TotalPullout += WallStructureRef.Reinforcing[i].Pullout;
                    // With this preference on, the base shear is added once per non-intermediate
                    // layer, so three layers add it three times.
                    if(GlobalVar.Preferences.BlockShearInTotalPullout)
                        WallStructureRef.TotalPullout += WallStructureRef.GetBaseShear(WallStructureRef.ResultData.Vert[1]);

                    WallStructureRef.TotalPulloutS += WallStructureRef.Reinforcing[i].SPullout;
                    if (GlobalVar.Preferences.BlockShearInTotalPullout)
                        WallStructureRef.TotalPulloutS += WallStructureRef.GetBaseShear(WallStructureRef.ResultData.Vert[1]);

                    // The connection ratio scales the layer's Conn by the wall's IFoS.ConnPeak and
                    // divides by Tmax.
                    var localPo = WallStructureRef.Reinforcing[i].Conn * WallStructureRef.IFoS.ConnPeak
                                  / WallStructureRef.Reinforcing[i].Tmax;

                    if (localPo < WallStructureRef.OFoS.ConnPeak) WallStructureRef.OFoS.ConnPeak = localPo;
                }
            }
        }
    }
}
