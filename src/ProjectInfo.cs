/*
 * Holds a project's header data: names, date, units, block list and one wall record. It is stored
 * and restored through cSaveItems key/value pairs, and a few user defaults go to the main INI
 * file. LoadObjectData and SaveObjectData must use matching keys. The parameterless and detail
 * constructors each build one ProjectWallData and a WallData list holding just that record.
 */
using System;
using System.Drawing;
using System.Collections.Generic;

namespace CydaZo
{
    public class ProjectInfo
    {
        public string Project { get; set; }
        public DateTime Date { get; set; }
        public string SiteLocation { get; set; }
        public string Designer { get; set; }
        public bool EngUnits { get; set; }
        /// <summary>
        /// Filled only by LoadObjectData, which appends without clearing. SaveObjectData writes
        /// GlobalVar.BlocksAvailable rather than this list.
        /// </summary>
        public List<string> Blocks = new List<string>();
        public int ActiveSection { get; set; }
        public string FileName { get; set; }
        public bool OldGraphic { get; set; }
        public string Owner { get; set; }
        public string SiteDesigner { get; set; }
        public string Client { get; set; }
        public List<ProjectWallData> WallData = new List<ProjectWallData>();
        public bool Evaluation { get; set; }

        /// <summary>
        /// Sets only the date and the single wall record. Project, Designer and the other strings
        /// stay null.
        /// </summary>
        public ProjectInfo()
        {
            Date = DateTime.Today;

            ProjectWallInfo = new ProjectWallData()
            {
                WallNumber = "1",
                WallName = "1",
                ReferenceElevation = 0,
                ReferenceIncrement = 0
            };

            WallData = new List<ProjectWallData>()
            {
                ProjectWallInfo
            };
        }

        public bool BaseFriction { get; set; }
        public string BrarivoWallVersion { get; set; }

        public string WallNo { get; set; }
        public string WallName { get; set; }
        public PointF WallLocation { get; set; }
        public bool DesignForSlopes { get; set; }
        public bool TopOfWallControls { get; set; }
        public ProjectWallData ProjectWallInfo { get; set; }

        public ProjectInfo(string project, DateTime dateCreated, string location, string designer)
        {
            Project = project;
            Date = dateCreated;
            SiteLocation = location;
            Designer = designer;
            ActiveSection = 0;
            WallNo = "1";
            WallName = "Wall 1";
            WallLocation = new PointF(0,0);

            ProjectWallInfo = new ProjectWallData()
            {
                WallNumber = "1",
                WallName = "1",
                ReferenceElevation = 0,
                ReferenceIncrement = 0
            };

            WallData = new List<ProjectWallData>()
            {
                ProjectWallInfo
            };
        }

        /// <summary>
        /// With a null items, LoadObjectData returns at once. WallData then stays as its empty
        /// initializer and ProjectWallInfo stays null.
        /// </summary>
        public ProjectInfo(cSaveItems items)
        {
            LoadObjectData(items);
        }

        /// <summary>
        /// Each key falls back to the default given when absent. The block list is read as a short
        /// count under "blockCount_", then "block_0" up to count - 1; a count of 3 reads block_0,
        /// block_1 and block_2. WallNo, WallName, WallLocation, ActiveSection and FileName are not
        /// restored here.
        /// </summary>
        public void LoadObjectData(cSaveItems items)
        {
            if (items == null) return;
            Project = items.GetValue("Project", "");
            Date = items.GetValue("Date", DateTime.Today);
            SiteLocation = items.GetValue("SiteLocation", "");
            Designer = items.GetValue("Designer", "");
            EngUnits = items.GetValue("EngUnits", true);
            Client = items.GetValue("Client", "");
            Owner = items.GetValue("Owner", "");
            SiteDesigner = items.GetValue("SiteDesigner", "");
            BrarivoWallVersion = items.GetValue("BRARIVOVersion", "0.0");
            short blocknos= items.GetValue("blockCount_", (short)0);
            for (var i = 0; i < blocknos; i++)
            {
                string keyname = "block_" + i.ToString();
                string strval = items.GetValue(keyname, "");
                Blocks.Add(strval);
            }

            // Only one wall record is restored, and WallData is rebuilt to contain exactly that
            // record.
            ProjectWallInfo = new ProjectWallData(items.GetObjectItems("ProjectWallInfo"));
            WallData = new List<ProjectWallData>() { ProjectWallInfo };
            DesignForSlopes = items.GetValue("DesignForSlopes", true);
            TopOfWallControls = items.GetValue("TopOfWallControls", true);
            Evaluation = items.GetValue("Evaluation", false);
        }

