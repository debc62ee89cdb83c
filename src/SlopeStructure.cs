using System.Collections.Generic;

namespace CydaZo
{
    /// <summary>
    /// The slip-circle model of a designed wall: a copy of its structure with the results and
    /// seismic coefficients of the design, the search settings and the arcs each search found.
    /// </summary>
    public class SlopeStructure : WallStructure
    {
        public double DepthOfSearch;
        public double PercentRotation;
        public bool noFace;
        public bool noRein;
        public bool AASHTOMethod;
        public Soils BlockFace;
        public List<FailurePointData> ArcData = new List<FailurePointData>();
        public List<FailurePointData> BaseData = new List<FailurePointData>();
        public List<List<Slices>> Slices;
        public List<Slices> SliceData;

        public SlopeStructure(WallStructure wallStructure) : base(wallStructure)
        {
            LevelingPad = wallStructure.LevelingPad;
            ResultData = wallStructure.ResultData;
            Seismic.Copy(wallStructure.Seismic);
            DepthOfSearch = 1.0;
        }
    }
}
