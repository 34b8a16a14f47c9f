/*
 * Accumulates time-stamped readings and, after each Add, recomputes summary figures over them:
 * maximum, minimum, midrange, mean, spread, a stability flag and a trimmed-mean result. Add is the
 * only member that grows the data. It skips NaN, empties everything when the gap since the
 * previous reading exceeds the time limit, and drops old points once both the count and time
 * limits are passed. It then appends the reading and derives the figures in a fixed order.
 * AvailableDataList is either DataList itself or a copy with the extreme tenth at each end
 * removed. Maximum, minimum, mean, spread and result come from AvailableDataList, while fullness
 * is judged on DataList.
 */
#region using

using System;
using System.Collections.Generic;

#endregion using

namespace PrinoTo.MetrologyBase
{
    /// <summary>
    /// 数据搜集器类。
    /// </summary>
    [Serializable]
    public class DataCollector
    {
        #region public Member

        /// <summary>
        /// 创建数据搜集器类的新实例。
        /// </summary>
        /// <param name="limitFluctuateValue">数据搜集器对象的波动值限制。</param>
        public DataCollector(double limitFluctuateValue)
        {
            // Only the fluctuation limit is set here; the count limit stays at 30 and the time
            // limit at 10 seconds from the field initialisers.
            this._limitFluctuateValue = limitFluctuateValue;
        }

        /// <summary>
        /// 创建数据搜集器类的新实例。
        /// </summary>
        /// <param name="limitFluctuateValue">数据搜集器对象的波动值限制。</param>
        /// <param name="limitCountCapacity">数据搜集器对象的元素数限制。</param>
        public DataCollector(double limitFluctuateValue, int limitCountCapacity)
        {
            this._limitCountCapacity = limitCountCapacity;
            // This overload fixes the time limit at one second, replacing the 10-second field
            // default.
            this._limitTimeCapacity = TimeSpan.FromSeconds(1);
            this._limitFluctuateValue = limitFluctuateValue;
        }

        /// <summary>
        /// 创建数据搜集器类的新实例。
        /// </summary>
        /// <param name="limitFluctuateValue">数据搜集器对象的波动值限制。</param>
        /// <param name="limitTimeCapacity">数据搜集器对象的时间限制。</param>
        public DataCollector(double limitFluctuateValue, TimeSpan limitTimeCapacity)
        {
            // This overload fixes the count limit at three, replacing the 30-item default.
            this._limitCountCapacity = 3;
            this._limitTimeCapacity = limitTimeCapacity;
            this._limitFluctuateValue = limitFluctuateValue;
        }

        /// <summary>
        /// 创建数据搜集器类的新实例。
        /// </summary>
        /// <param name="limitFluctuateValue">数据搜集器对象的波动值限制。</param>
        /// <param name="limitCountCapacity">数据搜集器对象的元素数限制。</param>
        /// <param name="limitTimeCapacity">数据搜集器对象的时间限制。</param>
        public DataCollector(double limitFluctuateValue, int limitCountCapacity, TimeSpan limitTimeCapacity)
        {
            this._limitCountCapacity = limitCountCapacity;
            this._limitTimeCapacity = limitTimeCapacity;
            this._limitFluctuateValue = limitFluctuateValue;
        }

        /// <summary>
        /// 创建数据搜集器类的新实例。
        /// </summary>
        /// <param name="limitFluctuateValue">数据搜集器对象的波动值限制。</param>
        /// <param name="limitCountCapacity">数据搜集器对象的元素数限制。</param>
        /// <param name="limitTimeCapacity">数据搜集器对象的时间限制。</param>
        /// <param name="removePeak10Percent">是否去除最大最小10%的值。</param>
        public DataCollector(double limitFluctuateValue, int limitCountCapacity, TimeSpan limitTimeCapacity, bool removePeak10Percent)
        {
            this._limitCountCapacity = limitCountCapacity;
            this._limitTimeCapacity = limitTimeCapacity;
            this._limitFluctuateValue = limitFluctuateValue;
            // When true, Add builds AvailableDataList through GetAvailableDataList instead of
            // sharing DataList.
            this._RemovePeak10Percent = removePeak10Percent;
        }

        /// <summary>
        /// 收集数据集。
        /// </summary>
        public List<DataCollectorItem> DataList
        {
            get { return _dataList; }
            private set { _dataList = value; }
        }

        /// <summary>
        /// 可用数据集。
        /// </summary>
        public List<DataCollectorItem> AvailableDataList
        {
            // Either the same list object as DataList or a separate trimmed copy, depending on
            // RemovePeak10Percent at the last Add.
            get { return _availableDataList; }
            private set { _availableDataList = value; }
        }

