/*
 * Represents one design section: its name, design method, block choices, grid names, option flags
 * and the WallStructure it holds, plus optional slope objects. DesignType maps the method to a
 * design family on each read. State moves four ways: copy constructors that build a new
 * WallStructure from the source's but share BlockList, Copy which builds a new BlockList but
 * shares WallStructure, LoadObjectData and SaveObjectData which round-trip values through
 * cSaveItems keys, and SaveDefaults and ReadDefaults which keep a subset as INI defaults under the
 * "Section" heading.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CydaZo;
using System.Drawing;

namespace CydaZo
{
    public class Section
    {
        public byte[] Image;
        public byte[] ImageGlobal;
        /// <summary>
        /// Saved under the keys NCMAIgnoreVForce, NCMAIncludeVForce and NCMAVForce_Beta;
        /// LoadObjectData defaults them to true, false and false.
        /// </summary>
        public bool NCMAVerticalForceZero { get; set; }
        public bool NCMAVerticalForceActive { get; set; }
        public bool NCMAVerticalForceBeta { get; set; }
        public bool MultiDepth { get; set; }
        public bool UniformDesign { get; set; }
        public string SectionName { get; set; }
        public string BlockStackCode { get; set; }
        public CydaZo.Systems.BlockSystem BlockSystem { get; set; }
        public TDesignMethod DesignMethod { get; set; }
        public bool MnDOTDesign { get; set; }
        /// <summary>
        /// Computed on every read from DesignMethod: NCMA_09_3rd_Ed maps to NCMA, AS_4678 to
        /// AS4678, and every other method, None included, is split into LRFD or ASD by
        /// Routines.IsLRFDMethod on this section. It has no setter; SaveObjectData writes it under
        /// "Design" but LoadObjectData never reads that key.
        /// </summary>
        public TDesign DesignType
        {
            get
            {
                switch (DesignMethod)
                {
                    case TDesignMethod.NCMA_09_3rd_Ed:
                        return TDesign.NCMA;

                    case TDesignMethod.AS_4678:
                        return TDesign.AS4678;
                    default:
                        if (CydaZo.Routines.Routines.IsLRFDMethod(this))
                            return TDesign.LRFD;
                        else
                            return TDesign.ASD;

                }
            }
        }

        public List<String> BlockList { get; set; }
        public int BlockWidth { get; set; }
        public WallStructure WallStructure { get; set; }
        public List<WallStructure> WallStructures { get; set; }
        public Design Design = null;

        public double Width { get; set; }
        public string PrimaryGrid { get; set; }
        public string SecondaryGrid { get; set; }
        public string ThirdGrid { get; set; }
        public SlopeStructure SlopeStructure { get; set; }
        public SlopeDesign SlopeDesign { get; set; }
        public bool ForceReinforcing { get; set; }
        public bool Deleted { get; set; }
        public bool PrintTrialWedge { get; set; }
        public bool ZeroDelta { get; set; }
        public bool VertInterface { get; set; }
        public bool TrialWedge { get; set; }
        public bool EngUnits { get; set; }
        public bool FrictionalConnection { get; set; }
        public bool SelectFill { get; set; }
        /// <summary>
        /// Leaves every reference null, WallStructure and BlockList included; WallStructure must be
        /// assigned before SaveObjectData, which calls into it without a null check.
        /// </summary>
        public  Section()
        {
        }

        /// <summary>
        /// Starts with an empty block stack code, a new WallStructure, method None and units from
        /// the global Util.EngUnits; BlockList stays null.
        /// </summary>
        public Section(string name)
        {
            SectionName = name;
            BlockStackCode = "";
            WallStructure = new WallStructure();
            DesignMethod = TDesignMethod.None;
            Design = null;
            EngUnits = Util.EngUnits;
        }

        /// <summary>
        /// BlockList is shared by reference, so adding a block through either section changes both,
        /// while WallStructure is rebuilt through its copying constructor. Units come from the
        /// global Util.EngUnits rather than the source, and Width, ZeroDelta,
        /// NCMAVerticalForceBeta, UniformDesign and the slope objects are not copied.
        /// </summary>
        public Section(Section section)
        {
            SectionName = section.SectionName;
            BlockStackCode = section.BlockStackCode;
            DesignMethod = section.DesignMethod;
            BlockSystem = null;
            WallStructure = new WallStructure(section.WallStructure);
            BlockList = section.BlockList;
            BlockWidth = section.BlockWidth;
            EngUnits = Util.EngUnits;
            VertInterface = section.VertInterface;
            NCMAVerticalForceActive = section.NCMAVerticalForceActive;
            NCMAVerticalForceZero = section.NCMAVerticalForceZero;
            SelectFill = section.SelectFill;
            PrimaryGrid = section.PrimaryGrid;
            SecondaryGrid = section.SecondaryGrid;
            ThirdGrid = section.ThirdGrid;
            FrictionalConnection = section.FrictionalConnection;
            MnDOTDesign = section.MnDOTDesign;

            return;
        }

        /// <summary>
        /// Same copying as the constructor above but with a caller-given name; BlockSystem is not
        /// assigned and keeps its default null.
        /// </summary>
        public Section(string name, Section section)
        {
            SectionName = name;
            BlockStackCode = section.BlockStackCode;
            DesignMethod = section.DesignMethod;
            WallStructure = new WallStructure(section.WallStructure);
            BlockList = section.BlockList;
            BlockWidth = section.BlockWidth;
            EngUnits = Util.EngUnits;
            VertInterface = section.VertInterface;
            NCMAVerticalForceActive = section.NCMAVerticalForceActive;
            NCMAVerticalForceZero = section.NCMAVerticalForceZero;
            SelectFill = section.SelectFill;
            PrimaryGrid = section.PrimaryGrid;
            SecondaryGrid = section.SecondaryGrid;
            ThirdGrid = section.ThirdGrid;
            FrictionalConnection = section.FrictionalConnection;
            MnDOTDesign = section.MnDOTDesign;

            return;
        }
        
        /// <summary>
        /// Only sets the flag; nothing here removes the section from any collection, and
        /// SaveObjectData does not write Deleted.
        /// </summary>
        public virtual void SetDeleted()
        {
            Deleted = true;
       
        }
        /// <summary>
        /// Unlike the copy constructors, this builds a fresh BlockList but shares the source's
        /// WallStructure object, so changes to the wall through either section affect both.
        /// SectionName, EngUnits and UniformDesign keep their current values.
        /// </summary>
        public virtual void Copy(Section section)
        {
            DesignMethod = section.DesignMethod;
            BlockStackCode = section.BlockStackCode;
            BlockList = new List<string>();
            // A null source list gives max 0, so the loop is skipped and BlockList ends up empty,
            // never null.
            int max = section.BlockList != null ? section.BlockList.Count : 0;
            for (var j = 0; j < max; ++j)
            {
                BlockList.Add(section.BlockList[j]);
            }
            BlockWidth = section.BlockWidth;

            Width = section.Width;
            PrimaryGrid = section.PrimaryGrid;
            SecondaryGrid = section.SecondaryGrid;
            ThirdGrid = section.ThirdGrid;
            WallStructure = section.WallStructure;
            ZeroDelta = section.ZeroDelta;
            VertInterface = section.VertInterface;
            NCMAVerticalForceZero = section.NCMAVerticalForceZero;
            NCMAVerticalForceActive = section.NCMAVerticalForceActive;
            NCMAVerticalForceBeta = section.NCMAVerticalForceBeta;
            SelectFill = section.SelectFill;
            FrictionalConnection = section.FrictionalConnection;
            MnDOTDesign = section.MnDOTDesign;
        }

        /// <summary>
        /// With null items every property keeps its default, as LoadObjectData returns at once.
        /// </summary>
        public Section(cSaveItems items)
        {
            LoadObjectData(items);
        }

        public virtual void LoadObjectData(cSaveItems items)
        {
            // Null items leaves the section untouched rather than throwing.
            if (items == null)
            {
                return;
            }
            SectionName = items.GetValue("SectionName", "");
            // A missing DesignMethod falls back to AASHTO_LRFD; Enum.Parse throws
            // ArgumentException for stored text that names no TDesignMethod member.
            String strMethod = items.GetEnumValue("DesignMethod", 
                TDesignMethod.AASHTO_LRFD.ToString());

            DesignMethod = (TDesignMethod)Enum.Parse(typeof(TDesignMethod), strMethod);
            BlockStackCode = items.GetValue("BlockStackCode", "");
            BlockList = new List<string>();
            // Reads a count and then one BlockList_i key per entry, matching SaveObjectData; e.g.
            // count 2 reads BlockList_0 and BlockList_1, and a missing entry is added as an empty
            // string.
            long count = items.GetValue("BlockList", 0);
            for (var i = 0; i < count; ++i)
            {
                String mykey = "BlockList_" + i.ToString();
                String myblock = items.GetValue(mykey, "");

                BlockList.Add(myblock);
            }
            BlockWidth = items.GetValue("BlockWidth", 1);

            // Grid names use the short keys Primary, Second and Third, the same ones
            // SaveObjectData writes.
            Width = items.GetValue("Width", 1.0);
            PrimaryGrid = items.GetValue("Primary", "");
            SecondaryGrid = items.GetValue("Second", "");
            ThirdGrid = items.GetValue("Third", "");
            // TheWall holds the nested items that SaveObjectData writes for the wall.
            WallStructure = new WallStructure(items.GetObjectItems("TheWall"));
            ZeroDelta = items.GetValue("ZeroDelta", false);
            VertInterface = items.GetValue("VertInterface", false);
            // When absent, EngUnits and NCMAIgnoreVForce default to true; ForceReinforcing and the
            // slope objects are not loaded here.
            EngUnits = items.GetValue("EngUnits", true);
            NCMAVerticalForceZero = items.GetValue("NCMAIgnoreVForce", true);
            NCMAVerticalForceActive = items.GetValue("NCMAIncludeVForce", false);
            NCMAVerticalForceBeta = items.GetValue("NCMAVForce_Beta", false);
            UniformDesign = items.GetValue("UniformDesign", false);
            SelectFill = items.GetValue("SelectFill", false);
            FrictionalConnection = items.GetValue("FrictionalConnection", false);
            MnDOTDesign = items.GetValue("MnDOTDesign", false);
        }

        /// <summary>
        /// Writes the keys LoadObjectData reads, plus the derived Design key. When BlockList is
        /// null both its count and entries are skipped, which LoadObjectData then reads back as
        /// count 0.
        /// </summary>
        public virtual void SaveObjectData(cSaveItems items)
        {
            items.AddValue("SectionName", SectionName);

            items.AddEnumValue("DesignMethod", DesignMethod.ToString());
            items.AddEnumValue("Design", DesignType.ToString());
            items.AddValue("BlockStackCode", BlockStackCode);
            if (BlockList != null)
            {
                items.AddValue("BlockList", BlockList.Count);
                for (var j = 0; j < BlockList.Count; ++j)
                {
                    items.AddValue("BlockList_" + j.ToString(), BlockList[j]);
                }
            }
            items.AddValue("BlockWidth", BlockWidth);
            items.AddValue("Width", Width);
            items.AddValue("Primary", PrimaryGrid);
            items.AddValue("Second", SecondaryGrid);
            items.AddValue("Third", ThirdGrid);
            // Its data goes into a child item named TheWall, the one LoadObjectData passes to the
            // WallStructure constructor.
            WallStructure.SaveObjectData(items.AddObject("TheWall"));
            items.AddValue("ZeroDelta", ZeroDelta);
            items.AddValue("VertInterface", VertInterface);
            items.AddValue("EngUnits", EngUnits);
            items.AddValue("NCMAIgnoreVForce", NCMAVerticalForceZero);
            items.AddValue("NCMAIncludeVForce", NCMAVerticalForceActive);
            items.AddValue("NCMAVForce_Beta", NCMAVerticalForceBeta);
            items.AddValue("SelectFill", SelectFill);
            items.AddValue("UniformDesign", UniformDesign);
            items.AddValue("FrictionalConnection", FrictionalConnection);
            items.AddValue("MnDOTDesign", MnDOTDesign);
        }

        /// <summary>
        /// Writes to the main INI file under the Section heading, taking values from the section
        /// argument except the block keys, which come from this instance's BlockList. Each block is
        /// stored as a key made of the global vendor's CompanyName followed by the block name, with
        /// value "true", and only while GlobalVar.BlocksAvailable is non-null.
        /// </summary>
        public virtual void SaveDefaults(Section section)
        {
            IniFile ini = Util.OpenMainIni();
            ini.IniWriteValue("Section", "SECTIONNAME", section.SectionName);
            ini.IniWriteValue("Section", "DESIGNMETHOD", Convert.ToString(section.DesignMethod));
            ini.IniWriteValue("Section", "ForceReinforcing", section.ForceReinforcing.ToString());
            ini.IniWriteValue("Section", "ZeroDelta", section.ZeroDelta.ToString());
            ini.IniWriteValue("Section", "NCMAVerticalForceZero", section.NCMAVerticalForceZero.ToString());
            ini.IniWriteValue("Section", "NCMAVerticalForceActive", section.NCMAVerticalForceActive.ToString());
            ini.IniWriteValue("Section", "SelectFill", section.SelectFill.ToString());
            ini.IniWriteValue("Section", "UniformDesign", section.UniformDesign.ToString());
            if (GlobalVar.BlocksAvailable != null)
            {
                if (BlockList != null)
                {
                    foreach (string BlockType in BlockList)
                    {
                        ini.IniWriteValue("Section",
                            GlobalVar.BlockVendor.CompanyName +
                            Convert.ToString(BlockType), "true");
                    }
                }
            }

            // BlockWidth is stored under the key OptimaBlkType, which ReadDefaults parses back as
            // an integer.
            ini.IniWriteValue("Section", "OptimaBlkType", section.BlockWidth.ToString());
            ini.IniWriteValue("Section", "MnDOTDesign", section.MnDOTDesign.ToString());
        }

        /// <summary>
        /// Fills the section argument, not this instance. DesignMethod falls back to NCMA_09_3rd_Ed
        /// both when the key is missing and when its text matches none of the listed names, so None
        /// is never produced.
        /// </summary>
        public virtual void ReadDefaults(Section section)
        {
            IniFile ini = Util.OpenMainIni();
          
            String strMethod = ini.IniReadValue("Section", "DESIGNMETHOD", "NCMA_09_3rd_Ed");
            switch (strMethod)
            {
                case "NCMA_09_3rd_Ed":
                    section.DesignMethod = TDesignMethod.NCMA_09_3rd_Ed;
                    break;
                case "AASHTO_LRFD":
                    section.DesignMethod = TDesignMethod.AASHTO_LRFD;
                    break;
                case "AASHTO_2002":
                    section.DesignMethod = TDesignMethod.AASHTO_2002;
                    break;
                case "AASHTO_LRFD_2012":
                    section.DesignMethod = TDesignMethod.AASHTO_LRFD_2012;
                    break;
                case "AASHTO_LRFD_2014":
                    section.DesignMethod = TDesignMethod.AASHTO_LRFD_2014;
                    break;
                case "AASHTO_LRFD_2020":
                    section.DesignMethod = TDesignMethod.AASHTO_LRFD_2020;
                    break;
                case "CAN_CSA_S6":
                    section.DesignMethod = TDesignMethod.CAN_CSA_S6;
                    break;
                case "AS_4678":
                    section.DesignMethod = TDesignMethod.AS_4678;
                    break;
                default:
                    section.DesignMethod = TDesignMethod.NCMA_09_3rd_Ed;
                    break;
            }
            // bool.Parse accepts only True or False text (any case, surrounding white space
            // allowed) and throws FormatException on anything else, as Int32.Parse does for
            // OptimaBlkType.
            section.ForceReinforcing = bool.Parse(ini.IniReadValue("Section", "ForceReinforcing", "false"));
            section.ZeroDelta = bool.Parse(ini.IniReadValue("Section", "ZeroDelta", "true"));
            section.NCMAVerticalForceZero = bool.Parse(ini.IniReadValue("Section", "NCMAVerticalForceZero", "true"));
            section.NCMAVerticalForceActive = bool.Parse(ini.IniReadValue("Section", "NCMAVerticalForceActive", "false"));
            section.SelectFill = bool.Parse(ini.IniReadValue("Section", "SelectFill","false"));
            section.UniformDesign = bool.Parse(ini.IniReadValue("Section", "UniformDesign", "false"));
            section.MnDOTDesign = bool.Parse(ini.IniReadValue("Section", "MnDOTDesign", "false"));

            // BlockWidth defaults to 2 when OptimaBlkType is absent.
            section.BlockWidth = Int32.Parse(ini.IniReadValue("Section", "OptimaBlkType", "2"));
        }

        /// <summary>
        /// Copies the default-related settings from oldSection to newSection in memory; no value is
        /// read from the INI file, and ForceReinforcing and BlockWidth are not carried over.
        /// </summary>
        public virtual void ReadDefaults(Section newSection, Section oldSection )
        {
            IniFile ini = Util.OpenMainIni();

            newSection.EngUnits = oldSection.EngUnits;
            newSection.ZeroDelta = oldSection.ZeroDelta;
            newSection.DesignMethod = oldSection.DesignMethod;
            newSection.ZeroDelta = oldSection.ZeroDelta;
            newSection.NCMAVerticalForceZero = oldSection.NCMAVerticalForceZero;
            newSection.NCMAVerticalForceActive = oldSection.NCMAVerticalForceActive;
            newSection.SelectFill = oldSection.SelectFill;
            newSection.UniformDesign = oldSection.UniformDesign;
            newSection.MnDOTDesign = oldSection.MnDOTDesign;
        }
    }
}
