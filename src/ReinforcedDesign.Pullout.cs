/*
 * Computes, for each reinforcing layer of a retaining wall, the reinforcement length embedded
 * beyond a failure line inclined at an internal rho, the vertical confinement acting on that
 * length, the pullout resistance it gives, and the tension demand the layer must carry.
 * CalcPullout drives the work: for each entry in Reinforcing it sets Le (or LeLocal and
 * LeLocalInFront for intermediate layers), computes confinement, and calls GetPullout. In new-calc
 * mode with FixedLen zero, it then lengthens the layer by Geometry.Increment until Pullout/Tmax
 * reaches IFoS.Pullout. CalcGridPressure fills Tmax and its parts from InternalEP forces. State is
 * shared through the Reinforcing objects and ResultData.FreinLength, which CalcPullout writes and
 * CalcGridPressure passes on to CalcReactions.
 */
using System;
using System.Linq;
using CydaZo.Routines;

namespace CydaZo
{
    public partial class ReinforcedDesign : GravityDesign 
    {
        /// <summary>
        /// Returns the embedded length behind the failure line for an intermediate layer, with the
        /// failure-line height measured down to the next layer rather than to the base; CalcPullout
        /// stores it as LeLocal and clamps negatives to zero. Example: Lngth 4.0 with the tangent
        /// term zero, Y 2.0, next Y 1.4, tan(FRho) 1.732 and BottomBack.X 0.3 give Lf = 0.6/1.732 +
        /// 0.3 ≈ 0.646, so the result is about 3.354.
        /// </summary>
        public virtual double GetIntermediatePastFp(int idx)
        {
            double localLe = 0.0;
            double Lf = 0.0;

            double lambda = WallStructureRef.Reinforcing[idx].ReinOrigin.Y;
            // When Geometry.Alpha equals Util.Radians(90) the tangent term is zero and LineAb
            // reduces to Lngth; otherwise the layer elevation shifts the reinforcement end
            // horizontally.
            double LineAb = WallStructureRef.Reinforcing[idx].Lngth + lambda * Math.Tan(WallStructureRef.Geometry.Alpha - Util.Radians(90));
            // The height to the next layer is positive only if ReinOrigin.Y falls as the index
            // rises; the last layer has no next layer and uses its full elevation instead.
            if (idx < WallStructureRef.Reinforcing.Count - 1)
            {
                Lf = (WallStructureRef.Reinforcing[idx].ReinOrigin.Y - WallStructureRef.Reinforcing[idx + 1].ReinOrigin.Y) / Math.Tan(WallStructureRef.InternalEP.FRho) + WallStructureRef.GeoPts.BottomBack.X;
            }
            else
            {
                Lf = (WallStructureRef.Reinforcing[idx].ReinOrigin.Y) / Math.Tan(WallStructureRef.InternalEP.FRho) + WallStructureRef.GeoPts.BottomBack.X;
            }

            // A negative value means the reinforcement ends in front of the failure line at this
            // layer.
            localLe = LineAb - Lf;

            return localLe;
        }