        /// <summary>
        /// 去除最大最小10%的值。
        /// </summary>
        public bool RemovePeak10Percent
        {
            get { return _RemovePeak10Percent; }
            // A change takes effect only on the next Add, which rebuilds AvailableDataList;
            // figures already computed are not redone.
            set { _RemovePeak10Percent = value; }
        }

        /// <summary>
        /// 个数限制量。
        /// </summary>
        public int LimitCountCapacity
        {
            get { return _limitCountCapacity; }
            private set { _limitCountCapacity = value; }
        }

        /// <summary>
        /// 当前数量。
        /// </summary>
        public int CurrentCountCapacity
        {
            // Counted before the newest reading is appended, so after an Add it is one less than
            // DataList.Count.
            get { return _currentCountCapacity; }
            private set { _currentCountCapacity = value; }
        }

        /// <summary>
        /// 时间范围限制量。
        /// </summary>
        public TimeSpan LimitTimeCapacity
        {
            get { return _limitTimeCapacity; }
            private set { _limitTimeCapacity = value; }
        }

        /// <summary>
        /// 当前时间。
        /// </summary>
        public TimeSpan CurrentTimeCapacity
        {
            // Age of the oldest kept point at the moment before the newest reading is appended;
            // zero when the list was empty at that moment.
            get { return _currentTimeCapacity; }
            private set { _currentTimeCapacity = value; }
        }

        /// <summary>
        /// 波动值限制量。
        /// </summary>
        public double LimitFluctuateValue
        {
            get { return _limitFluctuateValue; }
            private set { _limitFluctuateValue = value; }
        }

        /// <summary>
        /// 实际波动量。
        /// </summary>
        public double ActualFluctuateValue
        {
            get { return _actualFluctuateValue; }
            private set { _actualFluctuateValue = value; }
        }

        /// <summary>
        /// 平均添加间隔（秒）。
        /// </summary>
        public double AddRateSecond
        {
            // NaN until the first Add sets it to 0, afterwards a smoothed gap in seconds; Clear
            // leaves it unchanged.
            get { return _addRateSecond; }
            private set { _addRateSecond = value; }
        }

        /// <summary>
        /// 当前最大值。
        /// </summary>
        public double Max
        {
            get { return _max; }
            private set { _max = value; }
        }

        /// <summary>
        /// 当前最大值对应数据采集项。
        /// </summary>
        public DataCollectorItem MaxItem
        {
            // Set by GetMax to the last item of a sorted copy of AvailableDataList, so its Value
            // equals Max.
            get { return _MaxItem; }
            private set { _MaxItem = value; }
        }

        /// <summary>
        /// 当前最小值对应数据采集项。
        /// </summary>
        public DataCollectorItem MinItem
        {
            get { return _MinItem; }
            private set { _MinItem = value; }
        }

        /// <summary>
        /// 当前中间值。
        /// </summary>
        public double Middle
        {
            get { return _middle; }
            private set { _middle = value; }
        }

        /// <summary>
        /// 当前最小值。
        /// </summary>
        public double Min
        {
            get { return _min; }
            private set { _min = value; }
        }

        /// <summary>
        /// 当前平均值。
        /// </summary>
        public double Average
        {
            get { return _average; }
            private set { _average = value; }
        }

        /// <summary>
        /// 当波动范围小于设定值时，该值为true。
        /// </summary>
        public bool IsStable
        {
            get { return _isStable; }
            private set { _isStable = value; }
        }

        /// <summary>
        /// 根据当前参数计算的当前结果值。
        /// </summary>
        public double Result
        {
            get { return _result; }
            private set { _result = value; }
        }

