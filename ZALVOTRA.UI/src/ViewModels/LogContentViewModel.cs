/*
 * Loads a text log file into records separated by lines of asterisks, and lets the view filter
 * them with a keyword search where keywords are separated by spaces. ReadText, called once from
 * the constructor, fills LogStorageList with one LogStorageViewModel per record and LogContentList
 * with each record's raw text, both in reverse file order. SearchedList starts as a copy of
 * LogStorageList. Search rebuilds it so it holds only records whose AllContent matches every
 * keyword, and IsSearchListEmpty reports when none do.
 */
using PrinoTo.Windows.Interfaces;
using PrinoTo.Windows.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;

namespace ZALVOTRA.ViewModels
{
    [ExportViewModel("LogContentViewModel")]
     class LogContentViewModel : MasterStyle.WindowViewModelBase
    {
        #region "成员变量"

        public ObservableCollection<string> _logContentList;            //Log内容list
        public ObservableCollection<LogStorageViewModel> _searchedList;   //搜索到的内容list

        #endregion
        public IDelegateCommand SearchCommand { get; set; }

        #region "属性变量"
        public ObservableCollection<string> LogContentList
        {
            get { return _logContentList; }
            set { SetPropertyValue(ref _logContentList, value, () => LogContentList); }
        }
        public ObservableCollection<LogStorageViewModel> SearchedList
        {
            get { return _searchedList; }
            set { SetPropertyValue(ref _searchedList, value, () => SearchedList); }
        }

        private string _LogContent;
        /// <summary>
        /// Log内容
        /// </summary>
        public string LogContent
        {
            get => _LogContent;
            set => SetPropertyValue(ref _LogContent, value);
        }


        private string _searchText;
        /// <summary>
        /// 搜索内容
        /// </summary>
        public string SearchText
        {
            get => _searchText;
            set => SetPropertyValue(ref _searchText, value);
        }

        private bool _isSearchListEmpty;

        /// <summary>
        /// 搜索结果是否为空
        /// </summary>
        public bool IsSearchListEmpty
        {
            get => _isSearchListEmpty;
            set => SetPropertyValue(ref _isSearchListEmpty, value);
        }


        public ObservableCollection<LogStorageViewModel> _logStorageList;

        public ObservableCollection<LogStorageViewModel> LogStorageList
        {
            get { return _logStorageList; }
            set { SetPropertyValue(ref _logStorageList, value, () => LogStorageList); }
        }


        #endregion
        /// <summary>
        /// ReadText must run before SearchedList is built, so the first result shown is the full
        /// record list. A missing or unreadable file throws out of the constructor through
        /// StreamReader.
        /// </summary>
        public LogContentViewModel(string path)
        {
            SearchText = "";
            LogContentList = new ObservableCollection<string>();
            LogStorageList= new ObservableCollection<LogStorageViewModel>();
            SearchCommand = new DelegateCommand(Search);
            ReadText(path);
            SearchedList = new ObservableCollection<LogStorageViewModel>(LogStorageList);
        }

        /// <summary>
        /// Keywords combine with AND, since each one filters the result left by the previous one.
        /// With no non-blank keyword, SearchedList is simply all records.
        /// </summary>
        private void Search(object obj)
        {
            SearchedList.Clear();
            SearchedList = new ObservableCollection<LogStorageViewModel>(LogStorageList);
            // Repeated spaces yield empty pieces here, which the next loop drops.
            string[] inputs = SearchText.Split(' ');
            List<string> SearchList = new List<string>();
            ObservableCollection<LogStorageViewModel> copy = new ObservableCollection<LogStorageViewModel>(LogStorageList);
            // 去除空关键词
            foreach (string item in inputs)
            {
                if (!string.IsNullOrWhiteSpace(item))
                {
                    SearchList.Add(item);
                }
            }
            //正则表达式匹配搜索
            foreach (string keyword in SearchList)
            {
                copy = new ObservableCollection<LogStorageViewModel>(SearchedList);
                SearchedList.Clear();
                foreach (var item in copy)
                {
                    bool found;
                    // Each keyword is tried as a case-sensitive regular expression, so characters
                    // like '.' act as pattern syntax. A keyword that is not a valid pattern, such
                    // as 'a(', throws ArgumentException and is matched as plain text instead.
                    try { found = Regex.IsMatch(item.AllContent, keyword); }
                    catch (ArgumentException) { found = item.AllContent.Contains(keyword); }
                    if (found)
                    {
                        SearchedList.Add(item);
                    }
                }
                  

            }


            // Wrapping the result in a new collection raises the change for the SearchedList
            // property itself.
            SearchedList = new ObservableCollection<LogStorageViewModel>(SearchedList);

            IsSearchListEmpty = SearchedList.Count == 0;

        }
        /// <summary>
        /// 读取log文件内容
        /// </summary>
        /// <param name="path">文件的路径</param>
        private void ReadText(string path)
        {

            using (StreamReader sr = new StreamReader(path, Encoding.Default))
            {
                LogContent = "";
                string line;
                LogStorageViewModel tmp=new LogStorageViewModel();
                int cnt = 0;
                while ((line = sr.ReadLine()) != null)
                {
                    cnt++;
                    // For the first eight lines after a separator, the value is the text after
                    // the first colon: "LogType:Error" gives "Error". Each of these
                    // lines must contain a colon, or lines[1] throws.
                    string[] lines = line.Split(new[] { ':' }, 2);

                    if (cnt == 1) {
                        if (!Regex.IsMatch(line, patten))
                        {
                            // Splitting with a limit of 2 keeps later colons, so 'Time:10:30:05'
                            // stores '10:30:05'.
                            tmp.LogTime = lines[1];
                        }
                            
                    }
                    if (cnt == 2)
                    {
                        tmp.LogType = lines[1];
                    }
                    else if (cnt == 3)
                    {
                        tmp.ComputerInfo = lines[1];
                    }
                    else if (cnt == 4)
                    {
                        tmp.ProcessInfo = lines[1];
                    }
                    else if (cnt == 5)
                    {
                        tmp.ThreadInfo = lines[1];
                    }
                    else if (cnt == 6)
                    {
                        tmp.MyProperty = lines[1];
                    }
                    else if (cnt == 7)
                    {
                        tmp.StackTrace = lines[1];
                    }
                    else if (cnt == 8)
                    {
                        tmp.CallSite = lines[1];
                    }
                    if (!Regex.IsMatch(line, patten))
                    {
                        LogContent += line + "\n";
                    }
                    else
                    {
                       
                        // At a separator, the finished record is inserted at index 0, which puts
                        // the lists in reverse file order. AllContent can be set after the insert
                        // because the list holds the same object.
                        cnt = 0;
                        LogContentList.Insert(0, LogContent);
                        LogStorageList.Insert(0, tmp);
                        tmp.AllContent = LogContent;
                        LogContent = "";
                        tmp = new LogStorageViewModel();
                    }
                    
                }

                // The last item is the first record read, the text before the file's first
                // separator, and it is dropped. Text after the final separator is never stored,
                // because only a separator closes a record.
                if (LogContentList.Count > 0)
                {
                    LogContentList.RemoveAt(LogContentList.Count-1);
                }
                if (LogStorageList.Count > 0)
                {
                    LogStorageList.RemoveAt(LogStorageList.Count - 1);
                }

            }
        }
        /// <summary>
        /// Matches three asterisks plus any further ones. Regex.IsMatch finds it anywhere in a
        /// line, so '***' inside ordinary text also counts as a separator.
        /// </summary>
        private const string patten = @"\*\*\*\**";
    }
}
