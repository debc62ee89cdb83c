using System;
using System.Data;
using System.Data.OleDb;
using System.Drawing;


namespace CydaZo
{
#if VENDOR_CATALOGUE_COPY // the catalogue-table BlockRec and Vendor; BlockRec.cs and Vendor.cs are the ones built
    /// <summary>
    /// Block record; lengths and unit weight are stored as strings with a trailing character that
    /// the getters strip before converting.
    /// </summary>
    public class BlockRec
    {
        private string _length;
        private string _metricLength;
        private string _name;
        private string _metricName;
        private string _longName;
        private string _metricLongName;
        private string _unitWeight;
        private bool _infiniteH;

        public DateTime Modified { get; set; }
        public int BlockID { get; set; }
        public int VendorID { get; set; }
        public string Name
        {
            get { return _name; }
            set 
            {
                // For finite-height blocks the last three characters of the name are replaced by
                // the last three of the long name, so both value and LongName must hold at least
                // three characters.
                if (_infiniteH == true)
                    _name = value;
                else
                _name = value.Substring(0, value.Length - 3) + _longName.Substring(_longName.Length - 3, 3); }
        }
        public string MetricName
        {
            get { return _metricName; }
            set 
            {
                if (_infiniteH == true)
                    _metricName = value;
                else
                    _metricName = value.Substring(0, value.Length - 3) + _metricLongName.Substring(_metricLongName.Length - 3, 3); }
        }
        public string LongName
        {
            get { return _longName; }
            set { _longName = value; }
        }
        public string MetricLongName
        {
            get { return _metricLongName; }
            set { _metricLongName = value; }
        }
        public double Length  //inchs import as ft
        {
            // The stored string is in inches with one trailing character; it is divided by 12 to
            // feet before Util.ft_mm.
            get { return Util.ft_mm(Convert.ToDouble(_length.Substring(0, _length.Length - 1)) / 12); }   //12 is inch to ft
            set { _length = value.ToString() + " "; }
        }
        public double MetricLength  
        {
            get { return Util.ft_mm(Convert.ToDouble(_metricLength.Substring(0, _metricLength.Length - 1)) / 12); }
            set { _metricLength = value.ToString() + " "; }   
        }        
        public double Height { get; set; }   //imported in feet unit In AutoCAD it is inches by default.
        public double ShearCapacity { get; set; }
        public string UnitWeight
        {
            // Only the text before the first 'p' is parsed as the number.
            get { return Util.kN_ft2(Convert.ToDouble(_unitWeight.Split('p')[0])); }
            set { _unitWeight = value.ToString() + " "; }
        }
        public double DrySurfInterfaceAngle { get; set; }
        public double WetSurfInterfaceAngle { get; set; }
        public double AngleFriction { get; set; }
        public double AngleReinfFriction { get; set; }
        public double Adhesion { get; set; }
        public double AdhesionReinf { get; set; }
        /// <summary>
        /// This getter-only property is never assigned, so it always reads false; the flag in use
        /// is _infiniteH.
        /// </summary>
        public bool InfiniteH { get; }
        public bool IsActive { get; set; }

        public int BlockOrder { get; set; }
        public int BlockGroup { get; set; }
        public bool EngUnits { get; set; }

        public Image Image { get; set; }

        public BlockRec()
        {

        }

