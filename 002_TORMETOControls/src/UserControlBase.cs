using System.Windows.Forms;

namespace TORMETO.Controls
{
    /// <summary>
    /// TORMETO のユーザーコントロールの基本クラス。
    /// </summary>
    public class UserControlBase : UserControl
    {
    }
}
