/*
 * Holds one retaining-wall section: geometry, the soils around and under the wall, earth
 * pressures, block rows, soil blocks, reinforcing, factors of safety and results. A section can be
 * built empty, cloned from another section, or loaded from a cSaveItems store. LoadObjectData and
 * SaveObjectData use matching keys, so a saved section reloads into the same fields. Copy
 * overwrites an existing section's members in place instead of allocating new ones.
 * GetMechanicalHt adds a slope-dependent height to the design height, and GetBaseShear picks a
 * base sliding resistance from the bottom block row or the leveling pad soil.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace CydaZo
{
    public class WallStructure : EarthStructure
    {

        //==================================================================================
        public int SectionIdx;

        /// <summary>
        /// Allocates every member, so Copy and SaveObjectData, which call into these objects
        /// without null checks, can run on a new instance. The factors of safety get false for the
        /// static sets and true for the seismic ones.
        /// </summary>
        public WallStructure()
        {
            SectionIdx = 0;

            InternalEP = new EarthPressure();
            ExternalEP = new EarthPressure();
            ExternalEP_lvlpad = new EarthPressure();
            SurchargeEP = new EarthPressure();

            Geometry = new Geometry();

            GeoPts = new GeometryPoints();
            InternalSoil = new Soils();
            ExternalSoil = new Soils();
            FoundationSoil = new Soils();
            SurchargeSoil = new Soils();
            LevelingPadSoil = new Soils();
            InFillSoil = new Soils();
            DrainZoneSoil = new Soils();
            ZeroSoil = new Soils();

            WallBlocks = new List<Row>();
            SoilBlocks = new List<SoilBlock>();
            SoilBlocksLvlpad = new List<SoilBlock>();

            HingeHeight = 0;

            CenterOfMass = new PointD(0, 0);
            CenterOfMassBlocks = new PointD(0, 0);
            CenterOfMassSoil = new PointD(0, 0);
            CenterOfMassSoilWedge = new PointD(0, 0);

            OFoS = new FactorsOfSafety(false);
            IFoS = new FactorsOfSafety(false);
            seisOFoS = new FactorsOfSafety(true);
            seisIFoS = new FactorsOfSafety(true);

            Factors = new Factors();
            Seismic = new Seismic();

            Reinforcing = new List<Reinforcing>();

            WallBlocks = new List<Row>();

            ResultData = new Results();
            ResultData_LvlPd = new Results();

            TopDesignCheck = false;
        }

        /// <summary>
        /// Builds a section from an existing one. Soils, geometry, factors and seismic data go
        /// through their copy constructors. The block, soil-block and reinforcing lists are new
        /// lists holding the source's elements. Earth pressures are built from the whole source
        /// structure, with the flag false only for the internal one.
        /// </summary>
        public WallStructure(WallStructure wallStructure)
        {
            SectionIdx = 0;

            InternalEP = new EarthPressure(wallStructure, false);
            ExternalEP = new EarthPressure(wallStructure, true);
            ExternalEP_lvlpad = new EarthPressure(wallStructure, true);
            SurchargeEP = new EarthPressure(wallStructure, true);

            Geometry = new Geometry(wallStructure.Geometry);

            GeoPts = new GeometryPoints();
            GeoPts.Copy(wallStructure.GeoPts);
            InternalSoil = new Soils(wallStructure.InternalSoil);
            ExternalSoil = new Soils(wallStructure.ExternalSoil);
            FoundationSoil = new Soils(wallStructure.FoundationSoil);
            SurchargeSoil = new Soils(wallStructure.SurchargeSoil);
            LevelingPadSoil = new Soils(wallStructure.LevelingPadSoil);
            InFillSoil = new Soils(wallStructure.InFillSoil);
            DrainZoneSoil = new Soils(wallStructure.DrainZoneSoil);
            ZeroSoil = new Soils();
            LevelingPad = wallStructure.LevelingPad;
            SelectFill = wallStructure.SelectFill;
            CrushStoneOverBlock = wallStructure.CrushStoneOverBlock;

            WallBlocks = new List<Row>(wallStructure.WallBlocks);
            SoilBlocks = new List<SoilBlock>(wallStructure.SoilBlocks);
            // A source whose leveling-pad soil-block list is null gives an empty list here instead
            // of null.
            if (wallStructure.SoilBlocksLvlpad == null)
                SoilBlocksLvlpad = new List<SoilBlock>();
            else
                SoilBlocksLvlpad = new List<SoilBlock>(wallStructure.SoilBlocksLvlpad);

            // Derived values restart: hinge height and centres of mass go to zero, the outer
            // factors of safety and both result sets are new, and only the inner factors are
            // copied from the source.
            HingeHeight = 0;

            CenterOfMass = new PointD(0, 0);
            CenterOfMassBlocks = new PointD(0, 0);
            CenterOfMassSoil = new PointD(0, 0);
            CenterOfMassSoilWedge = new PointD(0, 0);

            OFoS = new FactorsOfSafety();
            IFoS = new FactorsOfSafety(wallStructure.IFoS);
            seisOFoS = new FactorsOfSafety();
            seisIFoS = new FactorsOfSafety(wallStructure.seisIFoS);

            Factors = new Factors(wallStructure.Factors);
            Seismic = new Seismic(wallStructure.Seismic);

            Reinforcing = new List<Reinforcing>(wallStructure.Reinforcing);

            ResultData = new Results();
            ResultData_LvlPd = new Results();

            TopDesignCheck = false;
        }

        /// <summary>
        /// Overwrites this section's existing members from source through their own Copy methods,
        /// so those members must already exist; a null source leaves everything unchanged. Soil
        /// blocks, reinforcing, outer factors of safety and results are left as they were.
        /// </summary>
        public virtual void Copy(WallStructure source)
        {
            if (source == null)
                return;

            Geometry.Copy(source.Geometry);
            GeoPts.Copy(source.GeoPts);
            InternalSoil.Copy(source.InternalSoil);
            ExternalSoil.Copy(source.ExternalSoil);
            FoundationSoil.Copy(source.FoundationSoil);
            SurchargeSoil.Copy(source.SurchargeSoil);
            LevelingPadSoil.Copy(source.LevelingPadSoil);
            LevelingPad = source.LevelingPad;
            InFillSoil.Copy(source.InFillSoil);
            DrainZoneSoil.Copy(source.DrainZoneSoil);
            SelectFill = source.SelectFill;
            CrushStoneOverBlock = source.CrushStoneOverBlock;

            // Centres of mass are assigned directly instead of going through a Copy call.
            CenterOfMass = source.CenterOfMass;
            CenterOfMassBlocks = source.CenterOfMassBlocks;
            CenterOfMassSoil = source.CenterOfMassSoil;
            CenterOfMassSoilWedge = source.CenterOfMassSoilWedge;

            IFoS.Copy(source.IFoS);
            seisIFoS.Copy(source.seisIFoS);

            Factors.Copy(source.Factors);
            Seismic.Copy(source.Seismic);

            // Rows are replaced by index, so this list must already hold at least as many rows as
            // source, or the indexer throws; rows beyond source's count are kept.
            for (int i = 0; i < source.WallBlocks.Count; i++)
                WallBlocks[i] = source.WallBlocks[i];

            HingeHeight = source.HingeHeight;

            BlkVendor = source.BlkVendor;
            GrdVendor = source.GrdVendor;
        }

        ~WallStructure()
        {
        }

        /// <summary>
        /// Runs the default constructor first, so members the save does not hold, such as GeoPts
        /// and the earth pressures, still exist after loading.
        /// </summary>
        public WallStructure(cSaveItems items) : this()
        {
            LoadObjectData(items);
        }

        /// <summary>
        /// Replaces members with new objects built from named sub-items, using the keys
        /// SaveObjectData writes; a null store leaves the section unchanged.
        /// </summary>
        public virtual void LoadObjectData(cSaveItems items)
        {
            if (items == null)
                return;

            Geometry = new Geometry(items.GetObjectItems("Geom"));

            InternalSoil = new Soils(items.GetObjectItems("IntSoil"));
            ExternalSoil = new Soils(items.GetObjectItems("ExtSoil"));

            FoundationSoil = new Soils(items.GetObjectItems("FndSoil"));
            SurchargeSoil = new Soils(items.GetObjectItems("SurchargeSoil"));
            LevelingPadSoil = new Soils(items.GetObjectItems("LevelingPadSoil"));
            InFillSoil = new Soils(items.GetObjectItems("InFillSoil"));
            DrainZoneSoil = new Soils(items.GetObjectItems("DrainZoneSoil"));

            // Stored as 0 for gravel; any other number loads as concrete.
            if (items.GetValue("LevelingPad", 0) == 0)
                LevelingPad = LevelingPdTypes.lpGravel;
            else
                LevelingPad = LevelingPdTypes.lpConcrete;

            SelectFill = items.GetValue("SelectFill", false);
            CrushStoneOverBlock = items.GetValue("CrushStoneOverBlock", false);

            IFoS = new FactorsOfSafety(items.GetObjectItems("FactorsOfSafety"));
            // The seismic inner set passes true to its constructor, while the seismic outer set is
            // built without that argument.
            seisIFoS = new FactorsOfSafety(items.GetObjectItems("SeisFactorsOfSafety"), true);
            OFoS = new FactorsOfSafety(items.GetObjectItems("OFoS"));
            seisOFoS = new FactorsOfSafety(items.GetObjectItems("seisOFoS"));

            Factors = new Factors(items.GetObjectItems("Factors"));

            Seismic = new Seismic(items.GetObjectItems("Seismic"));

            WallBlocks = new List<Row>();
            // Each list is stored as a count under the list name plus one sub-item per entry with
            // a zero-based suffix. For example, a count of 3 under WallBlocks reads WallBlocks_0
            // to WallBlocks_2, and a missing count gives an empty list.
            for (int i = 0; i < items.GetValue("WallBlocks", 0); i++)
            {
                string WallBlocks_index = "WallBlocks_" + i;
                WallBlocks.Add(new Row(items.GetObjectItems(WallBlocks_index)));
            }

            SoilBlocks = new List<SoilBlock>();
            for (int i = 0; i < items.GetValue("SoilBlocks", 0); i++)
            {
                string strvar = "SoilBlocks_" + i;
                var point = new SoilBlock(items.GetObjectItems(strvar));
                SoilBlocks.Add(point);
            }

            //Load Reinforcing
            Reinforcing = new List<CydaZo.Reinforcing>();
            for (int i = 0; i < items.GetValue("Reinforcing", 0); i++)
            {
                string reinf_index = "Reinforcing_" + i;
                Reinforcing reinf = new Reinforcing(items.GetObjectItems(reinf_index));
                Reinforcing.Add(reinf);
            }

            // GrdVendor is read from the key GridVendor, matching the key SaveObjectData writes.
            BlkVendor = items.GetValue("BlkVendor", "");
            GrdVendor = items.GetValue("GridVendor", "");
        }

        /// <summary>
        /// Writes the keys LoadObjectData reads; GeoPts, SoilBlocksLvlpad, the earth pressures and
        /// the results are not written, so a reloaded section gets them from the default
        /// constructor.
        /// </summary>
        public virtual void SaveObjectData(cSaveItems items)
        {
            if (items == null)
                return;

            Geometry.SaveObjectData(items.AddObject("Geom"));
            InternalSoil.SaveObjectData(items.AddObject("IntSoil"));
            ExternalSoil.SaveObjectData(items.AddObject("ExtSoil"));

            FoundationSoil.SaveObjectData(items.AddObject("FndSoil"));
            SurchargeSoil.SaveObjectData(items.AddObject("SurchargeSoil"));
            LevelingPadSoil.SaveObjectData(items.AddObject("LevelingPadSoil"));
            InFillSoil.SaveObjectData(items.AddObject("InFillSoil"));
            DrainZoneSoil.SaveObjectData(items.AddObject("DrainZoneSoil"));

            // Only concrete is written as 1; every other pad type saves as 0 and reloads as
            // gravel.
            if (LevelingPad == LevelingPdTypes.lpConcrete)
                items.AddValue("LevelingPad", 1);
            else
                items.AddValue("LevelingPad", 0);

            items.AddValue("SelectFill", SelectFill);
            items.AddValue("CrushStoneOverBlock", CrushStoneOverBlock);

            IFoS.SaveObjectData(items.AddObject("FactorsOfSafety"));
            seisIFoS.SaveObjectData(items.AddObject("SeisFactorsOfSafety"));
            OFoS.SaveObjectData(items.AddObject("OFoS"));
            seisOFoS.SaveObjectData(items.AddObject("seisOFoS"));

            Factors.SaveObjectData(items.AddObject("Factors"));
            Seismic.SaveObjectData(items.AddObject("Seismic"));

            // The count goes in before the entries, so the loader knows how many indexed sub-items
            // to read.
            items.AddValue("WallBlocks", WallBlocks.Count);
            for (int i = 0; i < WallBlocks.Count; i++)
            {
                var WallBlocks_i = "WallBlocks_" + i;
                WallBlocks[i].SaveObjectData(items.AddObject(WallBlocks_i));
            }

            items.AddValue("SoilBlocks", SoilBlocks.Count);
            for (int i = 0; i < SoilBlocks.Count; i++)
            {
                string strvar = "SoilBlocks_" + i;
                SoilBlocks[i].SaveObjectData(items.AddObject(strvar));
            }

            items.AddValue("Reinforcing", Reinforcing.Count);
            for (int i = 0; i < Reinforcing.Count; i++)
            {
                string reinf_index = "Reinforcing_" + i;
                Reinforcing[i].SaveObjectData(items.AddObject(reinf_index));
            }

            items.AddValue("BlkVendor", BlkVendor);
            items.AddValue("GridVendor", GrdVendor);
        }

        /// <summary>
        /// SlopeAngle is passed to Math.Tan, so it is in radians.
        /// </summary>
        public virtual double GetMechanicalHt()
        {
            // A zero angle returns DesignHt. A slope shorter than half the design height adds the
            // rise over the horizontal run from SlopeToe to SlopeOff. Otherwise the added height
            // is (tan·0.5·H − SlopeToe.X·tan)/(1 − 0.5·tan). For example, H 4, tan 0.5, SlopeToe.X
            // 0.5 and a long slope give 0.75/0.75 = 1, so the result is 5.
            if (Geometry.SlopeAngle == 0.0)
                return Geometry.DesignHt;
            else if (Geometry.SlopeLength < 0.5 * Geometry.DesignHt)
                return Geometry.DesignHt +
                    ((GeoPts.SlopeOff.X - GeoPts.SlopeToe.X) * Math.Tan(Geometry.SlopeAngle));
            else
                return Geometry.DesignHt +
                    ((Math.Tan(Geometry.SlopeAngle) * 0.5 * Geometry.DesignHt -
                        (GeoPts.SlopeToe.X * Math.Tan(Geometry.SlopeAngle))
                        ) / (1.0 - (0.5 * Math.Tan(Geometry.SlopeAngle))));
        }

        /// <summary>
        /// Returns the base sliding resistance for the given normal load, read from the last row of
        /// WallBlocks, which must exist. A zero normal and a zero result both show a message and
        /// return -1, so callers must treat a negative value as failure.
        /// </summary>
        public virtual double GetBaseShear(double normal)
        {
            if (normal == 0.0)
            {
                MessageBox.Show("No normal load calculated");
                return -1.0;
            }

            int n = WallBlocks.Count - 1;
            double res;

            // A positive stone slope gives normal·tan(slope) plus the intercept. Otherwise a
            // gravel pad uses the pad soil's friction angle with 0.7 for SRW rows and 0.8 for
            // others; normal 100 and tan φ 0.6 give 42 for an SRW row. A non-gravel pad with a
            // positive intercept uses the slope-plus-intercept formula; with neither, the result
            // is 0.6 times the normal load.
            if (WallBlocks[WallBlocks.Count - 1].StoneSlope > 0.0)
                res = normal * Math.Tan(WallBlocks[WallBlocks.Count - 1].StoneSlope) + WallBlocks[n].StoneIntercept_M;
            else if (LevelingPad == LevelingPdTypes.lpGravel)
                if (WallBlocks[WallBlocks.Count - 1].IsSRW == true)
                    res = normal * 0.7 * Math.Tan(LevelingPadSoil.Phi);
                else
                    res = normal * 0.8 * Math.Tan(LevelingPadSoil.Phi);
            else if (WallBlocks[WallBlocks.Count - 1].StoneSlope > 0.0 ||
                WallBlocks[n].StoneIntercept_M > 0.0)
                res = normal * Math.Tan(WallBlocks[WallBlocks.Count - 1].StoneSlope) + WallBlocks[n].StoneIntercept_M;
            else
                res = normal * 0.6;

            // A zero result can come, for example, from a gravel pad whose soil has a Phi of zero.
            if (res == 0.0)
            {
                MessageBox.Show("error in shear, check friction angles");
                return -1.0;
            }

            return res;
        }


    }
}
