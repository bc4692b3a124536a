/*
 * Holds the mouse wheel scroll setting for the view: either a fixed line count from 1 to 100 or
 * the Windows setting. The static constructor reads the application id once. Read and Save use it
 * to open a common profile, section "TormetoView", entry "MouseWheelScrollLines", which holds
 * either a number or the "System" marker. Without an application id, Read and Save do nothing.
 * Exceptions while reading or saving are swallowed.
 */
using System;
using System.Text;
using System.Windows.Forms;
using TORMETO.BaseFramework;


namespace TORMETO.Controls
{
    /// <summary>
    /// TORMETO DataGridの設定情報
    /// </summary>
    public class TormetoViewConfig
    {
        /// <summary>
        /// Both bounds are inclusive and enforced by the MouseWheelScrollLines setter.
        /// </summary>
        public const int MinMouseWheelScrollLines = 1;
        public const int MaxMouseWheelScrollLines = 100;
        /// <summary>
        /// Written to and recognised in the profile entry to mean that the Windows setting is
        /// followed.
        /// </summary>
        public const string MouseWheelScrollLines_System = "System";

        private int m_MouseWheelScrollLines;

        private const string SectionName = "TormetoView";

        private static string AppId{ get; set; }

        static TormetoViewConfig()
        {
            try
            {
                // If reading fails, the exception is swallowed and AppId stays null, so Read and
                // Save return without doing anything.
                using (ApplicationConfigReader reader = ApplicationConfigReader.FromClient())
                {
                    AppId = reader.AppId;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// マウスホイール１目盛り分のスクロール単位
        /// </summary>
        public TormetoMouseWheelScrollType MouseWheelScrollType
        {
            get
            {
                // SystemInformation.MouseWheelScrollLines is -1 when Windows is set to scroll a
                // whole screen per notch. That is reported as page scrolling.
                if (UseSystemMouseWheelScrollLines
                    && SystemInformation.MouseWheelScrollLines == -1)
                {
                    return TormetoMouseWheelScrollType.Page;
                }
                else
                {
                    return TormetoMouseWheelScrollType.Lines;
                }
            }
        }

        /// <summary>
        /// １目盛りにつき何行分スクロールするか
        /// </summary>
        public int MouseWheelScrollLines
        {
            get
            {
                if (UseSystemMouseWheelScrollLines)
                {
                    // In system mode this returns the Windows value, which can be -1 and is not
                    // checked against 1 to 100. The stored count is kept for when system mode is
                    // off.
                    return SystemInformation.MouseWheelScrollLines;
                }
                else
                {
                    return m_MouseWheelScrollLines;
                }
            }
            set
            {
                // Validated and stored even while system mode is on.
                if (value < MinMouseWheelScrollLines || MaxMouseWheelScrollLines < value)
                {
                    throw new TormetoArgumentException();
                }

                m_MouseWheelScrollLines = value;
            }
        }

        /// <summary>
        /// Windowsのマウス設定にならう
        /// </summary>
        public bool UseSystemMouseWheelScrollLines
        {
            get;
            set;
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public TormetoViewConfig()
        {
            // Goes through the setter; system mode starts off, so the count of 4 is in effect.
            MouseWheelScrollLines = 4;        // 標準的なスクロール幅
        }

        /// <summary>
        /// 外部ファイルの設定を読み込む
        /// </summary>
        public void Read()
        {
            if (String.IsNullOrEmpty(AppId))
            {
                return;
            }
            
            try
            {
                using (ProfileSettings settings = ProfileSettings.CreateCommonProfile(AppId))
                {
                    ProfileSection section = settings.Sections[SectionName];

                    // The entry is trimmed before comparison. Read only switches system mode on; a
                    // numeric entry leaves the flag as it was.
                    if (section.Entries["MouseWheelScrollLines"].GetString().Trim() == MouseWheelScrollLines_System)
                    {
                        UseSystemMouseWheelScrollLines = true;
                    }
                    else
                    {
                        // The current count is passed as the fallback to GetInt. An out-of-range
                        // number throws in the setter, which the catch below swallows, leaving the
                        // previous count.
                        MouseWheelScrollLines = section.Entries["MouseWheelScrollLines"].GetInt(MouseWheelScrollLines);
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// 外部ファイルに設定を保存する
        /// </summary>
        public void Save()
        {
            if (String.IsNullOrEmpty(AppId))
            {
                return;
            }
            
            try
            {
                using (ProfileSettings settings = ProfileSettings.CreateCommonProfile(AppId))
                {
                    // When the system setting is in use, the "System" marker is written back
                    // instead of a count.
                    if (UseSystemMouseWheelScrollLines)
                    {
                        settings.Sections[SectionName].Entries["MouseWheelScrollLines"].SetString(MouseWheelScrollLines_System);
                    }
                    else
                    {
                        // The stored count is written, not the Windows value.
                        settings.Sections[SectionName].Entries["MouseWheelScrollLines"].SetInt(MouseWheelScrollLines);
                    }
                    // Changes reach the profile only through this explicit save.
                    settings.Save();
                }
            }
            catch
            {
            }
        }
    }
}