        public BlockRec(int bid
                      , int vid
                      , string blkLength
                      , string metricLength
                      , string name
                      , string metricName
                      , string longName
                      , string metricLongName
                      , double height
                      , double shear
                      , double unitWeight
                      , string connType
                      , double pioDEG
                      , double blockFrictionAngleDEG
                      , double blockAdhesion
                      , double blockFrictionAngleReinfDEG
                      , double blockAdhesionReinf
                      , bool infiniteH
                      , bool isActive
                      , Image iamge
                       )
        {
            Modified = DateTime.Today;
            BlockID = bid;
            VendorID = vid;
            _length = blkLength;
            _metricLength = metricLength;
            _name = name.TrimEnd();
            _metricName = metricName.TrimEnd();
            _longName = longName.TrimEnd();
            _metricLongName = metricLongName.TrimEnd();
            Height = height;
            ShearCapacity = shear;
            _unitWeight = unitWeight.ToString() + " ";
            // Angles are given in degrees and stored in radians; dry and wet interface angles both
            // take pioDEG.
            DrySurfInterfaceAngle = (pioDEG * System.Math.PI) / 180;
            WetSurfInterfaceAngle = (pioDEG * System.Math.PI) / 180;
            AngleFriction = (blockFrictionAngleDEG * System.Math.PI) / 180;
            Adhesion = blockAdhesion;
            AngleReinfFriction = (blockFrictionAngleReinfDEG * System.Math.PI) / 180;
            AdhesionReinf = blockAdhesionReinf;
            _infiniteH = infiniteH;
            IsActive = isActive;
            Image = iamge;
        }
        /// <summary>
        /// Copies neither BlockID, LongName, MetricLongName nor Image, and appends one more space
        /// to the unit-weight string on each copy.
        /// </summary>
        public void Copy(BlockRec source)
        {
            Modified = source.Modified;
            VendorID = source.VendorID ;
            _length = source._length;
            _metricLength = source._metricLength;
            _name = source._name;
            _metricName = source._metricName;
            Height = source.Height;
            ShearCapacity = source.ShearCapacity;
            _unitWeight = source._unitWeight.ToString() + " ";
            DrySurfInterfaceAngle = source.DrySurfInterfaceAngle;
            WetSurfInterfaceAngle = source.WetSurfInterfaceAngle;
            AngleFriction = source.AngleFriction ;
            Adhesion = source.Adhesion ;
            AngleReinfFriction = source.AngleReinfFriction ;
            AdhesionReinf = source.AdhesionReinf ;
            _infiniteH = source._infiniteH;
            IsActive = source.IsActive;
        }

        public BlockRec(cSaveItems items)
        {
            LoadObjectData(items);
        }

        public virtual void LoadObjectData(cSaveItems items)
        {
            if (items == null) return;
            Modified = items.GetValue("Modified", DateTime.Today);
            BlockID = items.GetValue("BlockID", 0);
            VendorID = items.GetValue("VendorID", 0);
            _length = items.GetValue("blkLength", "0");
            _metricLength = items.GetValue("metricLength", "0");
            // Name is loaded straight into its backing field, as metricName is; the saved value
            // already holds the long-name suffix.
            _name = items.GetValue("Name", "");
            _metricName = items.GetValue("metricName", "");
            LongName = items.GetValue("LongName", "");
            _metricLongName = items.GetValue("metricLongName", "");
            Height = items.GetValue("Height", Util.mm_ft(203.2)); //Height imported
            ShearCapacity = items.GetValue("Shear", 0d);
            UnitWeight = items.GetValue("UnitWeight", "");
            // PioDEG is read without conversion to radians, matching SaveObjectData, which writes
            // the radian value under this key.
            DrySurfInterfaceAngle = items.GetValue("PioDEG", 0d);
            WetSurfInterfaceAngle = items.GetValue("PioDEG", 0d);
            // Friction angles are read in degrees and converted to radians; save converts them
            // back.
            AngleFriction = items.GetValue("BlockFrictionAngleDEG", 0) * System.Math.PI / 180;
            Adhesion = items.GetValue("BlockAdhesion", 0d);
            AngleReinfFriction = items.GetValue("BlockFrictionAngleReinfDEG", 0) * System.Math.PI / 180;
            AdhesionReinf = items.GetValue("BlockAdhesionReinf", 0d);
            _infiniteH = items.GetValue("Infinite", false);
            IsActive = items.GetValue("IsActive", false);
            BlockOrder = items.GetValue("Order", 0);
            BlockGroup = items.GetValue("Group", 0);
            EngUnits = items.GetValue("EngUnits", false);
            Image = items.GetValue("Image");
        }

