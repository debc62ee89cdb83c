/*
 * Gathers the state of one wall design in public fields and properties: input soils, geometry and
 * vendors, wall blocks, soil blocks and reinforcing, earth pressures, centers of mass, factors of
 * safety, and bearing, capacity and pullout results. It has no methods, so calculation code
 * elsewhere fills and reads these members. Every list and reference member stays null until
 * assigned.
 */
using System.Collections.Generic;

namespace CydaZo
{
    public class EarthStructure
    {
        /// <summary>
        /// Four separate pressure sets, one each for the internal, external, leveling-pad external
        /// and surcharge cases.
        /// </summary>
        public EarthPressure InternalEP, ExternalEP, ExternalEP_lvlpad, SurchargeEP;
        public int DesignEqn;
        public Geometry Geometry;
        public GeometryPoints GeoPts;
        public Soils InternalSoil, ExternalSoil, FoundationSoil, LevelingPadSoil, SurchargeSoil, InFillSoil,
            DrainZoneSoil, ZeroSoil;
        public bool SelectFill;
        public bool CrushStoneOverBlock;

        /// <summary>
        /// CalcMode is the only member given an initial value here, so a new instance starts in
        /// cmNone.
        /// </summary>
        public TCalcMode CalcMode = TCalcMode.cmNone;

        public LevelingPdTypes LevelingPad;
        public double HingeHeight;
        /// <summary>
        /// Four separate centers of mass: overall, blocks only, soil only and soil wedge.
        /// </summary>
        public PointD CenterOfMass, CenterOfMassBlocks, CenterOfMassSoil, CenterOfMassSoilWedge;

        /// <summary>
        /// Two static and two seismic sets of factors of safety, each split into external and
        /// internal.
        /// </summary>
        public FactorsOfSafety OFoS, IFoS, seisOFoS, seisIFoS;
        public Factors Factors;
        public Seismic Seismic;

        public string BlkVendor;
        public string GrdVendor;

        public List<Row> WallBlocks;
        public List<SoilBlock> SoilBlocks;
        public List<SoilBlock> SoilBlocksLvlpad;
        public List<Reinforcing> Reinforcing;

        public Results ResultData;
        public Results ResultData_LvlPd;

        public bool TopDesignCheck;

        public List<ClassLgSpiralPts> PrimaryPts;
        public List<ClassLgSpiralPts> SecondaryPts;

        public double QnS1b { get; set; }
        public double Bearing { get; set; }
        public double AppliedBearingS1b { get; set; }
        public double BearingService { get; set; }
        public double BearingWSurcharge { get; set; }
        public double sBearing { get; set; }
        public double AppliedsBearing { get; set; }
        public double Qult { get; set; }
        public double QultWSurcharge { get; set; }
        public double Qults { get; set; }
        public double QnService { get; set; }
        public double QnsS1b { get; set; }
        public double QnsService { get; set; }
        public double BearingLRFD_S1b { get; set; }
        public double BearingLRFD_Service { get; set; }
        /// <summary>
        /// These three, plus Qns_Pae_S1b and Qns_Pir_S1b below, are plain fields, unlike the
        /// auto-properties around them, so they can be passed by ref.
        /// </summary>
        public double sBearingLRFD_S1b, sBearingLRFD_Pae_S1b, sBearingLRFD_Pir_S1b;
        public double sBearingLRFD_Service { get; set; }
        public double Qns_Pae_S1b;
        public double Qns_Pir_S1b;

        public double TotalPullout { get; set; }
        public double TotalPulloutS { get; set; }
    }
}
