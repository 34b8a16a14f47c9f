/*
 * Collects time-stamped readings without any trimming and keeps the maximum, minimum, midrange and
 * mean over every point gathered since the last reset. Add skips NaN and calls Clear when the gap
 * since the previous reading exceeds LimitTimeCapacity. It then records the count and age before
 * appending, appends the reading and recomputes the figures with LINQ over the whole list.
 * LimitCountCapacity takes part only in IsFull, which needs both enough points and a long enough
 * span.
 */
#region using

using System;
using System.Collections.Generic;
using System.Linq;

#endregion using

namespace PrinoTo.MetrologyBase
{
    /// <summary>
    /// 数据搜集器类。
    /// </summary>
    [Serializable]
    public class TimeSpanDataCollector
    {
        #region public Member

        /// <summary>
        /// 收集数据集。
        /// </summary>
        public List<DataCollectorItem> DataList
        {
            get { return _dataList; }
            private set { _dataList = value; }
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
        /// 个数限制量。
        /// </summary>
        public int LimitCountCapacity
        {
            get { return _limitCountCapacity; }
            private set { _limitCountCapacity = value; }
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
        /// 当前数量。
        /// </summary>
        public int CurrentCountCapacity
        {
            get { return _currentCountCapacity; }
            private set { _currentCountCapacity = value; }
        }

        /// <summary>
        /// 当前时间。
        /// </summary>
        public TimeSpan CurrentTimeCapacity
        {
            get { return _currentTimeCapacity; }
            private set { _currentTimeCapacity = value; }
        }

        private List<DataCollectorItem> _dataList = new List<DataCollectorItem>();
        private TimeSpan _limitTimeCapacity = TimeSpan.FromSeconds(10);
        private int _limitCountCapacity = 30;
        private DateTime _lastAddTime = DateTime.MinValue;
        private double _max = double.NaN;
        private double _middle = double.NaN;
        private double _min = double.NaN;
        private double _average = double.NaN;
        private int _currentCountCapacity = 0;
        private TimeSpan _currentTimeCapacity = TimeSpan.FromSeconds(0);

        /// <summary>
        /// 创建数据搜集器类的新实例。
        /// </summary>
        /// <param name="limitTimeCapacity">数据搜集器对象的时间限制。</param>
        public TimeSpanDataCollector(TimeSpan limitTimeCapacity)
        {
            // The count limit stays at the default of 30.
            this._limitTimeCapacity = limitTimeCapacity;
        }

        /// <summary>
        /// 创建数据搜集器类的新实例。
        /// </summary>
        /// <param name="limitCountCapacity">数据搜集器对象的元素数限制。</param>
        /// <param name="limitTimeCapacity">数据搜集器对象的时间限制。</param>
        public TimeSpanDataCollector(int limitCountCapacity, TimeSpan limitTimeCapacity)
        {
            this._limitTimeCapacity = limitTimeCapacity;
            this._limitCountCapacity = limitCountCapacity;
        }

        /// <summary>
        /// 增加数据值。
        /// </summary>
        /// <param name="value">数据值。</param>
        public void Add(double value)
        {
            if (double.IsNaN(value))
                return;

            // MinValue marks that no reading has been timed yet.
            if (_lastAddTime == DateTime.MinValue)
            {
                _lastAddTime = DateTime.Now;
            }
            else
            {
                // Nothing else removes points, so this gap check is the only way the list shrinks;
                // readings that keep arriving within LimitTimeCapacity let it keep growing.
                TimeSpan span = DateTime.Now - _lastAddTime;
                if (span > _limitTimeCapacity)
                {
                    // Unlike DataCollector there is no count or age trimming afterwards, so every
                    // point since this reset contributes to the figures.
                    Clear();
                    // The time stamp is set to this reading, so the next call measures its gap
                    // from this one.
                    _lastAddTime = DateTime.Now;
                }
                else
                {
                    _lastAddTime = DateTime.Now;
                }
            }

            if (DataList.Count == 0) //如果数据集为空，则当前量清零；
            {
                CurrentCountCapacity = 0;
                CurrentTimeCapacity = TimeSpan.Zero;
            }
            else
            {
                // Counted before appending, so after Add it is one less than DataList.Count.
                CurrentCountCapacity = DataList.Count;//设置当前数据集量；
                CurrentTimeCapacity = DateTime.Now - DataList[0].Time;//设置当前时间集量；
            }

            DataCollectorItem item = new DataCollectorItem(value, DateTime.Now);
            DataList.Add(item);//新增一个值点。

            // Middle is the midrange and must follow Max and Min: values 2, 3 and 10 give Middle 6
            // and Average 5.
            Max = GetMax();//获取当前最大值。
            Min = GetMin();//获取当前最小值。
            Middle = (Max + Min) / 2;//获取当前中间值。
            Average = GetAverage();//获取当前平均值。
        }

        /// <summary>
        /// 当数据集满时，该方法返回true。
        /// </summary>
        public bool IsFull()
        {
            // Since points are never dropped between resets, count and span only grow, so once
            // full the set stays full until Clear.
            if (DataList.Count < _limitCountCapacity || DataList[DataList.Count - 1].Time - DataList[0].Time < LimitTimeCapacity)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        #endregion

        #region private Member
        private void Clear()
        {
            // Limits and _lastAddTime are not touched here; Add sets the timestamp itself right
            // after this call.
            DataList.Clear();
            CurrentCountCapacity = 0;
            CurrentTimeCapacity = new TimeSpan();
            Max = Double.NaN;
            Middle = Double.NaN;
            Min = Double.NaN;
            Average = Double.NaN;
        }

        //计算当前最大值。
        private double GetMax()
        {
            // The empty-list guard returns NaN because LINQ Max, Min and Average throw on an empty
            // sequence of doubles.
            if (DataList.Count == 0) return Double.NaN;

            return DataList.Max(t => t.Value);
        }

        //计算当前最小值。
        private double GetMin()
        {
            if (DataList.Count == 0) return Double.NaN;

            return DataList.Min(t => t.Value);
        }

        //计算当前平均值。
        private double GetAverage()
        {
            if (DataList.Count == 0) return Double.NaN;
            // Mean over every point since the last reset, with no extremes removed.
            return DataList.Average(t => t.Value);
        }
        #endregion
    }
}
