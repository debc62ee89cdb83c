/*
 * Holds one layer's data: its id, name, top and bottom elevations, face points and lines,
 * horizontal extent, water elevation and its own Soils object built from the one passed in.
 */
using System.Collections.Generic;

namespace CydaZo
{
    public class DSNLayerData
    {
        public int LayerID { get; set; }
        public string Name_ { get; set; }
        public double BottomPt { get; set; }
        public double TopPt { get; set; }
        public List<FacePts> FacePt { get; set; }
        public List<GlobalLine> FaceLine { get; set; }
        public Soils Soils { get; set; }
        public double MaxX { get; set; }
        public double MinX { get; set; }
        public double ElevWater { get; set; }

        /// <summary>
        /// Sets only id, name and soils, so elevations and water stay 0 and FacePt and FaceLine
        /// stay null until assigned.
        /// </summary>
        public DSNLayerData(int vid, string vname, Soils vsoil)
        {
            LayerID = vid;
            Name_ = vname;
            // Builds a new Soils from vsoil rather than storing the caller's reference.
            Soils = new Soils(vsoil);
        }

        public DSNLayerData(int vid, string vname, double vtop, double vbottom, Soils vsoil, double water)
        {
            LayerID = vid;
            Name_ = vname;
            TopPt = vtop;
            BottomPt = vbottom;
            Soils = new Soils(vsoil);
            ElevWater = water;
        }
    }
}
