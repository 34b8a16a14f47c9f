/*
 * Plays short interface sounds from mp3 files kept in an Audios folder beside the executing
 * assembly. Setting the KeyTone attached property to Enabled on an element hooks its
 * PreviewMouseUp event, and each mouse release then plays the key tone if the global
 * IsEnableKeyTone switch is on and more than 50 ms have passed since the last accepted click.
 * Named Play methods all route through Play, which opens the file on one shared WPF MediaPlayer on
 * the application dispatcher. A second NAudio route keeps one cached AudioFileReader per file and
 * one WaveOut. All state is static and shared by every caller.
 */
using NAudio.Wave;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Selbera.Log;

namespace PrinoTo.MaterialDesignThemesBase
{
    /// <summary>
    /// None is the default value; only Enabled attaches the click handler, while None and Disabled
    /// both detach it.
    /// </summary>
    public enum KeyToneStatus
    {
        None = 0,
        Enabled = 1,
        Disabled = 2,
    }

    public class SoundHelper
    {
        /// <summary>
        /// Subscribes to the shared player's failure event so that a failed open swaps in a fresh
        /// MediaPlayer.
        /// </summary>
        private SoundHelper()
        {
            media.MediaFailed += OnMediaFailed;
        }

        private void OnMediaFailed(object sender, ExceptionEventArgs e)
        {
            ResetMediaPlayer();
        }

        /// <summary>
        /// 按键音
        /// </summary>
        public static bool IsEnableKeyTone { get; set; }

        /// <summary>
        /// 提示音
        /// </summary>
        public static bool IsEnablePromptTone { get; set; }

        /// <summary>
        /// The default is None, and every change goes through OnKeyToneChanged, so setting this
        /// property in XAML is enough to wire an element's click sound.
        /// </summary>
        public static readonly DependencyProperty KeyToneProperty =
            DependencyProperty.RegisterAttached("KeyTone", typeof(KeyToneStatus), typeof(SoundHelper),
            new FrameworkPropertyMetadata(KeyToneStatus.None, OnKeyToneChanged));

        public static KeyToneStatus GetKeyTone(DependencyObject d)
        {
            return (KeyToneStatus)d.GetValue(KeyToneProperty);
        }

        public static void SetKeyTone(DependencyObject d, KeyToneStatus value)
        {
            d.SetValue(KeyToneProperty, value);
        }

        /// <summary>
        /// An empty string means the path has not been computed yet; the first read of AppBinPath
        /// fills it with the directory of the executing assembly.
        /// </summary>
        private static string _AppBinPath = "";

        public static string AppBinPath
        {
            get
            {
                if (_AppBinPath == "")
                {
                    string binpath = Assembly.GetExecutingAssembly().Location;
                    _AppBinPath = Path.GetDirectoryName(binpath);
                }
                return _AppBinPath;
            }
        }

        /// <summary>
        /// The value ends with a backslash, and Path.Combine appends a file name to it, e.g. the
        /// bin folder plus "\Audios\keytune.mp3".
        /// </summary>
        public static string SystemAudioPath => AppBinPath + "\\Audios\\";

        /// <summary>
        /// 系统消息--按键音
        /// </summary>
        private static string AudioOfKeyTune => Path.Combine(SystemAudioPath, $"keytune.mp3");
        /// <summary>
        /// 系统消息--提示音
        /// </summary>
        private static string AudioOfPrompt => Path.Combine(SystemAudioPath, $"prompt.mp3");
        /// <summary>
        /// 系统消息--设备上线提示音
        /// </summary>
        private static string AudioOfDeviceOnline => Path.Combine(SystemAudioPath, $"deviceOnline.mp3");
        /// <summary>
        /// 系统消息--错误消息提示
        /// </summary>
        private static string AudioOfError => Path.Combine(SystemAudioPath, $"error.mp3");
        /// <summary>
        /// 系统消息--相机（拍照）提示音
        /// </summary>
        private static string AudioOfCamera => Path.Combine(SystemAudioPath, $"camera.mp3");
        /// <summary>
        /// 系统消息--截图提示音
        /// </summary>
        private static string AudioOfScreenShot => Path.Combine(SystemAudioPath, $"screenshot.mp3");
        /// <summary>
        /// 弹窗消息--提示音
        /// </summary>
        private static string AudioOfShowDialog => Path.Combine(SystemAudioPath, $"showdialog.mp3");
        /// <summary>
        /// 弹窗消息--警报音
        /// </summary>
        private static string AudioOfAlarm => Path.Combine(SystemAudioPath, $"alarm.mp3");

        /// <summary>
        /// Targets that are not a UIElement are ignored. WPF runs this callback only when the value
        /// actually changes, so assigning Enabled twice does not add the handler twice.
        /// </summary>
        private static void OnKeyToneChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            UIElement element = d as UIElement;
            if (element != null)
            {
                KeyToneStatus status = (KeyToneStatus)e.NewValue;
                if (status == KeyToneStatus.Enabled)
                {
                    element.PreviewMouseUp += UIElement_MouseUp;
                }
                else
                {
                    element.PreviewMouseUp -= UIElement_MouseUp;
                    element.RemoveHandler(UIElement.PreviewMouseUpEvent, (MouseButtonEventHandler)UIElement_MouseUp);
                }
            }
        }

