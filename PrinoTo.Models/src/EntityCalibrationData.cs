/*
 * KVCalibrationData holds an ordered list of CalibrationPoint pairs together with a point type, a
 * unit and the names of its key and value columns. Its hash and equality are both built from the
 * text of the point type, the unit and each point's two values, so objects that compare equal also
 * share a hash; KName and VName take part in neither.
 */
using PrinoTo.Configuration;
using System;
using System.Collections.ObjectModel;
using Selbera.Domain;

namespace PrinoTo.Models
{
    public class KVCalibrationData : Entity
    {
        /// <summary>
        /// Creating the collection here means a fresh instance never has null Points, so
        /// GetHashCode and Equals can iterate it at once.
        /// </summary>
        public KVCalibrationData()
        {
            _Points = new ObservableCollection<CalibrationPoint>();
        }
        
        private CalibrationPointType _KVPointType;

        public CalibrationPointType KVPointType
        {
            get { return _KVPointType; }
            set { SetPropertyValue(ref _KVPointType, value, () => KVPointType); }
        }
        private ObservableCollection<CalibrationPoint> _Points;

        public ObservableCollection<CalibrationPoint> Points
        {
            get { return _Points; }
            set { SetPropertyValue(ref _Points, value, () => Points); }
        }
        private Unit _Unit;

        public Unit Unit
        {
            get { return _Unit; }
            set { SetPropertyValue(ref _Unit, value, () => Unit); }
        }
        private string _KName;

        public string KName
        {
            get { return _KName; }
            set { SetPropertyValue(ref _KName, value, () => KName); }
        }
        private string _VName;

        public string VName
        {
            get { return _VName; }
            set { SetPropertyValue(ref _VName, value, () => VName); }
        }


        public override int GetHashCode()
        {
            // Appends each point's values in list order, e.g. points (10, 10.2) and (20, 19.9) add
            // "10", "10.2", "20", "19.9" after the type and unit text under a culture with a dot
            // separator, so reordering the points changes the hash.
            string a = KVPointType.ToString() + Unit.ToString();
            foreach (var item in Points)
            {
                a += item.StandardPoint.ToString();
                a += item.CalibrationValue.ToString();
            }
            return a.GetHashCode();
        }
        public override bool Equals(object obj)
        {
            var m = obj as KVCalibrationData;
            if (m == null)
            {
                return false;
            }
            // Accepts derived types too, and compares the point type, the unit and each point in order.
            if (KVPointType.ToString() != m.KVPointType.ToString() || Unit.ToString() != m.Unit.ToString()
                || Points.Count != m.Points.Count)
            {
                return false;
            }
            for (int i = 0; i < Points.Count; i++)
            {
                // Doubles are compared by their formatted text, so two values count as equal
                // exactly when they print the same.
                if (Points[i].StandardPoint.ToString() != m.Points[i].StandardPoint.ToString()
                    || Points[i].CalibrationValue.ToString() != m.Points[i].CalibrationValue.ToString())
                {
                    return false;
                }
            }
            return true;
        }
    }
    /// <summary>
    /// One key/value pair in KVCalibrationData.Points; it declares no Equals or GetHashCode of its
    /// own, so KVCalibrationData compares the two values directly.
    /// </summary>
    public class CalibrationPoint : Entity
    {
        private double _StandardPoint;

        public double StandardPoint
        {
            get { return _StandardPoint; }
            set { SetPropertyValue(ref _StandardPoint, value, () => StandardPoint); }
        }
        private double _CalibrationValue;

        public double CalibrationValue
        {
            get { return _CalibrationValue; }
            set { SetPropertyValue(ref _CalibrationValue, value, () => CalibrationValue); }
        }
    }
}
