/*
 * Contract for a license type: id, icon key, name, free flag, FunctionState and trial-day text.
 */
namespace PrinoTo.Models.Interface
{
    public interface ILicenseTypeBase
    {
        int Id { get; set; }

        string IconKey { get; set; }

        string TypeName { get; set; }

        bool IsFree { get; set; }

        FunctionState State { get; set; }

        string DayOfTrial { get; set; }
    }
}
