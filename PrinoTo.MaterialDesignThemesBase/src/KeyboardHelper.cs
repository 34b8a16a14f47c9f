/*
 * Opens an on-screen keyboard when the user taps a text box. Setting AutoShowKeyboard to true
 * attaches a PreviewMouseUp handler to the element. On each tap, the handler reads KeyboardType,
 * KeyboardMemoryType and RecommendList from the tapped control. It then resolves an
 * IKeyboardVisualizer and hands it those values together with the control. The other attached
 * properties are only stored on the element; this class never reads them. They remain on the
 * control that is passed along.
 */
using System;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using PrinoTo.Core;
using PrinoTo.Core.Services;

namespace PrinoTo.MaterialDesignThemesBase
{
    /// <summary>
    /// Implemented elsewhere and resolved through ServiceLocator on every tap, so the keyboard view
    /// can be swapped without touching this helper.
    /// </summary>
    public interface IKeyboardVisualizer
    {
        /// <summary>
        /// Receives the two enum values read from the control, the control itself and the
        /// recommendation list. The list is null when the element never set one, because that
        /// property is registered without a default.
        /// </summary>
        void ShowDialog(KeyboardType type, KeyboardMemoryType memoryType, Control control, IEnumerable recommendList);
    }

    /// <summary>
    /// No member has an explicit value, so the numbers follow declaration order, from Standard = 0
    /// to Time = 9. Inserting or reordering members changes the number behind every later name.
    /// </summary>
    public enum KeyboardType
    {
        /// <summary>
        /// 标准输入法
        /// </summary>
        Standard,
        /// <summary>
        /// 密码输入法
        /// </summary>
        Password,
        /// <summary>
        /// 数字输入法
        /// </summary>
        Digital,
        /// <summary>
        /// 英文输入法
        /// </summary>
        OnlyEnglish,
        /// <summary>
        /// 数字范围输入法
        /// </summary>
        DigitalRange,
        /// <summary>
        /// IP地址输入法
        /// </summary>
        IPV4,
        /// <summary>
        /// 带单位的数字输入法
        /// </summary>
        UnitValue,
        /// <summary>
        /// 带单位的数字范围的输入法
        /// </summary>
        UnitRange,
        /// <summary>
        /// 空间单位输入法（空间调整助手使用）
        /// </summary>
        SpaceAreaSize,
        /// <summary>
        /// Time is last and implicit, so its value is 9. Adding a member after it does not shift
        /// the earlier values.
        /// </summary>
        Time
    }

    /// <summary>
    /// Each member's numeric value equals the length it names, so casting to int gives the
    /// character count directly.
    /// </summary>
    public enum KeyboardMaxLength
    {
        /// <summary>
        /// None is the registered default of TextMaxLength, so an element that sets nothing reads 0
        /// after casting to int.
        /// </summary>
        None = 0,
        Length16 = 16,
        Length24 = 24,
        Length180 = 180,
    }

    /// <summary>
    /// Explicit values keep every member's number fixed when members are added or reordered.
    /// Members are grouped by thousands, following the screen areas their names suggest.
    /// </summary>
    public enum KeyboardMemoryType
    {
        NONE = 0,
        MeasuringInstrumentsDepartment = 1001,
        MeasuringInstrumentsSearch = 1002,
        AddConcentratorSN = 1003,
        AddConcentratorName = 1004,
        AddConcentratorRemarks = 1005,
        AddConcentratorModel = 1006,
        AddWirelessStorageSN = 1007,
        AddWirelessStorageName = 1008,
        AddWirelessStorageRemarks = 1009,
        AddWirelessStorageModel = 1010,
        AddInputProbeSN = 1011,
        AddInputProbeName = 1012,
        AddInputProbeRemarks = 1013,
        AddInputProbeModel = 1014,
        AddStandardSensorSN = 1015,
        AddStandardSensorName = 1016,
        AddStandardSensorRemarks = 1017,
        AddStandardSensorModel = 1018,
        AddTemperatureSourceSN = 1019,
        AddTemperatureSourceName = 1020,
        AddTemperatureSourceRemarks = 1021,
        AddTemperatureSourceModel = 1022,
        DUTOrganization = 2001,
        DUTSearch = 2002,
        TempAndHumiName = 2003,
        TempAndHumiSN = 2004,
        TempAndHumiModel = 2005,
        TempAndHumiMFC = 2006,
        TempAndHumiRemarks = 2007,
        HeatTreatmentFurnaceName = 2008,
        HeatTreatmentFurnaceSN = 2009,
        HeatTreatmentFurnaceModel = 2010,
        HeatTreatmentFurnaceMFC = 2011,
        HeatTreatmentFurnaceRemarks = 2012,
        DUTLocation = 2013,
        DUTFactoryNo = 2014,
        DUTOrderNumber = 2015,
        DryingBoxName = 2016,
        DryingBoxSN = 2017,
        DryingBoxModel = 2018,
        DryingBoxMFC = 2019,
        DryingBoxRemarks = 2020,
        TempAndHumiStandardName = 2021,
        TempAndHumiStandardSN = 2022,
        TempAndHumiStandardModel = 2023,
        TempAndHumiStandardMFC = 2024,
        TempAndHumiStandardRemarks = 2025,
        TestConfigName = 3001,
        BaseTestConfigRemarks = 3002,
        JJF1101_2019TestConfigRemarks = 3003,
        GBT9452_2012TestConfigRemarks = 3004,
        TestConfigLoadInfo = 3005,
        TestTaskSearch = 4001,
        TestTaskSN = 4002,
        TestTaskRemarks = 4003,
        SimpleTestTaskSN = 4101,
        SimpleTestTaskRemarks = 4102,
        DUTReportName = 5001,
        DUTReportNo = 5001,
        IndicationCalibrationTaskSN = 6001,
        UserCalibrationTaskSN = 6002,
        AuditSearch = 7001,
        General,
        Private,
    }