        public virtual void SaveObjectData(cSaveItems items)
        {
            if (items == null) return;
            items.AddValue("Modified", Modified);
            items.AddValue("BlockID", BlockID);
            items.AddValue("VendorID", VendorID);
            items.AddValue("blkLength", _length);
            items.AddValue("metricLength", _metricLength);
            items.AddValue("Name", Name);
            items.AddValue("metricName", _metricName);
            items.AddValue("LongName", LongName);
            items.AddValue("metricLongName", _metricLongName);
            items.AddValue("Height", Height);
            items.AddValue("Shear", ShearCapacity);
            items.AddValue("UnitWeight", _unitWeight);
            items.AddValue("PioDEG", DrySurfInterfaceAngle);
            items.AddValue("BlockFrictionAngleDEG", AngleFriction * 180 / System.Math.PI);
            items.AddValue("BlockAdhesion", Adhesion);
            items.AddValue("BlockFrictionAngleReinfDEG", AngleReinfFriction * 180 / System.Math.PI);
            items.AddValue("BlockAdhesionReinf", AdhesionReinf);
            items.AddValue("Infinite", _infiniteH);
            items.AddValue("IsActive", IsActive);
            items.AddValue("Order", BlockOrder);
            items.AddValue("Group", BlockGroup);
            items.AddValue("EngUnits", EngUnits);
            items.AddValue("Image", Image);
        }
    }

    public class Vendor
    {
        public DateTime Modified { get; set; }
        public int VendorId { get; set; }
        public string CompanyName { get; set; }
        public string Location { get; set; }
        public string PhoneNo { get; set; }
        public string Fax { get; set; }
        public string Email { get; set; }
        public string Comment { get; set; }
        public bool EngUnits { get; set; }
        public bool IsActive { get; set; }
        public Image Image { get; set; }

        public Vendor()
        {

        }
        public Vendor
            (int vid
            , string cname
            , string loc
            , string pno
            , string fax
            , string email
            , string comment
            , bool engunits
            , bool act
            , Image image
             )
        {
            Modified = DateTime.Today;
            VendorId = vid;
            CompanyName = cname;
            Location = loc;
            PhoneNo = pno;
            Fax = fax;
            Email = email;
            Comment = comment;
            EngUnits = engunits;
            IsActive = act;
            Image = image;
        }

        public Vendor(cSaveItems items)
        {
            LoadObjectData(items);
        }

        public virtual void LoadObjectData(cSaveItems items)
        {
            if (items == null) return;
            Modified = items.GetValue("Modified", DateTime.Today);
            VendorId = items.GetValue("VendorId", 0);
            CompanyName = items.GetValue("CompanyName", "");
            Location = items.GetValue("Location", "");
            PhoneNo = items.GetValue("PhoneNo", "");
            Fax = items.GetValue("Fax", "");
            Email = items.GetValue("Email", "");
            Comment = items.GetValue("Comment", "");
            EngUnits = items.GetValue("EngUnits", false);
            IsActive = items.GetValue("IsActive", false);
            Image = items.GetValue("Image");
        }

        public virtual void SaveObjectData(cSaveItems items)
        {
            if (items == null) return;
            items.AddValue("Modified", Modified);
            items.AddValue("VendorId", VendorId);
            items.AddValue("CompanyName", CompanyName);
            items.AddValue("Location", Location);
            items.AddValue("PhoneNo", PhoneNo);
            items.AddValue("Fax", Fax);
            items.AddValue("Email", Email);
            items.AddValue("Comment", Comment);
            items.AddValue("EngUnits", EngUnits);
            items.AddValue("IsActive", IsActive);
            items.AddValue("Image", Image);
        }
    }
#endif

