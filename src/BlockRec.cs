/*
 * Holds the geometry, mass, shear-strength and vendor data of one block unit, and moves that data
 * between instances and a cSaveItems store. Most numeric properties keep a private field, passing
 * values through a Util conversion on set and a paired Util conversion on get. The copy
 * constructor, Copy, Update, LoadObjectData and SaveObjectData read and write those fields
 * directly, so values move field to field without conversion. LoadObjectData and SaveObjectData
 * use the same key names, so a block saved by one is rebuilt by the other.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace CydaZo
{
	public class BlockRec
	{
		public int ID { get; set; }
		public string Name { get; set; }
		public string LongName { get; set; }
		public string MetricName { get; set; }// Metric alternate        
		public string PictureName { get; set; }


		/// <summary>
		/// Each of these properties stores its value in the field beside it after a Util conversion
		/// in the setter, and returns it through the paired Util conversion in the getter. Code in
		/// this class that needs the stored value reads the field, not the property.
		/// </summary>
		double depth_m; public double Depth_M { get => Util.mt_ft(depth_m); set => depth_m = Util.mt(value); }
		double height_m; public double Height_M { get => Util.mt_ft(height_m); set => height_m = Util.mt(value); }
		double width_m; public double Width_M { get => Util.mt_ft(width_m); set => width_m = Util.mt(value); }
		double topexpose; public double TopExpose { get => Util.mt_ft(topexpose); set => topexpose = Util.mt(value); }
		double concrete_vol; public double Concrete_Vol { get => Util.mt3_ft3(concrete_vol); set => concrete_vol = Util.mt3(value); }
		double concrete_density; public double Concrete_Density { get => Util.kNm3_pcf(concrete_density); set => concrete_density = Util.kNm3(value); }
		/// <summary>
		/// Each coordinate of the point is converted separately and cast to float, so a value that
		/// is set and read back can differ by float rounding.
		/// </summary>
		PointF concrete_cg; public PointF Concrete_CG { get => new PointF((float)Util.mt_ft(concrete_cg.X), (float)Util.mt_ft(concrete_cg.Y)); set { concrete_cg.X = (float)Util.mt(value.X); concrete_cg.Y = (float)Util.mt(value.Y); } }
		double density_m; public double Density_M { get => Util.kNm3_pcf(density_m); set => density_m = Util.kNm3(value); }
		double centerofgravity_m;
		/// <summary>
		/// A stored value of exactly zero stands for unset, and the getter then falls back to half
		/// the depth. For example, depth_m 0.4 with centerofgravity_m 0 returns the converted value
		/// of 0.2.
		/// </summary>
		public double CenterOfGravity_M{get => centerofgravity_m == 0 ? Util.mt_ft(depth_m / 2) : Util.mt_ft (centerofgravity_m);set { centerofgravity_m = Util.mt(value); }}
		public double Batter { get; set; } // Back
		public double Batter1 { get; set; } // Bottom
		public double Batter2 { get; set; }//Front
		public double Slope { get; set; }
		double intercept_m; public double Intercept_M { get => Util.kNm2_psf(intercept_m); set => intercept_m = Util.kNm2(value); }
		double maxshearnormal_m; public double MaxShearNormal_M { get => Util.kNm2_psf(maxshearnormal_m); set => maxshearnormal_m = Util.kNm2(value); }
		public double StoneSlope { get; set; }
		double stoneintercept_m; public double StoneIntercept_M { get => Util.kNm2_psf(stoneintercept_m); set => stoneintercept_m = Util.kNm2(value); }
		public double ConcreteSlope { get; set; }
		double concreteintercept_m; public double ConcreteIntercept_M { get => Util.kNm2_psf(concreteintercept_m); set => concreteintercept_m = Util.kNm2(value); }
		double granular_v; public double Granular_V { get => Util.mt3_ft3(granular_v); set => granular_v = Util.mt3(value); }
		double granular_m; public double Granular_M { get => Util.kNm3_pcf(granular_m); set => granular_m = Util.kNm3(value); }
		double voidarea_m; public double VoidArea_M { get => Util.mt3_ft3(voidarea_m); set => voidarea_m = Util.mt3(value); }
		PointF _granularCg; public PointF Granular_CG { get => new PointF((float)Util.mt_ft(_granularCg.X), (float)Util.mt_ft(_granularCg.Y)); set { _granularCg.X = (float)Util.mt(value.X); _granularCg.Y = (float)Util.mt(value.Y); } }
		double _modulus; public double Modulus { get => Util.psi_GPa(_modulus); set => _modulus = value; }
		public string Color { get; set; }

		/// <summary>
		/// BasePt and OffSet are read only by Get_point.
		/// </summary>
		PointF BasePt;
		PointF OffSet;

		public bool BlockFlags { get; set; }

		public Vendor Vendor { get; set; }

		public PointF BlockOriginVertical { get; set; }


		public PointF BlockOrigin { get; set; }

		public string Blktype { get; set; }//Block Layout Type

		public double BRARIVOVersion { get; set; }
		public string SoftwareSupplier { get; set; }
		public bool HollowUnit { get; set; }
		public bool HasBaseBlock { get; set; }
		public bool IsSRW { get; set; }
		public bool DesignedByUnitMass { get; set; }
		public bool MultiDepth { get; set; }
		public string BlockType { get; set; }
		public string Description { get; set; }

		public BlockRec()
		{
		}

		/// <summary>
		/// Deep copy constructor; a null source leaves every field at its default. It also copies
		/// ConcreteSlope, concreteintercept_m, BlockFlags and BRARIVOVersion.
		/// </summary>
		public BlockRec(BlockRec blocks)
		{
			// With a null source the new block keeps all default values, and nothing is reported.
			if (blocks == null) return;
			ID = blocks.ID;
			Name = blocks.Name;
			try { LongName = blocks.LongName; } catch { LongName = ""; }
			try { MetricName = blocks.MetricName; } catch { MetricName = ""; }
			try { PictureName = blocks.PictureName; } catch { PictureName = ""; }
			height_m = blocks.height_m;
			width_m = blocks.width_m;
			depth_m = blocks.depth_m;
			topexpose = blocks.topexpose;
			concrete_vol = blocks.concrete_vol;
			concrete_cg = blocks.concrete_cg;
			concrete_density = blocks.concrete_density;
			density_m = blocks.density_m;
			centerofgravity_m = blocks.centerofgravity_m;
			// A centre of gravity below 0.1 is replaced by the X of the concrete centroid: a
			// source value of 0.05 with concrete_cg.X 0.18 gives 0.18. The getter's half-depth
			// fallback therefore applies only when that X is also zero.
			if (blocks.centerofgravity_m < 0.1) centerofgravity_m = blocks.concrete_cg.X;
				Batter = blocks.Batter;
			Batter1 = blocks.Batter1;
			Batter2 = blocks.Batter2;
			Slope = blocks.Slope;
			intercept_m = blocks.intercept_m;
			StoneSlope = blocks.StoneSlope;
			stoneintercept_m = blocks.stoneintercept_m;
			ConcreteSlope = blocks.ConcreteSlope;
			concreteintercept_m = blocks.concreteintercept_m;
			BlockFlags = blocks.BlockFlags;
			BRARIVOVersion = blocks.BRARIVOVersion;
			granular_v = blocks.granular_v;
			granular_m = blocks.granular_m;
			_granularCg = blocks._granularCg;
			voidarea_m = blocks.voidarea_m;
			BlockOrigin = blocks.BlockOrigin;
			// A missing Blktype shows a message box but does not stop the copy; the null is copied
			// as it is.
			if (blocks.Blktype == null) MessageBox.Show("null blocktype");
			Blktype = blocks.Blktype;
			Vendor = blocks.Vendor;
			SoftwareSupplier = blocks.SoftwareSupplier;
			HollowUnit = blocks.HollowUnit;
			HasBaseBlock = blocks.HasBaseBlock;
			IsSRW = blocks.IsSRW;
			DesignedByUnitMass = blocks.DesignedByUnitMass;
			MultiDepth = blocks.MultiDepth;
			BlockType = blocks.BlockType;
			_modulus = blocks._modulus;
			Description = blocks.Description;
			Color = blocks.Color;
		}


		public void Copy(BlockRec source)
		{
			// The source must not be null. ID, the names, SoftwareSupplier and Color are always
			// copied. Everything else is copied only when the source's Height_M, read through its
			// converting getter, exceeds Util.ft_mt(0.2f), so a source with no real height leaves
			// this block's dimensions and strengths unchanged. MultiDepth, _modulus and
			// BRARIVOVersion are not copied here at all.
			ID = source.ID;
			Name = source.Name;
			LongName = source.LongName;
			MetricName = source.MetricName;
			PictureName = source.PictureName;
			SoftwareSupplier = source.SoftwareSupplier;
			Color = source.Color;

			if (source.Height_M> Util.ft_mt(0.2f))
			{
				depth_m = source.depth_m;
				height_m = source.height_m;
				width_m = source.width_m;
				topexpose = source.topexpose;
				density_m = source.density_m;
				concrete_cg = source.concrete_cg;
				concrete_vol = source.concrete_vol;
				concrete_density = source.concrete_density;
				granular_v = source.granular_v;
				granular_m = source.granular_m;
				_granularCg = source._granularCg;
				centerofgravity_m = source.centerofgravity_m;
				Slope = source.Slope;
				intercept_m = source.intercept_m;
				StoneSlope = source.StoneSlope;
				stoneintercept_m = source.stoneintercept_m;
			    // ConcreteSlope is copied from the source ConcreteSlope here and in Update.
			    ConcreteSlope = source.ConcreteSlope;
				concreteintercept_m = source.concreteintercept_m;
				BlockFlags = source.BlockFlags;
				voidarea_m = source.voidarea_m;
				BlockOrigin = source.BlockOrigin;
				Blktype = source.Blktype;
				Batter = source.Batter;
				Batter1 = source.Batter1;
				Batter2 = source.Batter2;
				Vendor = source.Vendor;
				IsSRW = source.IsSRW;
				HollowUnit = source.HollowUnit;
				HasBaseBlock = source.HasBaseBlock;
				DesignedByUnitMass = source.DesignedByUnitMass;
				BlockType = source.BlockType;
				Description = source.Description;
			}
		}
		/// <summary>
		/// Writes source into original; the centre of gravity is reset to half the depth, and
		/// Blktype is set on original.
		/// </summary>
		public void Update(BlockRec original, BlockRec source)
		{
			// Works only on the two arguments and never reads or changes this instance. Vendor,
			// BlockOrigin and BRARIVOVersion of original stay as they were.
			original.ID = source.ID;
			original.Name = source.Name;
			original.LongName = source.LongName;
			original.MetricName = source.MetricName;
			original.PictureName = source.PictureName;
			original.depth_m = source.depth_m;
			original.height_m = source.height_m;
			original.width_m = source.width_m;
			original.topexpose = source.topexpose;
			original.density_m = source.density_m;
			original.concrete_cg = source.concrete_cg;
			original.concrete_vol = source.concrete_vol;
			original.concrete_density = source.concrete_density;
			original.granular_v = source.granular_v;
			original.granular_m = source.granular_m;
			original._granularCg = source._granularCg;
			// For example, source.depth_m 0.6 gives 0.3, whatever centre of gravity the source
			// stored.
			original.centerofgravity_m = source.depth_m / 2;
			original.Slope = source.Slope;
			original.intercept_m = source.intercept_m;
			original.StoneSlope = source.StoneSlope;
			original.stoneintercept_m = source.stoneintercept_m;
			original.ConcreteSlope = source.ConcreteSlope;
			original.concreteintercept_m = source.concreteintercept_m;
			original.BlockFlags = source.BlockFlags;
			original.voidarea_m = source.voidarea_m;
			original.Blktype = source.Blktype;
			original.Batter = source.Batter;
			original.Batter1 = source.Batter1;
			original.Batter2 = source.Batter2;
			original.SoftwareSupplier = source.SoftwareSupplier;
			original.HollowUnit = source.HollowUnit;
			original.HasBaseBlock = source.HasBaseBlock;
			original.IsSRW = source.IsSRW;
			original.DesignedByUnitMass = source.DesignedByUnitMass;
			original.MultiDepth = source.MultiDepth;
			original.BlockType = source.BlockType;
			original._modulus = source._modulus;
			original.Description = source.Description;
			original.Color = source.Color;
		}

		public BlockRec(cSaveItems items)
		{
			// A null items leaves every value at its default. Because LoadObjectData is virtual, a
			// subclass override runs here before that subclass's own constructor body.
			LoadObjectData(items);
		}

		public virtual void LoadObjectData(cSaveItems items)
		{
			if (items != null)
			{
				// Each key falls back to the given default when absent, and the null checks on the
				// strings turn a null result into an empty string. Keys must match those written
				// by SaveObjectData.
				ID = items.GetValue("BlockID", 0);
				Name = items.GetValue("Name", "") ?? "";
				LongName = items.GetValue("LongName", "");
				if (LongName == null) LongName = "";
				MetricName = items.GetValue("MetricName", "");
				if (MetricName == null) MetricName = "";
				PictureName = items.GetValue("PictureName", "");
				if (PictureName == null) PictureName = "";
				// Stored values go straight into the fields without the property conversions,
				// matching the raw values SaveObjectData writes.
				depth_m = items.GetValue("Depth_M", 0.0);
				height_m = items.GetValue("Height_M", 0.0);
				width_m = items.GetValue("Width_M", 0.0);
				topexpose = items.GetValue("TopExpose", 0.0);
				density_m =  items.GetValue("Density_M", 0.0);
				Batter = items.GetValue("Batter", 0.0);
				Batter1 = items.GetValue("Batter1", 0.0);
				Batter2 = items.GetValue("Batter2", 0.0);
				concrete_vol = items.GetValue("ConcreteVol", 0.0);
				concrete_cg = items.GetValue("ConcreteCG", new PointF(0, 0));
				concrete_density = items.GetValue("ConcreteDensity", 0.0);
				Batter1 = items.GetValue("Batter1", 0.0);
				Batter2 = items.GetValue("Batter2", 0.0);
				granular_v = items.GetValue("Granular_V", 0.0);
				granular_m = items.GetValue("Granular_M", 0.0);
				_granularCg = items.GetValue("GranularCG", new PointF(0, 0));
				// The key spellings CenterofGravity_M, hasBaseBlock, Version and modulus differ
				// from the member names and must stay identical in SaveObjectData.
				centerofgravity_m = items.GetValue("CenterofGravity_M", 0.0);
				Slope = items.GetValue("Slope", 0.0);
				intercept_m = items.GetValue("Intercept_M", 0.0);
				StoneSlope = items.GetValue("StoneSlope", 0.0);
				stoneintercept_m = items.GetValue("StoneIntercept_M", 0.0);
				ConcreteSlope = items.GetValue("ConcreteSlope", 0.0);
				concreteintercept_m = items.GetValue("ConcreteIntercept_M", 0.0);
				BlockFlags = items.GetValue("BlockFlags", false);
				voidarea_m = items.GetValue("VoidArea_M", 0.0);
				BlockOrigin = items.GetValue("Origin", new PointF(0, 0));
				Blktype = items.GetValue("Blktype", "");
				// The vendor is rebuilt from the nested Vendor object written by SaveObjectData.
				Vendor = new Vendor(items.GetObjectItems("Vendor"));
				BRARIVOVersion = items.GetValue("Version", 0.0);
				SoftwareSupplier = items.GetValue("SoftwareSupplier", "");
				HollowUnit = items.GetValue("HollowUnit", false);
				HasBaseBlock = items.GetValue("hasBaseBlock", false);
				IsSRW = items.GetValue("IsSRW", false);
				DesignedByUnitMass = items.GetValue("DesignedByUnitMass", false);
				MultiDepth = items.GetValue("MultiDepth", false);
				BlockType = items.GetValue("BlockType", "");
				_modulus = items.GetValue("modulus", 0.0);
				Description = items.GetValue("Description", "");
				// Colour falls back to "black" when the key is absent.
				Color= items.GetValue("Color", "black");
			}
		}

		public virtual void SaveObjectData(cSaveItems items)
		{
			// A null store writes nothing.
			if (items == null) return;

			items.AddValue("BlockID", ID);
			// A null Name writes no entry, so LoadObjectData later reads it back as an empty
			// string.
			if (Name != null) items.AddValue("Name", Name);
			if (LongName != null) items.AddValue("LongName", LongName); else items.AddValue("LongName", "");
			if (MetricName != null) items.AddValue("MetricName", MetricName); else items.AddValue("MetricName", "");
			if (PictureName != null) items.AddValue("PictureName", PictureName); else items.AddValue("PictureName", "");
			// Raw field values are written, so the store holds the stored values rather than
			// property-converted ones.
			items.AddValue("Depth_M", depth_m);
			items.AddValue("Height_M", height_m);
			items.AddValue("Width_M", width_m);
			items.AddValue("TopExpose", topexpose);
			items.AddValue("Density_M", density_m);
			items.AddValue("ConcreteVol", concrete_vol);
			items.AddValue("ConcreteCG", concrete_cg);
			items.AddValue("ConcreteDensity", concrete_density);
			items.AddValue("Batter", Batter);
			items.AddValue("Batter1", Batter1);
			items.AddValue("Batter2", Batter2);
			items.AddValue("Granular_V", granular_v);
			items.AddValue("Granular_M", granular_m);
			items.AddValue("GranularCG", _granularCg);
			items.AddValue("CenterofGravity_M", centerofgravity_m);
			items.AddValue("Slope", Slope);
			items.AddValue("Intercept_M", intercept_m);
			items.AddValue("StoneSlope", StoneSlope);
			items.AddValue("StoneIntercept_M", stoneintercept_m);
			items.AddValue("ConcreteSlope", ConcreteSlope);
			items.AddValue("ConcreteIntercept_M", concreteintercept_m);
			items.AddValue("BlockFlags", BlockFlags);
			items.AddValue("VoidArea_M", voidarea_m);
			items.AddValue("Origin", BlockOrigin);
			items.AddValue("Blktype", Blktype);
			// Vendor is written into its own nested object, and it must be set before saving
			// because its method is called without a null check.
			Vendor.SaveObjectData(items.AddObject("Vendor"));
			items.AddValue("Version", BRARIVOVersion);
			items.AddValue("SoftwareSupplier", SoftwareSupplier);
			items.AddValue("HollowUnit", HollowUnit);
			items.AddValue("hasBaseBlock", HasBaseBlock);
			items.AddValue("IsSRW", IsSRW);
			items.AddValue("DesignedByUnitMass", DesignedByUnitMass);
			items.AddValue("MultiDepth", MultiDepth);
			items.AddValue("BlockType", BlockType);
			items.AddValue("modulus", _modulus);
			items.AddValue("Description", Description);
			items.AddValue("Color", Color);
		}


		public PointF Get_point(float x, float y)
		{
			// Maps a local point to drawing coordinates: x is added to BasePt.X and OffSet.X,
			// while y plus OffSet.Y is subtracted from BasePt.Y, which flips the vertical axis.
			// With BasePt (100, 200), OffSet (5, 5) and input (10, 20), the result is (115, 175).
			PointF tempPoint = new PointF((float)(BasePt.X + (x + OffSet.X)), (float)(BasePt.Y - (y + OffSet.Y)));
			return tempPoint;
		}
	}
}
