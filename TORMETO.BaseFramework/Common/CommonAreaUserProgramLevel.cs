namespace TORMETO.BaseFramework
{
    /// <summary>
    /// 領域ユーザーの承認の権限 (BECommonAreaUser.ProgramLevel) の値です。
    /// </summary>
    public static class CommonAreaUserProgramLevel
    {
        /// <summary>承認の権限なし</summary>
        public const short ApprovalNone = 0;
    }
}
