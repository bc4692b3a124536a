using System;
using System.Windows.Forms;

namespace TORMETO.Controls
{
    /// <summary>
    /// ツールチップ表示方法
    /// </summary>
    [Flags]
    public enum ValueTipType
    {
        /// <summary>
        /// ツールチップを表示しない
        /// </summary>  
        None = 0,
        /// <summary>
        /// マウスのHover動作でツールチップを表示
        /// </summary>        
        Hover = 1,
        /// <summary>
        /// マウスのClick動作でツールチップを表示
        /// </summary>        
        Click = 2,
    }
}
