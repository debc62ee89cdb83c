/*
 * Runs the internal and local stability checks for a reinforced wall, all reading and writing the
 * shared WallStructureRef model and the GlobalVar preferences. CalcSlidingRein is the main driver.
 * For each non-intermediate layer it calls CalcReactions at that layer's elevation and length,
 * then builds a resisting force from GetNormal, GetShear and GetBaseShear. It weighs this against
 * the horizontal earth, surcharge and water forces and, in new-calc mode, lengthens reinforcement
 * until the target ratio is met. The other methods compute pullout, face shear and bending ratios
 * between layers, seismic external ratios and a mechanical height. CalcStabilityOfTopOfWall reruns
 * the gravity chain on the part above the first layer, and the cohesion helpers split a pressure
 * into a net value and a cohesion surplus.
 */
using System;
using System.Windows.Forms;
using CydaZo.Routines;

namespace CydaZo
{
    //======================================================================================================================
    //========================================= REINFORCED DESIGN OBJECT ==================================================

    public partial class ReinforcedDesign : GravityDesign
    {
        //======================================================================================================================

        /// <summary>
        /// Gets the normal.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <returns></returns>
        public virtual double GetNormal(int index)
        {
            // Each ea term becomes the vertical component (sine of ResultAngle) of one earth or
            // surcharge resultant; the water resultants replace FPa only when water is on and the
            // back water elevation is strictly above zero.
            double ea = 0;
            double eaS = 0;
            double eaS2 = 0;
            double eaSD = 0;
            double eaSUniform = 0;

            // The base normal force is the sum of weight slots 2 through 6; slot 1 is added
            // further down only when face shear is excluded.
            double weight=WallStructureRef.ResultData.Weight[2] + WallStructureRef.ResultData.Weight[3] +
                          WallStructureRef.ResultData.Weight[4] + WallStructureRef.ResultData.Weight[5] +
                          WallStructureRef.ResultData.Weight[6];

            //for water, use the water weight.
            if (WallStructureRef.Geometry.Water && WallStructureRef.GeoPts.W_ElevBack.Y > 0) ea = (WallStructureRef.ExternalEP.FPaw1 + WallStructureRef.ExternalEP.FPaw2 + WallStructureRef.ExternalEP.FPaw3) * Math.Sin(WallStructureRef.ExternalEP.ResultAngle);
            else
                ea = WallStructureRef.ExternalEP.FPa * Math.Sin(WallStructureRef.ExternalEP.ResultAngle);

            // Each surcharge resultant is turned into its vertical component with the same
            // ResultAngle used for the earth force.
            eaS = WallStructureRef.ExternalEP.FPaS * Math.Sin(WallStructureRef.ExternalEP.ResultAngle);
            eaS2 = WallStructureRef.ExternalEP.FPaS2 * Math.Sin(WallStructureRef.ExternalEP.ResultAngle);
            eaSD = WallStructureRef.ExternalEP.FPaSD * Math.Sin(WallStructureRef.ExternalEP.ResultAngle);
            eaSUniform = WallStructureRef.ExternalEP.FPaSUniform * Math.Sin(WallStructureRef.ExternalEP.ResultAngle);

            // The vertical components of the earth and surcharge forces add to the normal force
            // unless the section says they must be taken as zero.
            if (!Section.NCMAVerticalForceZero) weight += ea + eaS + eaS2 + eaSD + eaSUniform;

            // When face shear is excluded, CalcSlidingRein adds no GetShear term, so the face
            // weight in slot 1 is counted in the normal force instead.
            if (GlobalVar.Preferences.ExcludeFaceShear) weight += WallStructureRef.ResultData.Weight[1];

                // length2 extends the layer length by the horizontal setback that batter plus tilt
                // produce over this depth; e.g. length 4, depth 2 and a combined angle of 0.1 rad
                // give 4 + 2·0.1003 ≈ 4.2007.
                double depth = WallStructureRef.Geometry.DesignHt - GetDepth(WallStructureRef.Geometry.Ht, WallStructureRef.Reinforcing[index].ReinOrigin.Y);
                double length2 = WallStructureRef.Reinforcing[index].Lngth + depth * Math.Tan(WallStructureRef.Geometry.Batter + WallStructureRef.Geometry.Tilt);

                // With no positive dead load the surcharge strip adds nothing, so the weight is
                // returned at once.
                if (!(WallStructureRef.Geometry.DeadLoad > 0)) return weight;

                // Both edges of the dead load strip are clamped to length2; e.g. DLOffset.X 1,
                // DLWidth.X 3 and length2 2.5 give 1 and 2.5, so 1.5·DeadLoad is added. An offset
                // at or beyond length2 leaves nothing to add.
                double offset = (WallStructureRef.GeoPts.DLOffset.X < length2) ? WallStructureRef.GeoPts.DLOffset.X : length2;
                double width = (length2 > WallStructureRef.GeoPts.DLWidth.X) ? WallStructureRef.GeoPts.DLWidth.X : length2;

                if (width - offset > 0)
                    weight += (width - offset) * WallStructureRef.Geometry.DeadLoad;
            return weight;
        }

