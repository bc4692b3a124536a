namespace TORMETO.BaseFramework.BusinessComponent
{
    /// <summary>
    /// メソッドコンテキストに対する制約です。
    /// 業務制約は SetConstraintError でエラーを設定し、例外制約は例外を投げます。
    /// </summary>
    public interface IBusinessConstraint
    {
        /// <summary>
        /// 制約をチェックします。
        /// </summary>
        /// <param name="methodContext">メソッドコンテキスト</param>
        void Check(BCMethodContext methodContext);
    }
}
