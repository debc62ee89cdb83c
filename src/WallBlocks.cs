using System;
using System.Linq;
using System.Drawing;


namespace CydaZo
{
    /// <summary>
    ///          A block is a cell of the wall or bottom chart informations. 
    ///          Each block (row data ) has its own unit weight, height, width & depth ,
    ///          volume , center of gravity and geometry property.
    /// </summary>
    public class WallBlocks : BlockRec
    {
        public WallBlocks() { }

        // copy BlockRec from database to WallBlocks class
        public WallBlocks(WallBlocks wallBlocks) : base(wallBlocks)
        {
            // Copies the base record and its concrete data. Granular_CG and Vendor are copied only
            // by the BlockRec constructor below.
            Concrete_Vol        = wallBlocks.Concrete_Vol;
            Concrete_CG         = wallBlocks.Concrete_CG;
            CenterOfGravity_M   = wallBlocks.CenterOfGravity_M;
            // A centre of gravity under 0.10 counts as unset and is replaced with half the depth.
            // For a depth of 1.0 that gives 0.5.
            if (wallBlocks.CenterOfGravity_M < 0.10)
                CenterOfGravity_M = wallBlocks.Depth_M / 2.0;
            // The origin always restarts at (0,0), so a copy is placed again before it is drawn.
            BlockOrigin         = new PointF(0.0F, 0.0F);

        }

        public WallBlocks(BlockRec blocks) : base(blocks)
        {
            Concrete_Vol = blocks.Concrete_Vol;
            Concrete_CG  = blocks.Concrete_CG;
            Granular_CG  = blocks.Granular_CG;
            BlockOrigin  = new PointF(0.0F, 0.0F);
            this.Vendor = blocks.Vendor;
        }

        ~WallBlocks() { }

        /// <summary>
        /// Constructor
        /// </summary>
        public WallBlocks(cSaveItems items)
        {
            LoadObjectData(items);
        }

        /// <summary>
        /// Load a WallBlocks Object from saved items
        /// </summary>
        public override void LoadObjectData(cSaveItems items)
        {
            // import BlockRec
            base.LoadObjectData(items);

            // WallBlocks adds no saved fields of its own, so all its persisted data goes through
            // BlockRec.
            if (items != null )
            {
            }

        }

        /// <summary>
        /// Save WallBlocks class.
        /// </summary>
        public override void SaveObjectData(cSaveItems items)
        {
            // save BlockRec
            base.SaveObjectData(items);

            if (items != null  )
            {
            }

        }

        /// <summary>
        /// Description:    Recall BlockRec info from database and places it into WallBlocks class
        /// </summary>
        /// <param name="vbid"></param>
        public void SetBlock(WallBlocks vbid)       // for building wall structure block info
        {
            // Only identity and size fields plus Blktype are copied. Concrete, CG and origin data
            // stay as they were.
            ID            = vbid.ID;
            Name          = vbid.Name;
            Height_M      = vbid.Height_M;
            Width_M       = vbid.Width_M;
            Density_M     = vbid.Density_M;
            Depth_M       = vbid.Depth_M;

            Blktype = vbid.Blktype;     // # 199
        }
    }
}