        /// <summary>
        /// Returns the embedded length in front of the failure line for an intermediate layer that
        /// is not on a block layer; CalcPullout stores it as LeLocalInFront and does not clamp it.
        /// The height is taken down to layer idx+2 when that layer IsOnBlockLayer, else to idx+3,
        /// else to the base. Lf1 is the face offset over that height from Batter, and LeNext is the
        /// failure-line run. Example: Y 2.0, idx+2 on a block layer at 0.8, tan(Batter) 0.1,
        /// tan(FRho) 1.732 give height 1.2, Lf1 0.12, LeNext ≈ 0.693 and a result ≈ 0.573.
        /// </summary>
        public virtual double GetIntermediateInFrontFp(int idx)
        {
            double currLe = 0.0;
            double LeNext = 0.0;
            double lambda = WallStructureRef.Reinforcing[idx].ReinOrigin.Y;
            double Lf1 = 0.0;

            // Calc Front Le based on where the grid is

            if (idx == WallStructureRef.Reinforcing.Count - 2)
            {
                // Second-to-last layer: the full elevation is the height, and BottomBack.X is not
                // added to LeNext here.
                Lf1 = WallStructureRef.Reinforcing[idx].ReinOrigin.Y * Math.Tan(WallStructureRef.Geometry.Batter);
                LeNext = WallStructureRef.Reinforcing[idx].ReinOrigin.Y / Math.Tan(WallStructureRef.InternalEP.FRho);
            }
            else if (idx < WallStructureRef.Reinforcing.Count - 2)
            {
                // Index idx+2 is in range in this branch because idx < Count − 2.
                if (WallStructureRef.Reinforcing[idx+2].IsOnBlockLayer == true)
                {
                    Lf1 = (WallStructureRef.Reinforcing[idx].ReinOrigin.Y - WallStructureRef.Reinforcing[idx + 2].ReinOrigin.Y) * Math.Tan(WallStructureRef.Geometry.Batter);
                    LeNext = (WallStructureRef.Reinforcing[idx].ReinOrigin.Y - WallStructureRef.Reinforcing[idx + 2].ReinOrigin.Y) / Math.Tan(WallStructureRef.InternalEP.FRho);
                }
                else if (idx < WallStructureRef.Reinforcing.Count - 3)
                {
                    // The guard idx < Count − 3 only keeps idx+3 in range; the IsOnBlockLayer flag
                    // of idx+3 is not checked.
                    Lf1 = (WallStructureRef.Reinforcing[idx].ReinOrigin.Y - WallStructureRef.Reinforcing[idx + 3].ReinOrigin.Y) * Math.Tan(WallStructureRef.Geometry.Batter);
                    LeNext = (WallStructureRef.Reinforcing[idx].ReinOrigin.Y - WallStructureRef.Reinforcing[idx + 3].ReinOrigin.Y) / Math.Tan(WallStructureRef.InternalEP.FRho);
                }
                else
                {
                    // Reached only when idx equals Count − 3 and layer idx+2 is not on a block
                    // layer; the base is used and BottomBack.X is added.
                    Lf1 = (WallStructureRef.Reinforcing[idx].ReinOrigin.Y) * Math.Tan(WallStructureRef.Geometry.Batter);
                    LeNext = (WallStructureRef.Reinforcing[idx].ReinOrigin.Y) / Math.Tan(WallStructureRef.InternalEP.FRho) + WallStructureRef.GeoPts.BottomBack.X;
                    
                }
            }
            else
            {
                // Last layer: Lf1 stays 0, so the result is the full failure-line run plus
                // BottomBack.X.
                LeNext = (WallStructureRef.Reinforcing[idx].ReinOrigin.Y) / Math.Tan(WallStructureRef.InternalEP.FRho) + WallStructureRef.GeoPts.BottomBack.X;
            }

            currLe = LeNext - Lf1;

            return currLe;
        }
        /// <summary>
        /// Returns the vertical load on the embedded length Le of layer idx. It adds four terms:
        /// GetDepth at the layer elevation × InternalSoil.Gamma × Le, a water correction, the
        /// weight of a backslope wedge, and any dead-load strip. CalcPullout calls it after setting
        /// Le and again on every lengthening step, so it always reads the current Le and Lngth of
        /// the layer.
        /// </summary>
        public virtual double GetConfinement(int idx)
        {
            double retValue;
            // rho is always FRho here, even in seismic runs, unlike SetGridPastFp which switches
            // to FRho_S.
            double rho = WallStructureRef.InternalEP.FRho;
            //  Calculate it based on the depth

            retValue = GetDepth(WallStructureRef.Reinforcing[idx].ReinOrigin.Y) * WallStructureRef.InternalSoil.Gamma * WallStructureRef.Reinforcing[idx].Le;


            // Below the water level Fy, dry weight over the depth Fy − Y is swapped for buoyant
            // weight. Example: depth 3, Gamma 18, Le 2 give 108; with Fy one unit above the layer,
            // 36 is removed (72). With GammaSat 20 and GammaWater 10, 1 × 10 × 2 = 20 is added
            // back, giving 92.
            if (WallStructureRef.Geometry.Water)
            {
                //strip off the area above water and add the weight below the water
                double Fy = WallStructureRef.GeoPts.W_ElevMSEBack.Y;
                if (WallStructureRef.Reinforcing[idx].ReinOrigin.Y < Fy)
                {
                    retValue -= (Fy - WallStructureRef.Reinforcing[idx].ReinOrigin.Y) * WallStructureRef.InternalSoil.Gamma * WallStructureRef.Reinforcing[idx].Le;
                    // The clamp keeps the subtraction from going below zero before the buoyant
                    // weight is added back.
                    if (retValue < 0) retValue = 0;
                    retValue += (Fy - WallStructureRef.Reinforcing[idx].ReinOrigin.Y) * (WallStructureRef.InternalSoil.GammaSat - GlobalVar.GammaWater) * WallStructureRef.Reinforcing[idx].Le;
                }
            }
            // Now add any slope wedge and dead load in the soil stack
            double FLambda = WallStructureRef.Reinforcing[idx].ReinOrigin.Y;
            // FLe is the horizontal position of the failure line at this layer's elevation; the
            // slope and dead-load spans below run from FLe to the reinforcement end FReinEnd, not
            // over Le.
            double FLe = FLambda / Math.Tan(rho) + WallStructureRef.GeoPts.BottomBack.X;
            double FReinEnd = WallStructureRef.Reinforcing[idx].ReinOrigin.X + WallStructureRef.Reinforcing[idx].Lngth;
            // The wedge is added only when SlopeToe lies in front of CalcReinEndTop and SlopeAngle
            // is nonzero.
            if (WallStructureRef.GeoPts.SlopeToe.X < WallStructureRef.GeoPts.CalcReinEndTop.X && WallStructureRef.Geometry.SlopeAngle != 0)
            {

                //  Slope triangle Area and Centroid Distance
                double FSlopeHt1 = 0.0;
                // FSlopeHt1 is the slope height above the failure-line point, and is zero when
                // that point is in front of SlopeToe.
                if ((FLe > WallStructureRef.GeoPts.SlopeToe.X)) FSlopeHt1 = (FLe - WallStructureRef.GeoPts.SlopeToe.X) * Math.Tan(WallStructureRef.Geometry.SlopeAngle);

                //  Check Hitting slope or not to cut the length or not
                double FSlopeHt2 = 0.0;
                // Once the reinforcement end passes SlopeOff.X, the height is capped at the full
                // slope rise SlopeOff.Y − SlopeToe.Y.
                if (FReinEnd < WallStructureRef.GeoPts.SlopeOff.X) FSlopeHt2 = (FReinEnd - WallStructureRef.GeoPts.SlopeToe.X) * Math.Tan(WallStructureRef.Geometry.SlopeAngle);
                else FSlopeHt2 = WallStructureRef.GeoPts.SlopeOff.Y - WallStructureRef.GeoPts.SlopeToe.Y;
                // Trapezoid of mean height (FSlopeHt1 + FSlopeHt2)/2 over width FReinEnd − FLe,
                // times ExternalSoil.Gamma. Example: heights 0.5 and 1.5 over width 2.0 with Gamma
                // 18 add 36.
                retValue += (FSlopeHt1 + FSlopeHt2) / 2 * (FReinEnd - FLe) * WallStructureRef.ExternalSoil.Gamma;
            }
            // The dead load counts only over the overlap of the strip from DLOffset.X to
            // DLOffset.X + DeadWidth with the span FLe to FReinEnd. Example: DLOffset.X 1,
            // DeadWidth 2, FLe 1.5 and FReinEnd 4 overlap from 1.5 to 3, adding 1.5 × DeadLoad. No
            // overlap adds nothing.
            double DLStart = WallStructureRef.GeoPts.DLOffset.X < FLe ? FLe : WallStructureRef.GeoPts.DLOffset.X;   //  Controlled by the space between DL Start and Front Fatile toe
            double DLEnd = FReinEnd > WallStructureRef.GeoPts.DLOffset.X + WallStructureRef.Geometry.DeadWidth ? WallStructureRef.GeoPts.DLOffset.X + WallStructureRef.Geometry.DeadWidth : FReinEnd;   //  Controlled by the reinforcement length and dead load length
            if (DLEnd - DLStart > 0) retValue += (DLEnd - DLStart) * WallStructureRef.Geometry.DeadLoad;
            return retValue;
        }
        /// <summary>
        /// Confinement for an intermediate layer, read from the wallStructure argument instead of
        /// WallStructureRef. A layer on a block layer uses LeLocal. Otherwise the smaller of the
        /// LeLocal and LeLocalInFront products is used; because depth and Gamma are shared, that is
        /// the one with the shorter length whenever their product is positive. CalcPullout passes
        /// the result to GetPullout as the local confinement.
        /// </summary>
        public virtual double GetintermediateConfinement(WallStructure wallStructure, int idx)
        {
            double retValue;
            double rho = wallStructure.InternalEP.FRho;
            //  Calculate it based on the depth
            if (wallStructure.Reinforcing[idx].IsOnBlockLayer == true)
            {
                retValue = GetDepth(wallStructure.Reinforcing[idx].ReinOrigin.Y) * wallStructure.InternalSoil.Gamma * wallStructure.Reinforcing[idx].LeLocal;
            }
            else
            {
                retValue = Math.Min(GetDepth(wallStructure.Reinforcing[idx].ReinOrigin.Y) * wallStructure.InternalSoil.Gamma * wallStructure.Reinforcing[idx].LeLocal,
                    GetDepth(wallStructure.Reinforcing[idx].ReinOrigin.Y) * wallStructure.InternalSoil.Gamma * wallStructure.Reinforcing[idx].LeLocalInFront);
            }

            // The water correction uses LeLocal even when the LeLocalInFront product was chosen
            // above.
            if (wallStructure.Geometry.Water)
            {
                //strip off the area above water and add the weight below the water
                double Fy = wallStructure.GeoPts.W_ElevMSEBack.Y;
                if (wallStructure.Reinforcing[idx].ReinOrigin.Y < Fy)
                {
                    retValue -= (Fy - wallStructure.Reinforcing[idx].ReinOrigin.Y) * wallStructure.InternalSoil.Gamma * wallStructure.Reinforcing[idx].LeLocal;
                    if (retValue < 0) retValue = 0;
                    retValue += (Fy - wallStructure.Reinforcing[idx].ReinOrigin.Y) * (wallStructure.InternalSoil.GammaSat - GlobalVar.GammaWater) * wallStructure.Reinforcing[idx].LeLocal;
                }
            }
            // Now add any slope wedge and dead load in the soil stack
            double FLambda = 0.0;
            double FLe = 0.0;
            // Unlike GetConfinement, the height here is measured down to the next layer, so for
            // positive tan(rho) FLe is smaller and the slope and dead-load spans are wider
            // whenever the next layer sits above the base.
            if (idx < wallStructure.Reinforcing.Count - 1)
            {
                FLambda = wallStructure.Reinforcing[idx].ReinOrigin.Y - wallStructure.Reinforcing[idx + 1].ReinOrigin.Y;
                FLe = FLambda / Math.Tan(rho) + wallStructure.GeoPts.BottomBack.X;
            }
            else
            {
                FLambda = wallStructure.Reinforcing[idx].ReinOrigin.Y;
                FLe = FLambda / Math.Tan(rho) + wallStructure.GeoPts.BottomBack.X;
            }
            double FReinEnd = wallStructure.Reinforcing[idx].ReinOrigin.X + wallStructure.Reinforcing[idx].Lngth;
            // Slope wedge and dead load follow the same steps as GetConfinement, using this FLe.
            if (wallStructure.GeoPts.SlopeToe.X < wallStructure.GeoPts.CalcReinEndTop.X && wallStructure.Geometry.SlopeAngle != 0)
            {
                //  Slope triangle Area and Centroid Distance
                double FSlopeHt1 = FLe > wallStructure.GeoPts.SlopeToe.X ? ((FLe) - wallStructure.GeoPts.SlopeToe.X) * Math.Tan(wallStructure.Geometry.SlopeAngle) : 0.0;

                //  Check Hitting slope or not to cut the length or not
                double FSlopeHt2;
                if(FReinEnd < wallStructure.GeoPts.SlopeOff.X) FSlopeHt2 = (FReinEnd - wallStructure.GeoPts.SlopeToe.X) * Math.Tan(wallStructure.Geometry.SlopeAngle);
                else FSlopeHt2 = wallStructure.GeoPts.SlopeOff.Y - wallStructure.GeoPts.SlopeToe.Y;

                retValue += (FSlopeHt1 + FSlopeHt2) / 2 * (FReinEnd - FLe) * wallStructure.ExternalSoil.Gamma;
            }
            double DLStart = wallStructure.GeoPts.DLOffset.X < FLe ? FLe : wallStructure.GeoPts.DLOffset.X;   //  Controlled by the space between DL Start and Front Fatile toe
            double DLEnd = FReinEnd > wallStructure.GeoPts.DLOffset.X + wallStructure.Geometry.DeadWidth ? wallStructure.GeoPts.DLOffset.X + wallStructure.Geometry.DeadWidth : FReinEnd;   //  Controlled by the reinforcement length and dead load length
            if (DLEnd - DLStart > 0) retValue += (DLEnd - DLStart) * wallStructure.Geometry.DeadLoad;
            return retValue;
        }
        /// <summary>
        /// Same steps as GetintermediateConfinement, except every soil and water term uses
        /// LeLocalInFront, giving the confinement of the part of an intermediate layer in front of
        /// the failure line. FLe and the slope and dead-load terms are found the same way.
        /// </summary>
        public virtual double GetintermediateConfinementInFront(WallStructure wallStructure, int idx)
        {
            double retValue;
            double rho = wallStructure.InternalEP.FRho;
            //  Calculate it based on the depth
            retValue = GetDepth(wallStructure.Reinforcing[idx].ReinOrigin.Y) * wallStructure.InternalSoil.Gamma * wallStructure.Reinforcing[idx].LeLocalInFront;

            if (wallStructure.Geometry.Water)
            {
                //strip off the area above water and add the weight below the water
                double Fy = wallStructure.GeoPts.W_ElevMSEBack.Y;
                if (wallStructure.Reinforcing[idx].ReinOrigin.Y < Fy)
                {
                    retValue -= (Fy - wallStructure.Reinforcing[idx].ReinOrigin.Y) * wallStructure.InternalSoil.Gamma * wallStructure.Reinforcing[idx].LeLocalInFront;
                    if (retValue < 0) retValue = 0;
                    retValue += (Fy - wallStructure.Reinforcing[idx].ReinOrigin.Y) * (wallStructure.InternalSoil.GammaSat - GlobalVar.GammaWater) * wallStructure.Reinforcing[idx].LeLocalInFront;
                }
            }
            // Now add any slope wedge and dead load in the soil stack
            double FLambda = 0.0;
            double FLe = 0.0;
            if (idx < wallStructure.Reinforcing.Count - 1)
            {
                FLambda = wallStructure.Reinforcing[idx].ReinOrigin.Y - wallStructure.Reinforcing[idx + 1].ReinOrigin.Y;
                FLe = FLambda / Math.Tan(rho) + wallStructure.GeoPts.BottomBack.X;
            }
            else
            {
                FLambda = wallStructure.Reinforcing[idx].ReinOrigin.Y;
                FLe = FLambda / Math.Tan(rho) + wallStructure.GeoPts.BottomBack.X;
            }
            double FReinEnd = wallStructure.Reinforcing[idx].ReinOrigin.X + wallStructure.Reinforcing[idx].Lngth;
            if (wallStructure.GeoPts.SlopeToe.X < wallStructure.GeoPts.CalcReinEndTop.X && wallStructure.Geometry.SlopeAngle != 0)
            {
                //  Slope triangle Area and Centroid Distance
                double FSlopeHt1 = FLe > wallStructure.GeoPts.SlopeToe.X ? ((FLe) - wallStructure.GeoPts.SlopeToe.X) * Math.Tan(wallStructure.Geometry.SlopeAngle) : 0.0;

                //  Check Hitting slope or not to cut the length or not
                double FSlopeHt2;
                if (FReinEnd < wallStructure.GeoPts.SlopeOff.X) FSlopeHt2 = (FReinEnd - wallStructure.GeoPts.SlopeToe.X) * Math.Tan(wallStructure.Geometry.SlopeAngle);
                else FSlopeHt2 = wallStructure.GeoPts.SlopeOff.Y - wallStructure.GeoPts.SlopeToe.Y;

                retValue += (FSlopeHt1 + FSlopeHt2) / 2 * (FReinEnd - FLe) * wallStructure.ExternalSoil.Gamma;
            }
            double DLStart = wallStructure.GeoPts.DLOffset.X < FLe ? FLe : wallStructure.GeoPts.DLOffset.X;   //  Controlled by the space between DL Start and Front Fatile toe
            double DLEnd = FReinEnd > wallStructure.GeoPts.DLOffset.X + wallStructure.Geometry.DeadWidth ? wallStructure.GeoPts.DLOffset.X + wallStructure.Geometry.DeadWidth : FReinEnd;   //  Controlled by the reinforcement length and dead load length
            if (DLEnd - DLStart > 0) retValue += (DLEnd - DLStart) * wallStructure.Geometry.DeadLoad;
            return retValue;
        }

