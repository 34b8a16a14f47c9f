/*
 * Struct enumerating the import states of a task, each a fixed instance from the static
 * constructor with an Id, a TypeName returned by ToString and a separate ResxName. Equality and
 * hashing go by Id. GetTypeList, and therefore Parse, cover only three of the four states, leaving
 * Unknown out. Unrecognised ids fall back to the default struct, which IsUnknown still reports as
 * unknown.
 */
using System.Collections.Generic;
using System.Linq;

namespace PrinoTo.Models
{
    public struct TaskImportState
    {
        /// <summary>
        /// Unknown uses 0, the same Id a default struct has, which is what makes a failed Parse
        /// look unknown.
        /// </summary>
        public const int UNKNOWNID = 0;
        public const int UNIMPORTID = 100;
        public const int IMPORTINGID = 200;
        public const int IMPORTEDID = 300;
        private static TaskImportState _Unknown;
        private static TaskImportState _UnImport;
        private static TaskImportState _Importing;
        private static TaskImportState _Imported;

        #region Public Properties
        public int Id { get; set; }
        public string TypeName { get; set; }
        public string ResxName { get; set; }

        public static TaskImportState Unknown
        {
            get { return _Unknown; }
        }

        public static TaskImportState UnImport
        {
            get { return _UnImport; }
        }

        public static TaskImportState Importing
        {
            get { return _Importing; }
        }

        public static TaskImportState Imported
        {
            get { return _Imported; }
        }
        #endregion

        #region Constructors

        static TaskImportState()
        {
            // nameof(Unknown) makes both names the string "Unknown".
            _Unknown = new TaskImportState(UNKNOWNID, nameof(Unknown), nameof(Unknown));
            _UnImport = new TaskImportState(UNIMPORTID, "NotImported", "Todo");
            _Importing = new TaskImportState(IMPORTINGID, "Importing", "Running");
            _Imported = new TaskImportState(IMPORTEDID, "Imported", "Done");
        }

        private TaskImportState(int id, string name, string resxName)
        {
            Id = id;
            TypeName = name;
            ResxName = resxName;
        }

        #endregion

        #region Methods

        /// <summary>
        /// 获取列表
        /// </summary>
        /// <returns></returns>
        public static List<TaskImportState> GetTypeList()
        {
            // Unknown is left out, so Parse never returns the _Unknown instance itself.
            return new List<TaskImportState> {
                _UnImport,
                _Importing,
                _Imported
                };
        }


        #endregion

        #region Override

        public override string ToString()
        {
            return TypeName;
        }

        public static bool operator ==(TaskImportState p1, TaskImportState p2)
        {
            return p1.Id == p2.Id ? true : false;
        }

        public static bool operator !=(TaskImportState p1, TaskImportState p2)
        {
            return p1.Id == p2.Id ? false : true;
        }

        public override bool Equals(object obj)
        {
            try
            {
                TaskImportState p = (TaskImportState)obj;
                return Id == p.Id;
            }
            catch
            {
                return false;
            }
        }

        public bool IsUnknown()
        {
            // Compares Id only, so default(TaskImportState) is also unknown even though its
            // TypeName and ResxName are null.
            return Id == TaskImportState.Unknown.Id;
        }

        public override int GetHashCode()
        {
            return Id;
        }

        public static TaskImportState Parse(int id)
        {
            var typeList = GetTypeList();
            // Parse(0) and Parse(999) both find nothing and return the default struct. It passes
            // IsUnknown and equals Unknown, but ToString gives null rather than "Unknown".
            return typeList.FirstOrDefault(t => t.Id == id);
        }
        #endregion
    }

}