        //=====================================================================================================================

        /// <summary>
        /// Calculate the Intermediate Pullout
        /// </summary>
        /// <param name="wallStructure"></param>
        /// <param name="idx"></param>
        /// <exception cref="System.Exception">Internal rho is zero</exception>
        public virtual void CalcFrontPullout(WallStructure wallStructure, int idx)
        {
            // The internal rho for the active case (seismic or static) must be nonzero; otherwise
            // a plain Exception stops the calculation before any layer field is written.
            if (wallStructure.Seismic.SeismicOn)
            {
                if (wallStructure.InternalEP.FRho_S == 0)
                {
                    throw new Exception("Internal rho is zero");
                }
            }
            else
            {
                if (wallStructure.InternalEP.FRho == 0)
                {
                    throw new Exception("Internal rho is zero");
                }
            }

            // The in-front embedment length comes from GetIntermediateInFrontFp and is floored at
            // zero.
            wallStructure.Reinforcing[idx].LeLocalInFront = GetIntermediateInFrontFp(idx);

            if (wallStructure.Reinforcing[idx].LeLocalInFront < 0)
                wallStructure.Reinforcing[idx].LeLocalInFront = 0;

            var confinement = 0d;

            confinement = GetintermediateConfinement(wallStructure, idx);

            // Local pullout is 2·confinement·tan(phi)·Ci; e.g. confinement 10, tan(phi) 0.577 and
            // Ci 0.8 give about 9.24. A result of zero or less is replaced by 1.
            wallStructure.Reinforcing[idx].LocalPullout = 2 * confinement * Math.Tan(wallStructure.InternalSoil.Phi) * wallStructure.Reinforcing[idx].Ci;

            if (wallStructure.Reinforcing[idx].LocalPullout <= 0)
                wallStructure.Reinforcing[idx].LocalPullout = 1;

            
            // NormalPullout keeps the raw confinement, and a negative value is then floored at
            // zero.
            WallStructureRef.Reinforcing[idx].NormalPullout = confinement;
            
            if (wallStructure.Reinforcing[idx].NormalPullout < 0)
                wallStructure.Reinforcing[idx].NormalPullout = 0;

            // SPullout is not computed here, only floored at zero.
            if (wallStructure.Reinforcing[idx].SPullout < 0)
                wallStructure.Reinforcing[idx].SPullout = 0;
        }

        //=====================================================================================================================

        public virtual void GetDrivingForces(double depth, double lngth)
        {
            // Driving forces are delegated entirely to CalcExtGridPressure for the given depth and
            // length.
            CalcExtGridPressure(depth, lngth);
        }

        //=====================================================================================================================

