using System.Collections.Generic;
using System.Linq;

namespace PrinoTo.Models
{
	/// <summary>
	/// Identity is the Id alone, and equality, hashing and Parse ignore ResxName. The properties
	/// have public setters, but the static getters return copies, so setting a property on a
	/// returned value leaves the shared instance unchanged.
	/// </summary>
	public struct DiagnosticModule
	{
		/// <summary>
		/// 全部模块的Id
		/// </summary>
		public const int ALLMODULE = 1000;

		/// <summary>
		/// 系统板的Id
		/// </summary>
		public const int SYSTEMBOARD = 1001;

		/// <summary>
		/// 工控板的Id
		/// </summary>
		public const int IPCBOARD = 1002;

		/// <summary>
		/// 通信组件的Id
		/// </summary>
		public const int COMMUNICATIONID = 1003;

		/// <summary>
		/// Id
		/// </summary>
		public int Id
		{
			get;
			set;
		}

		/// <summary>
		/// 资源文件名
		/// </summary>
		public string ResxName
		{
			get;
			set;
		}

		private static DiagnosticModule _AllModule;

		private static DiagnosticModule _SystemBoard;

		private static DiagnosticModule _IPCBoard;

		private static DiagnosticModule _CommunicationModule;

		/// <summary>
		/// 全部模块
		/// </summary>
		public static DiagnosticModule AllModule => _AllModule;

		/// <summary>
		/// 系统板
		/// </summary>
		public static DiagnosticModule SystemBoard => _SystemBoard;

		/// <summary>
		/// 工控板
		/// </summary>
		public static DiagnosticModule IPCBoard => _IPCBoard;

		/// <summary>
		/// 通信组件
		/// </summary>
		public static DiagnosticModule CommunicationModule => _CommunicationModule;

		/// <summary>
		/// The Ids here are the constants above.
		/// DiagnosticModuleParameters reads these instances in its own static constructor.
		/// </summary>
		static DiagnosticModule()
		{
			_SystemBoard = new DiagnosticModule(SYSTEMBOARD, "系统板");
			_IPCBoard = new DiagnosticModule(IPCBOARD, "工控板");
			_CommunicationModule = new DiagnosticModule(COMMUNICATIONID, "通信组件");
			_AllModule = new DiagnosticModule(ALLMODULE, "全部");
		}

		private DiagnosticModule(int id, string resxName)
		{
			Id = id;
			ResxName = resxName;
		}

		/// <summary>
		/// 获取类型列表
		/// </summary>
		/// <returns></returns>
		public static List<DiagnosticModule> GetTypeList()
		{
			// Builds a new list on each call, with AllModule first. Callers can change it without
			// affecting the presets.
			return new List<DiagnosticModule>
			{
				AllModule,
				SystemBoard,
				IPCBoard,
				CommunicationModule
			};
		}

		/// <summary>
		/// 重写ToString()方法
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			return ResxName;
		}

		/// <summary>
		/// 等号运算符
		/// </summary>
		/// <param name="p1"></param>
		/// <param name="p2"></param>
		/// <returns></returns>
		public static bool operator ==(DiagnosticModule p1, DiagnosticModule p2)
		{
			return p1.Id == p2.Id;
		}

		/// <summary>
		/// 不等于运算符
		/// </summary>
		/// <param name="p1"></param>
		/// <param name="p2"></param>
		/// <returns></returns>
		public static bool operator !=(DiagnosticModule p1, DiagnosticModule p2)
		{
			return !(p1.Id == p2.Id);
		}

		/// <summary>
		/// 重写Equals()方法
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		public override bool Equals(object obj)
		{
			DiagnosticModule param = default(DiagnosticModule);
			try
			{
				if (obj is DiagnosticModule)
				{
					param = (DiagnosticModule)obj;
					return Id == param.Id;
				}
				return false;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// 重写GetHashCode()方法
		/// </summary>
		/// <returns></returns>
		public override int GetHashCode()
		{
			return Id;
		}

		/// <summary>
		/// 转换
		/// </summary>
		/// <param name="id"></param>
		/// <returns></returns>
		public static DiagnosticModule Parse(int id)
		{
			List<DiagnosticModule> typeList = GetTypeList();
			// An unknown id yields default(DiagnosticModule), with Id 0 and a null ResxName, so
			// its ToString returns null.
			return typeList.FirstOrDefault((DiagnosticModule t) => t.Id == id);
		}
	}
}
