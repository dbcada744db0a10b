/*
 * Abstract base declaring defaultAll and getCount, which each concrete manager implements.
 */
namespace MileMex.EasySet.Core.Hardware
{
    public abstract class Manager
    {
        public abstract void defaultAll();
        public abstract int getCount();
    }
}
