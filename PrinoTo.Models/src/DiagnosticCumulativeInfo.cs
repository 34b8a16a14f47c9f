using System;

namespace PrinoTo.Models
{
	/// <summary>
	/// One accumulated reading: the value as text and the time it was recorded.
	/// </summary>
	public class DiagnosticCumulativeInfo
	{
		/// <summary>
		/// 数值
		/// </summary>
		public string Value
		{
			get;
			set;
		}

		/// <summary>
		/// 创建时间
		/// </summary>
		public DateTime CreateTime
		{
			get;
			set;
		}
	}
}