    /// <summary>
    /// Not static, but all of its members are static. It only owns the attached properties
    /// registered under the KeyboardHelper owner type and the shared tap handler.
    /// </summary>
    public class KeyboardHelper
    {
        /// <summary>
        /// Only this property has a change callback. Setting it is what wires the tap handler; the
        /// other attached properties are read only at tap time.
        /// </summary>
        public static readonly DependencyProperty AutoShowKeyboardProperty =
            DependencyProperty.RegisterAttached("AutoShowKeyboard", typeof(bool), typeof(KeyboardHelper),
                new FrameworkPropertyMetadata(false, OnAutoShowKeyboardChanged));

        /// <summary>
        /// Typed to TextBoxBase, so XAML can attach it only to text boxes. The callback itself
        /// accepts any UIElement.
        /// </summary>
        public static bool GetAutoShowKeyboard(TextBoxBase d)
        {
            // The cast cannot meet null, because the property is registered with a bool default of
            // false.
            return (bool)d.GetValue(AutoShowKeyboardProperty);
        }

        public static void SetAutoShowKeyboard(TextBoxBase d, bool value)
        {
            d.SetValue(AutoShowKeyboardProperty, value);
        }

        /// <summary>
        /// The default is Standard, so a text box with only AutoShowKeyboard set asks for the
        /// standard keyboard.
        /// </summary>
        public static readonly DependencyProperty KeyboardTypeProperty =
            DependencyProperty.RegisterAttached("KeyboardType", typeof(KeyboardType), typeof(KeyboardHelper),
               new PropertyMetadata(KeyboardType.Standard));

        public static KeyboardType GetKeyboardType(DependencyObject obj)
        {
            return (KeyboardType)obj.GetValue(KeyboardTypeProperty);
        }

        public static void SetKeyboardType(DependencyObject obj, KeyboardType value)
        {
            obj.SetValue(KeyboardTypeProperty, value);
        }

        /// <summary>
        /// Nothing in this class reads this value, and it has no change callback. Changing it
        /// affects only code that reads it from the control later.
        /// </summary>
        public static readonly DependencyProperty TextMaxLengthProperty =
            DependencyProperty.RegisterAttached("TextMaxLength", typeof(KeyboardMaxLength), typeof(KeyboardHelper),
               new PropertyMetadata(KeyboardMaxLength.None));

        public static KeyboardMaxLength GetTextMaxLength(DependencyObject obj)
        {
            return (KeyboardMaxLength)obj.GetValue(TextMaxLengthProperty);
        }

        public static void SetTextMaxLength(DependencyObject obj, KeyboardMaxLength value)
        {
            obj.SetValue(TextMaxLengthProperty, value);
        }

        /// <summary>
        /// Defaults to false. As with the length setting, it is stored but not read in this class.
        /// </summary>
        public static readonly DependencyProperty IsByteLengthProperty =
            DependencyProperty.RegisterAttached("IsByteLength", typeof(bool), typeof(KeyboardHelper),
               new PropertyMetadata(false));
        public static bool GetIsByteLength(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsByteLengthProperty);
        }

        public static void SetIsByteLength(DependencyObject obj, bool value)
        {
            obj.SetValue(IsByteLengthProperty, value);
        }

