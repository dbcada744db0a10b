using MileMex.EasySet.Core.Data;
namespace MileMex.EasySet.Core.Data
{
    ///<summary>
    ///Class to hold data for specific points.
    ///Tells the point language index and help index.
    ///</summary>
    public class HelpPoint: Point
    {
        /// <summary>
        /// Minus one marks a point with no picture, as the parameterless constructor also sets the
        /// language and help indexes to minus one.
        /// </summary>
        public int pictureIndex = -1;

        public HelpPoint()
        {
            this.LangIndex = -1;
            this.HelpIndex = -1;
            this.Parameter = null;
        }

        public HelpPoint(int pictureIndex, int langIndex, int helpIndex)
        {
            this.LangIndex = langIndex;
            this.HelpIndex = helpIndex;
            this.pictureIndex = pictureIndex;
            this.Parameter = null;
        }

        /// <summary>
        /// The copy keeps only the picture, language and help indexes; Parameter is always null in
        /// it.
        /// </summary>
        public override Point Clone()
        {
            return new HelpPoint(pictureIndex, this.LangIndex, this.HelpIndex);
        }
    }
}
