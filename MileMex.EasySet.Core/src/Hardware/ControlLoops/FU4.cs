using System.Xml.Linq;

namespace MileMex.EasySet.Core.Hardware.ControlLoops
{
    /// <summary>
    /// Special function 4, kept by CLManager in fu[3] when the hardware uses it.
    /// </summary>
    public class FU4 : SpecialFunction
    {
        public FU4()
            : base(4)
        {
        }

        public FU4(XDocument doc, bool includeMeta)
            : base(4, doc, includeMeta)
        {
        }
    }
}
