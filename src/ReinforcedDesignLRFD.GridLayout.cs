/*
 * Lays out wall reinforcing layers from the top down and checks each one. SetGeogridLayout resets
 * the shared state (Abort, BlockHt, spacings, Idx, LayerDepth). In new-calc mode it seeds the list
 * with a copy of the strongest selected grid, places the first layer, then adds a layer at each
 * LayerSpacing step. In the other modes it re-checks the layers already in the list. Before each
 * call to TestLayer, Idx and LayerDepth must point at the layer under test. TestLayer gets the
 * layer's tributary band from SetVerticalSection, scales the earth and water loads to tensions,
 * and compares them with connection and grid capacity. If a layer fails, it tightens the spacing
 * or swaps in a stronger grid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using CydaZo.Routines;
using System.Windows.Forms;

namespace CydaZo
{
    public partial class ReinforcedDesignLRFD : ReinforcedDesign
    {

        /// <summary>
        /// Repeats the full load and capacity calculation for Reinforcing[Idx] until the layer is
        /// accepted. It returns true when TensionOk passes, when primary spacing reaches its
        /// one-block floor, or after a single pass in the iterate modes. It returns false when
        /// Abort is already set or when allowable tension is zero or infinite. It throws when no
        /// stronger grid is available.
        /// </summary>
        public override bool TestLayer()
        {
            double surcharge, Ka;

            // A later pass happens only after a primary spacing cut (continue) or a grid upgrade
            // (the body falls through), so every value is rebuilt from the changed state.
            while (!Abort)
            {
                // Must run first, because VertSection and VertCenter set there feed the water
                // tension, the pressure call and every conversion below.
                SetVerticalSection();
                // Reset on each pass so a water head from an earlier pass or layer is not added
                // again.
                surcharge = 0.0;
                //
                if (WallStructureRef.Geometry.Water)
                {
                    // Water only loads grids below the back water line. Example with back at 3.0
                    // and front at 1.0: a grid at 2.0 gets (3.0−2.0)·GammaWater, while a grid at
                    // 0.5 gets the full differential (3.0−1.0)·GammaWater. If back water is not
                    // above front water, surcharge stays 0.
                    if (WallStructureRef.Reinforcing[Idx].ReinOrigin.Y < WallStructureRef.GeoPts.W_ElevBack.Y)
                    {
                        //Adjust for Water Pressure. If water elevation is between samples, do a quick linear interpolation
                        if (WallStructureRef.GeoPts.W_ElevBack.Y > WallStructureRef.GeoPts.W_ElevFront.Y)
                        {
                            if (WallStructureRef.GeoPts.W_ElevFront.Y < WallStructureRef.Reinforcing[Idx].ReinOrigin.Y)
                                //Adjustement of waterpressure next to the ReinforcingGrid if L_ElevFront < L_ReinElevation
                                surcharge = (WallStructureRef.GeoPts.W_ElevBack.Y - WallStructureRef.Reinforcing[Idx].ReinOrigin.Y) * GlobalVar.GammaWater;
                            else
                                surcharge = (WallStructureRef.GeoPts.W_ElevBack.Y - WallStructureRef.GeoPts.W_ElevFront.Y) * GlobalVar.GammaWater;
                        }
                        // Uses the same VertSection/Rc factor that later turns the other pressures
                        // into tensions.
                        WallStructureRef.Reinforcing[Idx].Tmax_Water = surcharge * WallStructureRef.Reinforcing[Idx].VertSection / WallStructureRef.Reinforcing[Idx].Rc;
                    }
                    else
                    {
                        // A grid at or above the back water line carries no water tension.
                        WallStructureRef.Reinforcing[Idx].Tmax_Water = 0.0;
                    }
                }
                // Static call, which fills Tmax and its component pressures on the layer at the
                // band centre; the seismic call further down passes true on a copy instead.
                CalcGridPressure(WallStructureRef.Reinforcing[Idx].VertCenter, false, WallStructureRef.Reinforcing[Idx]);
                //
                WallStructureRef.Reinforcing[Idx].Tmax += surcharge;
                WallStructureRef.Reinforcing[Idx].Srt_po += surcharge;
                // Only layers at the base (origin below 0.1) have base shear deducted. Tmax is
                // clamped at zero, but Srt_po is reduced without a clamp and can go negative.
                if (GlobalVar.Preferences.BaseFriction)
                {	//Deduct grid loads to get actual grid loads
                    if (WallStructureRef.Reinforcing[Idx].ReinOrigin.Y < 0.100000)
                    {
                        WallStructureRef.Reinforcing[Idx].Tmax -= GetBaseShear();
                        if (WallStructureRef.Reinforcing[Idx].Tmax < 0.0)
                        {
                            WallStructureRef.Reinforcing[Idx].Tmax = 0.0;
                        }
                        WallStructureRef.Reinforcing[Idx].Srt_po -= GetBaseShear();
                    }
                }

                //Convert reinforcing Loads to Tension Forces
                WallStructureRef.Reinforcing[Idx].Tmax *= WallStructureRef.Reinforcing[Idx].VertSection / WallStructureRef.Reinforcing[Idx].Rc;
                // Each component gets the same VertSection/Rc factor as Tmax. Example: a pressure
                // of 500 over a 0.6 band with Rc 1.0 becomes 300.
                WallStructureRef.Reinforcing[Idx].Tmax_po *= WallStructureRef.Reinforcing[Idx].VertSection / WallStructureRef.Reinforcing[Idx].Rc;
                //
                WallStructureRef.Reinforcing[Idx].Tmax_Pa *= WallStructureRef.Reinforcing[Idx].VertSection / WallStructureRef.Reinforcing[Idx].Rc;
                WallStructureRef.Reinforcing[Idx].Tmax_Paw1 *= WallStructureRef.Reinforcing[Idx].VertSection / WallStructureRef.Reinforcing[Idx].Rc;
                WallStructureRef.Reinforcing[Idx].Tmax_Paw2 *= WallStructureRef.Reinforcing[Idx].VertSection / WallStructureRef.Reinforcing[Idx].Rc;
                WallStructureRef.Reinforcing[Idx].Tmax_Paw3 *= WallStructureRef.Reinforcing[Idx].VertSection / WallStructureRef.Reinforcing[Idx].Rc;
                WallStructureRef.Reinforcing[Idx].Tmax_Pasll *= WallStructureRef.Reinforcing[Idx].VertSection / WallStructureRef.Reinforcing[Idx].Rc;
                WallStructureRef.Reinforcing[Idx].Tmax_Pasll2 *= WallStructureRef.Reinforcing[Idx].VertSection / WallStructureRef.Reinforcing[Idx].Rc;
                WallStructureRef.Reinforcing[Idx].Tmax_Pasdl *= WallStructureRef.Reinforcing[Idx].VertSection / WallStructureRef.Reinforcing[Idx].Rc;
                WallStructureRef.Reinforcing[Idx].Tmax_PasUnformdl *= WallStructureRef.Reinforcing[Idx].VertSection / WallStructureRef.Reinforcing[Idx].Rc;
                WallStructureRef.Reinforcing[Idx].Tmax_PaC *= WallStructureRef.Reinforcing[Idx].VertSection / WallStructureRef.Reinforcing[Idx].Rc;
                //
                if (WallStructureRef.Seismic.SeismicOn)
                {
                    // The seismic pass works on a copy of the layer, so the static tensions above
                    // stay as they are; only its Srs_cn and Tmax_po (as Srs_po) are kept.
                    var seismicLayer = new Reinforcing(WallStructureRef.Reinforcing[Idx]);
                    // The copy still holds unconverted pressures, so its Tmax_po is taken back as
                    // Srs_po as the seismic call leaves it.
                    CalcGridPressure(WallStructureRef.Reinforcing[Idx].VertCenter, true, seismicLayer);
                    WallStructureRef.Reinforcing[Idx].Srs_cn = seismicLayer.Srs_cn;
                    WallStructureRef.Reinforcing[Idx].Srs_po = seismicLayer.Tmax_po;
                }

                //HERE, StaticGrid Force determination is Done for the Reinforcing LAYER i
                double rho = WallStructureRef.InternalEP.FRho;
                // Ka here only mirrors InternalEP.FKa. Pa is the per-height force times the band
                // height; for example, FPa 200 over VertSection 0.6 gives 120.
                Ka = WallStructureRef.InternalEP.FKa;
                WallStructureRef.Reinforcing[Idx].Ka = WallStructureRef.InternalEP.FKa;
                WallStructureRef.Reinforcing[Idx].Pa = WallStructureRef.InternalEP.FPa * WallStructureRef.Reinforcing[Idx].VertSection;

                // Running totals of block (concrete) weight and infill (granular) weight above the
                // layer; VerticalForce picks between them and the vendor rules below.
                double VerticalForce = 0.0;
                double xClay;
                xClay = 0.0;
                double xGravel = 0.0;

                //First compute Vertical Pressure Offse by Clay/Gravel weights
                foreach (Row Row in WallStructureRef.WallBlocks)
                {
                    // Depth of the row origin below the wall top, rounded to two decimals so a row
                    // at the same depth as the layer is not dropped by float noise. Because of the
                    // break, only rows before the first deeper one are summed, so rows are read
                    // top-down.
                    double Block_Z = Math.Round(WallStructureRef.Geometry.Ht - Row.Blocks[0].BlockOrigin.Y, 2);
                    if (Block_Z > Math.Round(LayerDepth, 2)) { break; }

                    //Block Weight Check
                    if (WallStructureRef.Geometry.Water)
                    {
                        // Below water the buoyant unit weights replace the dry ones. Unit-mass
                        // rows sum concrete and granular volumes separately; other rows use height
                        // × length × unit weight.
                        if (Row.DesignedByUnitMass)
                        {
                            xClay += Row.Concrete_Vol * Routines.Routines.GetBlockBouyantWeight(WallStructureRef, Row);
                            xGravel += Row.Granular_V * Routines.Routines.GetGravelBouyantWeight(WallStructureRef, Row);
                        }
                        else
                        {
                            xClay += Row.Height_M * Row.Length * Routines.Routines.GetBlockBouyantWeight(WallStructureRef, Row);
                        }
                    }
                    else
                    {
                        // Dry case: the same split as above, but with each row's own densities.
                        if (Row.DesignedByUnitMass)
                        {
                            xClay += Row.Concrete_Vol * Row.Concrete_Density;
                            xGravel += Row.Granular_V * Row.Granular_M;
                        }
                        else
                        {
                            xClay += Row.Height_M * Row.Length * Row.Density_M;
                        }
                    }
                }

                // Unless the design method is fixed, the height that carries load is capped at the
                // hinge height. Example: hinge 1.2 with DesignHt 2.0 gives zPrime 1.2; a fixed
                // design keeps 2.0.
                double hingeHeight = GetHingeHeight(Routines.Routines.GetBlockHeight(), Routines.Routines.GetBlockDepth());
                double z = WallStructureRef.Geometry.DesignHt;
                double zPrime = WallStructureRef.Geometry.DesignHt;

                if (this.Section.DesignMethod != TDesignMethod.dmFixed)
                {
                    zPrime = Math.Min(hingeHeight, z);
                }

                // Two vendor-name rules replace the summed block weight. One uses a fixed 120 pcf
                // unit weight over a 2 ft depth; the other uses soil Gamma over the block depth.
                // Both are times zPrime. The first check compares the first seven characters as
                // typed, without upper-casing.
                if (new string(GlobalVar.BlockVendor.CompanyName.Take(7).ToArray()) == "BOULDER")
                {
                    //Boulder Wall First Tier uses 120 pcf load
                    VerticalForce = zPrime * Util.pcfxxkNm3(120.0) * Util.ft_mt(2);
                }
                else if (Routines.Routines.CheckName(GlobalVar.BlockVendor.CompanyName.ToUpper(), 0, 7, "BASKETS"))
                {
                    VerticalForce = zPrime * WallStructureRef.InternalSoil.Gamma * Routines.Routines.GetBlockDepth();
                }
                else { VerticalForce = xClay + xGravel; }


                // A layer with no ConnRec stops the whole layout with an exception before
                // GetConnection runs.
                if (WallStructureRef.Reinforcing[Idx].ConnRec == null)
                {
                    throw new Exception("Grid record not found, terminating layout");
                }
                if (WallStructureRef.Reinforcing[Idx].ConnRec == null)
                {
                    throw new Exception("Connection record not found, terminating layout");
                }

                // Connection capacity comes from the normal load on the layer, and that same
                // VerticalForce is stored as Normal.
                WallStructureRef.Reinforcing[Idx].Conn = GetConnection(VerticalForce);

                //get normal load at each connection
                WallStructureRef.Reinforcing[Idx].Normal = VerticalForce;

                if (WallStructureRef.Seismic.SeismicOn)
                {
                    // The seismic connection value starts equal to the static one.
                    WallStructureRef.Reinforcing[Idx].SConn = WallStructureRef.Reinforcing[Idx].Conn;
                }
                //-----------------------------------------------------------------------
                //This is the only one that uses the Tmax
                //-----------------------------------------------------------------------
                //calculate block-over depth...

                //lb/ft = lb/ft aller tult ks aller strength reduct creep
                WallStructureRef.Reinforcing[Idx].Ltds = WallStructureRef.Reinforcing[Idx].Tult_M / (WallStructureRef.Reinforcing[Idx].RFcr * WallStructureRef.Reinforcing[Idx].RF_d * WallStructureRef.Reinforcing[Idx].RF_id);
                //Lbf/FT
                WallStructureRef.Reinforcing[Idx].TAllow = WallStructureRef.Reinforcing[Idx].Ltds / WallStructureRef.IFoS.Uncertainty;
                // STAllow drops the creep factor and uses the seismic uncertainty:
                // Tult/(RF_d·RF_id·seisU). Example with Tult 30, RFcr 2, RF_d 1.1, RF_id 1.2, U
                // 1.5 and seisU 1.2: Ltds 11.36, TAllow 7.58, STAllow 18.94.
                if (WallStructureRef.Seismic.SeismicOn)
                {
                    WallStructureRef.Reinforcing[Idx].STAllow = WallStructureRef.Reinforcing[Idx].TAllow * WallStructureRef.Reinforcing[Idx].RFcr * WallStructureRef.IFoS.Uncertainty / WallStructureRef.seisIFoS.Uncertainty;
                    WallStructureRef.Reinforcing[Idx].Tult_tn = WallStructureRef.Reinforcing[Idx].Srs_cn + WallStructureRef.Reinforcing[Idx].Srt_cn;
                }
                // A zero or negative allowable tension stops everything. Setting Abort also ends
                // the caller's layer loop and makes later TestLayer calls return false at once.
                if (WallStructureRef.Reinforcing[Idx].TAllow <= 0.0)
                {
                    MessageBox.Show("error: Ta = 0");
                    Abort = true;
                    return false;
                }
                //lb/ft TAllow is UCF already
                if (WallStructureRef.Reinforcing[Idx].TAllow > Math.Pow(10.0, 10))
                {
                    MessageBox.Show("error: Ta is infinite");
                    Abort = true;
                    return false;
                }
                // Ta is shared state, and the design value is the lesser of grid allowable and
                // connection capacity. Example: Ta 7.58 with Conn 8 gives Design 7.58.
                Ta = WallStructureRef.Reinforcing[Idx].TAllow;
                if (Ta < WallStructureRef.Reinforcing[Idx].Conn)
                {
                    this.Design = Ta;
                }
                else { this.Design = WallStructureRef.Reinforcing[Idx].Conn; }

                // The seismic design value is the lesser of two capacities. Ta is rescaled by the
                // static/seismic uncertainty ratio, and Conn by the static/seismic ConnPeak ratio.
                // Example: 7.58·1.5/1.2 = 9.47 against 8·1.5/1.1 = 10.9 gives 9.47.
                if (Ta * WallStructureRef.IFoS.Uncertainty / WallStructureRef.seisIFoS.Uncertainty < WallStructureRef.Reinforcing[Idx].Conn * WallStructureRef.IFoS.ConnPeak / WallStructureRef.seisIFoS.ConnPeak)
                {
                    TsDesign = Ta * WallStructureRef.IFoS.Uncertainty / WallStructureRef.seisIFoS.Uncertainty;
                }
                else
                {
                    TsDesign = WallStructureRef.Reinforcing[Idx].Conn * WallStructureRef.IFoS.ConnPeak / WallStructureRef.seisIFoS.ConnPeak;
                }
                //Test Tension
                if (WallStructureRef.CalcMode == TCalcMode.cmNewCalc)
                {
                    // Only the new-calc mode tests the converted Tmax against capacity.
                    if (TensionOk(WallStructureRef.Reinforcing[Idx].Tmax))
                    {
                        //Done
                        return true;
                    }
                    else
                    {
                        // A failing primary layer tightens spacing by one block and retries.
                        // Example with spacing 0.6 and BlockHt 0.2: it retries at 0.4 and at 0.2.
                        // The next cut gives 0.0, which is raised back to 0.2 and accepted without
                        // another test.
                        if (WallStructureRef.Reinforcing[Idx].Reintype == TReinTypes.rfprimary)
                        {
                            //Reduce Reinforcing Spacing, FIRST LAYER
                            LayerSpacing -= BlockHt;
                            if (LayerSpacing < BlockHt)
                            {
                                LayerSpacing = BlockHt;
                                return true;
                            }
                            //Loop;
                            continue;
                        }
                        else
                        {
                            // Other grid types are replaced in place, keeping the old origin and
                            // length. _tmpReinforcing is also repointed, so layers added later
                            // copy the upgraded grid; the loop then re-tests with it. GetNextGrid
                            // maps third to secondary and secondary to primary.
                            Reinforcing newGrid = NewLayerOfNextGrid(WallStructureRef.Reinforcing[Idx]);
                            if (newGrid != null)
                            {
                                //Select Next Record, clear Results
                                newGrid.ReinOrigin = WallStructureRef.Reinforcing[Idx].ReinOrigin;
                                newGrid.Lngth = WallStructureRef.Reinforcing[Idx].Lngth;
                                WallStructureRef.Reinforcing[Idx] = newGrid;
                                _tmpReinforcing = newGrid;
                                _tmpReinforcing.Intermediate = false;
                                _tmpReinforcing.IsOnBlockLayer = true;
                            }
                            else
                            {
                                throw new Exception("no stronger grid available");
                            }
                        }
                    }
                }
                else//cmIterate or cmIterateTop
                {
                    // Iterate modes fill in all loads and capacities but accept the layer without
                    // a tension test.
                    return true;
                }
            }
            // Reached only when Abort is set, whether before entry or by another path.
            return false;
        }
        /// <summary>
        /// Returns the stored SecGrid or PrimGrid instance itself, not a copy. Primary grids and
        /// any other type get null.
        /// </summary>
        public override Reinforcing GetNextGrid(Reinforcing renRecord)
        {
            if (renRecord.Reintype == TReinTypes.rfthird)
            {
                return SecGrid;
            }
            else if (renRecord.Reintype == TReinTypes.rfsecondary)
            {
                return PrimGrid;
            }
            else return null;
        }
        /// <summary>
        /// Sets the band of wall height that layer Idx carries, as Upper and Lower elevations.
        /// VertSection is Upper−Lower and VertCenter is their midpoint. The layer's own elevation
        /// is taken from LayerDepth through GetHeight, so LayerDepth must match Idx.
        /// </summary>
        public override void SetVerticalSection()
        {
            bool LastReinforcementIsBelow = false;
            // True when the last layer in the list lies within 0.1 ft of the base or below it.
            if (WallStructureRef.Reinforcing[WallStructureRef.Reinforcing.Count - 1].ReinOrigin.Y < Util.ft_mt(0.1))
            {
                LastReinforcementIsBelow = true;
            }
            if (Idx == 0)
            {
                Upper = WallStructureRef.GeoPts.GradeTop.Y;
            }
            else
            {
                // Midway between this layer and the one above. Example: Ht 6.0 with LayerDepth 2.0
                // gives elevation 4.0; with the layer above at 4.6, Upper is 4.3.
                Upper = (GetHeight(LayerDepth) + WallStructureRef.Reinforcing[Idx - 1].ReinOrigin.Y) / 2.0f;
            }
            if (WallStructureRef.CalcMode == TCalcMode.cmNewCalc)
            {
                // In new calc the next layer does not exist yet, so Lower is half a spacing below.
                // When that lands near half the layer's height, the spacing about equals the
                // height, meaning the next layer would sit at the base. Base friction then stops
                // the band at mid-height; otherwise it runs to zero.
                Lower = GetHeight(LayerDepth) - LayerSpacing / 2;
                if (Math.Abs(Lower - GetHeight(LayerDepth) / 2.0) < Util.ft_mt(0.1))
                {
                    if (GlobalVar.BaseFriction)
                    {
                        Lower = GetHeight(LayerDepth) / 2.0;
                    }
                    else { Lower = 0.0; }
                }

            }

            else if (LastReinforcementIsBelow)
            {
                //Last Reinforcement is at or below
                if (Idx == (WallStructureRef.Reinforcing.Count - 2))
                {
                    //block level
                    Lower = GetHeight(LayerDepth) / 2.0;
                }//no adjust if no base friction, use reinforcement elevation
                else if (Idx == (WallStructureRef.Reinforcing.Count - 1))
                {
                    //base level
                    Lower = 0.0;
                }
                else
                {
                    // Iterate mode with a layer at the base: the second-last layer stops at its
                    // mid-height, the last goes to zero, and the others stop midway to the layer
                    // below.
                    Lower = (WallStructureRef.Reinforcing[Idx].ReinOrigin.Y + WallStructureRef.Reinforcing[Idx + 1].ReinOrigin.Y) / 2;
                }
            }
            else if (Idx == (WallStructureRef.Reinforcing.Count - 1))
            {
                //last layer
                if (GlobalVar.BaseFriction == false)
                {
                    // Last layer above the base: the band runs to zero, or only to its mid-height
                    // when base friction carries the rest.
                    Lower = 0.0; //Calc Lateral to ZERO WallStructureRef.Height
                }
                else
                {
                    Lower = GetHeight(LayerDepth) / 2; //BLOCK TOP
                }
            }
            else
            {
                // Midway to the next layer below, which must already be in the list in these
                // modes.
                Lower = (WallStructureRef.Reinforcing[Idx].ReinOrigin.Y + WallStructureRef.Reinforcing[Idx + 1].ReinOrigin.Y) / 2;
            }
            // Guards against a band reaching below the base.
            if (Lower < 0.0) { Lower = 0.0; }

            if (Lower == 0.0)
            {
                if (GlobalVar.BaseFriction)
                {
                    // With base friction, a band that reached zero is cut at half the layer
                    // height. Example: Upper 0.5 with height 0.2 gives VertSection 0.4 and
                    // VertCenter 0.3.
                    WallStructureRef.Reinforcing[Idx].VertSection = Upper - (GetHeight(LayerDepth) / 2.0);
                    WallStructureRef.Reinforcing[Idx].VertCenter = (GetHeight(LayerDepth) / 2.0 + Upper) / 2.0;
                }
                else
                {
                    WallStructureRef.Reinforcing[Idx].VertSection = Upper - Lower;
                    WallStructureRef.Reinforcing[Idx].VertCenter = (Upper + Lower) / 2.0;
                }
            }
            else
            {
                WallStructureRef.Reinforcing[Idx].VertSection = Upper - Lower;
                WallStructureRef.Reinforcing[Idx].VertCenter = (Upper + Lower) / 2.0;
            }
        }
        /// <summary>
        /// Get Depth from reinforcingHt value
        /// </summary>
        /// <param name="reinforcingHt">value to be subtracted from Wall Height</param>
        /// <returns></returns>
        public override double GetDepth(double reinforcingHt)
        {
            // Depth below the wall top Ht; GetHeight is its inverse, so GetHeight(GetDepth(y))
            // returns y.
            double value = 0.0;
            value = WallStructureRef.Geometry.Ht - reinforcingHt;
            return value;
        }
        public override double GetDepth(double topHeight, double reinforcingHt)
        {
            // Same subtraction measured from a caller-supplied top instead of Ht.
            return topHeight - reinforcingHt;
        }
        public override double GetHeight(double vht)
        {
            return WallStructureRef.Geometry.Ht - vht;
        }

        /// <summary>
        /// Calculates each layer depth, starting at grade and checks bearing and pullout
        /// calculates all reinforcing layers, sets grids in place
        /// </summary>
        public override void SetGeogridLayout()
        {
            // Cleared so an abort from an earlier run does not stop this one.
            Abort = false;

            if (WallStructureRef.WallBlocks.Count > 0)
            {
                BlockHt = Routines.Routines.GetBlockHeight();
            }
            else
            {
                // BlockHt comes from the selected blocks and every spacing step depends on it.
                throw new Exception("No Blocks have been selected.");
            }
            if (Routines.Routines.CheckName(GlobalVar.BlockVendor.CompanyName.ToUpper(), 0, 7, "BASKETS"))
            {
                // For this vendor family, an override rounds MaxGridSpacing to whole blocks;
                // otherwise the spacing is one block. Example: 0.7 over BlockHt 0.2 gives
                // Math.Round(3.5) = 4, so 0.8.
                WMaxSpacing = WallStructureRef.Geometry.OverrideSpacing ? Math.Round(WallStructureRef.Geometry.MaxGridSpacing / BlockHt, 0) * BlockHt : BlockHt;
                TopSpacing = WMaxSpacing;
                LayerSpacing = (WMaxSpacing / BlockHt) * BlockHt;
            }
            else
            {
                // One grid/block vendor pairing starts with one block at the top. Otherwise,
                // blocks under 1 ft start with two blocks.
                if (GlobalVar.GridVendor == "Tensar" && GlobalVar.BlockVendor.CompanyName == "ReCon")
                {
                    TopSpacing = BlockHt;
                }
                else
                {
                    //wall batter is used here when block depth is less than 1.0
                    if (!Routines.Routines.CheckName(GlobalVar.BlockVendor.CompanyName.ToUpper(), 0, 7, "BASKETS") && BlockHt < Util.ft_mt(1.0))
                    {
                        TopSpacing = 2 * BlockHt;
                    }
                    else { TopSpacing = BlockHt; }
                }

                //Incremental layers at multiple(+1) of block height
                LayerSpacing = (WMaxSpacing / BlockHt) * BlockHt;
            }
            // Layout always starts at the top layer; TestLayer and SetVerticalSection read Idx.
            Idx = 0;

            // New calc builds from the selected PrimGrid; the other modes need layers already in
            // the list.
            if (WallStructureRef.CalcMode == TCalcMode.cmNewCalc)
            {
                if (PrimGrid == null)
                {
                    throw new Exception("no primary reinforcing selected");
                }
            }
            else
            {
                if (WallStructureRef.Reinforcing.Count == 0)
                {
                    throw new Exception("no primary reinforcing selected");
                }
            }
            // The list is rebuilt from scratch. SetReinforcingGeogrids adds one copy of the
            // strongest selected grid and returns that grid, which becomes the template for each
            // later layer.
            if (WallStructureRef.CalcMode == TCalcMode.cmNewCalc)
            {
                // Change instantiation of reinforcing 
                WallStructureRef.Reinforcing = new List<Reinforcing>();

                //sets grids in place
                _tmpReinforcing = SetReinforcingGeogrids(WallStructureRef);
                if (WallStructureRef.Reinforcing.Count == 0)
                {
                    throw new Exception("No reinforcing has been added to the list");
                }

                //Find Height of first layer
                double maxHt;
                double val1;
                // The top of the stack comes from the elevations when TopElevation is set,
                // otherwise from Ht truncated to whole blocks. Example: Ht 2.9 with BlockHt 0.2
                // gives truncate(14.5)·0.2 = 2.8.
                maxHt = WallStructureRef.Geometry.TopElevation > 0 ? Util.ConvertUnits_inxxft(WallStructureRef.Geometry.TopElevation - WallStructureRef.Geometry.BaseElevation) : (Math.Truncate(WallStructureRef.Geometry.Ht / BlockHt)) * BlockHt;

                if (GlobalVar.BlockVendor.CompanyName == "LockLoad")
                {
                    // Vendor-specific first-layer elevation: rounded to whole blocks then dropped
                    // half a block, or kept at maxHt unless that is within 1 ft of Ht, then one
                    // block lower. The default is maxHt−TopSpacing; for example, 2.8−0.4 = 2.4.
                    val1 = Math.Round((maxHt - TopSpacing) / BlockHt, 0) * BlockHt - BlockHt / 2;
                }
                else if (GlobalVar.BlocksAvailable[0].Vendor.CompanyName == "Redi-Rock PC")
                {
                    val1 = (maxHt <= (WallStructureRef.Geometry.Ht - Util.ft_mt(1))) ? maxHt : maxHt - BlockHt;
                }
                else
                {
                    val1 = maxHt - TopSpacing;
                }

                // An extra half-block drop for one block-vendor prefix combined with a grid vendor
                // whose eighth character is R.
                if (new string(GlobalVar.BlockVendor.CompanyName.Take(5).ToArray()) == "ReCon" &&
                    GlobalVar.GridVendor.Length > 7 &&
                    GlobalVar.GridVendor.Substring(7, 1) == "R")
                {
                    val1 -= BlockHt / 2;
                }
                if (WallStructureRef.Geometry.TopElevation > 0)
                {
                    // Snaps the first layer to a grid of WMaxSpacing steps measured from the first
                    // wall's reference elevation. Example with base 10, reference 10, spacing 0.6,
                    // BlockHt 0.2 and val1 2.75: 2.75/0.6 rounds to 5, so rem1 is 3.0. That
                    // exceeds val1 by more than a block, so val1 becomes 2.4.
                    if (GlobalVar.Project.WallData.Count > 0)
                    {
                        double val2 = val1 + Util.ConvertUnits_inxxft(WallStructureRef.Geometry.BaseElevation);
                        double val3 = val2 - Util.ConvertUnits_inxxft(GlobalVar.Project.WallData[0].ReferenceElevation);
                        Int16 modifier = Convert.ToInt16(Math.Round(val3 / WMaxSpacing, 0));
                        double rem1 = (Util.ConvertUnits_inxxft(GlobalVar.Project.WallData[0].ReferenceElevation) + (modifier * WMaxSpacing)) - Util.ConvertUnits_inxxft(WallStructureRef.Geometry.BaseElevation);
                        if (rem1 - val1 - BlockHt > 0.001)
                        {
                            val1 = rem1 - WMaxSpacing;
                        }
                        else
                            val1 = rem1;
                    }
                }
                // The horizontal offset follows the face inclination: elevation × tan(Alpha −
                // π/2).
                WallStructureRef.Reinforcing[0].ReinOrigin = new PointF((float)(val1 * Math.Tan(WallStructureRef.Geometry.Alpha - Math.PI / 2)), (float)val1);

                // Every layer placed here uses the same FreinLength.
                WallStructureRef.Reinforcing[0].Lngth = WallStructureRef.ResultData.FreinLength;

                //find loads on selected reinforcing
                //ReinDesign
                CalcReactions(WallStructureRef.Reinforcing[0].ReinOrigin.Y, WallStructureRef.Reinforcing[0].Lngth);

                // LayerDepth must match the first layer before TestLayer, since the band and
                // block-weight sums read it.
                LayerDepth = GetDepth(WallStructureRef.Reinforcing[0].ReinOrigin.Y);
                //make sure first grids are ok before adding more, git rid of first one if needed
                if (!TestLayer())
                {
                    // If the first layer aborts, the layout stops with only that layer in the
                    // list.
                    return;
                }
                //attempt to add successive grid layers     
                LayerDepth = LayerDepth + LayerSpacing;//this is depth not intMax, need it for loop
                // Adds layers until less than 0.1 remains to the base or an abort occurs. Each
                // layer copies _tmpReinforcing, which an earlier grid upgrade may have replaced.
                while (WallStructureRef.Geometry.Ht - LayerDepth > 0.1 && !Abort)
                {
                    Idx += 1;
                    // Add new reinforcing layer to list.
                    WallStructureRef.Reinforcing.Add(new Reinforcing(_tmpReinforcing));
                    WallStructureRef.Reinforcing[Idx].Lngth = WallStructureRef.ResultData.FreinLength;

                    //find loads
                    WallStructureRef.Reinforcing[Idx].ReinOrigin = new PointF((float)((WallStructureRef.Geometry.Ht - LayerDepth) * Math.Tan(WallStructureRef.Geometry.Alpha - (Math.PI / 2))), (float)(WallStructureRef.Geometry.Ht - LayerDepth));

                    WallStructureRef.Reinforcing[Idx].Intermediate = false;
                    WallStructureRef.Reinforcing[Idx].IsOnBlockLayer = true;
                    // Later layers use CalcGeometry at their depth, while the first layer used
                    // CalcReactions.
                    CalcGeometry(LayerDepth, WallStructureRef.Reinforcing[Idx].Lngth);
                    if (!TestLayer())
                    {
                        return;
                    }
                    else
                    {
                        // The step uses LayerSpacing as TestLayer left it, so a spacing cut
                        // carries over to all deeper layers.
                        LayerDepth = LayerDepth + LayerSpacing;
                        if (LayerDepth < WallStructureRef.Geometry.Ht && Math.Abs(WallStructureRef.Geometry.Ht - LayerDepth) > 0.1)
                        {
                            if ((Routines.Routines.CheckName(GlobalVar.BlockVendor.CompanyName.ToUpper(), 0, 7, "BASKETS") || GlobalVar.BlocksAvailable[0].Vendor.CompanyName == "Redi-Rock PC") && Math.Abs(WallStructureRef.Geometry.Ht - LayerDepth) < 0.1)
                            {
                                Idx += 1;
                                // Add new reinforcing layer to list.
                                WallStructureRef.Reinforcing.Add(new Reinforcing(_tmpReinforcing));
                                WallStructureRef.Reinforcing[Idx].Lngth = WallStructureRef.ResultData.FreinLength;
                                //find loads
                                WallStructureRef.Reinforcing[Idx].ReinOrigin = new PointF(0, 0);
                                // This base-level layer takes Rc straight from the wall geometry
                                // rather than from the template.
                                WallStructureRef.Reinforcing[Idx].Rc = WallStructureRef.Geometry.Rc;
                                WallStructureRef.Reinforcing[Idx].Intermediate = false;//no need to consider
                                WallStructureRef.Reinforcing[Idx].IsOnBlockLayer = true;
                                CalcGeometry(LayerDepth, WallStructureRef.Reinforcing[Idx].Lngth);

                                if (!TestLayer())
                                {
                                    return;
                                }
                            }
                        }
                    }
                }

                double lastHt;
                if (GlobalVar.BlocksAvailable[0].Vendor.CompanyName == "Redi-Rock PC" || Routines.Routines.CheckName(GlobalVar.BlockVendor.CompanyName.ToUpper(), 0, 7, "BASKETS"))
                {
                    lastHt = 0;
                }
                else
                {
                    // For most vendors, the bottom allowance is the lesser of two block heights
                    // and 32 in; the other two vendor cases use zero.
                    lastHt = Math.Min(BlockHt * 2, Util.ConvertUnits_inxxft(Util.in_mm(32.00)));
                    //take the lesser value of 2 block heights or 32 in., static grid force out to verticle spacing
                }
                // A bottom layer is considered when the last layer's depth exceeds that allowance
                // by more than 0.1, or in the two vendor cases when the stepping ended at the
                // base.
                if (((GlobalVar.BlocksAvailable[0].Vendor.CompanyName == "Redi-Rock PC" || Routines.Routines.CheckName(GlobalVar.BlockVendor.CompanyName.ToUpper(), 0, 7, "BASKETS")) && Math.Abs(WallStructureRef.Geometry.Ht - LayerDepth) < 0.1)
                    || WallStructureRef.Geometry.Ht - WallStructureRef.Reinforcing[WallStructureRef.Reinforcing.Count - 1].ReinOrigin.Y - lastHt > 0.1)
                {
                    // If the last layer still sits more than the allowance above the base, the
                    // default vendors put the bottom layer one block above the base.
                    if (WallStructureRef.Reinforcing[WallStructureRef.Reinforcing.Count - 1].ReinOrigin.Y - lastHt > 0.1)
                    {
                        if (Routines.Routines.CheckName(GlobalVar.BlockVendor.CompanyName.ToUpper(), 0, 7, "BASKETS") == false && GlobalVar.BlocksAvailable[0].Vendor.CompanyName != "Redi-Rock PC")
                            LayerDepth = WallStructureRef.Geometry.Ht - BlockHt;
                    }
                    if (Routines.Routines.GT(WallStructureRef.Geometry.Ht - LayerDepth, 0) || Routines.Routines.CheckName(GlobalVar.BlocksAvailable[0].Vendor.CompanyName, "Redi-Rock PC") || Routines.Routines.CheckName(GlobalVar.BlockVendor.CompanyName.ToUpper(), 0, 7, "BASKETS"))
                    {
                        //add additional boulders below, regardless if top boulders pass
                        Idx += 1;
                        //last layer land on the block top of bottom course and continue to ground-->usurps previous lastlayer
                        WallStructureRef.Reinforcing.Add(new Reinforcing(WallStructureRef.Reinforcing[Idx - 1]));
                        WallStructureRef.Reinforcing[Idx].Intermediate = false;
                        WallStructureRef.Reinforcing[Idx].IsOnBlockLayer = true;
                        WallStructureRef.Reinforcing[Idx].ReinOrigin = new PointF((float)(Math.Tan(WallStructureRef.Geometry.Batter + WallStructureRef.Geometry.Tilt) * (BlockHt)), (float)(WallStructureRef.Geometry.Ht - LayerDepth));

                        WallStructureRef.Reinforcing[Idx].Lngth = WallStructureRef.ResultData.FreinLength;
                        // One vendor halves Rc when it is below 1; all others keep the geometry
                        // Rc.
                        WallStructureRef.Reinforcing[Idx].Rc = (GlobalVar.BlocksAvailable[0].Vendor.CompanyName == "Redi-Rock PC" && WallStructureRef.Geometry.Rc < 1)? WallStructureRef.Geometry.Rc / 2 : WallStructureRef.Geometry.Rc;
                        TestLayer();
                    }
                }

                // The top-layer adjustment below needs both elevations set and does not apply to
                // this vendor family.
                if (WallStructureRef.Geometry.TopElevation == 0 || WallStructureRef.Geometry.BaseElevation == 0) return;
                if (Routines.Routines.CheckName(GlobalVar.BlockVendor.CompanyName.ToUpper(), 0, 7, "BASKETS")) return;
                /*additional lines.  DESC: if WallStructureRef.Height is slightly off from truncated
                    blocks(+1), then want to add one more layer which may fail*/
                if (GlobalVar.BlocksAvailable[0].Vendor.CompanyName != "Redi-Rock PC")
                {
                    var caps = GetCapHt();
                    var maxCap = 0.0;
                    foreach (var cap in caps)
                    {
                        if (cap > maxCap) maxCap = cap;
                    }
                    // Continues only when the first layer sits about one block below the
                    // elevation-based wall height.
                    if (!(Math.Abs(Util.ConvertUnits_inxxft(WallStructureRef.Geometry.TopElevation - WallStructureRef.Geometry.BaseElevation) - WallStructureRef.Reinforcing[0].ReinOrigin.Y - BlockHt) < 0.1))
                    {
                        return;
                    }
                }

                if (GlobalVar.BlocksAvailable[0].Vendor.CompanyName != "Redi-Rock PC")
                    if (WallStructureRef.Reinforcing.Count > 1 && WallStructureRef.Reinforcing[1].ReinOrigin.Y < (float)(WallStructureRef.Reinforcing[0].ReinOrigin.Y - BlockHt))
                    {
                        //this is the case where the wall height is between some multiple of a block height and the truncated block height below that multiple
                        //ex. 27.9 WallStructureRef.Height, or 3rd layer would have been 23.6 but now needs adjustment, usurp previous
                        //     lastlayer
                        WallStructureRef.Reinforcing[0].ReinOrigin = new PointF(WallStructureRef.Reinforcing[0].ReinOrigin.X, (float)(WallStructureRef.Reinforcing[0].ReinOrigin.Y - BlockHt));
                    }
            }
            else
            {
                //find properties of existing reinforcing layers
                Idx = 0;
                // Each existing layer is re-tested at its own depth whatever the previous result.
                // After an abort, the remaining calls return false without computing.
                while (Idx < WallStructureRef.Reinforcing.Count)
                {
                    LayerDepth = GetDepth(WallStructureRef.Reinforcing[Idx].ReinOrigin.Y);
                    TestLayer();
                    Idx += 1;
                }
            }
        }
        /// <summary>
        /// Sets grids in place. returns the 'strongest grid' of the three (3rd > 2nd Grid > 1st Grid)
        /// Used in major tension calculation in SetGeogridLayout()
        /// </summary>
        /// <param name="wallStructure"></param>
        /// <returns>Returns the Grid instance to be used in calculation SetGeogridLayout. Default value is null</returns>
        public override Reinforcing SetReinforcingGeogrids(WallStructure wallStructure)
        {
            // Picks the first non-null of ThirdGrid, SecGrid and PrimGrid. It writes the geometry
            // Rc onto that stored grid, then adds a block-layer copy to the list and returns the
            // stored grid, not the copy. With all three null it adds nothing and returns null,
            // which the caller rejects.
            Reinforcing retValue = null;
            if (ThirdGrid != null)
            {
                ThirdGrid.Rc = wallStructure.Geometry.Rc;
                wallStructure.Reinforcing.Add(new Reinforcing(ThirdGrid));
                wallStructure.Reinforcing[wallStructure.Reinforcing.Count - 1].IsOnBlockLayer = true;
                retValue = ThirdGrid;
            }
            else if (SecGrid != null)
            {
                SecGrid.Rc = wallStructure.Geometry.Rc;
                wallStructure.Reinforcing.Add(new Reinforcing(SecGrid));
                wallStructure.Reinforcing[wallStructure.Reinforcing.Count - 1].IsOnBlockLayer = true;
                retValue = SecGrid;
            }
            else if (PrimGrid != null)
            {
                PrimGrid.Rc = wallStructure.Geometry.Rc;
                wallStructure.Reinforcing.Add(new Reinforcing(PrimGrid));
                wallStructure.Reinforcing[wallStructure.Reinforcing.Count - 1].IsOnBlockLayer = true;
                retValue = PrimGrid;
            }
            return retValue;
        }
    }
}