        public void SaveObjectData(cSaveItems items)
        {
            if (items == null) return;          

            items.AddValue("Project", Project);
            items.AddValue("Date", Date);
            items.AddValue("SiteLocation", SiteLocation);
            items.AddValue("Designer", Designer);
            items.AddValue("EngUnits", EngUnits);
            items.AddValue("Client", Client);
            items.AddValue("Owner", Owner);
            items.AddValue("SiteDesigner", SiteDesigner);

            items.AddValue("BRARIVOVersion", BrarivoWallVersion);
            items.AddValue("blockCount_", (short)GlobalVar.BlocksAvailable.Count);
            
            for (var i = 0; i < GlobalVar.BlocksAvailable.Count; i++)
            {
                string aname = "";
                aname = "block_" + i.ToString();
                // Names come from the global block catalogue. LongName is stored unless the vendor
                // test passes; in that case the name depends on Util.EngUnits.
                if (GlobalVar.BlockVendor.CompanyName.Length > 5 && GlobalVar.BlockVendor.CompanyName == "ReCon")
                    items.AddValue(aname, Util.EngUnits ? GlobalVar.BlocksAvailable[i].Name : GlobalVar.BlocksAvailable[i].MetricName );
                else
                    items.AddValue(aname, GlobalVar.BlocksAvailable[i].LongName);
            }
            // ProjectWallInfo must be non-null here. Its data goes into a nested object under the
            // same key that LoadObjectData reads.
            ProjectWallInfo.SaveObjectData(items.AddObject("ProjectWallInfo"));
            items.AddValue("DesignForSlopes", DesignForSlopes);
            items.AddValue("TopOfWallControls", TopOfWallControls);
            items.AddValue("Evaluation", Evaluation);
        }

        /// <summary>
        /// The project parameter is not read; the values come from GlobalVar.Project and
        /// Util.EngUnits. All four go under the "Project" INI section that ReadDefaults reads.
        /// </summary>
        public void SaveDefaults(ProjectInfo project)
        {
            var defaultIniFile = Util.OpenMainIni();
            defaultIniFile.IniWriteValue("Project", "Designer", GlobalVar.Project.Designer.ToString());
            defaultIniFile.IniWriteValue("Project", "EngUnits", Util.EngUnits.ToString());
            defaultIniFile.IniWriteValue("Project", "DesignForSlopes", GlobalVar.Project.DesignForSlopes.ToString());
            defaultIniFile.IniWriteValue("Project", "TopOfWallControls", GlobalVar.Project.TopOfWallControls.ToString());
        }

        public void ReadDefaults()
        {
            var defaultIniFile = Util.OpenMainIni();
            Designer = defaultIniFile.IniReadValue("Project", "Designer", "xxx");
            // bool.ToString writes "True" or "False", which bool.Parse reads back. Any other
            // stored text makes bool.Parse throw FormatException.
            EngUnits = bool.Parse(defaultIniFile.IniReadValue("Project", "EngUnits", "true"));
            DesignForSlopes = bool.Parse(defaultIniFile.IniReadValue("Project", "DesignForSlopes", "true"));
            TopOfWallControls = bool.Parse(defaultIniFile.IniReadValue("Project", "TopOfWallControls", "true"));
        }
    }

    /// <summary>
    /// A mutable pair of double coordinates; the parameterless constructor leaves both at 0.
    /// </summary>
    public class PointD
    {
        public double X { get; set; }
        public double Y { get; set; }

        public PointD()
        {

        }

        public PointD(double x, double y)
        {
            X = x;
            Y = y;
        }
    }
}