        /// <summary>
        /// Calculates the sliding reinforcement.
        /// </summary>
        /// <returns></returns>
        public virtual bool CalcSlidingRein()
        {
            // factor, eaS2 and outValue hold the horizontal components of the FPaS, FPaS2 and
            // FPaSUniform surcharge resultants.
            double confinement;
            double factor = 0;
            double eaS2 = 0;
            double outValue;

            // With no reinforcement the loop is skipped, minimum stays at 1000, and the result is
            // simply 1000 compared against IFoS.Sliding.
            if (WallStructureRef.Reinforcing.Count > 0)
            {
                double eaS = 0;
                double eaC = 0;
                double ffaCy = 0;
                double waterForce = 0;

                // Layers are visited from the last index to the first.
                for (var i = WallStructureRef.Reinforcing.Count - 1; i >= 0; i--)
                {
                    // Intermediate layers get a fixed ratio of 100 and are not checked for
                    // sliding. They still take part in the minimum scan at the end.
                    if (WallStructureRef.Reinforcing[i].Intermediate)
                    {
                        WallStructureRef.Reinforcing[i].OFoS.SlidingRein = 100;
                        continue;
                    }

                    // In new-calc mode a layer shorter than the current FreinLength is first
                    // raised to it.
                    if (WallStructureRef.CalcMode == TCalcMode.cmNewCalc)
                        if (WallStructureRef.Reinforcing[i].Lngth < WallStructureRef.ResultData.FreinLength)
                            WallStructureRef.Reinforcing[i].Lngth = WallStructureRef.ResultData.FreinLength;

                    // CalcReactions runs for this layer's elevation and length before the normal
                    // force and the ExternalEP terms below are read.
                    CalcReactions(WallStructureRef.Reinforcing[i].ReinOrigin.Y, WallStructureRef.Reinforcing[i].Lngth);

                    //check to do with the reinforcing's normal force including the surcharges, surcharge factor & normal force.
                    double normalForce = GetNormal(i);
                    // The resisting force mixes two friction paths weighted by Rc:
                    // Rc·N·tan(phi)·Cd plus (1−Rc)·N·tan(phi). For example N 50, tan(phi) 0.6, Rc
                    // 0.8 and Cd 0.9 give 21.6 + 6 = 27.6.
                    confinement = WallStructureRef.Reinforcing[i].Rc * normalForce * Math.Tan(WallStructureRef.InternalSoil.Phi) * WallStructureRef.Reinforcing[i].Cd;
                    confinement += (1 - WallStructureRef.Reinforcing[i].Rc) * normalForce * Math.Tan(WallStructureRef.InternalSoil.Phi);

                    if (!GlobalVar.Preferences.ExcludeFaceShear)
                    {
                        // Face shear is added but capped at the base shear capacity.
                        confinement += Math.Min(GetShear(i), GetBaseShear());
                    }

                    //for water, use the water vertical.
                    if (WallStructureRef.Geometry.Water && WallStructureRef.GeoPts.W_ElevBack.Y >= 0)
                    {
                        // The horizontal components use the cosine of ResultAngle, and the water
                        // drive and water resultant forces are added as an extra driving term.
                        eaS = (WallStructureRef.ExternalEP.FPaw1 + WallStructureRef.ExternalEP.FPaw2 + WallStructureRef.ExternalEP.FPaw3) * Math.Cos(WallStructureRef.ExternalEP.ResultAngle);
                        waterForce = WallStructureRef.ExternalEP.FPwd + WallStructureRef.ExternalEP.FPwr;
                    }
                    else
                        eaS = WallStructureRef.ExternalEP.FPa * Math.Cos(WallStructureRef.ExternalEP.ResultAngle);

                    // These are the horizontal components of the remaining surcharge and cohesion
                    // resultants.
                    factor = WallStructureRef.ExternalEP.FPaS * Math.Cos(WallStructureRef.ExternalEP.ResultAngle);
                    eaS2 = WallStructureRef.ExternalEP.FPaS2 * Math.Cos(WallStructureRef.ExternalEP.ResultAngle);
                    eaC = WallStructureRef.ExternalEP.FPaSD * Math.Cos(WallStructureRef.ExternalEP.ResultAngle);
                    ffaCy = WallStructureRef.ExternalEP.FPaC * Math.Cos(WallStructureRef.ExternalEP.ResultAngle);

                    //assume the same for the surcharge uniform load.
                    outValue = WallStructureRef.ExternalEP.FPaSUniform * Math.Cos(WallStructureRef.ExternalEP.ResultAngle);

                    // The driving force sums the horizontal earth, surcharge and water terms and
                    // subtracts the cohesion term FPaC.
                    var fpwr = eaS + factor + eaS2 + eaC - ffaCy + outValue + waterForce;
                    // Automatic lengthening runs only when no fixed length is set (FixedLen about
                    // zero), the mode is new-calc and the driving force is positive. It repeats
                    // until resisting over driving reaches IFoS.Sliding; e.g. 27.6/20 = 1.38
                    // against a target of 1.5 triggers another increment.
                    if (Math.Abs(WallStructureRef.Geometry.FixedLen) < 0.001)
                        if (WallStructureRef.CalcMode == TCalcMode.cmNewCalc)
                            if (fpwr > 0)
                                while (confinement / fpwr < WallStructureRef.IFoS.Sliding)
                                {
                                    // This layer grows by one increment. LengthenReinforcing may
                                    // also raise FreinLength and every shorter layer when equal
                                    // grid lengths are preferred.
                                    WallStructureRef.Reinforcing[i].Lngth += WallStructureRef.Geometry.Increment;
                                    LengthenReinforcing(i, WallStructureRef.Geometry.Increment);

                                    // Lengthening stops once the layer or FreinLength passes four
                                    // times the wall height. The user is told, and false is
                                    // returned with the longer lengths left in place.
                                    if (WallStructureRef.ResultData.FreinLength > 4 * WallStructureRef.Geometry.Ht || WallStructureRef.Reinforcing[i].Lngth > 4 * WallStructureRef.Geometry.Ht)
                                    {
                                        MessageBox.Show("Length exceeds 4 x height, aborting calculation");
                                        return false;
                                    }

                                    // Reactions, normal force and driving terms are recomputed for
                                    // the new length before the loop condition is tested again.
                                    CalcReactions(WallStructureRef.Reinforcing[i].ReinOrigin.Y, WallStructureRef.Reinforcing[i].Lngth);

                                    //check to do with the reinforcing's normal force including the surcharges, surcharge factor & normal force.
                                    normalForce = GetNormal(i);
                                    confinement = WallStructureRef.Reinforcing[i].Rc * normalForce *
                                           Math.Tan(WallStructureRef.InternalSoil.Phi) * WallStructureRef.Reinforcing[i].Cd;

                                    confinement += (1 - WallStructureRef.Reinforcing[i].Rc) * normalForce *
                                           Math.Tan(WallStructureRef.InternalSoil.Phi);

                                    if (!GlobalVar.Preferences.ExcludeFaceShear)
                                    {
                                        confinement += GetShear(i);
                                    }

                                    //for water, use the water vertical.
                                    if (WallStructureRef.Geometry.Water && WallStructureRef.GeoPts.W_ElevBack.Y >= 0)
                                    {
                                        eaS = (WallStructureRef.ExternalEP.FPaw1 + WallStructureRef.ExternalEP.FPaw2 + WallStructureRef.ExternalEP.FPaw3) * Math.Cos(WallStructureRef.ExternalEP.ResultAngle);
                                        waterForce = WallStructureRef.ExternalEP.FPwd + WallStructureRef.ExternalEP.FPwr;
                                    }
                                    else
                                        eaS = WallStructureRef.ExternalEP.FPa * Math.Cos(WallStructureRef.ExternalEP.ResultAngle);

                                    factor = WallStructureRef.ExternalEP.FPaS * Math.Cos(WallStructureRef.ExternalEP.ResultAngle);
                                    eaS2 = WallStructureRef.ExternalEP.FPaS2 * Math.Cos(WallStructureRef.ExternalEP.ResultAngle);
                                    eaC = WallStructureRef.ExternalEP.FPaSD * Math.Cos(WallStructureRef.ExternalEP.ResultAngle);
                                    ffaCy = WallStructureRef.ExternalEP.FPaC * Math.Cos(WallStructureRef.ExternalEP.ResultAngle);

                                    //assume the same for the surcharge uniform load.
                                    outValue = WallStructureRef.ExternalEP.FPaSUniform * Math.Cos(WallStructureRef.ExternalEP.ResultAngle);

                                    fpwr = eaS + factor + eaS2 + eaC - ffaCy + outValue + waterForce;
                                }

                    //check to do with the reinforcing's normal force including the surcharges, surcharge factor & normal force.
                    normalForce = GetNormal(i);
                    // After any lengthening, the normal and resisting force are rebuilt from
                    // scratch for the layer's final length, and face shear is added again after
                    // the results are stored.
                    confinement = WallStructureRef.Reinforcing[i].Rc * normalForce * Math.Tan(WallStructureRef.InternalSoil.Phi) *
                           WallStructureRef.Reinforcing[i].Cd;
                    confinement += (1 - WallStructureRef.Reinforcing[i].Rc) * normalForce * Math.Tan(WallStructureRef.InternalSoil.Phi);

                    //for water, use the water vertical.
                    if (WallStructureRef.Geometry.Water && WallStructureRef.GeoPts.W_ElevBack.Y >= 0)
                    {
                        // The driving terms are re-derived as well, so the values stored on the
                        // layer match the final length.
                        eaS = (WallStructureRef.ExternalEP.FPaw1 + WallStructureRef.ExternalEP.FPaw2 + WallStructureRef.ExternalEP.FPaw3) * Math.Cos(WallStructureRef.ExternalEP.ResultAngle);
                        waterForce = WallStructureRef.ExternalEP.FPwd + WallStructureRef.ExternalEP.FPwr;
                    }
                    else
                        eaS = WallStructureRef.ExternalEP.FPa * Math.Cos(WallStructureRef.ExternalEP.ResultAngle);

                    factor = WallStructureRef.ExternalEP.FPaS * Math.Cos(WallStructureRef.ExternalEP.ResultAngle);
                    eaS2 = WallStructureRef.ExternalEP.FPaS2 * Math.Cos(WallStructureRef.ExternalEP.ResultAngle);
                    eaC = WallStructureRef.ExternalEP.FPaSD * Math.Cos(WallStructureRef.ExternalEP.ResultAngle);
                    ffaCy = WallStructureRef.ExternalEP.FPaC * Math.Cos(WallStructureRef.ExternalEP.ResultAngle);

                    //assume the same for the surcharge uniform load.
                    outValue = WallStructureRef.ExternalEP.FPaSUniform * Math.Cos(WallStructureRef.ExternalEP.ResultAngle);

                    fpwr = eaS + factor + eaS2 + eaC - ffaCy + outValue + waterForce;

                    // Each horizontal component is stored on the layer so the report can show how
                    // the driving force was built up.
                    WallStructureRef.Reinforcing[i].PaExt = eaS;
                    WallStructureRef.Reinforcing[i].PqExt = factor;
                    WallStructureRef.Reinforcing[i].Pq2Ext = eaS2;
                    WallStructureRef.Reinforcing[i].PqdExt = eaC;
                    WallStructureRef.Reinforcing[i].PacExt = ffaCy;
                    WallStructureRef.Reinforcing[i].PqUniformExt = outValue;
                    WallStructureRef.Reinforcing[i].FDriving = fpwr;
                    // The stored FaceShear is the uncapped GetShear value, while the resisting
                    // force below uses the value capped by GetBaseShear.
                    WallStructureRef.Reinforcing[i].FaceShear = GetShear(i);
                    WallStructureRef.Reinforcing[i].NormalSliding = normalForce;

                    if (!GlobalVar.Preferences.ExcludeFaceShear)
                    {
                        // Face shear is added after NormalSliding is stored, so FRresisting
                        // includes it but the normal force does not.
                        confinement += Math.Min(GetShear(i), GetBaseShear());
                    }

                    // A negative ratio is shown as 1000. A positive resisting force over zero
                    // driving gives infinity, which the minimum scan never selects because it is
                    // not below 1000.
                    WallStructureRef.Reinforcing[i].FRresisting = confinement;
                    WallStructureRef.Reinforcing[i].OFoS.SlidingRein = confinement / fpwr;
                    if (WallStructureRef.Reinforcing[i].OFoS.SlidingRein < 0)
                        WallStructureRef.Reinforcing[i].OFoS.SlidingRein = 1000;
                    // The seismic ratio adds the horizontal component of FPae to the driving force
                    // and keeps the static resisting force.
                    if (WallStructureRef.Seismic.SeismicOn)
                    {
                        fpwr += WallStructureRef.ExternalEP.FPae * Math.Cos(WallStructureRef.ExternalEP.ResultAngle);

                        WallStructureRef.Reinforcing[i].SeisOFoS.SlidingRein = confinement / fpwr;
                        if (WallStructureRef.Reinforcing[i].SeisOFoS.SlidingRein < 0)
                            WallStructureRef.Reinforcing[i].SeisOFoS.SlidingRein = 1000;
                    }
                }//for
            }

            // 1000 stands in for an unbounded ratio, and every layer, intermediates at 100
            // included, is compared against it.
            var minimum = 1000.0; //setting infinity to 1000

            foreach (var reinforcing in WallStructureRef.Reinforcing)
            {
                if (reinforcing.OFoS.SlidingRein < minimum)
                    minimum = reinforcing.OFoS.SlidingRein;
            }

            // The check passes only if the weakest layer's static sliding ratio meets
            // IFoS.Sliding.
            return minimum >= WallStructureRef.IFoS.Sliding;
        }

