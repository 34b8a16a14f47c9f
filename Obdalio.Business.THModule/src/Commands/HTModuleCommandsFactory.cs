using Obdalio.Core;

namespace Obdalio.Business.THModule.Commands
{
    public static class HTModuleCommandsFactory
    {
        /// <summary>
        /// The firmware version text names the model ("HC2A" in it: HC2A_S); any other text is a
        /// standard probe, and no text at all is Unkown.
        /// </summary>
        public static HTModelCategory ParseTHModelCategory(XVersion version)
        {
            var text = version?.Text?.Trim() ?? string.Empty;
            if (text.Length == 0)
                return HTModelCategory.Unkown;
            if (text.Replace("-", string.Empty).IndexOf("HC2A", StringComparison.OrdinalIgnoreCase) >= 0)
                return HTModelCategory.HC2A_S;
            return HTModelCategory.Standard;
        }

        /// <summary>Every model speaks the same command set.</summary>
        public static HTModuleCommands GetCommands(HTModuleFeature feature, HTMCommParams commParams)
        {
            return new HTModuleCommands(feature, commParams);
        }
    }
}
