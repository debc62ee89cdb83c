/*
 * Describes one reinforcement layer: the grid properties inherited from GridRec, its position and
 * length, its coefficients, and the demands, capacities and factors of safety that the design code
 * writes into it. The constructors copy another layer or grid record to different depths, and
 * LoadObjectData and SaveObjectData move the input part of the state through cSaveItems using
 * matching keys. Calculated demands and capacities are not among the saved keys, so a loaded layer
 * has them at zero until a calculation fills them.
 */
using System.Drawing;
using System.Windows.Forms;

namespace CydaZo
{
    public class Reinforcing : GridRec
    {
        /// <summary>
        /// This backing field holds the value as converted by Util.kNm2_psf, and Intercept_M
        /// converts on every read and write, so the field and the property hold the same quantity
        /// in different units.
        /// </summary>
        double _intercept_m;
        /// <summary>
        /// Set to 1.0 when the layer is built from a GridRec and when the key is missing on load.
        /// The seismic tension step divides by it.
        /// </summary>
        public double Rc { get; set; }

        /// <summary>
        /// Static factors of safety for this layer; Layout takes the wall minimums from these. They
        /// are null after the parameterless and GridRec constructors.
        /// </summary>
        public FactorsOfSafety OFoS { get; set; }

        /// <summary>
        /// Seismic counterpart of OFoS, written by the seismic sliding check.
        /// </summary>
        public FactorsOfSafety SeisOFoS { get; set; }

        /// <summary>
        /// Y is used as the layer elevation for the reaction calculations.
        /// </summary>
        public PointF ReinOrigin { get; set; }

        /// <summary>
        /// Grown in Geometry.Increment steps by the seismic sliding check; it loads as 10.0 when
        /// the key is missing.
        /// </summary>
        public double Lngth { get; set; }

        public double Sv { get; set; }

        public double Dtmax { get; set; }

        public double RF_d { get; set; }

        public double RF_id { get; set; }

        public double Ci { get; set; }

        /// <summary>
        /// Scales the sliding resistance in the seismic check; it is stored under the key Cd_r.
        /// </summary>
        public double Cd { get; set; }

        public double CRu { get; set; }

        public double CRru { get; set; }

        public double CRcr { get; set; }

        /// <summary>
        /// Multiplied by IFoS.ConnPeak and divided by Tmax to give the layer's connection ratio.
        /// </summary>
        public double Conn { get; set; }

        public double SConn { get; set; }

        public double Srs_tn { get; set; }

        public double Srt_tn { get; set; }       // tension reinforcing

        /// <summary>
        /// Added to Srt_po to form Tult_po and the seismic pullout divisor.
        /// </summary>
        public double Srs_po { get; set; }

        public double Srt_po { get; set; }       // tension reinforcing

        public double Srs_cn { get; set; }

        public double Srt_cn { get; set; }       // tension reinforcing

        /// <summary>
        /// Divisor of the connection ratio in Layout.
        /// </summary>
        public double Tmax { get; set; }

        /// <summary>
        /// Divisor of the static pullout ratio in Layout.
        /// </summary>
        public double Tmax_po { get; set; }

        /// <summary>
        /// Clamped at zero by the seismic tension step.
        /// </summary>
        public double Ttotal { get; set; }

        public double Tult_tn { get; set; }

        public double Tult_cn { get; set; }

        public double Tult_po { get; set; }

        public double Strain { get; set; }

        /// <summary>
        /// Summed into the wall's TotalPullout for non-intermediate layers.
        /// </summary>
        public double Pullout { get; set; }

        public double LocalPullout { get; set; }

        /// <summary>
        /// Summed into TotalPulloutS and divided by Srs_po + Srt_po to give the seismic pullout
        /// ratio.
        /// </summary>
        public double SPullout { get; set; }

        public double SpulloutIntermediate { get; set; }

        public double Ta_FS { get; set; }

        public double Le { get; set; }

        public double LeLocal { get; set; }

        public double LeLocalInFront { get; set; }

        public bool IsOnBlockLayer { get; set; }

        public double Slope { get; set; }

        public double Intercept_M
        {
            get { return Util.kNm2(_intercept_m); }
            set { _intercept_m = Util.kNm2_psf(value); }
        }

        public double Tmax_Pa { get; set; }

        public double Tmax_Paw1 { get; set; }

        public double Tmax_Paw2 { get; set; }

        public double Tmax_Paw3 { get; set; }

        public double Tmax_Pasll { get; set; }

        public double Tmax_Pasll2 { get; set; }

        public double Tmax_Pasdl { get; set; }

        public double Tmax_PasUnformdl { get; set; }

        public double Tmax_PaC { get; set; }

        public double Tmax_Water { get; set; }

        public double Tult_Pasll { get; set; }

        public double Tult_Pasll2 { get; set; }

        public double PaExt { get; set; }

        public double PacExt { get; set; }

        public double PqExt { get; set; }

