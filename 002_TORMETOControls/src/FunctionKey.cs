/*
 * Gives F1 to F12 the same numeric values as Keys, so a FunctionKey and a Keys value cast to each
 * other directly.
 */
using System.Windows.Forms;

namespace TORMETO.Controls
{
    /// <summary>
    /// ファンクションキー。値は対応する <see cref="Keys"/> のキーコードと同じです。
    /// </summary>
    public enum FunctionKey : int
    {
        /// <summary>
        /// For example, (Keys)FunctionKey.F5 equals Keys.F5, with no lookup table needed.
        /// </summary>
        F1 = Keys.F1,
        F2 = Keys.F2,
        F3 = Keys.F3,
        F4 = Keys.F4,
        F5 = Keys.F5,
        F6 = Keys.F6,
        F7 = Keys.F7,
        F8 = Keys.F8,
        F9 = Keys.F9,
        F10 = Keys.F10,
        F11 = Keys.F11,
        F12 = Keys.F12,
    }
}
