namespace TORMETO.BaseFramework.BusinessComponent
{
    /// <summary>
    /// 排他処理 (プログラム単位のロック) のビジネスコンポーネントです。
    /// </summary>
    public interface IBCExclusiveProcess
    {
        /// <summary>プログラムをロックします。</summary>
        BIExclusiveProcessResult Lock_Internal(BEExclusiveProcess process, bool writeLog);

        /// <summary>ロックを解除します。</summary>
        BusinessResult Unlock_Internal(int id, bool writeLog);
    }
}
