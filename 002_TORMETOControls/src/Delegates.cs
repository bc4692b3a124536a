namespace TORMETO.Controls
{
    /// <summary>
    /// キャンセル可能なセルイベントを処理するメソッド
    /// </summary>
    public delegate void CancelCellEventHandler(object sender, CancelCellEventArgs args);

    /// <summary>
    /// セルイベントを処理するメソッド
    /// </summary>
    public delegate void CellEventHandler(object sender, CellEventArgs args);

    /// <summary>
    /// チェック状態変更イベントを処理するメソッド
    /// </summary>
    public delegate void CheckStateChangedEventHandler(object sender, CheckStateChangedEventArgs e);

    /// <summary>
    /// セルデータ要求イベントを処理するメソッド
    /// </summary>
    public delegate void DemandCellDataEventHandler(object sender, DemandCellEventArgs args);

    /// <summary>
    /// セル編集イベントを処理するメソッド
    /// </summary>
    public delegate void EditingCellEventHandler(object sender, EditingCellEventArgs args);

    /// <summary>
    /// ファンクションイベントを処理するメソッド
    /// </summary>
    public delegate void FunctionEventHandler(object sender, FunctionEventArgs e);

    /// <summary>
    /// IME確定イベントを処理するメソッド
    /// </summary>
    public delegate void ImeComposedEventHandler(object sender, ImeComposedEventArgs e);

    /// <summary>
    /// 行入力イベントを処理するメソッド
    /// </summary>
    public delegate void InputRowEventHandler(object sender, InputRowEventArgs args);

    /// <summary>
    /// 行イベントを処理するメソッド
    /// </summary>
    public delegate void RowEventHandler(object sender, RowEventArgs args);
}
