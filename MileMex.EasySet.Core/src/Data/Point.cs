/*
 * Holds a setting's parameter name and two lookup indexes for derived point types, with equality
 * and hashing based only on Parameter; derived types supply Clone and can extend equality through
 * the virtual Equals.
 */
using System;

namespace MileMex.EasySet.Core.Data
{
    public abstract class Point : IEquatable<Point>
    {
        public string Parameter;

        public int LangIndex;
        public int HelpIndex;

        public abstract Point Clone();

        public override bool Equals(object obj)
        {
            return Equals(obj as Point);
        }

        /// <summary>
        /// Equality depends only on Parameter. Two points whose Parameter is null compare equal.
        /// </summary>
        public virtual bool Equals(Point otherpoint)
        {
            if (otherpoint == null)
                return false;
            else if (this.Parameter == otherpoint.Parameter)
                return true;
            else
                return false;
        }

        public override int GetHashCode()
        {
            // Null maps to 0, so points with a null Parameter, which Equals treats as equal, share
            // a hash.
            return this.Parameter == null ? 0 : this.Parameter.GetHashCode();
        }
    }
}
