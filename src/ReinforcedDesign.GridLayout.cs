/*
 * Lays out and checks the horizontal reinforcing layers of a segmental retaining wall.
 * SetGeogridLayout walks down the wall in LayerSpacing steps, adds one record per layer to
 * WallStructureRef.Reinforcing, and calls TestLayer for each. TestLayer then loads that layer and
 * compares its tension with the lesser of its long-term allowable strength and its connection
 * capacity. The methods share the fields Idx, LayerDepth, LayerSpacing, Abort and the template
 * record _tmpReinforcing, so each layer's record, Idx and LayerDepth must be set before TestLayer
 * runs. A failing layer either gets a stronger grid in place or reduces the spacing used for the
 * layers below it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using CydaZo;
using CydaZo.Routines;
using System.Windows.Forms;

namespace CydaZo
{
    public partial class ReinforcedDesign : GravityDesign
    {
        #region layout
        
        /// <summary>
        /// TestLayer: Test vertical sections for strength and determine LTDS
        /// </summary>
        /// <returns>False if calculation failed</returns>
        public virtual bool TestLayer()
        {
            // Each pass loads and checks the layer at Idx. The loop runs again only after a weaker
            // grid has been swapped for the next one up; every other path returns, and a set Abort
            // returns false at once.
            while (!Abort)
            {
                // Sets VertSection and VertCenter for the record at Idx from LayerDepth, so the
                // caller must set both before calling, and all the scaling below depends on them.
                SetVerticalSection();
                double TaqW = 0;
                // TaqW is the water pressure from the head difference across the wall, in pressure
                // units. It stays 0 without water, when the layer is not below the back water
                // level, or when the back level is not above the front.
                if (WallStructureRef.Geometry.Water) 
                {
                    if (WallStructureRef.Reinforcing[Idx].ReinOrigin.Y < WallStructureRef.GeoPts.W_ElevBack.Y)
                    {
                        if (WallStructureRef.GeoPts.W_ElevBack.Y > WallStructureRef.GeoPts.W_ElevFront.Y)
                        {
                            // Example: back water at 3.0, front at 1.0. A layer at 2.0 is above
                            // the front level, so the head is 3.0 - 2.0 = 1.0. A layer at 0.5 is
                            // below both levels, so the head is the full 3.0 - 1.0 = 2.0.
                            if (WallStructureRef.GeoPts.W_ElevFront.Y < WallStructureRef.Reinforcing[Idx].ReinOrigin.Y)  
                            {
                                TaqW = (WallStructureRef.GeoPts.W_ElevBack.Y - WallStructureRef.Reinforcing[Idx].ReinOrigin.Y) * GlobalVar.GammaWater;
                            } else   
                            {
                                TaqW = (WallStructureRef.GeoPts.W_ElevBack.Y - WallStructureRef.GeoPts.W_ElevFront.Y)  * GlobalVar.GammaWater;   
                            }
                        }
                         // Tmax_Water is scaled to a force here, by the same VertSection / Rc
                         // factor that the other terms get further down.
                         WallStructureRef.Reinforcing[Idx].Tmax_Water = TaqW * WallStructureRef.Reinforcing[Idx].VertSection / WallStructureRef.Reinforcing[Idx].Rc;
                    }else
                    {   
                        WallStructureRef.Reinforcing[Idx].Tmax_Water = 0;
                    }
                }

                // Fills the static pressure terms (Tmax, Tmax_po, the Tmax_Pa* parts, Srt_po and
                // the rest) at the section's mid-height, still as pressures.
                CalcGridPressure(WallStructureRef.Reinforcing[Idx].VertCenter, false, WallStructureRef.Reinforcing[Idx]);

                // The water pressure is added to the total and to Srt_po after the static call.
                // Doing it before would let CalcGridPressure overwrite it.
                WallStructureRef.Reinforcing[Idx].Tmax += TaqW;
                WallStructureRef.Reinforcing[Idx].Srt_po += TaqW;
                if (GlobalVar.Preferences.BaseFriction)
                {
                    // Only a layer within 0.1 of the base takes base friction. Its shear is
                    // subtracted from Tmax, which is floored at 0, and from Srt_po, which is not
                    // floored and can go negative.
                    if (WallStructureRef.Reinforcing[Idx].ReinOrigin.Y < 0.1)
                    {
                        WallStructureRef.Reinforcing[Idx].Tmax -= this.GetBaseShear();
                        if (WallStructureRef.Reinforcing[Idx].Tmax < 0)
                        {
                            WallStructureRef.Reinforcing[Idx].Tmax = 0;
                        }
                        WallStructureRef.Reinforcing[Idx].Srt_po -= this.GetBaseShear();
                    }
                }
                // Each pressure term is multiplied by the tributary height over Rc to get a force.
                // Example: VertSection 0.6 and Rc 1.0 give a factor of 0.6, so a 20 pressure
                // becomes 12.
                WallStructureRef.Reinforcing[Idx].Tmax *= WallStructureRef.Reinforcing[Idx].VertSection / WallStructureRef.Reinforcing[Idx].Rc;
                WallStructureRef.Reinforcing[Idx].Tmax_po *= WallStructureRef.Reinforcing[Idx].VertSection / WallStructureRef.Reinforcing[Idx].Rc;
                WallStructureRef.Reinforcing[Idx].Tmax_Pa *= WallStructureRef.Reinforcing[Idx].VertSection / WallStructureRef.Reinforcing[Idx].Rc;
                WallStructureRef.Reinforcing[Idx].Tmax_Paw1 *= WallStructureRef.Reinforcing[Idx].VertSection / WallStructureRef.Reinforcing[Idx].Rc;
                WallStructureRef.Reinforcing[Idx].Tmax_Paw2 *= WallStructureRef.Reinforcing[Idx].VertSection / WallStructureRef.Reinforcing[Idx].Rc;
                WallStructureRef.Reinforcing[Idx].Tmax_Paw3 *= WallStructureRef.Reinforcing[Idx].VertSection / WallStructureRef.Reinforcing[Idx].Rc;
                WallStructureRef.Reinforcing[Idx].Tmax_Pasll  *= WallStructureRef.Reinforcing[Idx].VertSection / WallStructureRef.Reinforcing[Idx].Rc;
                WallStructureRef.Reinforcing[Idx].Tmax_Pasll2  *= WallStructureRef.Reinforcing[Idx].VertSection / WallStructureRef.Reinforcing[Idx].Rc;
                WallStructureRef.Reinforcing[Idx].Tmax_Pasdl *= WallStructureRef.Reinforcing[Idx].VertSection / WallStructureRef.Reinforcing[Idx].Rc;
                WallStructureRef.Reinforcing[Idx].Tmax_PasUnformdl *= WallStructureRef.Reinforcing[Idx].VertSection / WallStructureRef.Reinforcing[Idx].Rc;
                WallStructureRef.Reinforcing[Idx].Tmax_PaC *= WallStructureRef.Reinforcing[Idx].VertSection / WallStructureRef.Reinforcing[Idx].Rc;

                if (WallStructureRef.Seismic.SeismicOn)
                {
                    // The seismic pass runs after the static terms have been scaled. Whatever it
                    // writes is stored as it comes and is not multiplied by VertSection / Rc here.
                    CalcGridPressure(WallStructureRef.Reinforcing[Idx].VertCenter, true, WallStructureRef.Reinforcing[Idx]);
                    // Records Tmax_po as it stands after the seismic call.
                    WallStructureRef.Reinforcing[Idx].Srs_po = WallStructureRef.Reinforcing[Idx].Tmax_po;
                }

                WallStructureRef.Reinforcing[Idx].Ka = WallStructureRef.InternalEP.FKa;
                // Pa becomes a force over the section height, so it uses VertSection.
                WallStructureRef.Reinforcing[Idx].Pa = WallStructureRef.InternalEP.FPa * WallStructureRef.Reinforcing[Idx].VertSection;

                //Calculate Equilibrium Connection Load
                double NormalForce = 0;
                // facingWeight and granularFill add up the facing above the layer. This is the
                // normal load on the connection when the vendor rules below do not replace it.
                double facingWeight = 0;
                double granularFill = 0;
                double Hinge = 0;
                double designHinge = 0;

                // Rows are summed until the first row whose base lies deeper than the layer. Any
                // later row is skipped even if it is shallower, so the order of WallBlocks decides
                // which rows count.
                foreach (Row rw in WallStructureRef.WallBlocks)
                {
                    // Rounding both depths to two decimals keeps the row level with the layer from
                    // being dropped by floating-point noise.
                    double hD = Math.Round(WallStructureRef.Geometry.Ht - rw.Blocks[0].BlockOrigin.Y, 2);
                    if (hD > Math.Round(LayerDepth, 2))
                        break;
                    if (WallStructureRef.Geometry.Water)
                    {
                        // Under water the buoyant unit weights replace the dry densities. Rows
                        // designed by unit mass count concrete volume plus granular fill. Other
                        // rows count only height times length at one unit weight.
                        if (rw.DesignedByUnitMass)
                        {
                            facingWeight = facingWeight + rw.Concrete_Vol * (Routines.Routines.GetBlockBouyantWeight(WallStructureRef, rw));
                            granularFill = granularFill + rw.Granular_V * (Routines.Routines.GetGravelBouyantWeight(WallStructureRef, rw));
                        }
                        else
                        {
                            facingWeight = facingWeight + rw.Height_M * rw.Length * (Routines.Routines.GetBlockBouyantWeight(WallStructureRef, rw));
                        }
                    }
                    else
                    {
                        if (rw.DesignedByUnitMass == true)
                        {
                            facingWeight = facingWeight + rw.Concrete_Vol * rw.Concrete_Density;
                            granularFill = granularFill + rw.Granular_V * rw.Granular_M;
                        }
                        else
                        {
                            facingWeight = facingWeight + rw.Height_M * rw.Length * rw.Density_M;
                        }
                    }
                }

                // The hinge height caps the facing height used for the normal load, except under
                // the segmental-grids design method, which keeps the full design height.
                Hinge = GetHingeHeight(Routines.Routines.GetBlockHeight(), Routines.Routines.GetBlockDepth());
                designHinge = WallStructureRef.Geometry.DesignHt; 
                if (Section.DesignMethod != TMethods.geoSegmentalGrids)
                {
                    designHinge = Math.Min(Hinge, designHinge);
                }


                // For a vendor matched on the first seven characters of its name, the normal load
                // is the hinge height times a fixed unit weight (120 pcf converted) times a fixed
                // depth (2 ft converted), not the summed facing weight.
                if (new string(GlobalVar.BlockVendor.CompanyName.Take(7).ToArray()) == "BOULDER")
                {
                    NormalForce = designHinge * Util.pcfxxkNm3(120) * Util.ft_mt(2);
                }
                else if (Routines.Routines.CheckName(GlobalVar.BlockVendor.CompanyName.ToUpper(), 0, 7, "BASKETS"))
                {
                    // For the vendor matched by CheckName, the normal load uses the reinforced
                    // soil unit weight over the block depth instead.
                    NormalForce = designHinge * WallStructureRef.InternalSoil.Gamma * Routines.Routines.GetBlockDepth();
                }
                else
                {
                    NormalForce = facingWeight + granularFill;
                }

                // A missing connection record ends the whole layout with an exception rather than
                // a false return.
                if (WallStructureRef.Reinforcing[Idx].ConnRec == null)
                {
                    throw new Exception("Grid record not found, terminating layout");
                }

                if (WallStructureRef.Reinforcing[Idx].ConnRec == null)
                {
                    throw new Exception("Connection record not found, terminating layout");
                }

                // GetConnection turns the normal load into a connection capacity. The seismic copy
                // below is the same value.
                WallStructureRef.Reinforcing[Idx].Conn = GetConnection(NormalForce);
                WallStructureRef.Reinforcing[Idx].Normal = NormalForce;
                if (WallStructureRef.Seismic.SeismicOn)
                {
                    WallStructureRef.Reinforcing[Idx].SConn = WallStructureRef.Reinforcing[Idx].Conn;
                }

                //*******************
                // Calculate LTDS (DesignTensMax)
                WallStructureRef.Reinforcing[Idx].Ltds =  WallStructureRef.Reinforcing[Idx].Tult_M / (WallStructureRef.Reinforcing[Idx].RFcr * WallStructureRef.Reinforcing[Idx].RF_d * WallStructureRef.Reinforcing[Idx].RF_id);
                // Ltds above divides the ultimate strength by the product of the three reduction
                // factors. Example: Tult_M 50 and factors 2.0, 1.1 and 1.25 (product 2.75) give
                // Ltds of about 18.18; an Uncertainty of 1.5 then gives TAllow of about 12.12.
                WallStructureRef.Reinforcing[Idx].TAllow = WallStructureRef.Reinforcing[Idx].Ltds / WallStructureRef.IFoS.Uncertainty;
                if (WallStructureRef.Seismic.SeismicOn)
                {
                    // Multiplying back by RFcr and the static uncertainty, then dividing by the
                    // seismic uncertainty, gives the seismic allowable. Example: 12.12 × 2.0 × 1.5
                    // / 1.125 ≈ 32.3.
                    WallStructureRef.Reinforcing[Idx].STAllow = WallStructureRef.Reinforcing[Idx].TAllow * WallStructureRef.Reinforcing[Idx].RFcr * WallStructureRef.IFoS.Uncertainty / WallStructureRef.seisIFoS.Uncertainty;
                    WallStructureRef.Reinforcing[Idx].Tult_tn = WallStructureRef.Reinforcing[Idx].Srs_cn + WallStructureRef.Reinforcing[Idx].Srt_cn;
                }
                // A zero or negative allowable, for example from a zero Tult_M, sets Abort. That
                // returns false here and also stops the caller's layer loop.
                if (WallStructureRef.Reinforcing[Idx].TAllow <= 0)
                {
                    MessageBox.Show("error: Ta = 0");
                    Abort = true;
                    return false;
                }
                // Any value above 1e10 is treated as infinite. This catches a zero reduction
                // factor, which makes the division above give infinity.
                if (WallStructureRef.Reinforcing[Idx].TAllow > System.Math.Pow(10, 10))
                {
                    MessageBox.Show("error: Ta is infinite");
                    Abort = true;
                    return false;
                }
                Ta = WallStructureRef.Reinforcing[Idx].TAllow;
                // Design is the lesser of the allowable grid strength and the connection capacity,
                // so the weaker of the two governs.
                if (Ta < WallStructureRef.Reinforcing[Idx].Conn)
                {
                    this.Design = Ta;
                }
                else
                {
                    this.Design = WallStructureRef.Reinforcing[Idx].Conn;
                }
                // TsDesign repeats the same minimum with seismic factors: Ta re-scaled by the two
                // uncertainties against Conn re-scaled by the two ConnPeak factors.
                if (Ta * WallStructureRef.IFoS.Uncertainty / WallStructureRef.seisIFoS.Uncertainty < WallStructureRef.Reinforcing[Idx].Conn * WallStructureRef.IFoS.ConnPeak / WallStructureRef.seisIFoS.ConnPeak)
                {
                    this.TsDesign = Ta * WallStructureRef.IFoS.Uncertainty / WallStructureRef.seisIFoS.Uncertainty;
                }
                else
                {
                    this.TsDesign = WallStructureRef.Reinforcing[Idx].Conn * WallStructureRef.IFoS.ConnPeak / WallStructureRef.seisIFoS.ConnPeak;
                }
                // Only a new layout is checked and adjusted. In other modes the layer is loaded
                // once and accepted whatever its tension.
                if (WallStructureRef.CalcMode == TCalcMode.cmNewCalc)
                {
                    // Strict comparison: a Tmax exactly equal to Design fails.
                    if (TensionOk(WallStructureRef.Reinforcing[Idx].Tmax))
                    {
                        return true;
                    }
                    // A failing primary grid has no stronger grid to move to, so the layer stays
                    // and the spacing for the layers below shrinks. It returns true without a
                    // retest; the new spacing applies when the caller next adds LayerSpacing to
                    // LayerDepth.
                    if (WallStructureRef.Reinforcing[Idx].Reintype == TReinTypes.rfprimary)
                    {
                        // For the vendor matched by CheckName, a spacing already at or below 0 is
                        // reset to half a block.
                        if (Routines.Routines.CheckName(GlobalVar.BlockVendor.CompanyName.ToUpper(), 0, 7, "BASKETS") && (Routines.Routines.LTE(LayerSpacing, 0)))
                        {
                            LayerSpacing = BlockHt / 2;
                            return true;
                        } else
                        {
                            // Example: spacing 0.6 with 0.2 blocks drops to 0.4. Once it would
                            // fall below one block it is held at one block, so it never reaches
                            // zero.
                            LayerSpacing -= BlockHt;
                            if (Routines.Routines.LT(LayerSpacing, BlockHt))
                                LayerSpacing = BlockHt;
                            return true;
                        }
                   } else
                    {
                        // A failing secondary or third grid is replaced at the same position by a
                        // new record of the next grid up, then the loop retests it.
                        Reinforcing tempGrid = NewLayerOfNextGrid(WallStructureRef.Reinforcing[Idx]);
                        if (tempGrid != null)
                        {
                            // The new record keeps this layer's position and length but takes the
                            // other properties from the stronger grid.
                            tempGrid.ReinOrigin = WallStructureRef.Reinforcing[Idx].ReinOrigin;
                            tempGrid.Lngth = WallStructureRef.Reinforcing[Idx].Lngth;
                            WallStructureRef.Reinforcing[Idx] = tempGrid;
                            // _tmpReinforcing is the template SetGeogridLayout copies for each
                            // later layer, so once a layer is upgraded, all layers below start
                            // from the stronger grid.
                            _tmpReinforcing = tempGrid;
                            _tmpReinforcing.Intermediate = false;
                            _tmpReinforcing.IsOnBlockLayer = true;
                        }
                        else
                        {
                            throw new Exception("no stronger grid available");
                        }
                    }
                } else
                {
                    // Outside new-calc mode the computed loads and capacities are kept as they
                    // are.
                    return true;
                }
            } // while abort 
            // Reached only when Abort is already set on entry or is set elsewhere during a pass.
            return false;
        } // Test Layer
        
        #endregion 
        
        /// <summary>
        /// Gives the next stronger grid: the third grid steps up to SecGrid, and every other type,
        /// primary included, maps to PrimGrid. Either field may be null.
        /// </summary>
        public virtual Reinforcing GetNextGrid(Reinforcing renRecord)
        {
            if (renRecord.Reintype == TReinTypes.rfthird)
            {
                return SecGrid;
            }
            else if (renRecord.Reintype == TReinTypes.rfsecondary)
            {
                return PrimGrid;
            }
            else return PrimGrid;
        }

        /// <summary>
        /// A new layer of the grid GetNextGrid gives, or null when it gives none.
        /// </summary>
        public Reinforcing NewLayerOfNextGrid(Reinforcing renRecord)
        {
            Reinforcing nextGrid = GetNextGrid(renRecord);
            // The new record is built from the field, so TestLayer can set its position and length
            // without writing them back into SecGrid or PrimGrid.
            return nextGrid != null ? new Reinforcing(nextGrid) : null;
        }
    
        /// <summary>
        /// SetVerticalSection: defines the vertical section of wall associated
        /// with the reinforcing being designed
        /// </summary>
        public virtual void SetVerticalSection()
        {
            bool topGrid = false;

            // topGrid is set when the last record in the list sits within 0.1 ft of the base. In
            // that case the lowest two records get fixed lower bounds below.
            if (this.WallStructureRef.Reinforcing[this.WallStructureRef.Reinforcing.Count - 1].ReinOrigin.Y < Util.ft_mt(0.1))
            {
                topGrid = true;
            }

            // Upper is the top of the tributary band: the finished grade for the first layer,
            // otherwise midway up to the layer above (Idx - 1, one step shallower).
            if (Idx == 0)
            {
                Upper = WallStructureRef.GeoPts.GradeTop.Y;
            }
            else
            {
                // An exact float comparison with zero: a layer above at the base leaves no
                // midpoint, so the band starts at this layer's own height.
                if (WallStructureRef.Reinforcing[Idx - 1].ReinOrigin.Y == 0f)
                {
                    Upper = GetHeight(LayerDepth);
                }
                else
                {
                    // Example: this layer at 1.2 and the one above at 1.8 give Upper = 1.5.
                    Upper = (GetHeight(LayerDepth) + Convert.ToDouble(WallStructureRef.Reinforcing[Idx - 1].ReinOrigin.Y)) / 2;
                }
            }

            if (WallStructureRef.CalcMode == TCalcMode.cmNewCalc)
            {
                // In a new layout the layer below is not placed yet, so the band goes down half
                // the current spacing. Example: height 1.2 and spacing 0.6 give Lower = 0.9.
                Lower = GetHeight(LayerDepth) - LayerSpacing / 2;
                // When Lower lands within 0.1 ft of half the layer height, the spacing reaches the
                // base and this is the lowest layer. Example: height 0.6 and spacing 0.6 give 0.3.
                // Base friction then keeps the bottom half out of the band; otherwise the band
                // runs to 0.
                if (Math.Abs(Lower - GetHeight(LayerDepth) / 2) < Util.ft_mt(0.1))
                {
                    if (GlobalVar.BaseFriction)
                    {
                        Lower = GetHeight(LayerDepth) / 2;
                    }
                    else
                    {
                        Lower = 0;
                    }
                }
            }
            else if (topGrid == true)
            {
                // With the list ending at the base, the second-to-last layer's band stops halfway
                // down to the base layer, and the base layer's band ends at 0.
                if (Idx == this.WallStructureRef.Reinforcing.Count - 2)
                {
                    Lower = GetHeight(LayerDepth) / 2;
                }
                else if (Idx == this.WallStructureRef.Reinforcing.Count - 1)
                {
                    Lower = 0;
                }
                else
                {
                    // Between layers the lower bound is the midpoint to the next, deeper record.
                    // Example: 1.2 and 0.6 give 0.9.
                    Lower = (Convert.ToDouble(WallStructureRef.Reinforcing[Idx].ReinOrigin.Y) + Convert.ToDouble(WallStructureRef.Reinforcing[Idx + 1].ReinOrigin.Y)) / 2;
                }
            }
            else if (Idx == this.WallStructureRef.Reinforcing.Count - 1)
            {
                // The last layer of a list that does not end at the base reaches 0, or stops at
                // half its height when base friction is on.
                if (!GlobalVar.BaseFriction)
                {
                    Lower = 0;
                }
                else
                {
                    Lower = GetHeight(LayerDepth) / 2;
                }
            }
            else
            {
                Lower = (Convert.ToDouble((WallStructureRef.Reinforcing[Idx].ReinOrigin.Y)) + Convert.ToDouble((WallStructureRef.Reinforcing[Idx + 1].ReinOrigin.Y))) / 2;
            }

            // Clamps a band that would extend below the base.
            if (Lower < 0)
            {
                Lower = 0;
            }

            // With base friction, the bottom half of the lowest layer's height is left to base
            // friction and kept out of the section. Example: Upper 1.2 and layer height 0.6 give
            // VertSection 0.9 and VertCenter 0.75.
            if (Lower == 0)
            {
                if (GlobalVar.BaseFriction)
                {
                    WallStructureRef.Reinforcing[Idx].VertSection = Upper - GetHeight(LayerDepth) / 2;
                    WallStructureRef.Reinforcing[Idx].VertCenter = (GetHeight(LayerDepth) / 2 + Upper) / 2;
                }
                else
                {
                    WallStructureRef.Reinforcing[Idx].VertSection = Upper - Lower;
                    WallStructureRef.Reinforcing[Idx].VertCenter = (Upper + Lower) / 2;
                }
            }
            else
            {
                WallStructureRef.Reinforcing[Idx].VertSection = Upper - Lower;
                WallStructureRef.Reinforcing[Idx].VertCenter = (Upper + Lower) / 2;
            }
        }

        /// <summary>
        /// Get the Height of the  Layer from Wall Height.
        /// </summary>
        /// <param name="reinforcingHt">Height above finished grade in meters</param>
        /// <returns>Depth below top of wall in meters</returns>
        public virtual double GetDepth(double reinforcingHt)
        {
            double ReturnValue = 0;

            // Depth below the wall top. Example: wall height 3.0 and layer height 1.2 give depth
            // 1.8. GetHeight is its inverse.
            ReturnValue = WallStructureRef.Geometry.Ht - reinforcingHt;

            return ReturnValue;
        }//Get depth

        /// <summary>
        /// determine the depth below excavation top
        /// </summary>
        /// <param name="topHeight">wall top ht above finished grade in meters</param>
        /// <param name="reinforcingHt">reinforcing ht above finished grade in meters</param>
        /// <returns>depth below excavation top in meters</returns>
        public virtual double GetDepth(double topHeight, double reinforcingHt)
        {
            // No clamping: a reinforcing height above topHeight gives a negative depth.
            return topHeight - reinforcingHt;
        }

        /// <summary>
        /// get the height above finish grade of the specified record
        /// </summary>
        /// <param name="vht">reinforcing vertical ht above top of succeeding layer in meters</param>
        /// <returns>height above finished grade in meters</returns>
        public override double GetHeight(double vht)
        {
            // Turns LayerDepth back into a height above grade. Example: Ht 3.0 and depth 1.8 give
            // 1.2.
            return WallStructureRef.Geometry.Ht - vht;
        }  

        /// <summary>
        /// Iterate from the top wall up to the bottom of the layout
        /// </summary>
        public virtual void SetGeogridLayout()
        {
            // Clears a previous abort so that a new layout can run at all. Any later TestLayer
            // failure sets it again.
            Abort = false;

            // if top specified elevation > 0...recalc heights
            if (WallStructureRef.WallBlocks.Count > 0)
            {
                // The first block's height sets the step for the whole layout, so the rows must
                // exist before anything else is computed.
                BlockHt = Routines.Routines.GetBlockHeight();
            }
            else
            {
                throw new Exception("No Blocks have been selected.");
            }
            if (Routines.Routines.CheckName(GlobalVar.BlockVendor.CompanyName.ToUpper(), 0, 7, "BASKETS"))
            {
                // For the vendor matched by CheckName, the spacing is either one block or the
                // maximum grid spacing rounded to whole blocks. Example: MaxGridSpacing 0.9 and
                // BlockHt 0.2 give 4.5 blocks; Math.Round rounds half to even, so that is 4,
                // giving 0.8.
                WMaxSpacing = WallStructureRef.Geometry.OverrideSpacing ? (Math.Round(WallStructureRef.Geometry.MaxGridSpacing / BlockHt, 0) * BlockHt) : BlockHt;
                TopSpacing = WMaxSpacing;
                LayerSpacing = WMaxSpacing / BlockHt * BlockHt;
            }
            else
            {
                if (GlobalVar.GridVendor == "Tensar" && (GlobalVar.BlockVendor.CompanyName == "ReCon"))
                {
                    TopSpacing = BlockHt;
                }
                else
                {
                    // Blocks shorter than 1 ft put the first layer two blocks below the top;
                    // taller blocks put it one block below.
                    if (BlockHt < Util.ft_mt(1) ) 
                    {
                        TopSpacing = 2 * BlockHt;
                    }
                    else
                    {
                        TopSpacing = BlockHt;
                    }
                }
                // LayerSpacing starts at WMaxSpacing; dividing and then multiplying by BlockHt
                // leaves the value unchanged apart from rounding. TestLayer may shrink it later.
                LayerSpacing = WMaxSpacing / BlockHt * BlockHt;
            }

            Idx = 0; // index of current layout record
            // A new layout needs a primary grid to upgrade to. A recheck instead needs existing
            // records to test.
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
            if (WallStructureRef.CalcMode == TCalcMode.cmNewCalc)
            {
                // A new layout throws away any existing records and starts again from an empty
                // list.
                WallStructureRef.Reinforcing = new List<Reinforcing>();
                // Seeds the list with one copy of the first available grid and keeps the grid
                // field itself as the template for later layers.
                _tmpReinforcing = SetReinforcingGeogrids(WallStructureRef);

              if (WallStructureRef.Reinforcing.Count == 0)
                {
                    throw new Exception("No reinforcing has been added to the list");
                }

                double firstLayer;
                double topLayerHt;
                if (WallStructureRef.Geometry.TopElevation > 0)
                {
                    // With a top elevation given, the layout height is top minus base elevation,
                    // converted to the working units.
                    firstLayer = Util.ConvertUnits_inxxft(WallStructureRef.Geometry.TopElevation - WallStructureRef.Geometry.BaseElevation);
                }
                else
                {
                    // Otherwise the wall height is cut down to whole blocks. Example: Ht 3.1 and
                    // BlockHt 0.2 give 15.5, truncated to 15, so 3.0.
                    firstLayer = (Math.Truncate(WallStructureRef.Geometry.Ht / BlockHt) * BlockHt);
                }
                if (Routines.Routines.CheckName(GlobalVar.BlockVendor.CompanyName, "LockLoad"))
                {
                    // For the vendor matched by CheckName, the top layer goes on a whole-block
                    // count and then half a block lower. Example: (3.0 - 0.4) / 0.2 = 13 blocks,
                    // 2.6, then minus 0.1 gives 2.5.
                    topLayerHt = Math.Round(((firstLayer - TopSpacing) / BlockHt), 0) * BlockHt - BlockHt / 2;
                }
                else if (Routines.Routines.CheckName(GlobalVar.BlocksAvailable[0].Vendor.CompanyName, "Redi-Rock PC"))
                {
                    topLayerHt = firstLayer - BlockHt;
                }
                else 
                {
                    // Default case: the top layer sits TopSpacing below the first layer height.
                    // Example: 3.0 - 0.4 = 2.6.
                    topLayerHt = firstLayer - TopSpacing; 
                }
                if (Routines.Routines.CheckName(GlobalVar.BlockVendor.CompanyName, "ReCon"))
                {
                    // For the vendor matched by CheckName, an "R" at index 7 of the grid vendor
                    // string lowers the top layer by another half block. The length check keeps
                    // Substring from throwing on short strings.
                    if (GlobalVar.GridVendor.Length > 7)
                        if (GlobalVar.GridVendor.Substring(7, 1) == "R")
                            topLayerHt -= BlockHt / 2;
                }

                if (WallStructureRef.Geometry.TopElevation > 0)
                {
                    // When other walls exist in the project, the top layer is snapped to a lattice
                    // of elevations spaced WMaxSpacing from the first wall's reference elevation,
                    // so that layers line up across walls.
                    if (GlobalVar.Project.WallData.Count > 0)
                    {
                        double newRefY1 = topLayerHt + Util.ConvertUnits_inxxft(WallStructureRef.Geometry.BaseElevation);
                        double diff1 = newRefY1 - Util.ConvertUnits_inxxft(GlobalVar.Project.WallData[0].ReferenceElevation);
                        // Counts whole spacings from the reference to this layer, rounded to the
                        // nearest. Example: reference 0, base 0, top layer 2.6 and spacing 0.6
                        // give 4.33, so 4, and newRefY2 = 2.4.
                        short cCount = Convert.ToInt16(Math.Round((diff1 / WMaxSpacing), 0));
                        double newRefY2 = Util.ConvertUnits_inxxft(GlobalVar.Project.WallData[0].ReferenceElevation) + (cCount * (WMaxSpacing)) - Util.ConvertUnits_inxxft(WallStructureRef.Geometry.BaseElevation);
                        // If the snapped level lands more than a block above the computed one, the
                        // layer drops one spacing. Example: 2.4 - 2.6 - 0.2 is negative, so the
                        // top layer becomes 2.4.
                        if ((newRefY2 - topLayerHt - BlockHt) > 0.001)
                        {
                            topLayerHt = (newRefY2 - WMaxSpacing);
                        } // +mp
                        else topLayerHt = newRefY2;
                    }
                }

                // X follows the face batter: height times tan(Alpha - π/2). A vertical face (Alpha
                // = π/2) gives X = 0.
                WallStructureRef.Reinforcing[0].ReinOrigin = new PointF(
                    (float)((topLayerHt) * Math.Tan(WallStructureRef.Geometry.Alpha - (Math.PI / 2))),
                    (float)topLayerHt
                    );
                if (Routines.Routines.CheckName(GlobalVar.BlocksAvailable[0].Vendor.CompanyName, "Redi-Rock PC"))
                {
                    // For the vendor matched by CheckName, each layer uses half the wall's Rc,
                    // which doubles the VertSection / Rc factor in TestLayer.
                    WallStructureRef.Reinforcing[0].Rc = WallStructureRef.Geometry.Rc / 2;
                }

                WallStructureRef.Reinforcing[0].Lngth = WallStructureRef.ResultData.FreinLength;
                // Computes the reactions for the first layer from its height and length before it
                // is tested.
                CalcReactions(WallStructureRef.Reinforcing[0].ReinOrigin.Y, WallStructureRef.Reinforcing[0].Lngth);

                // LayerDepth must match this record before TestLayer, since SetVerticalSection
                // reads it.
                LayerDepth = GetDepth(WallStructureRef.Reinforcing[0].ReinOrigin.Y);
                WallStructureRef.Reinforcing[0].IsOnBlockLayer = true;

                // A false result means Abort was set, so the layout stops with the records made so
                // far.
                if (!TestLayer())
                {
                    return;
                }

                
                // Uses the spacing as TestLayer left it, so a primary-grid failure above already
                // shortens this step.
                LayerDepth += LayerSpacing;
                // Layers continue until the next one would sit within 0.1 of the base.
                while ((WallStructureRef.Geometry.Ht - LayerDepth > 0.1) && (!Abort))
                {
                    Idx++;
                    // Each new layer copies the template, which may already have been upgraded to
                    // a stronger grid by an earlier TestLayer.
                    WallStructureRef.Reinforcing.Add(new Reinforcing(_tmpReinforcing));
                    WallStructureRef.Reinforcing[Idx].Lngth = WallStructureRef.ResultData.FreinLength;
                    WallStructureRef.Reinforcing[Idx].ReinOrigin = new PointF(
                                 (float)((WallStructureRef.Geometry.Ht - LayerDepth) * Math.Tan(WallStructureRef.Geometry.Alpha - (Math.PI / 2))),
                                 (float)(WallStructureRef.Geometry.Ht - LayerDepth)
                                 );
                    
                    WallStructureRef.Reinforcing[Idx].Intermediate = false;
                    WallStructureRef.Reinforcing[Idx].IsOnBlockLayer = true;
                    // Refreshes the wall geometry at the new depth before the layer is tested.
                    CalcGeometry(LayerDepth, WallStructureRef.Reinforcing[Idx].Lngth);

                    if (!TestLayer())
                    {
                        return;
                    }

                    // Moves on to the next depth; if it reaches the base, the while condition ends
                    // the loop.
                    LayerDepth += LayerSpacing;
                    if (LayerDepth < WallStructureRef.Geometry.Ht)
                    {
                        if (Math.Abs(WallStructureRef.Geometry.Ht - LayerDepth) > 0.1 && (Routines.Routines.CheckName(GlobalVar.BlockVendor.CompanyName.ToUpper(), 0, 7, "BASKETS") || Routines.Routines.CheckName(GlobalVar.BlocksAvailable[0].Vendor.CompanyName, "Redi-Rock PC")))
                        {
                            if (Math.Abs(WallStructureRef.Geometry.Ht - LayerDepth) < 0.1)
                            {
                                Idx++;
                                WallStructureRef.Reinforcing.Add(new Reinforcing(_tmpReinforcing));
                                WallStructureRef.Reinforcing[Idx].Lngth = WallStructureRef.ResultData.FreinLength;
                                WallStructureRef.Reinforcing[Idx].ReinOrigin = new PointF(0, 0);
                                if (Routines.Routines.CheckName(GlobalVar.BlocksAvailable[0].Vendor.CompanyName, "Redi-Rock PC"))
                                {
                                    WallStructureRef.Reinforcing[Idx].Rc = WallStructureRef.Geometry.Rc / 2;
                                }
                                else
                                {
                                    WallStructureRef.Reinforcing[Idx].Rc = WallStructureRef.Geometry.Rc;
                                }
                                WallStructureRef.Reinforcing[Idx].Intermediate = false;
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
                // bottomSpacing is how far above the base the last layer may sit before another
                // layer is added there. It is 0 for the vendor matched by CheckName and otherwise
                // capped by a 32-inch length converted to working units.
                double bottomSpacing = 0;

                if (Routines.Routines.CheckName(GlobalVar.BlocksAvailable[0].Vendor.CompanyName, "Redi-Rock PC"))
                {
                    bottomSpacing = 0;
                }
                else
                {
                    if (GlobalVar.Preferences.MaxBottomSpacing == 0)
                    {
                        bottomSpacing = Math.Min(GlobalVar.Preferences.MaxBottomSpacing, Math.Min(WMaxSpacing, Util.ConvertUnits_inxxft(Util.in_mm(32))));
                    }
                    else
                    {
                        bottomSpacing = Math.Min(GlobalVar.Preferences.MaxBottomSpacing, Math.Min(GlobalVar.Preferences.MaxBottomSpacing * BlockHt, Util.ConvertUnits_inxxft(Util.in_mm(32))));
                    }

                }

                // A base layer is considered when one of two vendors reached the base exactly, or
                // when the last layer's depth below the top exceeds bottomSpacing by more than
                // 0.1.
                if (((Routines.Routines.CheckName(GlobalVar.BlocksAvailable[0].Vendor.CompanyName, "Redi-Rock PC") || Routines.Routines.CheckName(GlobalVar.BlockVendor.CompanyName.ToUpper(), 0, 7, "BASKETS")) && (Math.Abs(WallStructureRef.Geometry.Ht - LayerDepth) < 0.1)) || (WallStructureRef.Geometry.Ht - WallStructureRef.Reinforcing[WallStructureRef.Reinforcing.Count - 1].ReinOrigin.Y - bottomSpacing) > 0.1) //Math.Round Layout To 0.1
                {
                    // If the last layer sits more than 0.1 above bottomSpacing, the other vendors
                    // place the new layer one block above the base. Example: Ht 3.0 and BlockHt
                    // 0.2 give LayerDepth 2.8, so a height of 0.2.
                    if (WallStructureRef.Reinforcing[WallStructureRef.Reinforcing.Count - 1].ReinOrigin.Y - bottomSpacing > 0.1)
                    {
                        if (Routines.Routines.CheckName(GlobalVar.BlockVendor.CompanyName.ToUpper(), 0, 7, "BASKETS") != true && Routines.Routines.CheckName(GlobalVar.BlocksAvailable[0].Vendor.CompanyName, "Redi-Rock PC") != true) 
                        LayerDepth = WallStructureRef.Geometry.Ht - BlockHt;
                    }

                    // The layer is added only while some height remains above it, except for the
                    // two vendors that always add it here.
                    if ((Routines.Routines.GT(WallStructureRef.Geometry.Ht - LayerDepth, 0) || Routines.Routines.CheckName(GlobalVar.BlocksAvailable[0].Vendor.CompanyName, "Redi-Rock PC")) || Routines.Routines.CheckName(GlobalVar.BlockVendor.CompanyName.ToUpper(), 0, 7, "BASKETS")) //  Note: LayerDepth corr
                    {   //to WallStructure.Height after last increment
                        Idx++;
                        // The base layer copies the record directly above it, so it takes the same
                        // grid.
                        WallStructureRef.Reinforcing.Add(new Reinforcing(WallStructureRef.Reinforcing[Idx - 1]));
                        WallStructureRef.Reinforcing[Idx].Intermediate = false;
                        WallStructureRef.Reinforcing[Idx].IsOnBlockLayer = true;
                        // This X comes from batter plus tilt over one block, not from the Alpha
                        // expression used by the other layers.
                        WallStructureRef.Reinforcing[Idx].ReinOrigin = new PointF((float)(System.Math.Tan(WallStructureRef.Geometry.Batter + WallStructureRef.Geometry.Tilt) * BlockHt), (float)(WallStructureRef.Geometry.Ht - LayerDepth));
                        WallStructureRef.Reinforcing[Idx].Lngth = WallStructureRef.ResultData.FreinLength;
                        WallStructureRef.Reinforcing[Idx].Rc = (Routines.Routines.CheckName(GlobalVar.BlocksAvailable[0].Vendor.CompanyName, "Redi-Rock PC")) ? WallStructureRef.Geometry.Rc / 2 : WallStructureRef.Geometry.Rc;
                        // The result is not checked: a failure here sets Abort but the layout
                        // still finishes with this layer in place.
                        TestLayer();
                    }
                }

                // With both elevations set, the top layer may be moved down by a block; the vendor
                // matched by CheckName returns before that.
                if ((WallStructureRef.Geometry.TopElevation != 0.0) && (WallStructureRef.Geometry.BaseElevation != 0.0))
                {
                    if (Routines.Routines.CheckName(GlobalVar.BlockVendor.CompanyName.ToUpper(), 0, 7, "BASKETS")) return;
                    if (GlobalVar.BlocksAvailable[0].Vendor.CompanyName != "Redi-Rock PC")
                    {
                        GetCapHt();
                        double ht_1 = Util.ConvertUnits_inxxft(WallStructureRef.Geometry.TopElevation - WallStructureRef.Geometry.BaseElevation);
                        // Applies when the first layer sits one block (within 0.1) under the top
                        // elevation height.
                        if (System.Math.Abs(ht_1 - WallStructureRef.Reinforcing[0].ReinOrigin.Y - BlockHt) < 0.1)
                        {
                            if (GlobalVar.BlocksAvailable[0].Vendor.CompanyName != "Redi-Rock PC")
                            {
                                // It moves down one block only when the second layer lies more
                                // than one block below it, so the two layers cannot meet. The
                                // float casts make the comparison in single precision, like
                                // ReinOrigin.
                                if (WallStructureRef.Reinforcing.Count > 1 && ((float)WallStructureRef.Reinforcing[1].ReinOrigin.Y < (float)(WallStructureRef.Reinforcing[0].ReinOrigin.Y - BlockHt)))
                                {
                                    WallStructureRef.Reinforcing[0].ReinOrigin = new PointF(WallStructureRef.Reinforcing[0].ReinOrigin.X, (float)(WallStructureRef.Reinforcing[0].ReinOrigin.Y - BlockHt));
                                }
                            }
                        }
                    }
                }
            } // layout mode new 
            else
            {
                // A recheck keeps every existing record and only recomputes its loads and
                // capacities at its own depth.
                Idx = 0;
                for (; Idx < WallStructureRef.Reinforcing.Count; Idx++)
                {
                    LayerDepth = GetDepth((double)WallStructureRef.Reinforcing[Idx].ReinOrigin.Y);
                    // Results are not checked; in this mode TestLayer returns true after one pass
                    // unless Abort is set.
                    TestLayer();
                }
            }
        }   //SetGeogridLayout

        /// <summary>
        /// Add the grid and connection to the list
        /// </summary>
        /// <param name="wallStructure">class RelyEESPro.WallStructure</param>
        /// <returns>the grid added to the list</returns>
        public virtual Reinforcing SetReinforcingGeogrids(WallStructure wallStructure)
        {
            Reinforcing ReturnValue = null;

            // The first non-null grid, in the order third, secondary, primary, starts the list.
            // From there GetNextGrid can step upward through the others.
            if (ThirdGrid != null)
            {
                // Rc is set on the grid field itself before the copy, so later copies of the
                // returned template carry it too.
                ThirdGrid.Rc = wallStructure.Geometry.Rc;
                wallStructure.Reinforcing.Add(new Reinforcing(ThirdGrid));
                wallStructure.Reinforcing[wallStructure.Reinforcing.Count - 1].IsOnBlockLayer = true;
                ReturnValue = ThirdGrid;
            }
            else 
                if (SecGrid != null)
                {
                    SecGrid.Rc = wallStructure.Geometry.Rc; 
                    wallStructure.Reinforcing.Add(new Reinforcing(SecGrid));
                    wallStructure.Reinforcing[wallStructure.Reinforcing.Count - 1].IsOnBlockLayer = true;
                    ReturnValue = SecGrid;
                }
                else
                    if (PrimGrid != null)
                    {
                        PrimGrid.Rc = wallStructure.Geometry.Rc;    
                        wallStructure.Reinforcing.Add(new Reinforcing(PrimGrid));
                        wallStructure.Reinforcing[wallStructure.Reinforcing.Count - 1].IsOnBlockLayer = true;
                        ReturnValue = PrimGrid;
                    }

            // Returns the grid field, not the copy added to the list. It is null if no grid is
            // set, in which case nothing was added.
            return ReturnValue;
        }

        /// <summary>
        /// recalc grid pressure for seismic check
        /// </summary>
        /// <param name="height">height of reinforcing above base</param>
        /// <param name="length">reinforcing length</param>
        public virtual void CalcExtGridPressure(double height, double length)
        {
            // The seismic recalculation is just CalcReactions at the given height and length.
            CalcReactions(height, length);
        }

        /// <summary>
        /// Check for the maximum allowable tension value
        /// </summary>
        /// <param name="tens">maximum tension used</param>
        /// <returns>true/false</returns>
        public virtual bool TensionOk(double tens)
        {
            // Strict comparison against Design, the lesser of TAllow and Conn that TestLayer set
            // last. A tension equal to it fails.
            return tens < Design;
        }

        /// <summary>
        /// check for allowable maximum tension based on global stability
        /// </summary>
        /// <param name="tens">maximum tension used</param>
        /// <returns>true/false</returns>
        public virtual bool TensionSOk(double tens)
        {
            // Strict comparison against TsDesign, the seismic minimum set by TestLayer.
            return tens < TsDesign;
        }

        /// <summary>
        /// find the terminating point for the internal critical failure surface
        /// </summary>
        /// <param name="idx">reinforcement layer being checked</param>
        /// <returns>terminating point for the internal critical failure wedge</returns>
        public virtual double GetPastFp(int idx)
        {
            double returnValue = 0;

            double yr = WallStructureRef.Reinforcing[idx].ReinOrigin.Y;
            // tpFp is the x of the grid's back end: its length plus the batter offset that
            // ReinOrigin.X uses at this height.
            double tpFp = WallStructureRef.Reinforcing[idx].Lngth + yr * Math.Tan((WallStructureRef.Geometry.Alpha - Math.PI / 2));
            // bpFp is where a plane rising from the bottom-back point at angle FRho to the
            // horizontal crosses this height. Example: FRho π/4 and height 1.0 give 1.0 +
            // BottomBack.X.
            double bpFp = WallStructureRef.Reinforcing[idx].ReinOrigin.Y / Math.Tan((WallStructureRef.InternalEP.FRho)) + WallStructureRef.GeoPts.BottomBack.X;
            // The result is the grid length past the failure plane. Example: length 3.0 on a
            // vertical face at height 1.0, FRho π/4, BottomBack.X 0: 3.0 - 1.0 = 2.0. It is
            // negative when the grid ends inside the wedge.
            returnValue = tpFp - bpFp;
            // Intermediate layers also get LeLocal stored from GetIntermediatePastFp, as a side
            // effect; the return value does not change.
            if (WallStructureRef.Reinforcing[idx].Intermediate)
            {
                WallStructureRef.Reinforcing[idx].LeLocal = GetIntermediatePastFp(idx);
            }
            return returnValue;
        }
    }

}
