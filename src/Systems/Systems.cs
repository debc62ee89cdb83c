/*
 * Declares the drawing callback types and the per-wall record structs for the Gravix and Optima
 * block systems. Each delegate takes a bname and lname string plus geometry or placement values
 * and returns a bool, so any method of that shape can be stored and invoked. The records are plain
 * mutable structs of public fields and do no work themselves.
 */
using System;

namespace CydaZo.Systems
{
    #region Delegates
    public delegate bool CreateGravixLTBlock(string bname, string lname, double width, double lheight, double rheight, bool upperstem);
    public delegate bool CreateOptimaLTBlock(string bname, string lname, double width, double lheight, double rheight, bool upperstem);
    /// <summary>
    /// The Gravix and Optima delegate pairs have identical signatures but are distinct types: one
    /// method group converts to either, yet a DrawGravixBlock instance cannot be assigned to a
    /// DrawOptimaBlock variable without wrapping it in a new delegate.
    /// </summary>
    public delegate bool DrawGravixBlock(PointD point, double rotation, string bname, string lname, float lineweight, int hash);
    public delegate bool DrawOptimaBlock(PointD point, double rotation, string bname, string lname, float lineweight, int hash);
    #endregion Delegates
    #region Gravix
    #region Enumerations
    /// <summary>
    /// TopLevel is the first member, so a default-initialised record holds TopLevel. None is
    /// TopLevel: no cap, the wall is topped by a T unit (CreateStackCode).
    /// </summary>
    public enum GravixTopBlockType { TopLevel, TB46, TB45, TB42, TB36, PP42, None = TopLevel }
    #endregion Enumerations
    #region Structures
    /// <summary>
    /// Gravix stack code record type.
    /// </summary>
    public struct GravixStackCodeRecord
    {
        /// <summary>
        /// Inches and Millimeters are separate flags, and nothing in the struct keeps exactly one
        /// of them set; a default record has both false.
        /// </summary>
        public bool Inches;
        public bool Millimeters;
        public double BlockHeight;
        public double BlockWidth;
        public GravixTopBlockType TopBlock;
        public double VerticalOffset;
        public double TopBlockOffset;
        public double TopBlockHeight;
        public bool UseXFirst;
        public bool XBlockWall;
        public double LeftX;
        public double RightX;
        public double LeftYTop;
        public double RightYTop;
        public double MinBase;
        public int Hashcode;
        /// <summary>
        /// Because the record is a struct, assignment or pass-by-value copies it, so setting Index
        /// or First on a copy leaves the original unchanged unless it is passed by ref.
        /// </summary>
        public int Index;
        public bool First;
        public double Bottom;
        public double PrevY;
        public double LastY;
        /// <summary>
        /// StackCode is null in a default record until assigned, while the numeric fields start at
        /// zero.
        /// </summary>
        public string StackCode;
        public double SHeight; // SurcaseHeight
        public double DesignHeight;
        public double LeftSHeight;
        public double RightSHeight;
    } // GravixStackCodeRecord
    #endregion Structures
    #endregion Gravix  
    #region Optima
    #region Enumerations
    /// <summary>
    /// This enum has no None alias, so its values run plainly from TopLevel 0 to PP42 5.
    /// </summary>
    public enum OptimaTopBlockType { TopLevel, TB46, TB45, TB42, TB36, PP42 }
    /// <summary>
    /// PS is 0, so FirstPanel and BottomPanel of a default OptimaStackCodeRecord both hold PS.
    /// </summary>
    public enum OptimaPanelType { PS, PH, P5, P3 }
    #endregion Enumerations
    #region Structures
    /// <summary>
    /// Optima stack code record type.
    /// </summary>
    public struct OptimaStackCodeRecord
    {
        public bool Inches;
        public bool Millimeters;
        public double PanelHeightStd;
        public double PanelHeightHalf;
        public double PanelHeight5Q;
        public double PanelHeight3Q;
        public double PanelWidth;
        public double PanelStep;
        public OptimaTopBlockType TopBlock;
        public OptimaPanelType FirstPanel;
        public double VerticalOffset;
        public double TopBlockOffset;
        public double TopBlockHeight;
        public double BlockGap;
        public double EndWallX;
        public double EndWallY;
        public double EndWallSlope;
        public double EndWallB;
        public bool PanelWidth8;
        public double LeftX;
        public double RightX;
        public double LeftYTop;
        public double RightYTop;
        public double MinBase;
        public int Index;
        public bool First;
        public double Bottom;
        public double Reference;
        public double LastY;
        public OptimaPanelType BottomPanel;
        public string StackCode;
        public double SHeight; // SurcaseHeight
        public double DesignHeight;
        public double LeftSHeight;
        public double RightSHeight;
    } // OptimaStackCodeRecord
    #endregion Structures
    #endregion Optima
}