        //=====================================================================================================================

        /// <summary>
        /// Gets the shear.
        /// </summary>
        /// <param name="i">The i.</param>
        /// <returns></returns>
        public virtual double GetShear(int i)
        {
            // Shear capacity is a linear law, normal·tan(Slope) + Intercept_M, with the normal
            // capped at MaxNormal_M. The cap is chosen by comparing Vert[1] alone, and tan(0)
            // removes the uncapped term. E.g. Vert 10 + 20, tan(Slope) 0.5, intercept 2: MaxNormal
            // 25 gives 30·0.5 + 2 = 17, while MaxNormal 15 gives 15·0.5 + 2 = 9.5.
            double value;

            if (WallStructureRef.ResultData.Vert[1] > WallStructureRef.Reinforcing[i].ShearRec.MaxNormal_M)
                value = (WallStructureRef.ResultData.Vert[0] + WallStructureRef.ResultData.Vert[1]) * Math.Tan(0) + (WallStructureRef.Reinforcing[i].ShearRec.MaxNormal_M * Math.Tan(WallStructureRef.Reinforcing[i].ShearRec.Slope) + WallStructureRef.Reinforcing[i].ShearRec.Intercept_M);
            else
                value = (WallStructureRef.ResultData.Vert[0] + WallStructureRef.ResultData.Vert[1]) * Math.Tan(WallStructureRef.Reinforcing[i].ShearRec.Slope) + WallStructureRef.Reinforcing[i].ShearRec.Intercept_M;

            // A nonzero result is returned as is. A near-zero result is accepted only when
            // Routines.CheckName matches the vendor name; otherwise the user is warned and −1 is
            // returned.
            if (Routines.Routines.CheckName(GlobalVar.BlockVendor.CompanyName.ToUpper(), 0, 7, "BASKETS") || !(Math.Abs(value) < 0.001)) return value;

            MessageBox.Show("error in shear");
            return -1;
        }