        public double Pq2Ext { get; set; }

        public double PqdExt { get; set; }

        public double PqUniformExt { get; set; }

        public double DepthExternal { get; set; }

        public double FaceShear { get; set; }

        public double FRresisting { get; set; }

        public double FDriving { get; set; }

        /// <summary>
        /// Equal share of the seismic load, set by CalcSeismicTension and then divided by Rc.
        /// </summary>
        public double Tmd { get; set; }

        public double Ka { get; set; }

        public double Pa { get; set; }

        public double Pas { get; set; }

        public double Pas2 { get; set; }

        public double Pasd { get; set; }

        public TReinTypes Reintype { get; set; }

        public ConnectionRec ConnRec { get; set; }

        public ShearRec ShearRec { get; set; }

        public double VertSection { get; set; }

        public double VertCenter { get; set; }

        public double Rho { get; set; }

        public double Normal { get; set; }

        public double NormalSliding { get; set; }

        public double NormalPullout { get; set; }

        /// <summary>
        /// Marks layers that are left out of the wall minimums and the pullout totals.
        /// </summary>
        public bool Intermediate { get; set; }

        public Reinforcing()
        {
        }

        /// <summary>
        /// Builds a layer from a bare grid record: it copies the grid fields and sets Rc to 1.0,
        /// but leaves the factor-of-safety objects, connection, shear and position unset. A null
        /// vendor only shows a message; construction continues.
        /// </summary>
        public Reinforcing(GridRec value)
        {
            GridId = value.GridId;
            Name = value.Name;
            Tult_M = value.Tult_M;
            RFcr = value.RFcr;
            RFd = value.RFd;
            RFid = value.RFid;
            Ltds = value.Ltds;
            Vendor = value.Vendor;
            if (value.Vendor == null) MessageBox.Show("Grid vendor blank");
            CiIdx = value.CiIdx;
            CdIdx = value.CdIdx;
            Alpha = value.Alpha;
            Rc = 1.0;
            TStrain_2prcnt = value.TStrain_2prcnt;
        }

        /// <summary>
        /// Copies the grid and coefficient fields of another layer, builds new connection and shear
        /// records from the given ones, and creates fresh factor-of-safety objects. Position,
        /// length, Sv and type are not copied.
        /// </summary>
        public Reinforcing(Reinforcing reinforcing, ConnectionRec connection, ShearRec shear)
        {
            GridId = reinforcing.GridId;
            Name = reinforcing.Name;
            Tult_M = reinforcing.Tult_M;
            RFcr = reinforcing.RFcr;
            RFd = reinforcing.RFd;
            RFid = reinforcing.RFid;
            RF_d = reinforcing.RF_d;
            RF_id = reinforcing.RF_id;
            CiIdx = reinforcing.CiIdx;
            CdIdx = reinforcing.CdIdx;
            Ci = reinforcing.Ci;
            Cd = reinforcing.Cd;
            Alpha = reinforcing.Alpha;
            Ltds = reinforcing.Ltds;
            TAllow = reinforcing.TAllow;
            ConnRec = new ConnectionRec(connection);
            ShearRec = new ShearRec(shear);

            OFoS = new FactorsOfSafety(false);
            SeisOFoS = new FactorsOfSafety(true);
            Vendor = reinforcing.Vendor;
            if (reinforcing.Vendor == null) MessageBox.Show("Grid vendor blank");
            // ReSharper disable once JoinNullCheckWithUsage
            Rc = reinforcing.Rc;
            TStrain_2prcnt = reinforcing.TStrain_2prcnt;
            Intermediate = reinforcing.Intermediate;
            IsOnBlockLayer = reinforcing.IsOnBlockLayer;
        }

        /// <summary>
        /// A fuller copy that also carries position, length, Sv and type; ConnRec and ShearRec are
        /// assigned from the source as they are rather than rebuilt. A null source returns an empty
        /// layer.
        /// </summary>
        public Reinforcing(Reinforcing reinforcing)
        {
            if (reinforcing == null) return;
            GridId = reinforcing.GridId;
            Name = reinforcing.Name;
            Tult_M = reinforcing.Tult_M;
            RFcr = reinforcing.RFcr;
            RFd = reinforcing.RFd;
            RFid = reinforcing.RFid;
            CiIdx = reinforcing.CiIdx;
            CdIdx = reinforcing.CdIdx;
            RF_d = reinforcing.RF_d;
            RF_id = reinforcing.RF_id;
            Ci = reinforcing.Ci;
            Cd = reinforcing.Cd;
            Alpha = reinforcing.Alpha;
            Ltds = reinforcing.Ltds;
            TAllow = reinforcing.TAllow;
            ConnRec = reinforcing.ConnRec;
            ShearRec = reinforcing.ShearRec;

            ReinOrigin = reinforcing.ReinOrigin;
            Lngth = reinforcing.Lngth;
            Sv = reinforcing.Sv;
            Reintype = reinforcing.Reintype;

            OFoS = new FactorsOfSafety(false);
            SeisOFoS = new FactorsOfSafety(true);
            Vendor = reinforcing.Vendor;
            if (reinforcing.Vendor == null) MessageBox.Show("Grid vendor blank");
            // ReSharper disable once JoinNullCheckWithUsage
            Rc = reinforcing.Rc;
            TStrain_2prcnt = reinforcing.TStrain_2prcnt;
            Intermediate = reinforcing.Intermediate;
            IsOnBlockLayer = reinforcing.IsOnBlockLayer;
        }

