using System.Xml.Linq;

namespace MileMex.EasySet.Core.Hardware.ControlLoops
{
    /// <summary>
    /// Special function 2, kept by CLManager in fu[1] when the hardware uses it.
    /// </summary>
    public class FU2 : SpecialFunction
    {
        public FU2()
            : base(2)
        {
        }

        public FU2(XDocument doc, bool includeMeta)
            : base(2, doc, includeMeta)
        {
        }
    }
}