        //=====================================================================================================================

        public virtual double GetBaseShear()
        {
            // The last wall block supplies the base interface properties, so WallBlocks must not
            // be empty.
            double value;
            var checklist = WallStructureRef.WallBlocks.Count - 1;

            if (WallStructureRef.LevelingPad == LevelingPdTypes.lpGravel)
            {
                // For a gravel pad the friction coefficient is the preference factor times
                // tan(phi) of the pad soil; tan(atan(x)) returns that product. The last block's
                // stone intercept is then added.
                value = (WallStructureRef.ResultData.Vert[0] + WallStructureRef.ResultData.Vert[1]) *
                        Math.Tan(Math.Atan(GlobalVar.Preferences.LevelingPadInteraction *
                                           Math.Tan(WallStructureRef.LevelingPadSoil.Phi))) +
                        WallStructureRef.WallBlocks[checklist].StoneIntercept_M;
            }
            else if (WallStructureRef.WallBlocks[checklist].StoneSlope > 0 || WallStructureRef.WallBlocks[checklist].StoneIntercept_M > 0)
            {
                // Otherwise the block's own stone slope and intercept are used when either is
                // positive, and failing that a fixed coefficient of 0.6 applies, e.g. a normal of
                // 30 gives 18.
                value = (WallStructureRef.ResultData.Vert[0] + WallStructureRef.ResultData.Vert[1]) * Math.Tan(WallStructureRef.WallBlocks[checklist].StoneSlope) +
                        WallStructureRef.WallBlocks[checklist].StoneIntercept_M;
            }
            else
            {
                value = (WallStructureRef.ResultData.Vert[0] + WallStructureRef.ResultData.Vert[1]) * 0.6;
            }

            // A capacity of zero or less warns the user, records BaseShear as 0 and returns −1.
            if (value <= 0)
            {
                MessageBox.Show("error in base shear, check the friction angle");
                WallStructureRef.ResultData.BaseShear = 0;
                return -1;
            }

            WallStructureRef.ResultData.BaseShear = value;

            return value;
        }

