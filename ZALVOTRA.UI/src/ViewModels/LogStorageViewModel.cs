/*
 * Holds one parsed log record: header fields taken from the lines after a separator, plus
 * AllContent with the record's full text, which the log search matches against.
 */
using PrinoTo.Windows.Mvvm;
using ZALVOTRA.Models;

namespace ZALVOTRA.ViewModels
{
    [ExportViewModel("LogStorageViewModel")]
    /*用于log文件存储信息的类*/
    public class LogStorageViewModel:MasterStyle.WindowViewModelBase
    {
       public string LogTime { get; set; }
       public string LogType { get; set; }
       public string ComputerInfo { get; set; }
       public string ProcessInfo { get; set; }
       public string ThreadInfo { get; set; }
       public string MyProperty { get; set; }
       public string StackTrace { get; set; }
       public string CallSite { get; set; }
       public string Content { get; set; }
       public string AllContent { get; set; }
    }
}
