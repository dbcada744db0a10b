/*
 * Gathers the application's fixed identification data as constants: its name, its release version
 * in both integer-array and string form, a release date, a vendor name, web addresses, and the
 * model codes and prefixes of supported products.
 */
namespace MileMex.EasySet.Core
{
    public class ProgramInformation
    {

		/// <summary>
		/// Must hold the same four numbers, in the same order, as RELEASE_VERSION; nothing here
		/// ties the two together, so both have to be changed together.
		/// </summary>
		public static readonly int[] RELEASE_VERSION_INT = { 1, 7, 0, 0 };

		public const string NAME = "EasySet";
		/*
		 * Format must be: major.minor.revision.build no letters.
		*/
		public const string RELEASE_VERSION = "1.7.0.0";

		public const string RELEASE_DATE = "2026-02-27";
        public const string COMPANY = "MileMex GmbH";

        public const string URL_1 = "http://www.milemex.com";
        public const string URL_2 = "http://www.milemex.com/easyset/version.xml";
        public const string URL_3 = "http://www.milemex.com/EN/easyset.html";

        /// <summary>
        /// Each model code is one of the prefixes below followed by the model number, and its
        /// spacing and dots are part of the value.
        /// </summary>
        public const string PRODUCT_MODEL_00 = "TCX2 40863";
        public const string PRODUCT_MODEL_00A = "TCX2 00863";
        public const string PRODUCT_MODEL_01 = "TCX2 14050";
        public const string PRODUCT_MODEL_01A = "TCX2 24050";
		public const string PRODUCT_MODEL_01B = "TCX2 28060";
		public const string PRODUCT_MODEL_02 = "TCX2 23343";
        public const string PRODUCT_MODEL_02A = "TCX2 13343";
        public const string PRODUCT_MODEL_03 = "TCX2 13343";
        public const string PRODUCT_MODEL_04 = "TCX2 24273";
        public const string PRODUCT_MODEL_04A = "TCX2 14273";
        public const string PRODUCT_MODEL_05 = "TCX2 24261";
        public const string PRODUCT_MODEL_06 = "TCX2 13040";
        public const string PRODUCT_MODEL_07 = "SXC2 210.022";
        public const string PRODUCT_MODEL_08 = "SXC2 210.102";
        public const string PRODUCT_MODEL_09 = "TCI2 204.202";
		public const string PRODUCT_MODEL_10 = "TCX2 14050";
        public const string PRODUCT_MODEL_11 = "SXC2 200.101";
        public const string PRODUCT_MODEL_12 = "TRI2 221.202";
        public const string PRODUCT_MODEL_13 = "TCI2 204.022";
        public const string PRODUCT_MODEL_14 = "TCI2 222.202";
        public const string PRODUCT_MODEL_15 = "SRD2 220.103";
        public const string PRODUCT_MODEL_16 = "SRD2 411.103";
        public const string PRODUCT_MODEL_17 = "SRD2 212.002U";
        public const string PRODUCT_MODEL_18 = "TCV2 PX 433.343";
        public const string PRODUCT_MODEL_19 = "SXC2 212.001";
        public const string PRODUCT_MODEL_20 = "SRD2 422.101";

        /// <summary>
        /// Each prefix ends in a space, and every model code above starts with one of these six, so
        /// a code can be matched to its prefix with StartsWith.
        /// </summary>
        public const string PRODUCT_PREFIX_1 = "TCX2 ";
        public const string PRODUCT_PREFIX_2 = "TCI2 ";
        public const string PRODUCT_PREFIX_3 = "TRI2 ";
        public const string PRODUCT_PREFIX_4 = "SXC2 ";
        public const string PRODUCT_PREFIX_5 = "SRD2 ";
        public const string PRODUCT_PREFIX_6 = "TCV2 ";

    }
}
