namespace TORMETO.BaseFramework
{
    /// <summary>
    /// コンポーネントを作成するファクトリーの基本クラスです。
    /// ContextBoundObject のコンポーネントは new の時点でプロキシになります。
    /// </summary>
    public abstract class DAFactoryBase
    {
        #region メソッド

        /// <summary>
        /// コンポーネントを作成し、インターフェイスとして返します。
        /// </summary>
        /// <typeparam name="TInterface">インターフェイス</typeparam>
        /// <typeparam name="TClass">実装クラス</typeparam>
        /// <returns>作成したコンポーネント</returns>
        protected TInterface CreateInstance<TInterface, TClass>()
            where TClass : TInterface, new()
        {
            return new TClass();
        }

        #endregion
    }
}