        /// <summary>
        /// Lengthens Reinforcing[idx].Lngth in place until the layer reaches MinEmbedmentLength
        /// beyond the failure line, then returns the embedded length. FRho_S replaces FRho when
        /// Seismic.SeismicOn. Example: Y 3, Batter + Tilt 0, tan rho 1, BottomBack.X 0.3 and Lngth
        /// 3 give 3 − 3.3 = −0.3. With MinEmbedmentLength 1 and Increment 0.1, about 13 steps bring
        /// Lngth to roughly 4.3, and about 1.0 is returned.
        /// </summary>
        public virtual double SetGridPastFp(int idx)
        {
            double FLocalTanRho;
            if (WallStructureRef.Seismic.SeismicOn) FLocalTanRho = Math.Tan(WallStructureRef.InternalEP.FRho_S);
            else FLocalTanRho = Math.Tan(WallStructureRef.InternalEP.FRho);


            double FLineAB = WallStructureRef.Reinforcing[idx].Lngth + WallStructureRef.Reinforcing[idx].ReinOrigin.Y * Math.Tan(WallStructureRef.Geometry.Batter + WallStructureRef.Geometry.Tilt);
            double FLeLocal = WallStructureRef.Reinforcing[idx].ReinOrigin.Y / FLocalTanRho + WallStructureRef.GeoPts.BottomBack.X;
            // Lengths change only when Routines.LTE holds for |FixedLen| against 0.001; otherwise
            // the embedded length is returned as computed and may be negative.
            if (Routines.Routines.LTE(Math.Abs(WallStructureRef.Geometry.FixedLen), 0.001))
            {
                if (FLineAB - FLeLocal < WallStructureRef.Geometry.MinEmbedmentLength)
                {
                    // The loop ends only if Geometry.Increment is positive, and each pass stores
                    // the longer length on the layer so later calls see it.
                    do
                    {
                        FLineAB = FLeLocal + WallStructureRef.Geometry.MinEmbedmentLength;
                        WallStructureRef.Reinforcing[idx].Lngth += WallStructureRef.Geometry.Increment;
                        FLineAB = WallStructureRef.Reinforcing[idx].Lngth + WallStructureRef.Reinforcing[idx].ReinOrigin.Y * Math.Tan(WallStructureRef.Geometry.Batter + WallStructureRef.Geometry.Tilt);
                        // For the last layer, the grown length is also reported in
                        // ResultData.FreinLength.
                        if (idx == WallStructureRef.Reinforcing.Count - 1) WallStructureRef.ResultData.FreinLength = WallStructureRef.Reinforcing[idx].Lngth;
                    } while (FLineAB - FLeLocal < WallStructureRef.Geometry.MinEmbedmentLength);
                }
            }
            return FLineAB - FLeLocal;
        }
        /// <summary>
        /// Sets embedded length, confinement and pullout for every layer in index order; layers
        /// already handled can be lengthened again when MakeGridsEqualLength is on. The search
        /// compares Pullout with the Tmax stored on each layer, which CalcGridPressure writes. It
        /// ends by writing ResultData.FreinLength, which CalcGridPressure later passes to
        /// CalcReactions.
        /// </summary>
        public virtual void CalcPullout(WallStructure wallStructure)
        {
            double tempLen = 0.0;

            // The rho for the current mode is a divisor through tan in SetGridPastFp, so a zero
            // value is rejected before any layer is changed.
            if (wallStructure.Seismic.SeismicOn)
            {
                if (wallStructure.InternalEP.FRho_S == 0) throw new Exception("Internal rho is zero");
            }
            else
            {
                if (wallStructure.InternalEP.FRho == 0) throw new Exception("Internal rho is zero");
            }

            // Calc Pullout for each reinforcement
            for (int i = 0; i < wallStructure.Reinforcing.Count; i++)
            {
                // Set Grid length
                // If Surcharge of L = L - h cot(beta) - r0.  Reverse this calculation
                if (wallStructure.CalcMode == TCalcMode.cmNewCalc &&
                    wallStructure.Geometry.Batter + wallStructure.Geometry.Tilt < Util.Radians(20))
                {
                    // Below is the Standard way to calculate Le
                    if (!wallStructure.Reinforcing[i].Intermediate) wallStructure.Reinforcing[i].Le = SetGridPastFp(i);
                    // GetPastFp overwrites the value SetGridPastFp returned. The earlier call
                    // still matters because it may already have lengthened Lngth to meet
                    // MinEmbedmentLength. Intermediate layers in this branch also take Le from
                    // GetPastFp and get no LeLocal.
                    wallStructure.Reinforcing[i].Le = GetPastFp(i);
                    if (wallStructure.Reinforcing[i].Le < 0)
                    {
                        wallStructure.Reinforcing[i].Le = 0;
                    }
                }
                else  // This is for pinned reinforcement
                {
                    // Outside new-calc mode, or with Batter + Tilt at or above Util.Radians(20),
                    // intermediate layers get LeLocal and, unless on a block layer,
                    // LeLocalInFront; only LeLocal is clamped at zero.
                    if (!wallStructure.Reinforcing[i].Intermediate) wallStructure.Reinforcing[i].Le = GetPastFp(i);
                    else
                    {
                        wallStructure.Reinforcing[i].LeLocal = GetIntermediatePastFp(i);
                        if (!wallStructure.Reinforcing[i].IsOnBlockLayer) //check if this is LE for reinforcement what is not Boundary
                        {
                            wallStructure.Reinforcing[i].LeLocalInFront = GetIntermediateInFrontFp(i);
                        }
                        if (wallStructure.Reinforcing[i].LeLocal < 0)
                        {
                            wallStructure.Reinforcing[i].LeLocal = 0;
                        }
                    }
                }

                // tempLen keeps the running maximum length.
                if (wallStructure.CalcMode == TCalcMode.cmNewCalc && GlobalVar.Preferences.MakeGridsEqualLength)
                {
                    // tempLen is declared outside the layer loop, so it carries the largest length
                    // seen over all passes. Only layer i is set to it here, after its Le was
                    // already computed.
                    foreach (Reinforcing rein in wallStructure.Reinforcing)
                    {
                        if (rein.Lngth > tempLen) tempLen = rein.Lngth;
                        wallStructure.Reinforcing[i].Lngth = tempLen;
                    }
                }
                // When in analysis mode.  The reinforcing length is set from the length entered on the grid screen
                // Dont reset it here

                // Determine Vertical Effective Stress @ Reinforcement Level

                double Lconfinement = GetConfinement(i);
                // Stays 0 for non-intermediate layers, and GetPullout reads it only in its
                // intermediate branches.
                double LconfinementLocal = 0.0;
                if (wallStructure.Reinforcing[i].Intermediate) LconfinementLocal = GetintermediateConfinement(wallStructure, i);


                if (wallStructure.CalcMode == TCalcMode.cmNewCalc && wallStructure.Geometry.FixedLen == 0)
                {
                    // GetPullout sets Pullout (or SPullout in seismic runs) once. The loop then
                    // adds Increment and recomputes Le, confinement and Pullout with the static
                    // formula until the factor of safety is met. Example: confinement 50, tan Phi
                    // 0.577 and Ci 0.8 give Pullout ≈ 46.2. With Tmax 20 the ratio is 2.31, which
                    // already exceeds an IFoS.Pullout of 1.5, so no step is taken.
                    GetPullout(i, wallStructure, Lconfinement, LconfinementLocal);
                    while ((wallStructure.Reinforcing[i].Pullout / wallStructure.Reinforcing[i].Tmax) < wallStructure.IFoS.Pullout)
                    {
                        wallStructure.Reinforcing[i].Lngth = wallStructure.Reinforcing[i].Lngth + wallStructure.Geometry.Increment;
                        wallStructure.Reinforcing[i].Le = GetPastFp(i);
                        Lconfinement = GetConfinement(i);
                        wallStructure.Reinforcing[i].Pullout = 2 * Lconfinement * Math.Tan(wallStructure.InternalSoil.Phi) * wallStructure.Reinforcing[i].Ci;

                        if (i == wallStructure.Reinforcing.Count - 1) WallStructureRef.ResultData.FreinLength = wallStructure.Reinforcing[i].Lngth;

                        // Once a length exceeds twice Geometry.Ht, the search stops with a message
                        // box instead of looping on.
                        if (wallStructure.Reinforcing[i].Lngth > 2 * wallStructure.Geometry.Ht)
                        {
                            System.Windows.Forms.MessageBox.Show("Reinforcement lengths > 2 times the height, Check the data");
                            break;
                        }
                        // With MakeGridsEqualLength, every layer, including ones already
                        // processed, takes the new length.
                        if (!GlobalVar.Preferences.MakeGridsEqualLength) continue;

                        foreach (Reinforcing rein in wallStructure.Reinforcing)
                        {
                            rein.Lngth = wallStructure.Reinforcing[i].Lngth;
                        }
                    }
                }
                else
                {
                    // Analysis mode or a fixed length: pullout is computed once for the entered
                    // length, and CalcFrontPullout is also called for intermediate layers that are
                    // not on a block layer.
                    GetPullout(i, wallStructure, Lconfinement, LconfinementLocal);
                    if (WallStructureRef.Reinforcing[i].Intermediate && !WallStructureRef.Reinforcing[i].IsOnBlockLayer)
                    {
                        CalcFrontPullout(wallStructure, i);
                    }
                    // NormalPullout keeps the confinement value that was fed to GetPullout.
                    if (!WallStructureRef.Reinforcing[i].Intermediate) WallStructureRef.Reinforcing[i].NormalPullout = Lconfinement;
                    else WallStructureRef.Reinforcing[i].NormalPullout = LconfinementLocal;

                }
                // Negative results are floored at zero after either path.
                if (wallStructure.Reinforcing[i].Pullout < 0) wallStructure.Reinforcing[i].Pullout = 0;
                if (wallStructure.Reinforcing[i].SPullout < 0) wallStructure.Reinforcing[i].SPullout = 0;
            }

            // With equal lengths in new-calc mode the reported length is the largest; otherwise it
            // is the last layer's length.
            if (wallStructure.CalcMode == TCalcMode.cmNewCalc && GlobalVar.Preferences.MakeGridsEqualLength )
            {
                WallStructureRef.ResultData.FreinLength = wallStructure.Reinforcing.Max(r => r.Lngth);
            }
            else
            {
                WallStructureRef.ResultData.FreinLength = wallStructure.Reinforcing[wallStructure.Reinforcing.Count - 1].Lngth;
            }
        }

