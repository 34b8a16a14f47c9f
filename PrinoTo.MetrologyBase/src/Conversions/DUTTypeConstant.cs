/*
 * Declares DUTTypeConstant, a class with no members, in the conversions namespace.
 */
namespace PrinoTo.MetrologyBase.Conversions
{
    public class DUTTypeConstant
    {

    }
}
