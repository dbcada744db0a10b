/*
 * Holds one option: an integer language index paired with an IOAction.
 */
using System;

namespace MileMex.EasySet.Core.Communications
{
    public struct CommsOption
    {
        public int LanguageIndex;
        public IOAction Action;
    }
}
