/*
 * Supplies the structure and constants for driving a list view's header control through window
 * messages. HeaderItem lists its fields in the order of the Win32 HDITEM structure, and the enums
 * give mask bits, column format bits and message numbers.
 */
using System;

namespace TORMETO.Controls
{
    /// <summary>
    /// ヘッダー項目の情報
    /// </summary>
    internal struct HeaderItem
    {
        public HeaderItemMask Mask;
        public int CXY;
        public string Text;
        public IntPtr Bitmap;
        public int TextMax;
        public ListViewColumnFormat Format;
        public int LParam;
        public int ImageIndex;
        public int OrderIndex;
        public uint Type;
        public IntPtr Filter;
        public uint State;
    }

    /// <summary>
    /// ヘッダー項目の有効なメンバー
    /// </summary>
    [Flags]
    internal enum HeaderItemMask : int
    {
        /// <summary>
        /// Width and Height share the value 1, so the two names are interchangeable.
        /// </summary>
        Width = 1,
        Height = 1,
        Text = 2,
        Format = 4,
        LParam = 8,
        Bitmap = 16,
        Image = 32,
        DISetItem = 64,
        Order = 128,
        Filter = 256,
        State = 512,
    }

    /// <summary>
    /// ヘッダーのメッセージ
    /// </summary>
    internal enum HeaderMessage : int
    {
        First = 4608,
        GetItemA = 4611,
        GetItemW = 4619,
        /// <summary>
        /// GetItem and SetItem equal the W forms: GetItemW is First plus 11, and SetItemW is First
        /// plus 12.
        /// </summary>
        GetItem = 4619,
        SetItemA = 4612,
        SetItemW = 4620,
        SetItem = 4620,
    }

    /// <summary>
    /// リストビューの列の書式
    /// </summary>
    [Flags]
    internal enum ListViewColumnFormat : int
    {
        Left = 0,
        Right = 1,
        Center = 2,
        /// <summary>
        /// JustifyMark, 3, is Right | Center and so covers both alignment bits.
        /// </summary>
        JustifyMark = 3,
        RightToLeftReading = 4,
        Bitmap = 8192,
        String = 16384,
        OwnerDraw = 32768,
        Image = 2048,
        BitmapOnRight = 4096,
        SortUp = 1024,
        SortDown = 512,
        DefaultOrder = SortDown,
        CheckBox = 64,
        Checked = 128,
        FixedWidth = 256,
        SplitButton = 16777216,
    }

    /// <summary>
    /// リストビューのメッセージ
    /// </summary>
    internal enum ListViewMessage : int
    {
        First = 4096,
        SetSelectedColumn = 4236,
        GetSelectedColumn = 4270,
        /// <summary>
        /// GetHeader is First plus 31.
        /// </summary>
        GetHeader = 4127,
    }
}
