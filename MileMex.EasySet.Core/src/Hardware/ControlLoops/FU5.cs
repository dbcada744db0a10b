using System.Xml.Linq;

namespace MileMex.EasySet.Core.Hardware.ControlLoops
{
    /// <summary>
    /// Special function 5, kept by CLManager in fu[4] when the hardware uses it.
    /// </summary>
    public class FU5 : SpecialFunction
    {
        public FU5()
            : base(5)
        {
        }

        public FU5(XDocument doc, bool includeMeta)
            : base(5, doc, includeMeta)
        {
        }
    }
}