        /// <summary>
        /// Copies the layer under a different vendor. RFd, RFid, CiIdx, CdIdx, Sv, ConnRec and
        /// ShearRec are not carried over.
        /// </summary>
        public Reinforcing(Reinforcing reinforcing, Vendor newVendor)
        {
            GridId = reinforcing.GridId;
            Name = reinforcing.Name;
            Tult_M = reinforcing.Tult_M;
            RFcr = reinforcing.RFcr;
            RF_d = reinforcing.RF_d;
            RF_id = reinforcing.RF_id;
            Ci = reinforcing.Ci;
            Cd = reinforcing.Cd;
            Alpha = reinforcing.Alpha;
            Ltds = reinforcing.Ltds;
            TAllow = reinforcing.TAllow;

            ReinOrigin = reinforcing.ReinOrigin;
            Lngth = reinforcing.Lngth;
            Reintype = reinforcing.Reintype;

            OFoS = new FactorsOfSafety(false);
            SeisOFoS = new FactorsOfSafety(true);
            Vendor = newVendor;
            if (reinforcing.Vendor == null) MessageBox.Show("Grid vendor blank");
            // ReSharper disable once JoinNullCheckWithUsage
            Rc = reinforcing.Rc;
            TStrain_2prcnt = reinforcing.TStrain_2prcnt;
            Intermediate = reinforcing.Intermediate;
            IsOnBlockLayer = reinforcing.IsOnBlockLayer;
        }

        /// <summary>
        /// Loading runs through the virtual LoadObjectData, so a derived override runs before any
        /// derived constructor body.
        /// </summary>
        public Reinforcing(cSaveItems items)
        {
            LoadObjectData(items);
        }

        public override void LoadObjectData(cSaveItems items)
        {
            if (items == null) return;
            // The base grid fields load first; the keys below must match those written by
            // SaveObjectData.
            base.LoadObjectData(items);

            ReinOrigin = items.GetValue("Origin", new PointF(0, 0));
            // The fallbacks passed for absent keys are 10.0 for the length and 1.0 for Sv, Rc,
            // RF_d, RF_id, Ci and Cd.
            Lngth = items.GetValue("Length", 10.0);
            Sv = items.GetValue("Sv", 1.0);
            ConnRec = new ConnectionRec(items.GetObjectItems("Connection"));
            ShearRec = new ShearRec(items.GetObjectItems("Shear"));
            Rc = items.GetValue("Rc", 1.0);
            RF_d = items.GetValue("RF_d",1.0);
            RF_id = items.GetValue("RF_id",1.0);
            Ci = items.GetValue("Ci_r", 1.0);
            Cd = items.GetValue("Cd_r", 1.0);
            OFoS = new FactorsOfSafety(items.GetObjectItems("FoS"));
            SeisOFoS = new FactorsOfSafety(items.GetObjectItems("SeisFoS"));
            // Vendor is rebuilt from its nested item group, as are the connection, the shear and
            // both factor-of-safety objects.
            Vendor = new Vendor(items.GetObjectItems("Vendor"));
            Intermediate = items.GetValue("Intermediate", false);
            IsOnBlockLayer = items.GetValue("IsOnBlockLayer", false);
        }

        public override void SaveObjectData(cSaveItems items)
        {
            // This method calls SaveObjectData on ConnRec, ShearRec, OFoS, SeisOFoS and Vendor, so
            // all five must be non-null; the GridRec constructor does not set the first four.
            if (items == null) return;
            base.SaveObjectData(items);

            items.AddValue("Origin", ReinOrigin);
            items.AddValue("Length", Lngth);
            items.AddValue("Sv", Sv);
            ConnRec.SaveObjectData(items.AddObject("Connection"));
            ShearRec.SaveObjectData(items.AddObject("Shear"));
            items.AddValue("RF_d",RF_d);
            items.AddValue("RF_id",RF_id);
            items.AddValue("Ci_r",Ci);
            items.AddValue("Cd_r",Cd);
            OFoS.SaveObjectData(items.AddObject("FoS"));
            SeisOFoS.SaveObjectData(items.AddObject("SeisFoS"));
            items.AddValue("Rc", Rc);
            Vendor.SaveObjectData(items.AddObject("Vendor"));
            items.AddValue("Intermediate", Intermediate);
            items.AddValue("IsOnBlockLayer", IsOnBlockLayer);
        }
    }
}