    /// <summary>
    /// Geogrid record; strengths are held internally in converted units and converted back by each
    /// getter.
    /// </summary>
    public class GridRec
    {
        private string _name;
        private double _tultM;
        private double _ltds;
        private double _tAllow;
        private double _stAllow;
        public DateTime Modified { get; set; }
        public int GridId { get; set; }
        public string Name
        {
            get { return _name.TrimEnd(); }
            // Names are padded with spaces and cut to 19 characters; the getter trims trailing
            // spaces.
            set { if (value.Length < 19) { for (int i = value.Length; i < 20; i++) { value += " "; } }  _name = value.Substring(0, 19);}
        }
        public double Tult_M
        {
            get { return Util.kNm_ppf(_tultM); }
            set { _tultM = Util.kNm(value); }
        }
        public double RFcr { get; set; }
        /// <summary>
        /// RFd index 0 is the NCMA value and 1 the AASHTO value; RFid holds silt, sand and gravel
        /// in that order.
        /// </summary>
        public double[] RFd { get; set; } = new double[2];
        public double[] RFid { get; set; } = new double[3];
        public double[] CiIdx { get; set; } = new double[4];
        public double[] CdIdx { get; set; } = new double[4];
        public Vendor Vendor { get; set; }
        public double Ltds
        {
            get { return Util.kNm_ppf(_ltds); }
            set { _ltds = Util.kNm(value); }
        }
        public double TAllow
        {
            get { return Util.kNm_ppf(_tAllow); }
            set { _tAllow = Util.kNm(value); }
        }
        public double STAllow
        {
            get { return Util.kNm_ppf(_stAllow); }
            set { _stAllow = Util.kNm(value); }
        }
        public double ConnCreep { get; set; }
        public double Alpha { get; set; }
        public double TLot { get; set; }

        public double TStrain_2prcnt { get; set; }
        public GridRec()
        {

        }

        public GridRec(GridRec data)
        {
            Modified = data.Modified;
            GridId = data.GridId;
            Name = data.Name;
            Tult_M = data.Tult_M;
            RFcr = data.RFcr;
            // RFd is cloned, while RFid, CiIdx and CdIdx are copied element by
            // element into this object's own arrays.
            RFd = (double[])data.RFd.Clone();
            RFid[0] = data.RFid[0];
            RFid[1] = data.RFid[1];
            RFid[2] = data.RFid[2];
            CiIdx[0] = data.CiIdx[0];
            CiIdx[1] = data.CiIdx[1];
            CiIdx[2] = data.CiIdx[2];
            CiIdx[3] = data.CiIdx[3];
            CdIdx[0] = data.CdIdx[0];
            CdIdx[1] = data.CdIdx[1];
            CdIdx[2] = data.CdIdx[2];
            CdIdx[3] = data.CdIdx[3];
            Alpha = data.Alpha;
            Vendor = data.Vendor;
            _ltds = data._ltds;
            _tAllow = data._tAllow;
            _stAllow = data._stAllow;
            ConnCreep = data.ConnCreep;
            TLot = data.TLot;
            TStrain_2prcnt = data.TStrain_2prcnt;
  
        }

        public GridRec
            (int vid
            , string _name
            , double _tult
            , double _rfcr
            , double _rfd_NCMA
            , double _rfd_AASHTO
            , double _rfid_silt
            , double _rfid_sand
            , double _rfid_gravel
            , double _ci0
            , double _ci1
            , double _ci2
            , double _ci3
            , double _cd0
            , double _cd1
            , double _cd2
            , double _cd3
            , double _alpha
            , Vendor _vendor
            , double _connCreep
            , double lot
            , double _tstrain_2prcnt
            )
        {
            Modified = DateTime.Today;
            GridId = vid;
            Name = _name;
            Tult_M = _tult;
            RFcr = _rfcr;
            RFd[0] = _rfd_NCMA;
            RFd[1] = _rfd_AASHTO;
            RFid[0] = _rfid_silt;
            RFid[1] = _rfid_sand;
            RFid[2] = _rfid_gravel;
            CiIdx[0] = _ci0;
            CiIdx[1] = _ci1;
            CiIdx[2] = _ci2;
            CiIdx[3] = _ci3;
            CdIdx[0] = _cd0;
            CdIdx[1] = _cd1;
            CdIdx[2] = _cd2;
            CdIdx[3] = _cd3;
            Vendor = _vendor;
            Alpha = _alpha;
            TLot = lot;
            ConnCreep = _connCreep;
            TStrain_2prcnt = _tstrain_2prcnt;
        }

