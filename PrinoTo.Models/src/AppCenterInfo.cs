/*
 * Defines the fixed catalogue of app-center entries as static instances, all built once in the
 * static constructor. Each has an Id, a type name, a resource name, an icon key and a free flag,
 * and starts with FunctionState.Unknown and an empty DayOfTrial. Identity rests on Id alone: ==,
 * !=, Equals and GetHashCode read only Id, so State and DayOfTrial never affect comparison.
 * GetTypeList supplies the entries that Parse searches, and an Id missing from that list comes
 * back as the default value, which IsUnknown reports as unknown.
 */
using PrinoTo.Configuration;
using PrinoTo.Models.Interface;
using System.Collections.Generic;
using System.Linq;

namespace PrinoTo.Models
{
    /// <summary>
    /// Being a struct, every static getter and every GetTypeList entry hands out a copy, so setting
    /// State, DayOfTrial or IsFree on a returned value leaves the stored instance unchanged.
    /// </summary>
    public struct AppCenterInfo : ILicenseTypeBase
    {
        
        public int Id { get; set; }
        public string TypeName { get; set; }
        public string ResxName { get; set; }
        public string IconKey { get; set; }
        /// <summary>
        /// Not stored: each read passes the current IconKey to FileIcon.GetPathByKey, so changing
        /// IconKey changes the path.
        /// </summary>
        public string IconPath 
        {
            get
            {
               return FileIcon.GetPathByKey(IconKey);
            }
        }
        public FunctionState State { get; set; }
        public string DayOfTrial { get; set; }


        private static AppCenterInfo _Unknown;
        public static AppCenterInfo Unknown { get { return _Unknown; } }
        private static AppCenterInfo _PaperlessRecorder;
        public static AppCenterInfo PaperlessRecorder { get { return _PaperlessRecorder; } }
        private static AppCenterInfo _MediaPlayer;
        public static AppCenterInfo MediaPlayer { get { return _MediaPlayer; } }
        private static AppCenterInfo _Calculator;
        public static AppCenterInfo Calculator { get { return _Calculator; } }
        private static AppCenterInfo _RDPViewer;
        public static AppCenterInfo RDPViewer { get { return _RDPViewer; } }
        private static AppCenterInfo _IndicationCalibration;
        public static AppCenterInfo IndicationCalibration { get { return _IndicationCalibration; } }
        private static AppCenterInfo _UserCalibration;
        public static AppCenterInfo UserCalibration { get { return _UserCalibration; } }
        private static AppCenterInfo _Record;
        public static AppCenterInfo Record { get { return _Record; } }

        /// <summary>
        /// 软件开盒即用，不受限制
        /// </summary>
        public bool IsFree { get; set; }
        /// <summary>
        /// Player, Calculator and RemoteHost are created with isFree true and the rest with false;
        /// the UserCalibration and Record type names are joined from key parts by
        /// MultiLanguageBase.CombineMultiLanguage rather than given as one string.
        /// </summary>
        static AppCenterInfo()
        {
            _Unknown = new AppCenterInfo(0, "Unknown", "Unknown", "svg_Unknown", false);
            _MediaPlayer = new AppCenterInfo(1, "Player", "AppCenter_EnvironmentalTestingEquipement", "app_playerDrawingImage", true);
            _Calculator = new AppCenterInfo(3, "Calculator", "AppCenter_Calculator", "app_calculator_DrawingImage", true);
            _RDPViewer = new AppCenterInfo(4, "RemoteHost", "AppCenter_RDPViewer", "app_long_rangeDrawingImage",true);
            _IndicationCalibration = new AppCenterInfo(5, "IndicationCorrection", "AppCenter_IndicationCalibration", "app_indicationCalibration_icon", false);
            _UserCalibration = new AppCenterInfo(6, MultiLanguageBase.CombineMultiLanguage(new List<string> { "User", "Calibration" }), "AppCenter_UserCalibration", "app_userCalibration_icon", false);
            _Record = new AppCenterInfo(7, MultiLanguageBase.CombineMultiLanguage(new List<string> { "RecordDataManage" }), "AppCenter_RecordDataManagement", "RecordingInstrumentDrawingImage", false);
        }

        private AppCenterInfo(int id, string name, string resxName, string icon,bool isFree)
        {
            this.Id = id;
            this.TypeName = name;
            this.ResxName = resxName;
            this.IconKey = icon;
            this.State = FunctionState.Unknown;
            this.DayOfTrial = "";
            this.IsFree = isFree;
        }

        public static List<AppCenterInfo> GetTypeList()
        {
            // Builds a new list of five copies on each call; Unknown and Record are not in it, so
            // Parse cannot return them.
            return new List<AppCenterInfo>() { _MediaPlayer, _Calculator, _RDPViewer, _IndicationCalibration, _UserCalibration };
        }
        public override string ToString()
        {
            return TypeName;
        }

        /// <summary>
        /// Agrees with Equals and GetHashCode by comparing Id only, so a copy of Calculator whose
        /// State was changed still equals Calculator.
        /// </summary>
        public static bool operator ==(AppCenterInfo p1, AppCenterInfo p2)
        {
            return p1.Id == p2.Id;
        }
        public static bool operator !=(AppCenterInfo p1, AppCenterInfo p2)
        {
            return p1.Id != p2.Id;
        }
        public override bool Equals(object obj)
        {
            try
            {
                if (obj is AppCenterInfo)
                {
                    var b = (AppCenterInfo)obj;
                    return Id == b.Id;
                }
                else
                    return false;
            }
            catch
            {
                return false;
            }
        }
        public bool IsUnknown()
        {
            return this.Id == AppCenterInfo.Unknown.Id;
        }
        public override int GetHashCode()
        {
            return Id;
        }

        /// <summary>
        /// Linear search over GetTypeList: Parse(3) returns Calculator, while Parse(7) or Parse(0)
        /// finds nothing and returns default(AppCenterInfo) with Id 0 and a null TypeName, so
        /// IsUnknown is true and ToString returns null.
        /// </summary>
        public static AppCenterInfo Parse(int id)
        {
            var all = GetTypeList();
            return all.FirstOrDefault(t => t.Id == id);
        }
    }
}
