/*
 * Gives the library's embedded resources through one ResourceManager, created on first use for the
 * resource base name "TORMETO.Controls.Properties.Resources" in this assembly. HelpMark looks up
 * the "HelpMark" object with the Culture property.
 */
using System.Drawing;
using System.Globalization;
using System.Resources;

namespace TORMETO.Controls.Properties
{
    /// <summary>
    /// このライブラリのリソース（Resources/TORMETO.Controls.Properties.Resources.resources）。
    /// </summary>
    internal static class Resources
    {
        private static ResourceManager s_ResourceManager;

        /// <summary>
        /// リソースマネージャ。
        /// </summary>
        internal static ResourceManager ResourceManager
        {
            get
            {
                if (s_ResourceManager == null)
                {
                    s_ResourceManager = new ResourceManager("TORMETO.Controls.Properties.Resources", typeof(Resources).Assembly);
                }
                return s_ResourceManager;
            }
        }

        /// <summary>
        /// リソースを引くカルチャ。
        /// </summary>
        internal static CultureInfo Culture { get; set; }

        /// <summary>
        /// ヘルプボタンの画像。
        /// </summary>
        internal static Bitmap HelpMark
        {
            // When Culture is null, ResourceManager.GetObject uses the current UI culture. It
            // returns null if no "HelpMark" entry exists, and the cast throws InvalidCastException
            // if the entry is not a Bitmap.
            get { return (Bitmap)ResourceManager.GetObject("HelpMark", Culture); }
        }
    }
}
