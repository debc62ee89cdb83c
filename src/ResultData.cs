namespace CydaZo
{
    public class ResultData
    {
        /// <summary>
        /// Names of the Results.MomX and MomY slots that the LRFD moment sums take, each the slot
        /// of its load in TLoads.
        /// </summary>
        public enum SeismicTypes
        {
            Ev = (int)TLoads.SoilMassW0, Ec1 = (int)TLoads.BlockFaceW1, Ec2 = (int)TLoads.SoilWedgeW2, Ec5 = (int)TLoads.MSESoil5,
            Ec6 = (int)TLoads.MSESoil6, LLsurchRes = (int)TLoads.LiveLoadOverMassW7, Es = (int)TLoads.DeadLoadOverMassW8,
            AehyFill = (int)TLoads.ExtEarthPressureW9, LLhltRes = (int)TLoads.ExtLiveLoadW10, Esh = (int)TLoads.ExtDeadLoadW11,
            Ec3 = (int)TLoads.SeismicPirW13, Ebw1 = (int)TLoads.UniformExtDLW19, Esp = (int)TLoads.UniformIntDLW20,
            Ec7 = (int)TLoads.ParapetWallW21, FrPw = (int)TLoads.HydroDrivingW22, FrPwSne = (int)TLoads.HydroResistingW23,
            Pp = (int)TLoads.PassiveReistingW24, LLhltApp = (int)TLoads.LiveLoad2W25, LLsurchApp = (int)TLoads.LiveLoad2OverMassW26,
            Ec4 = (int)TLoads.HorizRailLoadW27
        }
    }
}