        /// <summary>
        /// 增加数据值。
        /// </summary>
        /// <param name="value">数据值。</param>
        public void Add(double value)
        {
            // A NaN reading changes nothing: no timestamp, trimming or figure is updated.
            if (double.IsNaN(value))
                return;

            // MinValue marks that no reading has been timed yet.
            if (_lastAddTime == DateTime.MinValue)
            {
                _lastAddTime = DateTime.Now;
                AddRateSecond = 0;
            }
            else
            {
                // Gap since the previous accepted reading, including a reading that caused a
                // reset.
                TimeSpan span = DateTime.Now - _lastAddTime;
                // A gap longer than the time limit discards every gathered point and figure
                // through Clear, so this reading starts a new set.
                if (span > _limitTimeCapacity)
                {
                    Clear();
                    // The time stamp is set to this reading, so the next call measures its gap
                    // from this one.
                    _lastAddTime = DateTime.Now;
                }
                else
                {
                    _lastAddTime = DateTime.Now;

                    double tempRateSecond = AddRateSecond;
                    // Equal-weight blend of the new gap and the previous average, rounded to two
                    // decimals: a previous 0.20 s and a new gap of 0.40 s give 0.30 s. The first
                    // gap is blended with 0, so a 0.40 s gap yields 0.20.
                    AddRateSecond = Math.Round(span.TotalSeconds * 0.5 + tempRateSecond * 0.5, 2);
                }
            }

            // Drops the oldest point only while more than one point remains, the count exceeds
            // LimitCountCapacity and the second point is already older than LimitTimeCapacity, so
            // the kept points still span more than the time limit. With limits 30 and 10 s, 32
            // points whose second is 11 s old lose the first, and the loop then checks the new
            // second point. Trimming runs before appending, so the list can hold
            // LimitCountCapacity + 1 points afterwards.
            while (DataList.Count > 1 && DataList.Count > LimitCountCapacity && DateTime.Now - DataList[1].Time > LimitTimeCapacity)//从数据集中移除最开始一个点的前提条件为，至少保留一个值点。
                DataList.RemoveAt(0);

            if (DataList.Count == 0) //如果数据集为空，则当前量清零；
            {
                CurrentCountCapacity = 0;
                CurrentTimeCapacity = TimeSpan.Zero;
            }
            else
            {
                CurrentCountCapacity = DataList.Count;//设置当前数据集量；
                CurrentTimeCapacity = DateTime.Now - DataList[0].Time;//设置当前时间集量；
            }

            DataCollectorItem item = new DataCollectorItem(value, DateTime.Now);
            DataList.Add(item);//新增一个值点。

            if (RemovePeak10Percent)
            {
                AvailableDataList = GetAvailableDataList();//生成可用数据集。
            }
            else
            {
                // AvailableDataList becomes the very same list object, so any later change to
                // DataList shows in both.
                AvailableDataList = DataList;
            }
            // Order matters: Middle and ActualFluctuateValue read the Max and Min just set, and
            // IsStability reads the new ActualFluctuateValue.
            Max = GetMax();//获取当前最大值。
            Min = GetMin();//获取当前最小值。
            // Midrange of the available points, not the median: values 2, 3 and 10 give 6.
            Middle = (Max + Min) / 2;//获取当前中间值。
            Average = GetAverage(AvailableDataList);//获取当前平均值。
            ActualFluctuateValue = Max - Min;//获取实际波动量。
            IsStable = IsStability();//当波动范围小于设定值时，该值为true。
            Result = GetResult();//根据当前参数计算的当前结果值。
        }