        //=====================================================================================================================

        public void CalcShear()
        {

            // The shear ratio for each layer is capacity from GetShear over half the horizontal
            // share of Tmax/VertSection. OFoS.Shear keeps the smallest ratio, and the first layer
            // sets it unconditionally.
            for (var i = 0; i < WallStructureRef.Reinforcing.Count; i++)
            {
                double temp = GetShear(i);

                double temp2;

                if (i == 0)
                {
                    // E.g. Tmax 10, VertSection 2 and cos 1 give a demand of 2.5, so a capacity of
                    // 17 yields 6.8. The first layer is divided without testing VertSection.
                    temp2 = WallStructureRef.Reinforcing[i].Tmax / WallStructureRef.Reinforcing[i].VertSection * Math.Cos(WallStructureRef.ExternalEP.ResultAngle) / 2;
                }
                else if (WallStructureRef.Reinforcing[i].VertSection > 0)
                {
                    temp2 = WallStructureRef.Reinforcing[i].Tmax / WallStructureRef.Reinforcing[i].VertSection * Math.Cos(WallStructureRef.ExternalEP.ResultAngle) / 2;
                }
                else
                {
                    // A later layer with no positive VertSection gets −1 as its demand, so its
                    // ratio turns negative and becomes the new minimum.
                    temp2 = -1;
                }

                if (i == 0 || temp / temp2 < WallStructureRef.OFoS.Shear)
                    WallStructureRef.OFoS.Shear = temp / temp2;

            } //for
        }

        //=====================================================================================================================
        
        public double GetResistForce(int index, double verticalDepth)
        {
            // The resisting force is block density times the given vertical depth times block
            // depth. The index does not enter the formula.
            return CydaZo.Routines.Routines.GetBlockDensity() * verticalDepth * CydaZo.Routines.Routines.GetBlockDepth();
        }

        //=====================================================================================================================

        private void CalcBending()
        {
            // For each layer, bending compares a restoring moment (value2) with an overturning
            // moment (x), and OFoS.Bending keeps the smallest ratio.
            double y;
            double x = 0;

            for (var i = 0; i < WallStructureRef.Reinforcing.Count; i++)
            {
                double restoring;
                double value2 = 0;
                x = 0;
                if (i == 0)
                {
                    // On the first layer the earth term acts at a third of the block depth D and
                    // the surcharge terms at half. E.g. D 0.6, Pa 3 and Pas+Pasd 1 give x = 0.6 +
                    // 0.3 = 0.9.
                    x = WallStructureRef.Reinforcing[i].Pa *
                                Routines.Routines.GetBlockDepth() / 3 + 
                                (WallStructureRef.Reinforcing[i].Pas + WallStructureRef.Reinforcing[i].Pasd) * CydaZo.Routines.Routines.GetBlockDepth() / 2;
                    restoring = GetResistForce(i, CydaZo.Routines.Routines.GetBlockDepth());
                    // The restoring self-weight acts at half D plus the batter offset. E.g.
                    // density 20, D 0.6 and a combined angle of 0.1 rad give 7.2·0.3301 ≈ 2.38, a
                    // ratio of about 2.64.
                    value2 = restoring * 
                                    (Routines.Routines.GetBlockDepth() / 2 + CydaZo.Routines.Routines.GetBlockDepth() / 2 * Math.Tan(WallStructureRef.Geometry.Batter + WallStructureRef.Geometry.Tilt));
                }
                else
                {
                    // Later layers are checked only when their origin is above zero, and they need
                    // a positive VertSection or an exception is thrown.
                    if (WallStructureRef.Reinforcing[i].ReinOrigin.Y > 0)
                    {
                        if (WallStructureRef.Reinforcing[i].VertSection <= 0)
                        {
                            throw new Exception("error in vertical section");
                        }

                        // y is the mean of the pressures Tmax/VertSection of this layer and the
                        // previous one, and deltaVertical is half the vertical gap between their
                        // origins.
                        y = (WallStructureRef.Reinforcing[i-1].Tmax / WallStructureRef.Reinforcing[i-1].VertSection + WallStructureRef.Reinforcing[i].Tmax / WallStructureRef.Reinforcing[i].VertSection) / 2;

                        double deltaVertical = (WallStructureRef.Reinforcing[i - 1].ReinOrigin.Y - WallStructureRef.Reinforcing[i].ReinOrigin.Y) / 2;

                        // The moment treats that half-span as a uniform pressure y plus a
                        // triangular excess of this layer's pressure over y.
                        x = y * deltaVertical * deltaVertical/2 + (WallStructureRef.Reinforcing[i].Tmax / WallStructureRef.Reinforcing[i].VertSection - y) / 2 * deltaVertical/3;

                        restoring = GetResistForce(i, Routines.Routines.GetBlockDepth() - deltaVertical);
                        // Restoring terms are the reduced block weight, the self-weight of half
                        // the section at its batter offset, and the vertical component of this
                        // layer's pressure, each with its lever arm in block depth.
                        value2 = restoring * 2 / 3 * CydaZo.Routines.Routines.GetBlockDepth() +
                                    WallStructureRef.Reinforcing[i].VertSection / 2 * Routines.Routines.GetBlockDensity() * CydaZo.Routines.Routines.GetBlockDepth() * 
                                    (CydaZo.Routines.Routines.GetBlockDepth()/2 + WallStructureRef.Reinforcing[i].VertSection /2 * Math.Tan(WallStructureRef.Geometry.Batter + WallStructureRef.Geometry.Tilt)) + 
                                    WallStructureRef.Reinforcing[i].Tmax / WallStructureRef.Reinforcing[i].VertSection * Math.Sin(WallStructureRef.InternalEP.ResultAngle) * Routines.Routines.GetBlockDepth();
                    }
                }

                // A layer with no positive overturning moment forces the ratio to −1 when it is
                // the first layer or has an origin above zero. Later positive ratios cannot
                // replace −1 because they are never smaller.
                if (x > 0)
                {
                    if (i == 0 || value2 / x < WallStructureRef.OFoS.Bending)
                        WallStructureRef.OFoS.Bending = value2 / x;
                }
                else if (i == 0 || WallStructureRef.Reinforcing[i].ReinOrigin.Y > 0)
                {
                    WallStructureRef.OFoS.Bending = -1;
                }
            } //for
        }

