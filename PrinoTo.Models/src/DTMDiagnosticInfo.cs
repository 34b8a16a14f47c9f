/*
 * Carries four flags from a DTM's self-check: two voltage checks and two checks on the stored
 * calibration data. Each is a bindable bool stored through SetPropertyValue.
 */
using PrinoTo.Windows.Mvvm;
using System.Linq.Expressions;

namespace PrinoTo.Models
{
    /// <summary>
    /// DTM诊断信息
    /// </summary>
    public class DTMDiagnosticInfo:SimpleViewModel
    {
        
        /// <summary>
        /// Starts false, which is the same as a failed check, so a fresh instance reports the
        /// battery voltage as abnormal until a result is written.
        /// </summary>
        bool _D3VIsNormal;
        /// <summary>
        /// 电池电压是否正常
        /// </summary>
        public bool D3VIsNormal
        {
            get
            {
                return _D3VIsNormal;
            }
            set
            {
                SetPropertyValue(ref _D3VIsNormal, value, () => D3VIsNormal);
            }
        }

        bool _A3VIsNormal;
        /// <summary>
        /// 过载和短路检测电压是否正常
        /// </summary>
        public bool A3VIsNormal
        {
            get
            {
                return _A3VIsNormal;
            }
            set
            {
                SetPropertyValue(ref _A3VIsNormal, value, () => A3VIsNormal);
            }
           
        }

        /// <summary>
        /// Unlike the two voltage flags, true here marks a fault, so a fresh instance starts with
        /// both memory flags in the no-fault state.
        /// </summary>
        bool _MemoryNoCaldata;
        /// <summary>
        /// 存储器没有校准数据
        /// </summary>
        public bool MemoryNoCaldata
        {
            get
            {  
                return _MemoryNoCaldata;
            }
            set
            {
                SetPropertyValue(ref _MemoryNoCaldata, value, () => MemoryNoCaldata);
            }
            
        }

        bool _MemoryCaldataCrcErr;
        /// <summary>
        /// 校准数据CRC错误
        /// </summary>
        public bool MemoryCaldataCrcErr
        {
            get
            {
                return _MemoryCaldataCrcErr;
            }
            set
            {
                SetPropertyValue(ref _MemoryCaldataCrcErr, value, () => MemoryCaldataCrcErr);
            }
            
        }

        


    }
}