        /// <summary>
        /// Returns 0 for every input; the overload that takes a Reinforcing fills in the tension
        /// values.
        /// </summary>
        public virtual double CalcGridPressure(double height, bool seismic)
        {
            return 0;
        }

        /// <summary>
        /// Splits the tension of one layer into parts from the soil, water and surcharge forces in
        /// InternalEP, lets cohesion FPaC reduce them in a fixed order, and stores each part plus
        /// the totals Tmax and Tmax_po on the layer. A force F acting over height H becomes 2F/H ×
        /// cos(ResultAngle), the base ordinate of a triangle with area F. Example: FPa 30 over
        /// FLocalHeight 3 with ResultAngle 0 gives 20.
        /// </summary>
        public virtual void CalcGridPressure(double height, bool seismic, Reinforcing reinforcing)
        {
            // Figure Reaction Based on Elevation input, Slope and water Criteria.
            CalcReactions(height, WallStructureRef.ResultData.FreinLength);

            // Find dominant Height for water
            double FLocalHeight = 0.0;
            double FLocalHeight2 = 0.0;
            double localW2 = 0.0;
            // With water at the back, FLocalHeight is Ht − W_ElevBack.Y capped at
            // InternalEP.FLocalHeight, and FLocalHeight2 is the remainder below it. Within 0.001
            // of the full height, FLocalHeight2 stays 0. Example: Ht 6, water at 2 and
            // FLocalHeight 5 give 4 and 1.
            if (WallStructureRef.Geometry.Water && WallStructureRef.GeoPts.W_ElevBack.Y > 0)
            {
                if (WallStructureRef.Geometry.Ht - WallStructureRef.GeoPts.W_ElevBack.Y <= WallStructureRef.InternalEP.FLocalHeight) FLocalHeight = WallStructureRef.Geometry.Ht - WallStructureRef.GeoPts.W_ElevBack.Y;
                else FLocalHeight = WallStructureRef.InternalEP.FLocalHeight;
                if (Math.Abs(FLocalHeight - WallStructureRef.InternalEP.FLocalHeight) < 0.001)
                {
                    FLocalHeight2 = 0.0;
                    localW2 = 0.0;
                }
                else
                {
                    FLocalHeight2 = WallStructureRef.InternalEP.FLocalHeight - FLocalHeight;
                    localW2 = FLocalHeight2;  //used for the stabilizing forces under the water for bouyancy effects
                }
            }
            if (!seismic)
            {
                // Cohesion is applied only when the net thrust (FPa counted twice, FPaC
                // subtracted) divided by FLocalHeight is positive; otherwise the else branch
                // builds the parts with no cohesion deduction.
                if ((2 * WallStructureRef.InternalEP.FPa + WallStructureRef.InternalEP.FPaS + WallStructureRef.InternalEP.FPaS2 + WallStructureRef.InternalEP.FPaSD + WallStructureRef.InternalEP.FPaSUniform - WallStructureRef.InternalEP.FPaC) / WallStructureRef.InternalEP.FLocalHeight > 0)
                {
                    // LFPa starts as the cohesion ordinate and is carried through each later step
                    // as the cohesion still left to subtract.
                    double LFPa = WallStructureRef.InternalEP.FPaC / WallStructureRef.InternalEP.FLocalHeight * Math.Cos(WallStructureRef.InternalEP.ResultAngle);
                    reinforcing.Tmax_PaC = LFPa;

                    Tuple<double, double> LRes1 = new Tuple<double, double>(0.0, 0.0);
                    if (!WallStructureRef.Geometry.Water || (WallStructureRef.Geometry.Water && WallStructureRef.GeoPts.W_ElevBack.Y <= 0))
                    {
                        // Item1 is stored as the soil part, and Item2 replaces LFPa for the
                        // surcharge steps.
                        LRes1 = CheckCohesionEP(WallStructureRef.InternalEP.FPa, LFPa);
                        reinforcing.Tmax_Pa = LRes1.Item1;
                        LFPa = LRes1.Item2;
                        reinforcing.Tmax_Paw1 = 0.0;
                        reinforcing.Tmax_Paw2 = 0.0;
                        reinforcing.Tmax_Paw3 = 0.0;
                    }
                    else
                    {
                        // With FLocalHeight2 at 0 only Tmax_Paw1 applies, with cohesion taken
                        // straight off it. If that goes negative, the part is zeroed and the
                        // remaining cohesion is cut by the gross Paw1 ordinate.
                        if (FLocalHeight2 == 0)
                        {
                            reinforcing.Tmax_Paw1 = 2 * WallStructureRef.InternalEP.FPaw1 / FLocalHeight * Math.Cos(WallStructureRef.InternalEP.ResultAngle) - LFPa;
                            reinforcing.Tmax_Paw2 = 0.0;
                            reinforcing.Tmax_Paw3 = 0.0;
                            if (reinforcing.Tmax_Paw1 < 0)
                            {
                                reinforcing.Tmax_Paw1 = 0.0;
                                LFPa -= 2 * WallStructureRef.InternalEP.FPaw1 / FLocalHeight * Math.Cos(WallStructureRef.InternalEP.ResultAngle);
                                if (LFPa < 0) LFPa = 0.0;
                            }
                        }
                        else
                        {
                            reinforcing.Tmax_Paw1 = 2 * WallStructureRef.InternalEP.FPaw1 / FLocalHeight * Math.Cos(WallStructureRef.InternalEP.ResultAngle) - LFPa;   //guess the same distribution across the wall even though local height is a bit different
                            reinforcing.Tmax_Paw2 = reinforcing.Tmax_Paw1;//guess the same as above
                            // The submerged part uses its own height, FLocalHeight2, as the base
                            // of its triangle; FPaw3 less the dry overburden FPaw2 is that part.
                            reinforcing.Tmax_Paw3 = 2 * (WallStructureRef.InternalEP.FPaw3 - WallStructureRef.InternalEP.FPaw2) / FLocalHeight2 * Math.Cos(WallStructureRef.InternalEP.ResultAngle) - LFPa;
                        }

                        if (reinforcing.Tmax_Paw1 < 0)
                        {
                            reinforcing.Tmax_Paw1 = 0.0;
                            LFPa -= (2 * WallStructureRef.InternalEP.FPaw1 / FLocalHeight) * Math.Cos(WallStructureRef.InternalEP.ResultAngle);
                            if (LFPa < 0) LFPa = 0.0;
                        }

                        // With a height below the water, the Paw1 part plus the gross Paw3
                        // ordinate is taken off the cohesion; without one, any positive Paw1 part
                        // uses up all cohesion.
                        if (FLocalHeight2 > 0)
                            LFPa -= (reinforcing.Tmax_Paw1 + 2 * WallStructureRef.InternalEP.FPaw3 / FLocalHeight2 * Math.Cos(WallStructureRef.InternalEP.ResultAngle));
                        else
                        {
                            if (reinforcing.Tmax_Paw1 > 0) LFPa = 0.0;
                        }
                        if (LFPa < 0) LFPa = 0.0;

                        if (reinforcing.Tmax_Paw3 < 0)
                        {
                            reinforcing.Tmax_Paw3 = 0.0;
                            LFPa -= reinforcing.Tmax_Paw3;
                            if (LFPa < 0) LFPa = 0.0;
                        }
                    }
                    // Surcharge parts are taken in the order FPaS, FPaS2, FPaSD, FPaSUniform, each
                    // using the cohesion the earlier ones left, so reordering these calls changes
                    // which parts get reduced.
                    LRes1 = CheckCohesionSurchargeLoads(WallStructureRef.InternalEP.FPaS, LFPa);
                    reinforcing.Tmax_Pasll = LRes1.Item1;
                    LFPa = LRes1.Item2;

                    LRes1 = CheckCohesionSurchargeLoads(WallStructureRef.InternalEP.FPaS2, LFPa);
                    reinforcing.Tmax_Pasll2 = LRes1.Item1;
                    LFPa = LRes1.Item2;

                    LRes1 = CheckCohesionSurchargeLoads(WallStructureRef.InternalEP.FPaSD, LFPa);
                    reinforcing.Tmax_Pasdl = LRes1.Item1;
                    LFPa = LRes1.Item2;

                    LRes1 = CheckCohesionSurchargeLoads(WallStructureRef.InternalEP.FPaSUniform, LFPa);
                    reinforcing.Tmax_PasUnformdl = LRes1.Item1;
                    LFPa = LRes1.Item2;

                    // The first else pairs with the Tmax_Paw3 test and the second with the water
                    // test. Tmax_po is Tmax without Tmax_Pasll and Tmax_Pasll2, and Tmax_Paw3 is
                    // added only when positive.
                    if (WallStructureRef.Geometry.Water && WallStructureRef.GeoPts.W_ElevBack.Y > 0)
                        if (reinforcing.Tmax_Paw3 <= 0)
                        {
                            reinforcing.Tmax = reinforcing.Tmax_Paw1 + reinforcing.Tmax_Pasll + reinforcing.Tmax_Pasll2 + reinforcing.Tmax_Pasdl + reinforcing.Tmax_PasUnformdl;
                            reinforcing.Tmax_po = reinforcing.Tmax_Paw1 + reinforcing.Tmax_Pasdl + reinforcing.Tmax_PasUnformdl;
                        }
                        else
                        {
                            reinforcing.Tmax = reinforcing.Tmax_Paw1 + reinforcing.Tmax_Paw3 + reinforcing.Tmax_Pasll + reinforcing.Tmax_Pasll2 + reinforcing.Tmax_Pasdl + reinforcing.Tmax_PasUnformdl;
                            reinforcing.Tmax_po = reinforcing.Tmax_Paw1 + reinforcing.Tmax_Paw3 + reinforcing.Tmax_Pasdl + reinforcing.Tmax_PasUnformdl;
                        }
                    else
                    {
                        reinforcing.Tmax = reinforcing.Tmax_Pa + reinforcing.Tmax_Pasll + reinforcing.Tmax_Pasll2 + reinforcing.Tmax_Pasdl + reinforcing.Tmax_PasUnformdl;
                        reinforcing.Tmax_po = reinforcing.Tmax_Pa + reinforcing.Tmax_Pasdl + reinforcing.Tmax_PasUnformdl;
                    }
                }
                else
                {
                    // No cohesion deduction here: each part is the full 2F/H ordinate.
                    if (!WallStructureRef.Geometry.Water || (WallStructureRef.Geometry.Water && WallStructureRef.GeoPts.W_ElevBack.Y <= 0))
                    {
                        if(WallStructureRef.InternalEP.FPa >= 0) reinforcing.Tmax_Pa = 2 * WallStructureRef.InternalEP.FPa / WallStructureRef.InternalEP.FLocalHeight * Math.Cos(WallStructureRef.InternalEP.ResultAngle);
                    }
                    else
                    {
                        reinforcing.Tmax_Pa = 0.0;

                        if (FLocalHeight2 == 0)
                        {
                            reinforcing.Tmax_Paw1 = 2.0 * WallStructureRef.InternalEP.FPaw1 / FLocalHeight * Math.Cos(WallStructureRef.InternalEP.ResultAngle);
                            reinforcing.Tmax_Paw2 = 0.0;
                            reinforcing.Tmax_Paw3 = 0.0;
                        }
                        else
                        {
                            if (FLocalHeight > 0) reinforcing.Tmax_Paw1 = 2.0 * WallStructureRef.InternalEP.FPaw1 / FLocalHeight * Math.Cos(WallStructureRef.InternalEP.ResultAngle);
                            else reinforcing.Tmax_Paw1 = 0.0;  //avoid div by zero, really should not happen because LocalHeight should be zero too for this case.

                            reinforcing.Tmax_Paw2 = reinforcing.Tmax_Paw1;
                            // Here Tmax_Paw3 builds on Tmax_Paw1, and the totals below also add
                            // Tmax_Paw2, which the cohesion branch leaves out.
                            reinforcing.Tmax_Paw3 = reinforcing.Tmax_Paw1 + 2 * WallStructureRef.InternalEP.FPaw3 / FLocalHeight2 * Math.Cos(WallStructureRef.InternalEP.ResultAngle);
                        }
                        // Surcharge parts are zeroed in this branch.
                        reinforcing.Tmax_Pasll = 0.0;
                        reinforcing.Tmax_Pasll2 = 0.0;
                        reinforcing.Tmax_Pasdl = 0.0;
                        reinforcing.Tmax_PasUnformdl = 0.0;

                        if (WallStructureRef.Geometry.Water && WallStructureRef.GeoPts.W_ElevBack.Y > 0)
                        {
                            reinforcing.Tmax = reinforcing.Tmax_Paw1 + reinforcing.Tmax_Paw2 + reinforcing.Tmax_Paw3 + reinforcing.Tmax_Pasll + reinforcing.Tmax_Pasll2 + reinforcing.Tmax_Pasdl + reinforcing.Tmax_PasUnformdl;
                            reinforcing.Tmax_po = reinforcing.Tmax_Paw1 + reinforcing.Tmax_Paw2 + reinforcing.Tmax_Paw3 + reinforcing.Tmax_Pasdl + reinforcing.Tmax_PasUnformdl;
                        }
                        else
                        {
                            reinforcing.Tmax = reinforcing.Tmax_Pa + reinforcing.Tmax_Pasll + reinforcing.Tmax_Pasll2 + reinforcing.Tmax_Pasdl + reinforcing.Tmax_PasUnformdl;
                            reinforcing.Tmax_po = reinforcing.Tmax_Pa + reinforcing.Tmax_Pasdl + reinforcing.Tmax_PasUnformdl;
                        }
                    }
                }
            }
            // seismic
            if (seismic)
            {
                // The seismic pass computes no parts itself. Srs_cn sums the Tmax_Pa, Tmax_Pasdl
                // and Tmax_PasUnformdl values already on this layer, so a static call for the same
                // layer must come first for them to be current.
                reinforcing.Srs_cn = reinforcing.Tmax_Pa + reinforcing.Tmax_Pasdl + reinforcing.Tmax_PasUnformdl;
            }
        }

