namespace TORMETO.Controls
{
    /// <summary>
    /// 一覧から選ぶコントロール（ControlExtensions の列挙値・エンティティの設定と検証に使います）。
    /// </summary>
    public interface ITormetoListControl
    {
        /// <summary>表示状態</summary>
        bool Visible { get; set; }

        /// <summary>データソース</summary>
        object DataSource { get; set; }

        /// <summary>表示するメンバー名</summary>
        string DisplayMember { get; set; }

        /// <summary>値とするメンバー名</summary>
        string ValueMember { get; set; }

        /// <summary>選択位置</summary>
        int SelectedIndex { get; set; }

        /// <summary>選択している値</summary>
        object SelectedValue { get; set; }
    }
}
