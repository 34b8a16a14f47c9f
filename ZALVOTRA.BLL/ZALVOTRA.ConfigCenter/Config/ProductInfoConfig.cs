/*
 * Stores the product's identity fields, which are empty by default except ProductID and
 * ManufactureDate.
 */
using System;

namespace ZALVOTRA.ConfigCenter.Config
{
    /// <summary>
    /// 产品信息（Mfr/ProductInfo）。
    /// </summary>
    public class ProductInfoConfig
    {
        public string SN { get; set; } = string.Empty;
        public string Model { get; set; } = string.Empty;
        public string Name { get; set; } = string.Empty;
        public string Tag { get; set; } = string.Empty;
        public string Factory { get; set; } = string.Empty;
        public string ProductID { get; set; } = "PPIa";
        public string HostVersion { get; set; } = string.Empty;
        /// <summary>
        /// Takes DateTime.Today when the object is created, so a missing file records the day it
        /// was first written.
        /// </summary>
        public DateTime ManufactureDate { get; set; } = DateTime.Today;
    }
}