        public void Copy(GridRec source)
        {
            Modified = source.Modified;
            // Copy leaves GridId and Vendor unchanged.
            Name = source.Name;
            Tult_M = source.Tult_M;
            RFcr = source.RFcr;
            RFd[0] = source.RFd[0];
            RFd[1] = source.RFd[1];
            RFid[0] = source.RFid[0];
            RFid[1] = source.RFid[1];
            RFid[2] = source.RFid[2];
            CiIdx[0] = source.CiIdx[0];
            CiIdx[1] = source.CiIdx[1];
            CiIdx[2] = source.CiIdx[2];
            CiIdx[3] = source.CiIdx[3];
            CdIdx[0] = source.CdIdx[0];
            CdIdx[1] = source.CdIdx[1];
            CdIdx[2] = source.CdIdx[2];
            CdIdx[3] = source.CdIdx[3];
            Ltds = source.Ltds;
            _tAllow = source._tAllow;
            _stAllow = source._stAllow;
            ConnCreep = source.ConnCreep;
            Alpha = source.Alpha;
            TLot = source.TLot;
            TStrain_2prcnt = source.TStrain_2prcnt;
        }

        public GridRec(cSaveItems items)
        {
            LoadObjectData(items);
        }

        public virtual void LoadObjectData(cSaveItems items)
        {
            if (items == null) return;
            Modified = items.GetValue("Modified", DateTime.Today);
            GridId = items.GetValue("GridID", 0);
            Name = items.GetValue("Name", "");
            // Raw stored values go straight to the backing fields, skipping the setter conversion;
            // save writes the same raw fields.
            _tultM = items.GetValue("Tult_M", 0d);
            RFcr = items.GetValue("RFcr", 0d);
            RFd = items.GetValue("RFd", new double[] {0, 0});
            RFid = items.GetValue("RFid", new double[] { 0, 0, 0 });
            CiIdx = items.GetValue("Ci", new double[] { 0, 0, 0, 0 });
            CdIdx = items.GetValue("Cd", new double[] { 0, 0, 0, 0 });
            ConnCreep = items.GetValue("ConnCr", 0d);
            Alpha = items.GetValue("Alpha", 0d);
            _ltds = items.GetValue("LTDS", 1d);
            _tAllow = items.GetValue("TAllow", 1d);
            // A Vendor is always created, even when no "Vendor" item is present, so SaveObjectData
            // can call it; the STAllow field is neither loaded nor saved.
            Vendor = new Vendor(items.GetObjectItems("Vendor"));
            TLot = items.GetValue("TLot", 1d);
            TStrain_2prcnt = items.GetValue("TStrain_2prcnt", 1d);
        }

        public virtual void SaveObjectData(cSaveItems items)
        {
            if (items == null) return;
            items.AddValue("Modified", Modified);
            items.AddValue("GridID", GridId);
            items.AddValue("Name", Name);
            items.AddValue("Tult_M", _tultM);
            items.AddValue("RFcr", RFcr);
            items.AddValue("RFd", RFd);
            items.AddValue("RFid", RFid);
            items.AddValue("Ci", CiIdx);
            items.AddValue("Cd", CdIdx);
            items.AddValue("ConnCr", ConnCreep);
            items.AddValue("LTDS", _ltds);
            items.AddValue("TAllow", _tAllow);
            items.AddValue("Alpha", Alpha);
            Vendor.SaveObjectData(items.AddObject("Vendor"));
            items.AddValue("TLot", TLot);
            items.AddValue("TStrain_2prcnt", TStrain_2prcnt);
        }
    }

    public class LevelingPadRec
    {
        public DateTime Modified { get; set; }
        public int LpId { get; set; }
        public TLevelingPad PadType { get; set; }
        public string Name { get; set; }
        public double Width { get; set; }
        public double Thickness { get; set; }
        public bool EngUnits { get; set; }
        public bool IsActive { get; set; }
        public Image image { get; set; }

        public LevelingPadRec(int lpid, TLevelingPad _padType, string _name, double _width, double _thickness, bool _engUnits, bool _isActive, Image _image)
        {
            Modified = DateTime.Today;
            LpId = lpid;
            PadType = _padType;
            Name = _name;
            Width = _width;
            Thickness = _thickness;
            EngUnits = _engUnits;
            IsActive = _isActive;
            image = _image;
        }
    }


    public class Connectivity
    {
        public int WallId { get; set; }
        public int BlockId { get; set; }
        public int GridId { get; set; }
        public char Status { get; set; }
    }

}