        /// <summary>
        /// A single timestamp is shared by all elements. It starts at DateTime.MinValue, so the
        /// first click always passes the 50 ms check.
        /// </summary>
        static DateTime lastSendTime;
        /// <summary>
        /// Keyed by the full file path, so each file gets one reader that stays open between plays.
        /// </summary>
        static Dictionary<string, AudioFileReader> cacheAudioFiles = new Dictionary<string, AudioFileReader>();
        static WaveOut wavePlayer = new WaveOut();
        static void UIElement_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // Clicks 30 ms apart skip the second one, while clicks 80 ms apart play both. The
            // timestamp is updated before the enable checks, so a click that plays nothing still
            // restarts the 50 ms window.
            var elapsed = new TimeSpan(DateTime.Now.Ticks - lastSendTime.Ticks);
            var ms = elapsed.TotalMilliseconds;
            if (ms > 50) //防止按一次发送两次消息
            {
                lastSendTime = DateTime.Now;

                if (IsEnableKeyTone == false)
                    return;

                if (sender is not UIElement element)
                    return;

                var status = (KeyToneStatus)element.GetValue(KeyToneProperty);
                if (status == KeyToneStatus.Enabled)
                {
                    PlayKeyTone();
                }
            }
        }

        /// <summary>
        /// Starts a fresh 50 ms window, so a mouse release within 50 ms of this call plays no key
        /// tone.
        /// </summary>
        public static void ResetLastClickTime()
        {
            lastSendTime = DateTime.Now;
        }

        static MediaPlayer media = new MediaPlayer();
        /// <summary>
        /// Later Play calls use the new instance.
        /// </summary>
        public static void ResetMediaPlayer()
        {
            media = new MediaPlayer();
        }

        public static void PlayErrorAudio()
        {
            Play(AudioOfError);
        }
        public static void PlayPrompt()
        {
            Play(AudioOfPrompt);
        }
        public static void PlayCamera()
        {
            Play(AudioOfCamera);
        }
        public static void PlayScreenShot()
        {
            Play(AudioOfScreenShot);
        }
        public static void PlayDeviceOnline()
        {
            Play(AudioOfDeviceOnline);
        }
        /// <summary>
        /// 弹窗--
        /// </summary>
        public static void PlayShowDialog()
        {
            Play(AudioOfShowDialog);
        }
        /// <summary>
        /// 弹窗--报警
        /// </summary>
        public static void PlayShowAlarm()
        {
            Play(AudioOfAlarm);
        }
        /// <summary>
        /// 按键音
        /// </summary>
        public static void PlayKeyTone()
        {
            Play(AudioOfKeyTune);
        }


        /// <summary>
        /// Gated only by IsEnablePromptTone, including for the key tone. Init binds the player to
        /// the cached reader, and Position is rewound to 0 so a repeated sound starts from the
        /// beginning.
        /// </summary>
        private static void PlayByNAudio(string file)
        {
            if (IsEnablePromptTone == false)
                return;
            if (cacheAudioFiles.ContainsKey(file) == false)
            {
                cacheAudioFiles.Add(file, new AudioFileReader(file));
            }
            try
            {
                wavePlayer.Init(cacheAudioFiles[file]);
                cacheAudioFiles[file].Position = 0;
                wavePlayer.Play();
            }
            catch (NAudio.MmException)
            {
                // The reader is disposed and recreated, then playback is retried once; a second
                // failure is only logged.
                try
                {
                    //被其他程序占用了，重新初始化，否则无法播放
                    cacheAudioFiles[file].Dispose();
                    cacheAudioFiles[file] = new AudioFileReader(file);

                    wavePlayer.Init(cacheAudioFiles[file]);
                    cacheAudioFiles[file].Position = 0;
                    wavePlayer.Play();
                }
                catch (Exception ex2)
                {
                    LogHelper.Exception(ex2);
                }
            }
            catch (Exception ex)
            {
                LogHelper.Exception(ex);
            }
        }
        /// <summary>
        /// The key tone skips the IsEnablePromptTone check, because its own gate is IsEnableKeyTone
        /// in the click handler. The file must be an absolute path for UriKind.Absolute.
        /// </summary>
        private static void Play(string file)
        {
            if (IsEnablePromptTone == false && file != AudioOfKeyTune)
                return;
            try
            {
                // Invoke runs the lambda synchronously on the UI thread, so callers on background
                // threads can play sounds too.
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    media.Open(new Uri(file, UriKind.Absolute));
                    media.Play();
                }));
            }
            catch (Exception ex)
            {
                // Any failure replaces the shared player and logs the error, so the next call
                // starts from a clean MediaPlayer.
                ResetMediaPlayer();
                LogHelper.Exception(ex);
            }
        }
    }
}
