using System;

namespace TORMETO.Controls
{
    /// <summary>
    /// 許可する色
    /// </summary>
    [Flags]
    public enum AllowColorFlags : int
    {
        /// <summary>
        /// All sets bits 0 to 15, a superset of the named colours in bits 0 to 8. A value equals
        /// All only when all 16 bits are set, not when every named colour is.
        /// </summary>
        All = 65535,
        None = 0,
        Black = 1,
        Blue = 2,
        GreenYellow = 4,
        Aqua = 8,
        Red = 16,
        Pink = 32,
        Yellow = 64,
        Brown = 128,
        Purple = 256,
    }

    /// <summary>
    /// 入力を許可する文字種
    /// </summary>
    [Flags]
    public enum AllowTextFlags : int
    {
        /// <summary>
        /// All sets bits 0 to 15, but the named flags end at 2048. OR-ing every named flag gives
        /// 4095, which is not All.
        /// </summary>
        All = 65535,
        None = 0,
        Number = 1,
        LowerLetter = 2,
        UpperLetter = 4,
        Space = 8,
        Asterisk = 16,
        Operator = 32,
        Hankaku = 64,
        Zenkaku = 128,
        Hiragana = 256,
        Katakana = 512,
        EDI = 1024,
        ZENGINKYO = 2048,
    }

    /// <summary>
    /// 領域の枠線のスタイル
    /// </summary>
    public enum AreaBorderStyle : int
    {
        None = 0,
        Shadow = 1,
        FixedSingle = 2,
    }

    /// <summary>
    /// 電卓のスタイル
    /// </summary>
    public enum CalculatorStyle : int
    {
        Standard = 0,
        Simple = 1,
    }

    /// <summary>
    /// カレンダーの暦のスタイル
    /// </summary>
    public enum CalendarStyle : int
    {
        Seireki = 0,
        Wareki = 1,
    }

    /// <summary>
    /// カテゴリ内でクリックされた箇所
    /// </summary>
    public enum CategoryClickControl : int
    {
        Folder = 0,
        Item = 1,
        ScrollUp = 2,
        ScrollDown = 3,
        Anywhere = 4,
    }

    /// <summary>
    /// セルのアンカー
    /// </summary>
    [Flags]
    public enum CellAnchorStyles : int
    {
        None = 0,
        Left = 1,
        Right = 2,
        /// <summary>
        /// Both is Left | Right.
        /// </summary>
        Both = 3,
    }

    /// <summary>
    /// セルの枠線を引く辺
    /// </summary>
    [Flags]
    public enum CellBorderSide : int
    {
        None = 0,
        Top = 1,
        Bottom = 2,
        Left = 4,
        Right = 8,
        /// <summary>
        /// All is Top | Bottom | Left | Right (1 + 2 + 4 + 8).
        /// </summary>
        All = 15,
    }

    /// <summary>
    /// セルの枠線のスタイル
    /// </summary>
    public enum CellBorderStyle : int
    {
        None = 0,
        Dotted = 1,
        Dashed = 2,
        Solid = 3,
        Inset = 4,
        Outset = 5,
        /// <summary>
        /// This enum has no Flags attribute. DoubleLines sits at bit 16, apart from the 0 to 5
        /// styles.
        /// </summary>
        DoubleLines = 65536,
        tormetoGrouped = 131072,
    }

    /// <summary>
    /// セルの種類
    /// </summary>
    public enum CellType : int
    {
        FixText = 0,
        Text = 1,
        Number = 2,
        Money = 3,
        ItemSelect = 4,
        ItemSelectOrInput = 5,
        Date = 6,
        Time = 7,
        Boolean = 8,
        Image = 9,
        Term = 10,
        Button = 11,
        Label = FixText,
    }

    /// <summary>
    /// コードセットのテキスト配置
    /// </summary>
    public enum CodeSetTextAlignment : int
    {
        Left = 0,
        Center = 1,
        Right = 2,
        Distribute = 3,
    }

    /// <summary>
    /// コマンドアイテムの種類
    /// </summary>
    public enum CommandItemType : int
    {
        None = 0,
        Copy = 1,
        Cut = 2,
        Paste = 3,
        Refer = 4,
        HelpContents = 5,
        HelpSearch = 6,
        HelpKeyword = 7,
    }

