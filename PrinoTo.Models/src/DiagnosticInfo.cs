using System;
using System.Collections.Generic;
using PrinoTo.Utils;

namespace PrinoTo.Models
{
	/// <summary>
	/// A fault record holds which check failed, its module, when it was created, its limits as
	/// numbers and as text, its status and its accumulated readings. GetAttributes hands this whole
	/// instance to JsonSerializerHelper.
	/// </summary>
	public class DiagnosticInfo : Entity
	{
		/// <summary>
		/// 故障类型
		/// </summary>
		private DiagnosticModuleParameters _ErrorType;

		/// <summary>
		/// 故障模块
		/// </summary>
		private DiagnosticModule _ErrorModule;

		/// <summary>
		/// 创建时间
		/// </summary>
		private DateTime _CreatTime;

		/// <summary>
		/// 模块
		/// </summary>
		private string _ModuleName;

		/// <summary>
		/// 正常文本
		/// </summary>
		private string _NormalRange;

		/// <summary>
		/// 是否有数值
		/// </summary>
		private bool _IsHaveValue;

		/// <summary>
		/// 最小值
		/// </summary>
		private double _MinValue;

		/// <summary>
		/// 最小值文本
		/// </summary>
		private string _MinValueBinding;

		/// <summary>
		/// 最大值
		/// </summary>
		private double _MaxValue;

		/// <summary>
		/// 最大值文本
		/// </summary>
		private string _MaxValueBinding;

		/// <summary>
		/// 检测值
		/// </summary>
		private bool _IsNormal;

		/// <summary>
		/// 累计值
		/// </summary>
		private List<DiagnosticCumulativeInfo> _CumulativeValue;

		/// <summary>
		/// 故障类型
		/// </summary>
		public DiagnosticModuleParameters ErrorType
		{
			// This is set apart from ErrorModule, and nothing here keeps ErrorModule equal to
			// ErrorType.Module.
			get
			{
				return _ErrorType;
			}
			set
			{
				SetPropertyValue(ref _ErrorType, value, () => ErrorType);
			}
		}

		/// <summary>
		/// 故障模块
		/// </summary>
		public DiagnosticModule ErrorModule
		{
			get
			{
				return _ErrorModule;
			}
			set
			{
				SetPropertyValue(ref _ErrorModule, value, () => ErrorModule);
			}
		}

		/// <summary>
		/// 创建时间
		/// </summary>
		public DateTime CreatTime
		{
			get
			{
				return _CreatTime;
			}
			set
			{
				// Holds DateTime.MinValue until set.
				SetPropertyValue(ref _CreatTime, value, () => CreatTime);
			}
		}

		/// <summary>
		/// 模块
		/// </summary>
		public string ModuleName
		{
			get
			{
				return _ModuleName;
			}
			set
			{
				SetPropertyValue(ref _ModuleName, value, () => ModuleName);
			}
		}

		/// <summary>
		/// 正常文本
		/// </summary>
		public string NormalRange
		{
			get
			{
				return _NormalRange;
			}
			set
			{
				SetPropertyValue(ref _NormalRange, value, () => NormalRange);
			}
		}

		/// <summary>
		/// 是否有数值
		/// </summary>
		public bool IsHaveValue
		{
			get
			{
				return _IsHaveValue;
			}
			set
			{
				SetPropertyValue(ref _IsHaveValue, value, () => IsHaveValue);
			}
		}

		/// <summary>
		/// 最小值
		/// </summary>
		public double MinValue
		{
			// This is set apart from MinValueBinding, and nothing here keeps the text in step with
			// the number. MaxValue and MaxValueBinding work the same way.
			get
			{
				return _MinValue;
			}
			set
			{
				SetPropertyValue(ref _MinValue, value, () => MinValue);
			}
		}

		/// <summary>
		/// 最小值文本
		/// </summary>
		public string MinValueBinding
		{
			get
			{
				return _MinValueBinding;
			}
			set
			{
				SetPropertyValue(ref _MinValueBinding, value, () => MinValueBinding);
			}
		}

		/// <summary>
		/// 最大值
		/// </summary>
		public double MaxValue
		{
			get
			{
				return _MaxValue;
			}
			set
			{
				SetPropertyValue(ref _MaxValue, value, () => MaxValue);
			}
		}

		/// <summary>
		/// 最大值文本
		/// </summary>
		public string MaxValueBinding
		{
			get
			{
				return _MaxValueBinding;
			}
			set
			{
				SetPropertyValue(ref _MaxValueBinding, value, () => MaxValueBinding);
			}
		}

		/// <summary>
		/// 检测值
		/// </summary>
		public bool IsNormal
		{
			get
			{
				return _IsNormal;
			}
			set
			{
				SetPropertyValue(ref _IsNormal, value, () => IsNormal);
			}
		}

		/// <summary>
		/// 累计值
		/// </summary>
		public List<DiagnosticCumulativeInfo> CumulativeValue
		{
			// Null until assigned. Adding to the list in place does not pass through the setter.
			get
			{
				return _CumulativeValue;
			}
			set
			{
				SetPropertyValue(ref _CumulativeValue, value, () => CumulativeValue);
			}
		}

		/// <summary>
		/// 获取属性
		/// </summary>
		/// <returns></returns>
		public override string GetAttributes()
		{
			return JsonSerializerHelper.SerializeToString(this);
		}
	}
}