        //=====================================================================================================================
       
        private void CalcSeismicExt()
        {
            // Seismic sliding uses the smaller of the foundation and internal friction angles on
            // the resisting sum. Overturning is the absolute ratio of resisting to driving
            // moments.
            if (WallStructureRef.FoundationSoil.Phi < WallStructureRef.InternalSoil.Phi)
            {
                WallStructureRef.seisOFoS.Sliding = WallStructureRef.ResultData.SumForcesReS * Math.Tan(WallStructureRef.FoundationSoil.Phi) / WallStructureRef.ResultData.SumForcesDrS;
            }
            else
            {
                WallStructureRef.seisOFoS.Sliding = WallStructureRef.ResultData.SumForcesReS * Math.Tan(WallStructureRef.InternalSoil.Phi) / WallStructureRef.ResultData.SumForcesDrS;
            }

            WallStructureRef.seisOFoS.Overturning = Math.Abs(WallStructureRef.ResultData.SumMomReS / WallStructureRef.ResultData.SumMomDrS);

        }

        //=====================================================================================================================

        private double Inertial_P1(double acc,double wt)
        {
            // The inertial force is acceleration coefficient times weight.
            return acc * wt;
        }

        //=====================================================================================================================

        public virtual double GetMechanicalHt()
        {
            // With a flat backslope the mechanical height equals the design height.
            double designHeight;
            if (Math.Abs(WallStructureRef.Geometry.SlopeAngle) < .001)
            {
                designHeight = WallStructureRef.Geometry.DesignHt;
            }
            else if (WallStructureRef.Geometry.SlopeLength < .5 * WallStructureRef.Geometry.DesignHt)
            {
                // A short slope, one shorter than half the design height, adds its full rise over
                // the horizontal run from SlopeToe to SlopeOff.
                designHeight = WallStructureRef.Geometry.DesignHt + (WallStructureRef.GeoPts.SlopeOff.X - WallStructureRef.GeoPts.SlopeToe.X) * Math.Tan(WallStructureRef.Geometry.SlopeAngle);
            }
            else
            {
                // A longer slope adds the rise where the slope meets a line at half the design
                // height. E.g. H 4, tan 0.5 and toe 0.5 give (1 − 0.25)/0.75 = 1, so 5. The
                // denominator is zero when the tangent equals 2.
                designHeight = WallStructureRef.Geometry.DesignHt + (Math.Tan(WallStructureRef.Geometry.SlopeAngle) * .5 * WallStructureRef.Geometry.DesignHt -
                                                                     WallStructureRef.GeoPts.SlopeToe.X * Math.Tan(WallStructureRef.Geometry.SlopeAngle)) / (1 - .5 * Math.Tan(WallStructureRef.Geometry.SlopeAngle));
            }

            return designHeight;
        }

        //=====================================================================================================================

        private void CalcSeismicInt()
        {
            double x = 0.5 * WallStructureRef.InternalSoil.Gamma *
                       Util.Square(WallStructureRef.Geometry.DesignHt) * WallStructureRef.InternalEP.FD_Kae;
        }

        //=====================================================================================================================

        public virtual void CalcSeismicTension()
        {
        }

        // *******************************************************************************************************

