using System;
using System.Collections.Generic;
using MileMex.EasySet.Core.Data;

namespace MileMex.EasySet.Core.Hardware
{
    /// <summary>
    /// Two step lists over one point collection: wizardSteps is the guided order, which a
    /// subclass may branch through by setting CurrentStep; AdvancedSteps is the flat list in
    /// device parameter order. The process methods set the current step and, on success, record
    /// it in stepHistory and move on to the next one.
    /// </summary>
    public abstract class Wizard
    {
        /// <summary>
        /// One point of the wizard: Get returns it, Set stores a value and tells if it was taken.
        /// </summary>
        public class Step
        {
            public Func<Point> Get;
            public Func<object, bool> Set;
        }

        public Step[] AdvancedSteps;
        protected Step[] wizardSteps;
        /// <summary>
        /// The guided steps, for reading; a wizard without guided steps gives an empty array.
        /// </summary>
        public Step[] WizardSteps { get { return wizardSteps ?? new Step[0]; } }
        public int CurrentStep;
        protected List<int> stepHistory;
        public bool result;

        /// <summary>
        /// Sets the value on the current wizard step.
        /// </summary>
        public abstract bool Set(object value);

        protected bool processInt(int value)
        {
            return process(value);
        }

        protected bool processFloat(float value)
        {
            return process(value);
        }

        protected bool processBool(bool value)
        {
            return process(value);
        }

        protected bool processBoolArray(bool[] value)
        {
            return process(value);
        }

        private bool process(object value)
        {
            result = wizardSteps[CurrentStep].Set(value);
            if (result)
            {
                stepHistory.Add(CurrentStep);
                CurrentStep++;
            }
            return result;
        }
    }
}
