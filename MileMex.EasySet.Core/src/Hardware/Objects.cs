/*
 * Numbers object kinds from zero in listed order, AL 0 through FU 11.
 */
namespace MileMex.EasySet.Core.Hardware
{
    public enum Objects: int
    {
        AL,
        TS,
        Plugin,
        UP,
        UI,
        VI,
        CL,
        BO,
        FAN,
        FO,
        AO,
        FU
    }
}