        public virtual void SetSeismicSlidingLength()
        {
            double lngth;

            // The search starts from the current FreinLength and grows it by Increment until the
            // seismic sliding ratio reaches 0.75 of the required value, e.g. 0.825 for a target of
            // 1.1.
            lngth = WallStructureRef.ResultData.FreinLength;
            while (WallStructureRef.seisOFoS.Sliding < 0.75 * WallStructureRef.seisIFoS.Sliding)
            {
                // The full external chain has to be rerun for each trial length, because
                // seisOFoS.Sliding changes only through CalcSeismicExt at its end.
                CalcReactions(WallStructureRef.Geometry.DesignHt, lngth);
                CalcWeights();
                CalcVerticals();
                CalcHorizontals();
                CalcLengths();
                CalcLengthsCenter();
                SumForces();
                CalcSeismicExt();
                if (WallStructureRef.seisOFoS.Sliding < 0.75 * WallStructureRef.seisIFoS.Sliding)
                {
                    lngth += WallStructureRef.Geometry.Increment;
                }
                else
                {
                    // FreinLength is written only once the ratio passes, which also ends the loop.
                    // A ratio that already passes leaves everything unchanged.
                    WallStructureRef.ResultData.FreinLength = lngth;
                }
            }
        }

        //=====================================================================================================================

        public virtual void LengthenReinforcing(int i, double increment)
        {
            // Without the equal-length preference only the caller's own layer was lengthened, so
            // nothing else changes.
            if (!GlobalVar.Preferences.MakeGridsEqualLength) return;

            // FreinLength grows by the same increment, and every shorter layer is raised to it, so
            // layers converge on one common length.
            WallStructureRef.ResultData.FreinLength += increment;
            foreach (var t in WallStructureRef.Reinforcing)
                if (t.Lngth < WallStructureRef.ResultData.FreinLength)
                    t.Lngth = WallStructureRef.ResultData.FreinLength;

        }

        //=====================================================================================================================

        public virtual bool CalcStabilityOfTopOfWall()
        {
            // The global gravity flag and the design height are saved. The wall portion above the
            // first reinforcement layer is then checked as a gravity wall, and both values are
            // restored before returning.
            var value2 = GlobalVar.Gravity;
            GlobalVar.Gravity = true;

            // The design height becomes the wall height less the first layer's elevation, so
            // Reinforcing must not be empty.
            var designHt = WallStructureRef.Geometry.Ht -
                          WallStructureRef.Reinforcing[0].ReinOrigin.Y;

            var value3 = WallStructureRef.Geometry.DesignHt;
            WallStructureRef.Geometry.DesignHt = designHt;

            // Geometry and earth forces must be recomputed for the reduced height before the
            // weight, centre, moment and sum steps that depend on them.
            CalcGeometry(designHt);

            CalcEarthForces(WallStructureRef);

            CalcWeights();
            CalcVerticals();
            CalcHorizontals();
            CalcCenterOfMassBlock();
            CalcCenterOfMassSoil2();
            CalcCenterOfMassSoil0();
            CalcLengths();
            CalcLengthsCenter();
            CalcMoments();
            CalcMomentsCenter();
            SumForces();
            SumMoments();
            SumMomentsCenter();
            // The overturning result is what the method returns. Eccentricity is computed
            // afterwards for the report only.
            bool value = CalcOverturning();
            CalcEccentricity();

            GlobalVar.Gravity = value2;
            WallStructureRef.Geometry.DesignHt = value3;

            return value;   
        }

        /// <summary>
        /// 2·fPa/FLocalHeight is the base value of a triangular pressure with resultant fPa, taken
        /// horizontal and reduced by the cohesion. A positive net value is returned first with 0;
        /// otherwise 0 is returned with the unused cohesion. E.g. fPa 6, height 3 and cohesion 5
        /// give (0, 1).
        /// </summary>
        public Tuple<double, double> CheckCohesionEP(double fPa, double tmpCoh)
        {
            double value1 = 0;
            double value2 = 0;

            var valueAdjust =  2 * fPa / WallStructureRef.InternalEP.FLocalHeight * Math.Cos(WallStructureRef.InternalEP.ResultAngle) - tmpCoh;
            if (valueAdjust <= 0)
            {
                value1 = 0;
                value2 = -valueAdjust;
            }
            else
            {
                value1 = 2 * fPa / WallStructureRef.InternalEP.FLocalHeight * Math.Cos(WallStructureRef.InternalEP.ResultAngle) - tmpCoh;
                value2 = 0;

            }

            return new Tuple<double, double>(value1, value2);
        }

        /// <summary>
        /// A surcharge acts as a uniform pressure fPas/FLocalHeight, so no factor of 2 is used; the
        /// split is otherwise the same. E.g. fPas 6, height 3 and cohesion 1 give (1, 0).
        /// </summary>
        public Tuple<double, double> CheckCohesionSurchargeLoads(double fPas, double tmpCoh)
        {
            double value1 = 0;
            double value2 = 0;

            var valueAdjust =  fPas / WallStructureRef.InternalEP.FLocalHeight * Math.Cos(WallStructureRef.InternalEP.ResultAngle) - tmpCoh;
            if (valueAdjust <= 0)
            {
                value1 = 0;
                value2 = -valueAdjust;
            }
            else
            {
                value1 = fPas / WallStructureRef.InternalEP.FLocalHeight * Math.Cos(WallStructureRef.InternalEP.ResultAngle) - tmpCoh;
                value2 = 0;
            }

            return new Tuple<double, double>(value1, value2);
        }

    } //ReinforcedDesign
}
