/*
 * Holds one wall section's input values as public fields and moves them three ways: field-by-field
 * copies between instances, reads from a cSaveItems store keyed by field name, and writes back to
 * such a store under the same keys. The cSaveItems constructor chains to the parameterless one, so
 * the defaults are in place before LoadObjectData reads over them. Every field is a double or
 * bool, so a copy shares nothing with its source.
 */
namespace CydaZo
{
    /// <summary>
    /// The wall's input geometry: heights, angles (radians), surcharges, water, leveling pad and
    /// the limits of the grid layout, in the units Util.EngUnits selects.
    /// </summary>
    public class Geometry
    {
        /// <summary>
        /// An angle in radians; the parameterless constructor sets it to PI/2, which is 90 degrees.
        /// </summary>
        public double Alpha;
        public double BackHt;
        public double BaseBlockOffset;
        public double BaseElevation;
        public double Batter;
        public double CapOffset;
        public double DeadLoad;
        public double DeadLoadEmbedment;
        public double DeadOffset;
        public double DeadWidth;
        public double DepthDrain;
        public double DesignHt;
        public double ElevBack;
        public double ElevDrain;
        public double ElevFront;
        public double ElevMSEBack;
        public double Embed;
        public double FixedLen;
        public double HorizontalLoad;
        public double Ht;
        public double Increment;
        public double LiveLoad;
        public double LiveLoad2;
        public double LiveLoad2Offset;
        public double LiveLoad2Width;
        public double LiveOffset;
        public double LiveWidth;
        public double LpThickness;
        public double LpWidth;
        public double LpWidthFront;
        public double LpWidthRear;
        public double MaxGridSpacing;
        public double MinEmbedmentLength;
        public double MinLen;
        public double MinLh;
        public bool OverrideSpacing;
        public double ParapetWallDensity;
        public double ParapetWallHeight;
        public double ParapetWallWidth;
        public double Rc;
        public double SlopeAngle;
        public double SlopeLength;
        public double SlopeToeOffset;
        public double Tilt;
        public double ToeSlopeAngle;
        public double ToeSlopeBench;
        public double ToeSlopeLength;
        public double TopElevation;
        public double UniformLoad;
        public bool Water;
        /// <summary>
        /// The only field, and the only key string, that starts in lower case; LoadObjectData and
        /// SaveObjectData must both keep this exact spelling or the value will not be read back
        /// from what was written.
        /// </summary>
        public bool waterAboveFooting;

        /// <summary>
        /// Sets five fields, and the other 46 stay at 0 or false. Increment and MaxGridSpacing go
        /// through Util.ft_mt, while MinLh and Rc are bare numbers, so only the first two depend on
        /// that helper.
        /// </summary>
        public Geometry()
        {
            Alpha = System.Math.PI / 2;
            Increment = Util.ft_mt(0.5);
            MinLh = 0.6;
            MaxGridSpacing = Util.ft_mt(2.0);
            Rc = 1.0;
        }

        /// <summary>
        /// Does not chain to the parameterless constructor, so the five defaults are not applied
        /// first; with a null source Copy returns at once and every field is left at 0 or false,
        /// including Alpha.
        /// </summary>
        public Geometry(Geometry source)
        {
            Copy(source);
        }

        /// <summary>
        /// Chaining to this() matters because LoadObjectData passes each field's current value to
        /// GetValue beside its key, so what it hands over are the constructor defaults rather than
        /// zeros.
        /// </summary>
        public Geometry(cSaveItems items) : this()
        {
            LoadObjectData(items);
        }

