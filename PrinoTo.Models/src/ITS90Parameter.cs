/*
 * Holds the ITS-90 SPRT calibration coefficients: fixed named coefficient objects (Rtp, A, B, C,
 * D, W660, and the negative-range A and B). Two collections hold the subset that the chosen
 * positive and negative ranges use. The collections contain those same objects, not copies, so a
 * value set through a property also shows in the collection. ChangeCoeffType switches a range by
 * blanking the old subset and rebuilding it with default names and values. CalculateITS90Parameter
 * builds a new instance for the given ranges, solves for the coefficients with SPRTConverterV3
 * from the tw dictionary, copies the solved values into the objects and rounds them.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using PrinoTo.Configuration;
using PrinoTo.MetrologyBase.Temperatures.Conversions;
using PrinoTo.Framework;
using Selbera.Domain.Formulae.Temperature.SPRTS;
using Newtonsoft.Json;

namespace PrinoTo.Models
{
    [CalParameterLocator(2)]
    public class ITS90Parameter : CalibrationParameter
    {
        private CalibrationCoeff _Rtp;
        private CalibrationCoeff _A;
        private CalibrationCoeff _B;
        private CalibrationCoeff _C;
        private CalibrationCoeff _D;
        private CalibrationCoeff _W660;
        private CalibrationCoeff _NegtiveA;
        private CalibrationCoeff _NegtiveB;
        private ObservableCollection<CalibrationCoeff> _PositiveCalCoeffs;
        private ObservableCollection<CalibrationCoeff> _NegativeCalCoeffs;
        /// <summary>
        /// These starting ranges decide which coefficients the constructor places in the two
        /// collections.
        /// </summary>
        private PositiveTempRangeParam _PositiveParameter = PositiveTempRangeParam.A8B8;
        private NegativeTempRangeParam _NegativeParameter = NegativeTempRangeParam.None;

        /// <summary>
        /// The coefficient objects must exist before Set2DefaultCoeffs runs, because it renames
        /// them and adds them to the collections. Rtp starts at 100 here, not at RTPDEFAULT.
        /// </summary>
        public ITS90Parameter()
        {
            AlgoType = CalibrationAlgoType.ITS90;
            AlgoTypeID = CalibrationAlgoType.ITS90.ID;
            Rtp = new CalibrationCoeff { CoeffName = "Rtp", CoeffValue = 100 };
            A = new CalibrationCoeff { CoeffName = "A" };
            B = new CalibrationCoeff { CoeffName = "B" };
            C = new CalibrationCoeff { CoeffName = "C" };
            D = new CalibrationCoeff { CoeffName = "D" };
            W660 = new CalibrationCoeff { CoeffName = "W660", CoeffValue = 0 };
            NegtiveA = new CalibrationCoeff { CoeffName = "A" };
            NegtiveB = new CalibrationCoeff { CoeffName = "B" };
            // Placeholders only; both are replaced by the two Set2DefaultCoeffs calls below.
            PositiveCalCoeffs = new ObservableCollection<CalibrationCoeff>();
            NegativeCalCoeffs = new ObservableCollection<CalibrationCoeff>();
            Set2DefaultCoeffs(PositiveParameter);
            Set2DefaultCoeffs(NegativeParameter);
        }

        public PositiveTempRangeParam PositiveParameter
        {
            get { return _PositiveParameter; }
            set { SetPropertyValue(ref _PositiveParameter, value, () => PositiveParameter); }
        }

        public NegativeTempRangeParam NegativeParameter
        {
            get { return _NegativeParameter; }
            set { SetPropertyValue(ref _NegativeParameter, value, () => NegativeParameter); }
        }

        public CalibrationCoeff Rtp
        {
            get { return _Rtp; }
            set { SetPropertyValue(ref _Rtp, value, () => Rtp); }
        }

        public CalibrationCoeff A
        {
            get { return _A; }
            set { SetPropertyValue(ref _A, value, () => A); }
        }

        public CalibrationCoeff B
        {
            get { return _B; }
            set { SetPropertyValue(ref _B, value, () => B); }
        }

        public CalibrationCoeff C
        {
            get { return _C; }
            set { SetPropertyValue(ref _C, value, () => C); }
        }

        public CalibrationCoeff D
        {
            get { return _D; }
            set { SetPropertyValue(ref _D, value, () => D); }
        }

        public CalibrationCoeff W660
        {
            get { return _W660; }
            set { SetPropertyValue(ref _W660, value, () => W660); }
        }

        public CalibrationCoeff NegtiveA
        {
            get { return _NegtiveA; }
            set { SetPropertyValue(ref _NegtiveA, value, () => NegtiveA); }
        }

        public CalibrationCoeff NegtiveB
        {
            get { return _NegtiveB; }
            set { SetPropertyValue(ref _NegtiveB, value, () => NegtiveB); }
        }

        public ObservableCollection<CalibrationCoeff> PositiveCalCoeffs
        {
            get { return _PositiveCalCoeffs; }
            set { SetPropertyValue(ref _PositiveCalCoeffs, value, () => PositiveCalCoeffs); }
        }

        public ObservableCollection<CalibrationCoeff> NegativeCalCoeffs
        {
            get { return _NegativeCalCoeffs; }
            set { SetPropertyValue(ref _NegativeCalCoeffs, value, () => NegativeCalCoeffs); }
        }

        public const string WATERTRIPLEPOINT = "0.01"; //0℃时，Tnr_0=0.01℃
        public const double RTPDEFAULT = 25.4022;//顿栅温度锚点参数默认值
        public const double ADEFAULT = -0.000124;
        public const double BDEFAULT = -0.000027;
        public const double A4DEFAULT = -0.000119;
        public const double B4DEFAULT = -0.000004;

        /// <summary>
        /// Does nothing when the range is unchanged, unless resetVal is true. Clear blanks the name
        /// and value of every shared object in the old subset. Set2DefaultCoeffs then renames only
        /// the objects the new range uses, so when moving from the W660 range to one without C, D
        /// and W660, those three keep an empty name and 0. PositiveParameter changes only after the
        /// new collection is in place.
        /// </summary>
        public void ChangeCoeffType(PositiveTempRangeParam positiveCoeff, bool resetVal = false)
        {
            if (positiveCoeff.Equals(PositiveParameter) && !resetVal)
                return;
            foreach (CalibrationCoeff c in PositiveCalCoeffs)
            {
                c.Clear();
            }

            Set2DefaultCoeffs(positiveCoeff);
            PositiveParameter = positiveCoeff;

        }

        /// <summary>
        /// Same steps as the positive overload. Switching to None blanks NegtiveA and NegtiveB and
        /// leaves the collection empty.
        /// </summary>
        public void ChangeCoeffType(NegativeTempRangeParam negCoeff, bool resetVal = false)
        {
            if (negCoeff.Equals(NegativeParameter) && !resetVal)
                return;
            foreach (CalibrationCoeff c in NegativeCalCoeffs)
            {
                c.Clear();
            }

            Set2DefaultCoeffs(negCoeff);
            NegativeParameter = negCoeff;

        }

        /// <summary>
        /// Range membership comes from Id comparisons. W660 and D appear only for the A6B6C6D6W660
        /// range. C appears for that range and A7B7C7. B appears for any Id from the A6 range
        /// through A9B9. A is always included. So the Ids are expected to be ordered by range.
        /// Names carry the Id, for example "A" followed by the Id.
        /// </summary>
        private void Set2DefaultCoeffs(PositiveTempRangeParam positiveCoeff)
        {
            ObservableCollection<CalibrationCoeff> coeffs = new ObservableCollection<CalibrationCoeff>();
            int id = positiveCoeff.Id;

            if (id == PositiveTempRangeParam.IDA6B6C6D6W660)
            {
                W660.CoeffName = "W660";
                W660.CoeffValue = 0;
                D.CoeffName = string.Format("D{0}", positiveCoeff.Id);
                D.CoeffValue = 0;
                coeffs.Add(W660);
                coeffs.Add(D);
            }

            if (id == PositiveTempRangeParam.IDA6B6C6D6W660 || id == PositiveTempRangeParam.IDA7B7C7)
            {
                C.CoeffName = string.Format("C{0}", positiveCoeff.Id);
                C.CoeffValue = -0.0000112269;
                coeffs.Add(C);
            }

            if (id >= PositiveTempRangeParam.IDA6B6C6D6W660 && id <= PositiveTempRangeParam.IDA9B9)
            {
                B.CoeffName = string.Format("B{0}", positiveCoeff.Id);
                B.CoeffValue = 0.0000178924;
                coeffs.Add(B);
            }

            A.CoeffName = string.Format("A{0}", positiveCoeff.Id);
            A.CoeffValue = -0.000272072;

            coeffs.Add(A);

            // Sorting by name gives alphabetical order in the display, such as A, B, C, D, W660
            // for the widest range. A new collection is created, so a change notice is raised for
            // PositiveCalCoeffs.
            PositiveCalCoeffs = new ObservableCollection<CalibrationCoeff>(coeffs.OrderBy(c => c.CoeffName));
        }

        /// <summary>
        /// None yields an empty collection. Any other range gets NegtiveA and NegtiveB, renamed
        /// with its Id and set to 0, in insertion order with A first and no sorting.
        /// </summary>
        private void Set2DefaultCoeffs(NegativeTempRangeParam negCoeff)
        {
            ObservableCollection<CalibrationCoeff> coeffs = new ObservableCollection<CalibrationCoeff>();

            if (negCoeff != NegativeTempRangeParam.None)
            {
                NegtiveA.CoeffName = string.Format("A{0}", negCoeff.Id);
                NegtiveA.CoeffValue = 0;

                NegtiveB.CoeffName = string.Format("B{0}", negCoeff.Id);
                NegtiveB.CoeffValue = 0;
                coeffs.Add(NegtiveA);
                coeffs.Add(NegtiveB);
            }

            NegativeCalCoeffs = coeffs;
        }

        /// <summary>
        /// Works on a new instance. When a requested range equals the default one, ChangeCoeffType
        /// returns early and the defaults built by the constructor stay in place.
        /// </summary>
        public static ITS90Parameter CalculateITS90Parameter(PositiveTempRangeParam positiveCoeffType,
            NegativeTempRangeParam negativeCoeffType, double rtp, Dictionary<double, double> tw)
        {
            ITS90Parameter parameter = new ITS90Parameter();

            parameter.ChangeCoeffType(positiveCoeffType);
            parameter.ChangeCoeffType(negativeCoeffType);

            // The solver enums are offsets from the first range Id: the A6B6C6D6W660 range maps to
            // enum value 0, and the next Id maps to 1. Negative Ids below IDA4B4 map to
            // SPRT_LR_Type.None.
            var positiveSprtType = (SPRT_HR_Type)(positiveCoeffType.Id - PositiveTempRangeParam.IDA6B6C6D6W660);
            var negativeSprtTypes = negativeCoeffType.Id >= NegativeTempRangeParam.IDA4B4 ? (SPRT_LR_Type)(negativeCoeffType.Id - NegativeTempRangeParam.IDA4B4) : SPRT_LR_Type.None;

            var result = SPRTConverterV3.SetOverdeterminedEquationsAndSolve(positiveSprtType, negativeSprtTypes, tw);
            // Adds the Rtp pair so the dictionary is complete. If the solver also returned an
            // "Rtp" key, ToDictionary would throw on the duplicate.
            result.Add(new KeyValuePair<string, double>("Rtp", rtp));
            var resultDict = result.ToDictionary(t => t.Key, t => t.Value);

            // Keys are matched case-sensitively in lowercase. The first key found wins, and 0 is
            // used if none is present. D and W660 are filled only for range 6 and otherwise stay 0.
            parameter.A.CoeffValue = resultDict.ContainsKey("a6") ? resultDict["a6"] : resultDict.ContainsKey("a7")
                ? resultDict["a7"]
                : (resultDict.ContainsKey("a8")
                    ? resultDict["a8"]
                    : (resultDict.ContainsKey("a9")
                        ? resultDict["a9"]
                        : (resultDict.ContainsKey("a10")
                            ? resultDict["a10"]
                            : (resultDict.ContainsKey("a11") ? resultDict["a11"] : 0))));

            // B looks for b6 through b9, and C looks for c6 and then c7, falling back to 0 in the
            // same way as A.
            parameter.B.CoeffValue = resultDict.ContainsKey("b6") ? resultDict["b6"] : resultDict.ContainsKey("b7")
                ? resultDict["b7"]
                : (resultDict.ContainsKey("b8")
                    ? resultDict["b8"]
                    : (resultDict.ContainsKey("b9") ? resultDict["b9"] : 0));

            parameter.C.CoeffValue = resultDict.ContainsKey("c6") ? resultDict["c6"] : (resultDict.ContainsKey("c7") ? resultDict["c7"] : 0);
            parameter.D.CoeffValue = resultDict.ContainsKey("d") ? resultDict["d"] : 0;
            // W660 is read from the key "W(Al)", which differs in form from the other lowercase
            // keys.
            parameter.W660.CoeffValue = resultDict.ContainsKey("W(Al)") ? resultDict["W(Al)"] : 0;

            // The negative range reads a4 or a5 for A and b4 or b5 for B, each defaulting to 0.
            parameter.NegtiveA.CoeffValue = resultDict.ContainsKey("a4")
                ? resultDict["a4"]
                : (resultDict.ContainsKey("a5") ? resultDict["a5"] : 0);

            parameter.NegtiveB.CoeffValue = resultDict.ContainsKey("b4")
                ? resultDict["b4"]
                : (resultDict.ContainsKey("b5") ? resultDict["b5"] : 0);

            // Rtp comes straight from the argument; the "Rtp" entry in the dictionary is never
            // read back.
            parameter.Rtp.CoeffValue = rtp;


            // Rtp is rounded to 4 digits, and A, B, C and the two negative coefficients to 6. D
            // and W660 keep their unrounded values.
            parameter.Rtp.CoeffValue = DecimalDigitsRound.RoundDouble(parameter.Rtp.CoeffValue, 4);
            parameter.A.CoeffValue = DecimalDigitsRound.RoundDouble(parameter.A.CoeffValue, 6);
            parameter.B.CoeffValue = DecimalDigitsRound.RoundDouble(parameter.B.CoeffValue, 6);
            parameter.C.CoeffValue = DecimalDigitsRound.RoundDouble(parameter.C.CoeffValue, 6);
            parameter.NegtiveA.CoeffValue = DecimalDigitsRound.RoundDouble(parameter.NegtiveA.CoeffValue, 6);
            parameter.NegtiveB.CoeffValue = DecimalDigitsRound.RoundDouble(parameter.NegtiveB.CoeffValue, 6);

            return parameter;
        }

        /// <summary>
        /// Built from the text of each coefficient value and of both range settings, plus the base
        /// hash. Coefficient names are not included, and any change to a value changes the hash.
        /// </summary>
        public override int GetHashCode()
        {
            var values = this.Rtp.ToString() + this.A.ToString() + this.B.ToString() + this.C.ToString() + this.D.ToString() + this.W660.ToString() + this.PositiveParameter.ToString() + this.NegtiveA.ToString() + this.NegtiveB.ToString() + this.NegativeParameter.ToString();
            return (base.GetHashCode() + values.GetHashCode()).GetHashCode();
        }
    }

    /// <summary>
    /// A named coefficient that raises change notices. Clear resets the name to empty and the value
    /// to 0. ToString returns only the value, and ITS90Parameter's hash is built from that text.
    /// </summary>
    public class CalibrationCoeff : Entity
    {
        private string _CoeffName = string.Empty;
        private double _CoeffValue = default(double);

        public string CoeffName
        {
            get { return _CoeffName; }
            set { SetPropertyValue(ref _CoeffName, value, () => CoeffName); }
        }

        public double CoeffValue
        {
            get { return _CoeffValue; }
            set { SetPropertyValue(ref _CoeffValue, value, () => CoeffValue); }
        }

        public void Clear()
        {
            CoeffName = string.Empty;
            CoeffValue = default(double);
        }

        public override string ToString()
        {
            return CoeffValue.ToString();
        }
    }
}