        /// <summary>
        /// Defaults to -1 rather than 0. An element that never sets it can therefore be told apart
        /// from one explicitly set to 0.
        /// </summary>
        public static readonly DependencyProperty AccuracyProperty =
            DependencyProperty.RegisterAttached("Accuracy", typeof(int), typeof(KeyboardHelper),
               new PropertyMetadata(-1));
        public static int GetAccuracy(DependencyObject obj)
        {
            return (int)obj.GetValue(AccuracyProperty);
        }

        public static void SetAccuracy(DependencyObject obj, int value)
        {
            obj.SetValue(AccuracyProperty, value);
        }

        public static readonly DependencyProperty DigitalIsCanEmptyProperty =
            DependencyProperty.RegisterAttached("DigitalIsCanEmpty", typeof(bool), typeof(KeyboardHelper),
               new PropertyMetadata(false));
        public static bool GetDigitalIsCanEmpty(DependencyObject obj)
        {
            return (bool)obj.GetValue(DigitalIsCanEmptyProperty);
        }

        public static void SetDigitalIsCanEmpty(DependencyObject obj, bool value)
        {
            obj.SetValue(DigitalIsCanEmptyProperty, value);
        }

        /// <summary>
        /// This and IsCanChangeUnit are the only flags here that default to true. An element must
        /// set them to false to change them.
        /// </summary>
        public static readonly DependencyProperty IsEnableNegativeProperty =
            DependencyProperty.RegisterAttached("IsEnableNegative", typeof(bool), typeof(KeyboardHelper),
               new PropertyMetadata(true));
        public static bool GetIsEnableNegative(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsEnableNegativeProperty);
        }

        public static void SetIsEnableNegative(DependencyObject obj, bool value)
        {
            obj.SetValue(IsEnableNegativeProperty, value);
        }

        public static readonly DependencyProperty IsEnabledExpProperty =
            DependencyProperty.RegisterAttached("IsEnabledExp", typeof(bool), typeof(KeyboardHelper),
               new PropertyMetadata(false));
        public static bool GetIsEnabledExp(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsEnabledExpProperty);
        }

        public static void SetIsEnabledExp(DependencyObject obj, bool value)
        {
            obj.SetValue(IsEnabledExpProperty, value);
        }
        public static readonly DependencyProperty IsCanChangeUnitProperty =
            DependencyProperty.RegisterAttached("IsCanChangeUnit", typeof(bool), typeof(KeyboardHelper),
               new PropertyMetadata(true));
        public static bool GetIsCanChangeUnit(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsCanChangeUnitProperty);
        }

        public static void SetIsCanChangeUnit(DependencyObject obj, bool value)
        {
            obj.SetValue(IsCanChangeUnitProperty, value);
        }

        /// <summary>
        /// Defaults to ValueRangeType.Empty. It is read only by whatever receives the control, not
        /// by the tap handler.
        /// </summary>
        public static readonly DependencyProperty ValueRangeProperty =
            DependencyProperty.RegisterAttached("ValueRange", typeof(ValueRangeType), typeof(KeyboardHelper),
               new PropertyMetadata(ValueRangeType.Empty));
        public static ValueRangeType GetValueRange(DependencyObject obj)
        {
            return (ValueRangeType)obj.GetValue(ValueRangeProperty);
        }

        public static void SetValueRange(DependencyObject obj, ValueRangeType value)
        {
            obj.SetValue(ValueRangeProperty, value);
        }
        /// <summary>
        /// Defaults to NONE (0). Unless an element sets it, that is the value passed to ShowDialog
        /// on every tap.
        /// </summary>
        public static readonly DependencyProperty KeyboardMemoryTypeProperty =
            DependencyProperty.RegisterAttached("KeyboardMemoryType", typeof(KeyboardMemoryType), typeof(KeyboardHelper),
               new PropertyMetadata(KeyboardMemoryType.NONE));
        public static KeyboardMemoryType GetKeyboardMemoryType(DependencyObject obj)
        {
            return (KeyboardMemoryType)obj.GetValue(KeyboardMemoryTypeProperty);
        }

        public static void SetKeyboardMemoryType(DependencyObject obj, KeyboardMemoryType value)
        {
            obj.SetValue(KeyboardMemoryTypeProperty, value);
        }

        /// <summary>
        /// Defaults to NaN. NaN is unequal to every value, itself included, so an unset check must
        /// use double.IsNaN rather than ==.
        /// </summary>
        public static readonly DependencyProperty RangeMaxValueProperty =
            DependencyProperty.RegisterAttached("RangeMaxValue", typeof(Double), typeof(KeyboardHelper),
               new PropertyMetadata(Double.NaN));
        public static double GetRangeMaxValue(DependencyObject obj)
        {
            return (double)obj.GetValue(RangeMaxValueProperty);
        }

        public static void SetRangeMaxValue(DependencyObject obj, double value)
        {
            obj.SetValue(RangeMaxValueProperty, value);
        }
        /// <summary>
        /// Also defaults to NaN, so both range bounds start unset. The same double.IsNaN check
        /// applies to each bound.
        /// </summary>
        public static readonly DependencyProperty RangeMinValueProperty =
            DependencyProperty.RegisterAttached("RangeMinValue", typeof(Double), typeof(KeyboardHelper),
               new PropertyMetadata(Double.NaN));
        public static double GetRangeMinValue(DependencyObject obj)
        {
            return (double)obj.GetValue(RangeMinValueProperty);
        }

        public static void SetRangeMinValue(DependencyObject obj, double value)
        {
            obj.SetValue(RangeMinValueProperty, value);
        }

        /// <summary>
        /// An empty unit string is the default when none is set.
        /// </summary>
        public static readonly DependencyProperty RangeValueUnitProperty =
            DependencyProperty.RegisterAttached("RangeValueUnit", typeof(string), typeof(KeyboardHelper),
               new PropertyMetadata(string.Empty));
        public static string GetRangeValueUnit(DependencyObject obj)
        {
            return (string)obj.GetValue(RangeValueUnitProperty);
        }

        public static void SetRangeValueUnit(DependencyObject obj, string value)
        {
            obj.SetValue(RangeValueUnitProperty, value);
        }

        /// <summary>
        /// 推荐封装
        /// </summary>
        public static readonly DependencyProperty RecommendListProperty =
            DependencyProperty.RegisterAttached("RecommendList", typeof(IEnumerable), typeof(KeyboardHelper));

        /// <summary>
        /// Returns null for elements that never set the list, because the registration supplies no
        /// default.
        /// </summary>
        public static IEnumerable GetRecommendList(DependencyObject obj)
        {
            return (IEnumerable)obj.GetValue(RecommendListProperty);
        }

        public static void SetRecommendList(DependencyObject obj, IEnumerable value)
        {
            obj.SetValue(RecommendListProperty, value);
        }

        /// <summary>
        /// WPF calls this only when the value actually changes, so setting true twice attaches the
        /// handler once. Detaching a handler that was never attached does nothing.
        /// </summary>
        private static void OnAutoShowKeyboardChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Anything that is not a UIElement is ignored without error, since only UIElement
            // exposes PreviewMouseUp.
            UIElement element = d as UIElement;

            if (element != null)
            {
                // The unboxing cast holds because WPF validates the value against the registered
                // bool type before the callback runs.
                bool NewValue = (bool)e.NewValue;

                // WPF runs this callback only when the value changes. Setting true, false, then
                // true again attaches, detaches and re-attaches exactly once each.
                if (NewValue == true)
                {
                    // Preview events tunnel, so this fires even if the text box marks the ordinary
                    // MouseUp as handled.
                    element.PreviewMouseUp += UIElement_MouseUp;
                }
                else
                {
                    // Detaching by the same static method reference removes the one handler added
                    // above.
                    element.PreviewMouseUp -= UIElement_MouseUp;
                }
            }
        }

        /// <summary>
        /// Sender is the element the handler was attached to. Elements that are not a Control are
        /// ignored and show no keyboard.
        /// </summary>
        static void UIElement_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // An element set through SetAutoShowKeyboard is a TextBoxBase, and every TextBoxBase
            // is a Control. So this check only drops elements whose property was set by other
            // means.
            Control control = sender as Control;
            if (control != null)
            {
                // All settings are read at tap time, so changes made after attaching take effect
                // on the next tap.
                KeyboardType keyboardType = GetKeyboardType(control);
                // Read from the control on each tap, with the same timing as the keyboard type
                // above.
                KeyboardMemoryType memoryType = GetKeyboardMemoryType(control);
                // May be null; it is passed through unchanged, and the visualizer must accept
                // null.
                IEnumerable recommendList = GetRecommendList(control);
                // Resolved again on every tap rather than cached. A visualizer registered after
                // the handler was attached is still found on the next tap.
                var visualizer = ServiceLocator.Instance.Resolve<IKeyboardVisualizer>();

                // If the locator yields null, nothing is shown and no error is raised.
                visualizer?.ShowDialog(keyboardType, memoryType, control, recommendList);
            }
        }
    }
}