        /// <summary>
        /// Overwrites all 51 fields of this instance with the source's values. A new field must be
        /// added here as well as to LoadObjectData and SaveObjectData, or copies will drop it.
        /// </summary>
        public void Copy(Geometry source)
        {
            // A null source is ignored, leaving this instance as it was instead of throwing.
            if (source == null)
                return;
            // Assignments follow the alphabetical declaration order, which the load and save lists
            // also use, so comparing the three lists side by side shows a missing name.
            Alpha = source.Alpha;
            BackHt = source.BackHt;
            BaseBlockOffset = source.BaseBlockOffset;
            BaseElevation = source.BaseElevation;
            Batter = source.Batter;
            CapOffset = source.CapOffset;
            DeadLoad = source.DeadLoad;
            DeadLoadEmbedment = source.DeadLoadEmbedment;
            DeadOffset = source.DeadOffset;
            DeadWidth = source.DeadWidth;
            DepthDrain = source.DepthDrain;
            DesignHt = source.DesignHt;
            ElevBack = source.ElevBack;
            ElevDrain = source.ElevDrain;
            ElevFront = source.ElevFront;
            ElevMSEBack = source.ElevMSEBack;
            Embed = source.Embed;
            FixedLen = source.FixedLen;
            HorizontalLoad = source.HorizontalLoad;
            Ht = source.Ht;
            Increment = source.Increment;
            LiveLoad = source.LiveLoad;
            LiveLoad2 = source.LiveLoad2;
            LiveLoad2Offset = source.LiveLoad2Offset;
            LiveLoad2Width = source.LiveLoad2Width;
            LiveOffset = source.LiveOffset;
            LiveWidth = source.LiveWidth;
            LpThickness = source.LpThickness;
            LpWidth = source.LpWidth;
            LpWidthFront = source.LpWidthFront;
            LpWidthRear = source.LpWidthRear;
            MaxGridSpacing = source.MaxGridSpacing;
            MinEmbedmentLength = source.MinEmbedmentLength;
            MinLen = source.MinLen;
            MinLh = source.MinLh;
            OverrideSpacing = source.OverrideSpacing;
            ParapetWallDensity = source.ParapetWallDensity;
            ParapetWallHeight = source.ParapetWallHeight;
            ParapetWallWidth = source.ParapetWallWidth;
            Rc = source.Rc;
            SlopeAngle = source.SlopeAngle;
            SlopeLength = source.SlopeLength;
            SlopeToeOffset = source.SlopeToeOffset;
            Tilt = source.Tilt;
            ToeSlopeAngle = source.ToeSlopeAngle;
            ToeSlopeBench = source.ToeSlopeBench;
            ToeSlopeLength = source.ToeSlopeLength;
            TopElevation = source.TopElevation;
            UniformLoad = source.UniformLoad;
            Water = source.Water;
            waterAboveFooting = source.waterAboveFooting;
        }

        /// <summary>
        /// Reads all 51 fields by name, with the same keys and in the same order SaveObjectData
        /// writes them, so the two methods pair up only while their key lists match. Each call
        /// passes the field's present value as GetValue's second argument.
        /// </summary>
        public void LoadObjectData(cSaveItems items)
        {
            // A null store leaves every field unchanged.
            if (items == null)
                return;

            Alpha = items.GetValue("Alpha", Alpha);
            BackHt = items.GetValue("BackHt", BackHt);
            BaseBlockOffset = items.GetValue("BaseBlockOffset", BaseBlockOffset);
            BaseElevation = items.GetValue("BaseElevation", BaseElevation);
            Batter = items.GetValue("Batter", Batter);
            CapOffset = items.GetValue("CapOffset", CapOffset);
            DeadLoad = items.GetValue("DeadLoad", DeadLoad);
            DeadLoadEmbedment = items.GetValue("DeadLoadEmbedment", DeadLoadEmbedment);
            DeadOffset = items.GetValue("DeadOffset", DeadOffset);
            DeadWidth = items.GetValue("DeadWidth", DeadWidth);
            DepthDrain = items.GetValue("DepthDrain", DepthDrain);
            DesignHt = items.GetValue("DesignHt", DesignHt);
            ElevBack = items.GetValue("ElevBack", ElevBack);
            ElevDrain = items.GetValue("ElevDrain", ElevDrain);
            ElevFront = items.GetValue("ElevFront", ElevFront);
            ElevMSEBack = items.GetValue("ElevMSEBack", ElevMSEBack);
            Embed = items.GetValue("Embed", Embed);
            FixedLen = items.GetValue("FixedLen", FixedLen);
            HorizontalLoad = items.GetValue("HorizontalLoad", HorizontalLoad);
            Ht = items.GetValue("Ht", Ht);
            Increment = items.GetValue("Increment", Increment);
            LiveLoad = items.GetValue("LiveLoad", LiveLoad);
            LiveLoad2 = items.GetValue("LiveLoad2", LiveLoad2);
            LiveLoad2Offset = items.GetValue("LiveLoad2Offset", LiveLoad2Offset);
            LiveLoad2Width = items.GetValue("LiveLoad2Width", LiveLoad2Width);
            LiveOffset = items.GetValue("LiveOffset", LiveOffset);
            LiveWidth = items.GetValue("LiveWidth", LiveWidth);
            LpThickness = items.GetValue("LpThickness", LpThickness);
            LpWidth = items.GetValue("LpWidth", LpWidth);
            LpWidthFront = items.GetValue("LpWidthFront", LpWidthFront);
            LpWidthRear = items.GetValue("LpWidthRear", LpWidthRear);
            MaxGridSpacing = items.GetValue("MaxGridSpacing", MaxGridSpacing);
            MinEmbedmentLength = items.GetValue("MinEmbedmentLength", MinEmbedmentLength);
            MinLen = items.GetValue("MinLen", MinLen);
            MinLh = items.GetValue("MinLh", MinLh);
            // The three bool fields pass a bool as the second argument, so these calls resolve to
            // a form of GetValue that accepts a bool, not the one used for the doubles.
            OverrideSpacing = items.GetValue("OverrideSpacing", OverrideSpacing);
            ParapetWallDensity = items.GetValue("ParapetWallDensity", ParapetWallDensity);
            ParapetWallHeight = items.GetValue("ParapetWallHeight", ParapetWallHeight);
            ParapetWallWidth = items.GetValue("ParapetWallWidth", ParapetWallWidth);
            Rc = items.GetValue("Rc", Rc);
            SlopeAngle = items.GetValue("SlopeAngle", SlopeAngle);
            SlopeLength = items.GetValue("SlopeLength", SlopeLength);
            SlopeToeOffset = items.GetValue("SlopeToeOffset", SlopeToeOffset);
            Tilt = items.GetValue("Tilt", Tilt);
            ToeSlopeAngle = items.GetValue("ToeSlopeAngle", ToeSlopeAngle);
            ToeSlopeBench = items.GetValue("ToeSlopeBench", ToeSlopeBench);
            ToeSlopeLength = items.GetValue("ToeSlopeLength", ToeSlopeLength);
            TopElevation = items.GetValue("TopElevation", TopElevation);
            UniformLoad = items.GetValue("UniformLoad", UniformLoad);
            Water = items.GetValue("Water", Water);
            waterAboveFooting = items.GetValue("waterAboveFooting", waterAboveFooting);
        }

