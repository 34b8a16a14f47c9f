/*
 * The reply class holds a list of NngCustomPressureUnit entries, each linking a custom unit to a
 * reference unit by RefId and two factors.
 */
using ZALVOTRA.NngComm.CommMsg;
using System.Collections.Generic;

namespace ZALVOTRA.NngComm.BusinessModel.Module
{
    // モジュールの自定义单位列表信息を送る
    public class NngCustomPressureUnitList : NngReplyMsg
    {
        /// <summary>
        /// Starts empty, so readers get an empty list rather than null unless a caller assigns
        /// null.
        /// </summary>
        public List<NngCustomPressureUnit> List { get; set; } = new List<NngCustomPressureUnit>();
    }
    //モジュールの自由定義單位信息
    public class NngCustomPressureUnit
    {
        public int Id { get; set; } // ID
        public string Name { get; set; } // 定義單位
        public int RefId { get; set; } // 基準單位ID
        public string RefName { get; set; } // 基準單位
        public double Factor { get; set; } // 対応基準単位変換係数
        public double RefFactor { get; set; } // 基準単位種別變換係数
        public bool IsUsed { get; set; } // 是否使用
    }
}
