using System.Xml.Linq;

namespace MileMex.EasySet.Core.Hardware.ControlLoops
{
    /// <summary>
    /// Special function 1, kept by CLManager in fu[0] when the hardware uses it.
    /// </summary>
    public class FU1 : SpecialFunction
    {
        public FU1()
            : base(1)
        {
        }

        public FU1(XDocument doc, bool includeMeta)
            : base(1, doc, includeMeta)
        {
        }
    }
}
