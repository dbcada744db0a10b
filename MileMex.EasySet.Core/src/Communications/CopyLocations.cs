namespace MileMex.EasySet.Core.Communications
{
    public enum CopyLocations : int
    {
        /// <summary>
        /// EEPROM1 takes 0x3 from Default; EEPROM3 and EEPROM4 follow EEPROM2 as 5 and 6.
        /// </summary>
        RunTime = 0x1,
        Default = 0x2,
        EEPROM1,
        EEPROM1AUTO = 0x83,
        EEPROM2 = 0x4,
        EEPROM3,
        EEPROM4,
        /// <summary>
        /// The places the desktop's copy lists name. ToController is the controller's running
        /// configuration, RunTime; the others follow EEPROM4 as 7 to 12.
        /// </summary>
        ToController = RunTime,
        ToControllerShadow = 0x7,
        ToDisplay,
        ToHardware,
        ToSoftware,
        ToCloudSaveFile,
        ToLocalSaveFile
    }
}