    /// <summary>
    /// クリック時のチェック動作
    /// </summary>
    public enum CustomCheckOnClickMode : int
    {
        Standard = 0,
        Hybrid = 1,
    }

    /// <summary>
    /// データバインドの方向
    /// </summary>
    public enum DataBindingDirection : int
    {
        ControlToEntity = 0,
        EntityToControl = 1,
    }

    /// <summary>
    /// 日付の表示スタイル
    /// </summary>
    public enum DateDisplayStyle : int
    {
        YearMonthDay = 0,
        YearMonth = 1,
        MonthDay = 2,
        Month = 3,
        Year = 4,
        JapaneseEra = YearMonthDay,
    }

    /// <summary>
    /// 日付の項目
    /// </summary>
    public enum DateItemType : int
    {
        Gengo = 0,
        Year = 1,
        Month = 2,
        Day = 3,
        First = 4,
        Last = 5,
        /// <summary>
        /// None is 6, not 0, so an unset DateItemType field reads as Gengo.
        /// </summary>
        None = 6,
    }

    /// <summary>
    /// 無効時の表示スタイル
    /// </summary>
    [Flags]
    public enum DisabledViewStyle : int
    {
        None = 0,
        TableGrayout = 1,
        RowGrayout = 2,
        RowCellGrayout = 4,
        /// <summary>
        /// Default is TableGrayout | RowGrayout | RowCellGrayout.
        /// </summary>
        Default = 7,
        Control = TableGrayout,
        Row = RowGrayout,
        RowCell = RowCellGrayout,
    }

    /// <summary>
    /// テーブルに入った要因
    /// </summary>
    public enum EnterTableCause : int
    {
        MouseClick = 0,
        SelectMethod = 1,
    }

    /// <summary>
    /// 説明文の配置
    /// </summary>
    public enum ExplanatoryPlaceType : int
    {
        None = 0,
        Top = 1,
        Bottm = 2,
        Left = 3,
        Right = 4,
    }

    /// <summary>
    /// 範囲指定コードセットの有効な側
    /// </summary>
    public enum FromToCodeSetEnable : int
    {
        Both = 0,
        From = 1,
        To = 2,
    }

    /// <summary>
    /// ファンクションキーの修飾キー
    /// </summary>
    public enum FunctionModifierKeys : int
    {
        None = 0,
        /// <summary>
        /// These values equal Keys.Shift, Keys.Control and Keys.Alt in Windows Forms, so a cast
        /// between the two types keeps the modifier. There is no Flags attribute, so combinations
        /// have no named value.
        /// </summary>
        Shift = 65536,
        Control = 131072,
        Alt = 262144,
    }

    /// <summary>
    /// フセンコンボボックスの項目の種類
    /// </summary>
    public enum FusenComboBoxItemType : int
    {
        Normal = 0,
        NoSpecified = 1,
        NoFusen = 2,
    }

    /// <summary>
    /// グラデーションの有効状態
    /// </summary>
    public enum GradientEnabled : int
    {
        /// <summary>
        /// None is the zero default and is distinct from Off.
        /// </summary>
        None = 0,
        Off = 1,
        On = 2,
    }

    /// <summary>
    /// グラフの色の種類
    /// </summary>
    public enum GraphColorType : int
    {
        Color = 0,
        Monochrome = 1,
        Colorful = Color,
    }

    /// <summary>
    /// グラフ画像の種類
    /// </summary>
    public enum GraphImageType : int
    {
        Main = 0,
        Print = 1,
    }

    /// <summary>
    /// 入力の移動方向
    /// </summary>
    public enum InputDirection : int
    {
        Right = 0,
        Bottom = 1,
    }

    /// <summary>
    /// 項目選択の方式
    /// </summary>
    public enum ItemSelectMode : int
    {
        ComboBox = 0,
        MultiRadioButton = 1,
        MultiComboBox = 2,
    }

