/*
 * Each thermocouple type is a static instance holding emf polynomials per temperature segment and
 * inverse polynomials per emf segment; type K also has an extra exponential term. Temperature to
 * emf uses the first segment whose High is not below t. Emf to temperature uses the inverse
 * segment containing e, and where none does, Newton's method on the emf function. Both directions
 * first check the input against TMin/TMax or EMin/EMax, which the constructor derives from the emf
 * function. Types built with null tables, L and U, answer NaN both ways. GetTCByName searches the
 * All array.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selbera.Domain.Electricity;
using Selbera.Domain.Formulae.MathMethod;
using Selbera.Domain.Thermology;

namespace Selbera.Domain.Formulae.Temperature.TCS
{
    /// <summary>
    /// Thermocouple reference functions (ITS-90; NIST Monograph 175 coefficients, types C and G after ASTM E988 and E1751,
    /// A and LR after GOST R 8.585-2001, D on IPTS-68): emf in mV of a
    /// thermocouple whose reference junction is at 0 °C, and the inverse functions. Outside the type's
    /// range both directions give NaN.
    /// </summary>
    public class TC : TemperatureSensor
    {
        /// <summary>
        /// A polynomial valid from Low to High (°C for the emf functions, mV for the inverse ones).
        /// </summary>
        private class Segment
        {
            /// <summary>
            /// Used only by the inverse segments, when ConvertToTemperature picks a segment or a
            /// Newton start; emf segments are chosen by High alone.
            /// </summary>
            public double Low;
            /// <summary>
            /// Inclusive: an emf segment is taken as soon as t ≤ High, so a boundary such as
            /// 1064.18 °C for type S goes to the lower segment.
            /// </summary>
            public double High;
            /// <summary>
            /// The constant term comes first, so a leading 0 makes the polynomial 0 at x = 0.
            /// </summary>
            public double[] Coefficients;

            public Segment(double low, double high, params double[] coefficients)
            {
                Low = low;
                High = high;
                Coefficients = coefficients;
            }

            /// <summary>
            /// Plain Horner evaluation with no range check; callers choose the segment.
            /// </summary>
            public double Evaluate(double x)
            {
                return Polynomial.Evaluate(Coefficients, x);
            }
        }

        /// <summary>
        /// Null for L and U; both conversions return NaN before any segment is touched.
        /// </summary>
        private readonly Segment[] _emf;
        /// <summary>
        /// Empty for C, D and G, which sends every emf to Newton's method.
        /// </summary>
        private readonly Segment[] _inverse;
        /// <summary>
        /// Three numbers n0, n1, n2 of the added term n0·exp(n1·(t - n2)²); only K passes them.
        /// </summary>
        private readonly double[] _exponential;

        /// <summary>
        /// EMin and EMax are set last because Emf reads _emf and _exponential; with no emf table
        /// both are NaN.
        /// </summary>
        private TC(string name, string officalName, double tMin, double tMax, Segment[] emf, Segment[] inverse, double[] exponential = null)
            : base(name, officalName, 0, 0, VoltageUnit.mV.Id, tMin, tMax, TemperatureUnit.C.Id, emf != null)
        {
            _emf = emf;
            _inverse = inverse;
            _exponential = exponential;
            EMin = emf == null ? double.NaN : Emf(tMin);
            EMax = emf == null ? double.NaN : Emf(tMax);
        }

        #region Reference functions
        /// <summary>
        /// Where inverse segments overlap, as 1.874–11.950 and 10.332–17.536 mV do here, the
        /// earlier segment serves the shared emf.
        /// </summary>
        public static readonly TC S = new TC("S", "Type S (Pt10%Rh-Pt)", -50, 1768.1,
            new[]
            {
                new Segment(-50, 1064.18, 0, 5.40313308631E-03, 1.25934289740E-05, -2.32477968689E-08, 3.22028823036E-11,
                    -3.31465196389E-14, 2.55744251786E-17, -1.25068871393E-20, 2.71443176145E-24),
                new Segment(1064.18, 1664.5, 1.32900444085E+00, 3.34509311344E-03, 6.54805192818E-06, -1.64856259209E-09, 1.29989605174E-14),
                new Segment(1664.5, 1768.1, 1.46628232636E+02, -2.58430516752E-01, 1.63693574641E-04, -3.30439046987E-08, -9.43223690612E-15),
            },
            new[]
            {
                new Segment(-0.235, 1.874, 0, 1.84949460E+02, -8.00504062E+01, 1.02237430E+02, -1.52248592E+02, 1.88821343E+02,
                    -1.59085941E+02, 8.23027880E+01, -2.34181944E+01, 2.79786260E+00),
                new Segment(1.874, 11.950, 1.291507177E+01, 1.466298863E+02, -1.534713402E+01, 3.145945973E+00, -4.163257839E-01,
                    3.187963771E-02, -1.291637500E-03, 2.183475087E-05, -1.447379511E-07, 8.211272125E-09),
                new Segment(10.332, 17.536, -8.087801117E+01, 1.621573104E+02, -8.536869453E+00, 4.719686976E-01, -1.441693666E-02, 2.081618890E-04),
                new Segment(17.536, 18.693, 5.333875126E+04, -1.235892298E+04, 1.092657613E+03, -4.265693686E+01, 6.247205420E-01),
            });

        /// <summary>
        /// As with S, the inverse segments overlap between 11.361 and 13.228 mV, and the second
        /// segment serves that span.
        /// </summary>
        public static readonly TC R = new TC("R", "Type R (Pt13%Rh-Pt)", -50, 1768.1,
            new[]
            {
                new Segment(-50, 1064.18, 0, 5.28961729765E-03, 1.39166589782E-05, -2.38855693017E-08, 3.56916001063E-11,
                    -4.62347666298E-14, 5.00777441034E-17, -3.73105886191E-20, 1.57716482367E-23, -2.81038625251E-27),
                new Segment(1064.18, 1664.5, 2.95157925316E+00, -2.52061251332E-03, 1.59564501865E-05, -7.64085947576E-09,
                    2.05305291024E-12, -2.93359668173E-16),
                new Segment(1664.5, 1768.1, 1.52232118209E+02, -2.68819888545E-01, 1.71280280471E-04, -3.45895706453E-08, -9.34633971046E-15),
            },
            new[]
            {
                new Segment(-0.226, 1.923, 0, 1.8891380E+02, -9.3835290E+01, 1.3068619E+02, -2.2703580E+02, 3.5145659E+02,
                    -3.8953900E+02, 2.8239471E+02, -1.2607281E+02, 3.1353611E+01, -3.3187769E+00),
                new Segment(1.923, 13.228, 1.334584505E+01, 1.472644573E+02, -1.844024844E+01, 4.031129726E+00, -6.249428360E-01,
                    6.468412046E-02, -4.458750426E-03, 1.994710149E-04, -5.313401790E-06, 6.481976217E-08),
                new Segment(11.361, 19.739, -8.199599416E+01, 1.553962042E+02, -8.342197663E+00, 4.279433549E-01, -1.191577910E-02, 1.492290091E-04),
                new Segment(19.739, 21.103, 3.406177836E+04, -7.023729171E+03, 5.582903813E+02, -1.952394635E+01, 2.560740231E-01),
            });

        /// <summary>
        /// The emf tables start at 0 °C, but the inverse tables start only at 0.291 mV, so emf
        /// between EMin = Emf(0) = 0 and 0.291 mV is solved by Newton's method.
        /// </summary>
        public static readonly TC B = new TC("B", "Type B (Pt30%Rh-Pt6%Rh)", 0, 1820,
            new[]
            {
                new Segment(0, 630.615, 0, -2.46508183460E-04, 5.90404211710E-06, -1.32579316360E-09, 1.56682919010E-12,
                    -1.69445292400E-15, 6.29903470940E-19),
                new Segment(630.615, 1820, -3.89381686210E+00, 2.85717474700E-02, -8.48851047850E-05, 1.57852801640E-07,
                    -1.68353448640E-10, 1.11097940130E-13, -4.45154310330E-17, 9.89756408210E-21, -9.37913302890E-25),
            },
            new[]
            {
                new Segment(0.291, 2.431, 9.8423321E+01, 6.9971500E+02, -8.4765304E+02, 1.0052644E+03, -8.3345952E+02,
                    4.5508542E+02, -1.5523037E+02, 2.9886750E+01, -2.4742860E+00),
                new Segment(2.431, 13.820, 2.1315071E+02, 2.8510504E+02, -5.2742887E+01, 9.9160804E+00, -1.2965303E+00,
                    1.1195870E-01, -6.0625199E-03, 1.8661696E-04, -2.4878585E-06),
            });

        /// <summary>
        /// At t = 126.9686 °C the exponential term adds its full 0.1185976 mV; it shrinks with
        /// distance from that point because the factor in the exponent is negative.
        /// </summary>
        public static readonly TC K = new TC("K", "Type K (NiCr-NiAl)", -270, 1372,
            new[]
            {
                new Segment(-270, 0, 0, 3.94501280250E-02, 2.36223735980E-05, -3.28589067840E-07, -4.99048287770E-09,
                    -6.75090591730E-11, -5.74103274280E-13, -3.10888728940E-15, -1.04516093650E-17, -1.98892668780E-20, -1.63226974860E-23),
                new Segment(0, 1372, -1.76004136860E-02, 3.89212049750E-02, 1.85587700320E-05, -9.94575928740E-08, 3.18409457190E-10,
                    -5.60728448890E-13, 5.60750590590E-16, -3.20207200030E-19, 9.71511471520E-23, -1.21047212750E-26),
            },
            new[]
            {
                new Segment(-5.891, 0, 0, 2.5173462E+01, -1.1662878E+00, -1.0833638E+00, -8.9773540E-01, -3.7342377E-01,
                    -8.6632643E-02, -1.0450598E-02, -5.1920577E-04),
                new Segment(0, 20.644, 0, 2.508355E+01, 7.860106E-02, -2.503131E-01, 8.315270E-02, -1.228034E-02,
                    9.804036E-04, -4.413030E-05, 1.057734E-06, -1.052755E-08),
                new Segment(20.644, 54.886, -1.318058E+02, 4.830222E+01, -1.646031E+00, 5.464731E-02, -9.650715E-04,
                    8.802193E-06, -3.110810E-08),
            },
            new[] { 1.18597600000E-01, -1.18343200000E-04, 1.26968600000E+02 });

        public static readonly TC N = new TC("N", "Type N (NiCrSi-NiSi)", -270, 1300,
            new[]
            {
                new Segment(-270, 0, 0, 2.61591059620E-02, 1.09574842280E-05, -9.38411115540E-08, -4.64120397590E-11,
                    -2.63033577160E-12, -2.26534380030E-14, -7.60893007910E-17, -9.34196678350E-20),
                new Segment(0, 1300, 0, 2.59293946010E-02, 1.57101418800E-05, 4.38256272370E-08, -2.52611697940E-10,
                    6.43118193390E-13, -1.00634715190E-15, 9.97453389920E-19, -6.08632456070E-22, 2.08492293390E-25, -3.06821961510E-29),
            },
            new[]
            {
                new Segment(-3.990, 0, 0, 3.8436847E+01, 1.1010485E+00, 5.2229312E+00, 7.2060525E+00, 5.8488586E+00,
                    2.7754916E+00, 7.7075166E-01, 1.1582665E-01, 7.3138868E-03),
                new Segment(0, 20.613, 0, 3.86896E+01, -1.08267E+00, 4.70205E-02, -2.12169E-06, -1.17272E-04,
                    5.39280E-06, -7.98156E-08),
                new Segment(20.613, 47.513, 1.972485E+01, 3.300943E+01, -3.915159E-01, 9.855391E-03, -1.274371E-04, 7.767022E-07),
            });

        public static readonly TC E = new TC("E", "Type E (NiCr-CuNi)", -270, 1000,
            new[]
            {
                new Segment(-270, 0, 0, 5.86655087080E-02, 4.54109771240E-05, -7.79980486860E-07, -2.58001608430E-08,
                    -5.94525830570E-10, -9.32140586670E-12, -1.02876055340E-13, -8.03701236210E-16, -4.39794973910E-18,
                    -1.64147763550E-20, -3.96736195160E-23, -5.58273287210E-26, -3.46578420130E-29),
                new Segment(0, 1000, 0, 5.86655087100E-02, 4.50322755820E-05, 2.89084072120E-08, -3.30568966520E-10,
                    6.50244032700E-13, -1.91974955040E-16, -1.25366004970E-18, 2.14892175690E-21, -1.43880417820E-24, 3.59608994810E-28),
            },
            new[]
            {
                new Segment(-8.825, 0, 0, 1.6977288E+01, -4.3514970E-01, -1.5859697E-01, -9.2502871E-02, -2.6084314E-02,
                    -4.1360199E-03, -3.4034030E-04, -1.1564890E-05),
                new Segment(0, 76.373, 0, 1.7057035E+01, -2.3301759E-01, 6.5435585E-03, -7.3562749E-05, -1.7896001E-06,
                    8.4036165E-08, -1.3735879E-09, 1.0629823E-11, -3.2447087E-14),
            });

        public static readonly TC J = new TC("J", "Type J (Fe-CuNi)", -210, 1200,
            new[]
            {
                new Segment(-210, 760, 0, 5.03811878150E-02, 3.04758369300E-05, -8.56810657200E-08, 1.32281952950E-10,
                    -1.70529583370E-13, 2.09480906970E-16, -1.25383953360E-19, 1.56317256970E-23),
                new Segment(760, 1200, 2.96456256810E+02, -1.49761277860E+00, 3.17871039240E-03, -3.18476867010E-06,
                    1.57208190040E-09, -3.06913690560E-13),
            },
            new[]
            {
                new Segment(-8.095, 0, 0, 1.9528268E+01, -1.2286185E+00, -1.0752178E+00, -5.9086933E-01, -1.7256713E-01,
                    -2.8131513E-02, -2.3963370E-03, -8.3823321E-05),
                new Segment(0, 42.919, 0, 1.978425E+01, -2.001204E-01, 1.036969E-02, -2.549687E-04, 3.585153E-06,
                    -5.344285E-08, 5.099890E-10),
                new Segment(42.919, 69.553, -3.11358187E+03, 3.00543684E+02, -9.94773230E+00, 1.70276630E-01, -1.43033468E-03, 4.73886084E-06),
            });

        /// <summary>
        /// Emf below -5.603 mV down to EMin has no inverse segment, so it takes the Newton path,
        /// starting from the first segment evaluated at -5.603 mV.
        /// </summary>
        public static readonly TC T = new TC("T", "Type T (Cu-CuNi)", -270, 400,
            new[]
            {
                new Segment(-270, 0, 0, 3.87481063640E-02, 4.41944343470E-05, 1.18443231050E-07, 2.00329735540E-08,
                    9.01380195590E-10, 2.26511565930E-11, 3.60711542050E-13, 3.84939398830E-15, 2.82135219250E-17,
                    1.42515947790E-19, 4.87686622860E-22, 1.07955392700E-24, 1.39450270620E-27, 7.97951539270E-31),
                new Segment(0, 400, 0, 3.87481063640E-02, 3.32922278800E-05, 2.06182434040E-07, -2.18822568460E-09,
                    1.09968809280E-11, -3.08157587720E-14, 4.54791352900E-17, -2.75129016730E-20),
            },
            new[]
            {
                new Segment(-5.603, 0, 0, 2.5949192E+01, -2.1316967E-01, 7.9018692E-01, 4.2527777E-01, 1.3304473E-01,
                    2.0241446E-02, 1.2668171E-03),
                new Segment(0, 20.872, 0, 2.592800E+01, -7.602961E-01, 4.637791E-02, -2.165394E-03, 6.048144E-05, -7.293422E-07),
            });

        // ASTM E988 reference function; no inverse polynomial is carried, so emf to temperature is solved by Newton's method.
        public static readonly TC C = new TC("C", "Type C (W5%Re-W26%Re)", 0, 2315,
            new[]
            {
                new Segment(0, 630.615, 0, 1.3406032E-02, 1.1924992E-05, -7.9806354E-09, -5.0787515E-12, 1.3164197E-14, -7.9197332E-18),
                new Segment(630.615, 2315, 4.0528823E-01, 1.1509355E-02, 1.5696453E-05, -1.3704412E-08, 5.2290873E-12,
                    -9.2082758E-16, 4.5245112E-20),
            },
            new Segment[0]);

        // OMEGA's function (z202), on the IPTS-68 scale: no ITS-90 one is carried. No inverse polynomial: solved by Newton's method.
        public static readonly TC D = new TC("D", "Type D (W3%Re-W25%Re)", 0, 2320,
            new[]
            {
                new Segment(0, 783, 0, 9.5685256E-03, 2.0592621E-05, -1.8464573E-08, 7.9498033E-12, -1.4240735E-15),
                new Segment(783, 2320, 0, 9.9109462E-03, 1.8666488E-05, -1.4935266E-08, 5.3743821E-12, -7.9026726E-16),
            },
            new Segment[0]);

        // ASTM E1751 reference function; no inverse polynomial: solved by Newton's method.
        public static readonly TC G = new TC("G", "Type G (W-W26%Re)", 0, 2315,
            new[]
            {
                new Segment(0, 630.615, 0, 1.2792201E-03, 2.1634754E-05, -1.1393234E-08, 4.3850022E-12, -1.7089202E-15),
                new Segment(630.615, 2315, -1.1064412E+00, 9.4962455E-03, -3.6467516E-06, 3.1141330E-08, -3.8615222E-11,
                    2.4455012E-14, -8.9888053E-18, 1.8120237E-21, -1.5534591E-25),
            },
            new Segment[0]);

        // GOST R 8.585-2001 type A-1.
        public static readonly TC A = new TC("A", "Type A (W5%Re-W20%Re)", 0, 2500,
            new[]
            {
                new Segment(0, 2500, 7.1564735E-04, 1.1951905E-02, 1.6672625E-05, -2.8287807E-08, 2.8397839E-11,
                    -1.8505007E-14, 7.3632123E-18, -1.6148878E-21, 1.4901679E-25),
            },
            new[]
            {
                new Segment(0, 33.640, 9.643027E-01, 7.9495086E+01, -4.9990310E+00, 6.341776E-01, -4.7440967E-02,
                    2.1811337E-03, -5.8324228E-05, 8.2433725E-07, -4.5928480E-09),
            });

        // GOST R 8.585-2001 type L.
        public static readonly TC LR = new TC("LR", "Type L (NiCr-CuNi, GOST)", -200, 800,
            new[]
            {
                new Segment(-200, 0, -5.8952244E-05, 6.3391502E-02, 6.7592964E-05, 2.0672566E-07, 5.5720884E-09,
                    5.7133860E-11, 3.2995593E-13, 9.9232420E-16, 1.2079584E-18),
                new Segment(0, 800, -1.8656953E-05, 6.3310975E-02, 6.0153091E-05, -8.0073134E-08, 9.6946071E-11,
                    -3.6047289E-14, -2.4694775E-16, 4.2880341E-19, -2.0725297E-22),
            },
            new[]
            {
                new Segment(-9.488, 0, 1.1573067E-04, 1.5884573E+01, 4.0458554E-02, 3.170064E-01, 1.666128E-01,
                    5.1946958E-02, 9.5288883E-03, 1.0301283E-03, 6.0654431E-05, 1.5131878E-06),
                new Segment(0, 66.466, 7.2069422E-03, 1.5775525E+01, -2.261183E-01, 9.4286756E-03, -3.5394655E-04,
                    1.0050886E-05, -1.9323678E-07, 2.3816891E-09, -1.7130654E-11, 5.4857331E-14),
            });

        // Types whose reference functions are not carried here: named with their ranges, they convert to NaN.
        public static readonly TC L = new TC("L", "Type L (Fe-CuNi, DIN 43710)", -200, 900, null, null);
        public static readonly TC U = new TC("U", "Type U (Cu-CuNi, DIN 43710)", -200, 600, null, null);

        /// <summary>
        /// Static field initializers run in textual order, so All must stay below every instance it
        /// lists or it would hold nulls; its order is also the order GetTCByName matches in.
        /// </summary>
        private static readonly TC[] All = { S, R, B, K, N, E, J, T, C, D, G, A, L, LR, U };
        #endregion

        /// <summary>
        /// The thermocouple named so (case ignored), or null.
        /// </summary>
        public static TC GetTCByName(string name)
        {
            // Ordinal comparison ignoring case, so "k" finds K and "lr" finds LR; an unknown name
            // gives null.
            return All.FirstOrDefault(tc => string.Equals(tc.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Shared by the constructor, the forward conversion and the Newton functions; it does no
        /// range or null check of its own.
        /// </summary>
        private double Emf(double t)
        {
            // A t below the first Low still uses the first segment. A t above every High falls
            // back to the last one; this can happen during Newton iterations, which skip the range
            // check.
            Segment segment = _emf.FirstOrDefault(s => t <= s.High) ?? _emf[_emf.Length - 1];
            double e = segment.Evaluate(t);
            // Added only above 0 °C, matching K's upper emf segment, which starts at 0.
            if (_exponential != null && t > 0)
                e += _exponential[0] * Math.Exp(_exponential[1] * Math.Pow(t - _exponential[2], 2));
            return e;
        }

        /// <summary>
        /// Reference emf (mV) at t (°C); NaN outside the range.
        /// </summary>
        public override double ConvertToElectrical(double celsius)
        {
            // NaN fails every comparison, so it is tested explicitly; the range ends are
            // inclusive, so TMin and TMax themselves convert.
            if (_emf == null || double.IsNaN(celsius) || celsius < TMin || celsius > TMax)
                return double.NaN;
            return Emf(celsius);
        }

        public override double ConvertToElectrical(params double[] value)
        {
            return ConvertToElectrical(value[0]);
        }

        /// <summary>
        /// Temperature (°C) for the emf e (mV) by the inverse functions; where those do not reach (the
        /// lowest temperatures, or a type without them), by Newton iteration on the emf function. NaN
        /// outside the range.
        /// </summary>
        public override double ConvertToTemperature(double elecParam)
        {
            double e = elecParam;
            // The _emf null test comes first because NaN EMin/EMax would fail every comparison and
            // let any value through.
            if (_emf == null || double.IsNaN(e) || e < EMin || e > EMax)
                return double.NaN;
            // Bounds are inclusive, and with overlapping segments the earlier one wins.
            Segment segment = _inverse.FirstOrDefault(s => e >= s.Low && e <= s.High);
            // Inside an inverse segment the polynomial value is returned directly, with no
            // clamping or refinement.
            if (segment != null)
                return segment.Evaluate(e);
            double start;
            if (_inverse.Length == 0)
            {
                // Linear interpolation across the range: for type C (0 to 2315 °C, EMin = Emf(0) =
                // 0), an e a quarter of the way to EMax starts at 578.75 °C.
                start = TMin + (e - EMin) / (EMax - EMin) * (TMax - TMin);
            }
            else
            {
                // Here e lies outside every inverse segment, either below the first or above the
                // last.
                Segment nearest = e < _inverse[0].Low ? _inverse[0] : _inverse[_inverse.Length - 1];
                // The start is the nearest segment's polynomial evaluated at its own edge closest
                // to e.
                start = nearest.Evaluate(e < _inverse[0].Low ? nearest.Low : nearest.High);
            }
            int count;
            // Up to 100 steps, stopping once a step is below 1E-9 °C; the slope is a central
            // difference over ±1E-3 °C. Emf is called directly, so iterates outside the range do
            // not become NaN.
            double t = NonlinearEquation.NewtonIterativeMethod(start, 100, 1E-9, out count,
                x => Emf(x) - e, x => (Emf(x + 1E-3) - Emf(x - 1E-3)) / 2E-3);
            // Clamps the result into [TMin, TMax]; a NaN from Newton's method stays NaN through
            // Math.Max and Math.Min.
            return Math.Min(Math.Max(t, TMin), TMax);
        }

        public override double ConvertToTemperature(params double[] value)
        {
            // Only the first value is used; an empty array throws IndexOutOfRangeException.
            return ConvertToTemperature(value[0]);
        }
    }
}