        /// <summary>
        /// 当数据集满时，该方法返回true。
        /// </summary>
        public bool IsFull()
        {
            // Full needs at least LimitCountCapacity points and a first-to-last span of at least
            // LimitTimeCapacity; with limits 3 and 1 s, three points 0.4 s apart (0.8 s span) are
            // not yet full.
            if (DataList.Count < LimitCountCapacity || DataList[DataList.Count - 1].Time - DataList[0].Time < LimitTimeCapacity)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// 当波动范围小于设定值时，该值为true。
        /// </summary>
        public bool IsStability()
        {
            if (IsFull())
            {
                // The spread is compared only once the set is full; a NaN spread makes the
                // comparison false, so the result is false.
                if (ActualFluctuateValue <= LimitFluctuateValue)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 删除最早数据。
        /// </summary>
        /// <param name="ts">删除最早数据的时间间隔。</param>
        public void RemoveEarliestData(TimeSpan ts)
        {
            if (DataList == null || DataList.Count == 0)
            {
                return;
            }
            // The cutoff is the oldest point's time plus ts, and every point stamped at or before
            // it is removed, the oldest included even when ts is zero. If AvailableDataList shares
            // this list it shrinks too, while the summary figures keep their values until the next
            // Add.
            DateTime maxDateTime = DataList[0].Time.AddSeconds(ts.TotalSeconds);
            DataList.RemoveAll(delegate (DataCollectorItem item) { return item.Time <= maxDateTime; });
        }
        #endregion public Member
        #region private Member

        private DataCollectorItem _MaxItem;
        private DataCollectorItem _MinItem;
        private List<DataCollectorItem> _dataList = new List<DataCollectorItem>();
        private List<DataCollectorItem> _availableDataList = new List<DataCollectorItem>();
        private bool _RemovePeak10Percent = false;
        /// <summary>
        /// Defaults used by the single-argument constructor; the other overloads overwrite one or
        /// both limits.
        /// </summary>
        private int _limitCountCapacity = 30;
        private int _currentCountCapacity = 0;
        private TimeSpan _limitTimeCapacity = TimeSpan.FromSeconds(10);
        private TimeSpan _currentTimeCapacity = TimeSpan.FromSeconds(0);
        private double _limitFluctuateValue = double.NaN;
        /// <summary>
        /// Figures start as NaN and return to NaN on Clear, marking that nothing has been computed.
        /// </summary>
        private double _actualFluctuateValue = double.NaN;
        private double _addRateSecond = double.NaN;
        private double _max = double.NaN;
        private double _middle = double.NaN;
        private double _min = double.NaN;
        private double _average = double.NaN;
        private bool _isStable = false;
        private double _result = double.NaN;
        /// <summary>
        /// 上次添加数据的时间。
        /// </summary>
        DateTime _lastAddTime = DateTime.MinValue;

        //计算可用数据集。
        private List<DataCollectorItem> GetAvailableDataList()
        {
            // Works on a copy so DataList itself is never altered.
            List<DataCollectorItem> list = new List<DataCollectorItem>();
            list.AddRange(DataList);

            // Trimming starts only above ten points, and each pass removes one largest and one
            // smallest item, repeated Count / 10 times: 25 points give 2 passes and leave 21,
            // while 11 points give 1 pass and leave 9.
            if (DataList.Count > 10)
            {
                for (int i = 0; i < (DataList.Count / 10); i++)
                {
                    // Sentinel items at the double extremes are replaced by real items during the
                    // scan; the comparisons rely on DataCollectorItem's own operators.
                    DataCollectorItem max = new DataCollectorItem(Double.MinValue, DateTime.Now);
                    DataCollectorItem min = new DataCollectorItem(Double.MaxValue, DateTime.Now);
                    foreach (DataCollectorItem d in list)
                    {
                        // Strict > keeps the first of equal largest items, while <= moves the
                        // minimum to the last of equal smallest items.
                        if (d > max)
                            max = d;
                        if (d <= min)
                            min = d;
                    }

                    try
                    {
                        list.Remove(max);
                        list.Remove(min);
                    }
                    catch { }
                }
            }
            return list;
        }

        //计算当前最大值。
        private double GetMax()
        {
            if (AvailableDataList.Count == 0) return Double.NaN;
            List<DataCollectorItem> list = new List<DataCollectorItem>();
            list.AddRange(AvailableDataList);

            // The sort uses DataCollectorItem's own ordering, and the last element afterwards is
            // taken as the largest.
            list.Sort();
            MaxItem = list[list.Count - 1];
            return list[list.Count - 1].Value;
        }

        //计算当前最小值。
        private double GetMin()
        {
            if (AvailableDataList.Count == 0) return Double.NaN;
            List<DataCollectorItem> list = new List<DataCollectorItem>();
            list.AddRange(AvailableDataList);

            list.Sort();
            // MinItem is the first element of its own sorted copy.
            MinItem = list[0];
            return list[0].Value;
        }

        //计算当前平均值。
        private double GetAverage(List<DataCollectorItem> targetList)
        {
            // An empty list yields NaN rather than dividing by zero.
            if (targetList.Count == 0) return Double.NaN;

            double result = 0.0;
            foreach (DataCollectorItem d in targetList)
            {
                result += d.Value;
            }
            return result / targetList.Count;
        }

        //计算当前结果。
        private double GetResult()
        {

            if (AvailableDataList.Count == 0) return Double.NaN;
            List<DataCollectorItem> list = new List<DataCollectorItem>();
            list.AddRange(AvailableDataList);

            list.Sort();
            try
            {
                // Trimmed mean: a third of the sorted points is cut from each end and the middle
                // is averaged. With 10 points, rangeLength is 3, so the 4th to 7th points are
                // averaged; with 1 or 2 points rangeLength is 0 and all are averaged.
                int rangeLength = list.Count / 3;
                //移除开始的一部分数据
                list.RemoveRange(0, rangeLength);
                //移除末尾的一部分数据
                list.RemoveRange(list.Count - rangeLength, rangeLength);
            }
            catch { }
            return GetAverage(list);
        }

        private void Clear()
        {
            // When RemovePeak10Percent is false both properties are one list, so the second Clear
            // acts on an already empty list; MaxItem, MinItem and AddRateSecond are left as they
            // were.
            DataList.Clear();
            AvailableDataList.Clear();
            CurrentCountCapacity = 0;
            CurrentTimeCapacity = new TimeSpan();
            Max = Double.NaN;
            Middle = Double.NaN;
            Min = Double.NaN;
            Average = Double.NaN;
            Result = Double.NaN;
            ActualFluctuateValue = Double.NaN;
            IsStable = false;
        }
        #endregion private Member
    }
}