        /// <summary>
        /// Writes all 51 fields under keys equal to their field names; changing a key string here
        /// without the same change in LoadObjectData means that field is no longer read from the
        /// stored data.
        /// </summary>
        public void SaveObjectData(cSaveItems items)
        {
            // A null store is ignored and nothing is written.
            if (items == null)
                return;

            items.AddValue("Alpha", Alpha);
            items.AddValue("BackHt", BackHt);
            items.AddValue("BaseBlockOffset", BaseBlockOffset);
            items.AddValue("BaseElevation", BaseElevation);
            items.AddValue("Batter", Batter);
            items.AddValue("CapOffset", CapOffset);
            items.AddValue("DeadLoad", DeadLoad);
            items.AddValue("DeadLoadEmbedment", DeadLoadEmbedment);
            items.AddValue("DeadOffset", DeadOffset);
            items.AddValue("DeadWidth", DeadWidth);
            items.AddValue("DepthDrain", DepthDrain);
            items.AddValue("DesignHt", DesignHt);
            items.AddValue("ElevBack", ElevBack);
            items.AddValue("ElevDrain", ElevDrain);
            items.AddValue("ElevFront", ElevFront);
            items.AddValue("ElevMSEBack", ElevMSEBack);
            items.AddValue("Embed", Embed);
            items.AddValue("FixedLen", FixedLen);
            items.AddValue("HorizontalLoad", HorizontalLoad);
            items.AddValue("Ht", Ht);
            items.AddValue("Increment", Increment);
            items.AddValue("LiveLoad", LiveLoad);
            items.AddValue("LiveLoad2", LiveLoad2);
            items.AddValue("LiveLoad2Offset", LiveLoad2Offset);
            items.AddValue("LiveLoad2Width", LiveLoad2Width);
            items.AddValue("LiveOffset", LiveOffset);
            items.AddValue("LiveWidth", LiveWidth);
            items.AddValue("LpThickness", LpThickness);
            items.AddValue("LpWidth", LpWidth);
            items.AddValue("LpWidthFront", LpWidthFront);
            items.AddValue("LpWidthRear", LpWidthRear);
            items.AddValue("MaxGridSpacing", MaxGridSpacing);
            items.AddValue("MinEmbedmentLength", MinEmbedmentLength);
            items.AddValue("MinLen", MinLen);
            items.AddValue("MinLh", MinLh);
            items.AddValue("OverrideSpacing", OverrideSpacing);
            items.AddValue("ParapetWallDensity", ParapetWallDensity);
            items.AddValue("ParapetWallHeight", ParapetWallHeight);
            items.AddValue("ParapetWallWidth", ParapetWallWidth);
            items.AddValue("Rc", Rc);
            items.AddValue("SlopeAngle", SlopeAngle);
            items.AddValue("SlopeLength", SlopeLength);
            items.AddValue("SlopeToeOffset", SlopeToeOffset);
            items.AddValue("Tilt", Tilt);
            items.AddValue("ToeSlopeAngle", ToeSlopeAngle);
            items.AddValue("ToeSlopeBench", ToeSlopeBench);
            items.AddValue("ToeSlopeLength", ToeSlopeLength);
            items.AddValue("TopElevation", TopElevation);
            items.AddValue("UniformLoad", UniformLoad);
            items.AddValue("Water", Water);
            items.AddValue("waterAboveFooting", waterAboveFooting);
        }
    }
}