    /// <summary>
    /// ラベルのグラデーション
    /// </summary>
    [Serializable]
    public enum LabelGradientMode : int
    {
        None = 0,
        HorizontalDarkToLight = 1,
        HorizontalLightToDark = 2,
        VerticalDarkToLight = 3,
        VerticalLightToDark = 4,
        Off = None,
    }

#if false // TormetoStateLabel の LabelStateType（Controls.cs）と同じ定義の重複
    /// <summary>
    /// 状態ラベルの種類
    /// </summary>
    public enum LabelStateType : int
    {
        None = 0,
        New = 1,
        Modify = 2,
        Refer = 3,
        Approve = 4,
    }
#endif

    /// <summary>
    /// 折れ線グラフの点の種類
    /// </summary>
    public enum LinePointType : int
    {
        None = 0,
        Small = 1,
        Big = 2,
    }

    /// <summary>
    /// パス入力の方式
    /// </summary>
    public enum PathInputMode : int
    {
        FileSave = 0,
        FileOpen = 1,
        FolderSelect = 2,
    }

    /// <summary>
    /// マウスホイールのスクロール単位
    /// </summary>
    public enum TormetoMouseWheelScrollType : int
    {
        Lines = 0,
        Page = 1,
    }

    /// <summary>
    /// 範囲入力の対象
    /// </summary>
    public enum RangeInputTarget : int
    {
        Both = 0,
        From = 1,
        To = 2,
    }

    /// <summary>
    /// サイズ変更の対象
    /// </summary>
    public enum ResizedTarget : int
    {
        None = 0,
        Cell = 1,
        Column = 2,
    }

    /// <summary>
    /// スクロール変更の種類
    /// </summary>
    public enum ScrollChangeType : int
    {
        Small = 0,
        Large = 1,
        MouseWheel = 2,
        Max = 3,
        LargeChange = Large,
        Drag = 4,
    }

    /// <summary>
    /// 検索ボックスの状態
    /// </summary>
    public enum SearchBoxMode : int
    {
        /// <summary>
        /// None is the zero default and is distinct from Standby.
        /// </summary>
        None = 0,
        Standby = 1,
        Searching = 2,
    }

    /// <summary>
    /// 高さの縮小方式
    /// </summary>
    public enum ShrinkHeightMode : int
    {
        None = 0,
        Height = 1,
        HeightAndMargin = 2,
    }

    /// <summary>
    /// 文字列の拡張配置
    /// </summary>
    public enum StringAlignmentEx : int
    {
        None = 0,
        Distribute = 1,
        DistributeWithoutKeyword = 2,
        DistributeCustom = 3,
        Default = None,
    }

    /// <summary>
    /// テーブル行の状態
    /// </summary>
    public enum TableRowState : int
    {
        Insert = 0,
        Update = 1,
    }

    /// <summary>
    /// 対象の軸
    /// </summary>
    public enum TargetAxisType : int
    {
        Primary = 0,
        Secondary = 1,
    }

    /// <summary>
    /// 期間の配置
    /// </summary>
    public enum TermAlignment : int
    {
        Left = 0,
        Right = 1,
    }

    /// <summary>
    /// 期間の表示スタイル
    /// </summary>
    public enum TermDisplayStyle : int
    {
        YearMonth = 0,
        Year = 1,
    }

    /// <summary>
    /// ツールチップの表示方法
    /// </summary>
    public enum ToolTipBehaviour : int
    {
        AlwaysPopup = 0,
        PopupOnlyBeyond = 1,
    }

    /// <summary>
    /// 検証の要因
    /// </summary>
    public enum ValidatingCause : int
    {
        DialogKey = 0,
        MouseClick = 1,
        TableLeave = 2,
        RowInsert = 3,
        Reference = 4,
        ClientCall = 5,
        ScrollOut = 6,
        /// <summary>
        /// Unknown is last, not zero, so an unset field reads as DialogKey.
        /// </summary>
        Unknown = 7,
    }

    /// <summary>
    /// 検証のきっかけ
    /// </summary>
    public enum ValidatingTrigger : int
    {
        MoveByKeyboard = 0,
        MoveByMouse = 1,
        /// <summary>
        /// Unknown is last, not zero, so an unset field reads as MoveByKeyboard.
        /// </summary>
        Unknown = 2,
    }
}