        //! -pass in the confinement value so we can reuse this in other areas
        private void GetPullout(int i, WallStructure wallStructure, double n, double nLocal)
        {
            // Pullout resistance is 2 × confinement × tan(Phi) × Ci, with the 2 covering both
            // faces of the reinforcement; n is used for normal layers and nLocal for intermediate
            // ones. A non-positive n only zeroes Pullout and leaves SPullout and LocalPullout as
            // they were. Example: n 40, tan Phi 0.6 and Ci 0.9 give 43.2.
            if (n <= 0)
            {
                wallStructure.Reinforcing[i].Pullout = 0.0;
            }
            else
            {
                if (wallStructure.Seismic.SeismicOn)
                {
                    wallStructure.Reinforcing[i].SPullout = 2 * n * Math.Tan(wallStructure.InternalSoil.Phi) * wallStructure.Reinforcing[i].Ci;
                    // SpulloutIntermediate is not set for indices 0 and 1.
                    if (i > 1 && wallStructure.Reinforcing[i].Intermediate) // Check intermediate spullout as it could be the weakest, also top reinforcement is never intermediate (spullout at top does not exist)
                    {
                        wallStructure.Reinforcing[i].SpulloutIntermediate = 2 * nLocal * Math.Tan(wallStructure.InternalSoil.Phi) * wallStructure.Reinforcing[i].Ci;
                    }
                }
                else
                {
                    if (!wallStructure.Reinforcing[i].Intermediate)
                    {
                        wallStructure.Reinforcing[i].Pullout = 2 * n * Math.Tan(wallStructure.InternalSoil.Phi) * wallStructure.Reinforcing[i].Ci;
                        // Raising Tmax to 1 keeps the Pullout/Tmax ratio in CalcPullout finite and
                        // of the same sign as Pullout.
                        if (wallStructure.Reinforcing[i].Tmax <= 0)
                        {
                            wallStructure.Reinforcing[i].Tmax = 1;
                        }
                    }
                    else // intermediate reinforcement, only the back portion has pullout
                    {
                        wallStructure.Reinforcing[i].LocalPullout = 2 * nLocal * Math.Tan(wallStructure.InternalSoil.Phi) * wallStructure.Reinforcing[i].Ci;
                        // A LocalPullout at or below zero is raised to 1.
                        if (wallStructure.Reinforcing[i].LocalPullout <= 0)
                        {
                            wallStructure.Reinforcing[i].LocalPullout = 1;
                        }
                    }
                }
            }

        }
    }
}
