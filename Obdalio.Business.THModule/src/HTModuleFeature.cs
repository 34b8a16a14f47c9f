/*
 * Describes what a module supports, based on its software version. The constructor parses the
 * version into a model category through HTModuleCommandsFactory, and every property decides from
 * that category.
 */
using Obdalio.Core;
using Obdalio.Business.THModule.Commands;

namespace Obdalio.Business.THModule
{
    public class HTModuleFeature
    {
        public HTModelCategory Category { get; protected set; }
        public XVersion SWVersion { get; protected set; }

        /// <summary>
        /// True for every category except Unkown; HC2A_S is listed but keeps true.
        /// </summary>
        public bool IsUserCalibrationSupport
        {
            get
            {
                var r = true;
                switch (Category)
                {
                    case HTModelCategory.HC2A_S:
                        break;
                    case HTModelCategory.Unkown:
                        r = false;
                        break;
                }
                return r;
            }
        }
        /// <summary>
        /// Follows the same rule as user calibration: only Unkown gives false.
        /// </summary>
        public bool IsFactoryCalibrationSupport
        {
            get
            {
                var r = true;
                switch (Category)
                {
                    case HTModelCategory.HC2A_S:
                        break;
                    case HTModelCategory.Unkown:
                        r = false;
                        break;
                }
                return r;
            }
        }
        /// <summary>
        /// HC2A_S supports OnlyOne calibration date; every other category, Unkown included, gets
        /// Both.
        /// </summary>
        public THModuleCalDateSupportType CalDateSupportType
        {
            get
            {
                THModuleCalDateSupportType value = THModuleCalDateSupportType.Both;
                switch (this.Category)
                {
                    case HTModelCategory.HC2A_S:
                        value = THModuleCalDateSupportType.OnlyOne;
                        break;
                }
                return value;
            }
        }
        /// <summary>
        /// Built from an empty version string, so its category is whatever the factory parses from
        /// an empty string. IsNullOrEmpty compares against this instance.
        /// </summary>
        public static HTModuleFeature Empty = new HTModuleFeature(new XVersion(string.Empty));

        public HTModuleFeature(XVersion swVersion)
        {
            this.SWVersion = swVersion;
            this.Category =HTModuleCommandsFactory.ParseTHModelCategory(swVersion);
        }

        public static bool IsNullOrEmpty(HTModuleFeature feature)
        {
            if (feature == null || feature == HTModuleFeature.Empty)
                return true;
            return false;
        }
    }
}
