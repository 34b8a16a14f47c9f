/*
 * Extends DiagnosticInfo with the live reading as text, an icon path and an optional time. Each
 * property raises change notification through the inherited SetPropertyValue, in the same way as
 * the base properties. NormalTime is nullable, so it can stay unset.
 */
using System;

namespace PrinoTo.Models
{
	public class DiagnosticInfoVM : DiagnosticInfo
	{
		private string _CurrentValue;

		private string _IconPath;

		private DateTime? _NormalTime;

		public string CurrentValue
		{
			get
			{
				return _CurrentValue;
			}
			set
			{
				SetPropertyValue(ref _CurrentValue, value, () => CurrentValue);
			}
		}

		public string IconPath
		{
			get
			{
				return _IconPath;
			}
			set
			{
				SetPropertyValue(ref _IconPath, value, () => IconPath);
			}
		}

		public DateTime? NormalTime
		{
			get
			{
				return _NormalTime;
			}
			set
			{
				SetPropertyValue(ref _NormalTime, value, () => NormalTime);
			}
		}

		public DiagnosticInfoVM()
		{
		}
	}
}
