using System.Xml.Linq;

namespace MileMex.EasySet.Core.Hardware.ControlLoops
{
    /// <summary>
    /// Special function 3, kept by CLManager in fu[2] when the hardware uses it.
    /// </summary>
    public class FU3 : SpecialFunction
    {
        public FU3()
            : base(3)
        {
        }

        public FU3(XDocument doc, bool includeMeta)
            : base(3, doc, includeMeta)
        {
        }
    }
}
