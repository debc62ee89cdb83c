/*
 * Builds the ground outline layer for a wall design as a closed chain of face points, running from
 * the bottom-left point through the toe, embedment and grade points, over the back slope, and
 * ending at the bottom-right point. Each FacePts takes its own index and then the indices before
 * and after it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;

namespace CydaZo
{
    public abstract class WallDesign : Design
    {
        public WallDesign() : base() { }

        public WallDesign(Section section) : 
            base(section) { }

        public DSNLayerData DevelopTopLine()
        {
            DSNLayerData lyrData = new DSNLayerData(0, "OutLine", this.WallStructureRef.ZeroSoil);
            lyrData.FacePt = new List<FacePts>()
            {   // Bottom
                new FacePts(0,-1,1,this.WallStructureRef.GeoPts.MinXBottom),
                // New Update to slope toe point : vmwork w2015
                new FacePts(1, 0,2, WallStructureRef.GeoPts.ToeSlopeOffset),
                new FacePts(2, 1,3, WallStructureRef.GeoPts.ToeSlopeBench),
                new FacePts(3, 2,4, WallStructureRef.GeoPts.Embed),
                new FacePts(4, 3,5, WallStructureRef.GeoPts.GradeTopFront)
            };

            // MC_ReCheck 820 - chk
            if (WallStructureRef.GeoPts.SlopeToe.X > WallStructureRef.GeoPts.GradeTop.X + Util.ft_mt(1.0)
                || Math.Abs(WallStructureRef.Geometry.SlopeAngle) < 0.001)
            {
                // When the slope toe lies more than one length unit past GradeTop, or the slope is
                // almost flat, the grade point is pushed right by ft_mt(1.0) at GradeTop's height.
                // That is 1 ft in US units or about 0.3048 m otherwise.
                lyrData.FacePt.Add( new FacePts(5, 4, 6, new PointF((float)(WallStructureRef.GeoPts.GradeTop.X + Util.ft_mt(1.0)), WallStructureRef.GeoPts.GradeTop.Y )));
            }
            else
            {
                lyrData.FacePt.Add( new FacePts(5,4,6,WallStructureRef.GeoPts.GradeTop));
            }

            if (WallStructureRef.GeoPts.SlopeToe.X > WallStructureRef.GeoPts.GradeTop.X)
            {
                // The optional points take their indices from Count, so the chain stays numbered
                // without gaps whichever points are skipped.
                lyrData.FacePt.Add(new FacePts(lyrData.FacePt.Count, lyrData.FacePt.Count - 1, lyrData.FacePt.Count + 1,WallStructureRef.GeoPts.SlopeToe));
            }

            if (WallStructureRef.GeoPts.SlopeOff.X > WallStructureRef.GeoPts.SlopeToe.X)
            {
                lyrData.FacePt.Add(new FacePts(lyrData.FacePt.Count, lyrData.FacePt.Count - 1, lyrData.FacePt.Count + 1, WallStructureRef.GeoPts.SlopeOff));
            }

            // A next index of 0 links this last point back to MinXBottom and closes the outline.
            lyrData.FacePt.Add(new FacePts(lyrData.FacePt.Count, lyrData.FacePt.Count - 1,0,WallStructureRef.GeoPts.MaxXBottom));
      
            return lyrData;
        }
    }
}
