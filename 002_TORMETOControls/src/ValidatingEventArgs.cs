namespace TORMETO.Controls
{
    /// <summary>
    /// バリデーション用・イベント引数
    /// </summary>
    public class ValidatingEventArgs : System.ComponentModel.CancelEventArgs
    {
        /// <summary>
        /// バリデーションを起動したもとのメソッドを取得する
        /// </summary>
        public ValidatingTrigger Trigger { get; private set; }

        /// <summary>
        /// イベント引数を生成する
        /// </summary>
        /// <param name="trigger">バリデーションを起動したもとのメソッド</param>
        internal ValidatingEventArgs(ValidatingTrigger trigger)
        {
            // The trigger is fixed once the object is built, so handlers can read it but never
            // change it.
            this.Trigger = trigger;
        }

    }
}
