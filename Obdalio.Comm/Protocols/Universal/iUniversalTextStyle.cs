namespace Obdalio.Protocols.Universal
{
    /// <summary>
    /// The shape of a text reply.
    /// </summary>
    public enum iUniversalTextStyle
    {
        /// <summary>
        /// The first non-empty line is the reply.
        /// </summary>
        Line,
        /// <summary>
        /// The reply is "&lt;command&gt; &lt;data&gt;": lines without a space (echoes, prompts) are
        /// skipped.
        /// </summary>
        CommandSpaceData,
    }
}
