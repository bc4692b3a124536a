using System;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>貸借区分です。</summary>
    public enum DrCrMode
    {
        #region 値

        None = 0,
        Dr = 1,
        Cr = 2,
        Both = 3,
        BorrowingTransaction = 5,
        Contrary = 6,
        Deposit = 7,
        /// <summary>Cr の別名。名前を引く二分探索が値 1 と 2 に DrScale と CrScale を返すのはこの名前もあるときなので、残しています。</summary>
        InExcess = Cr,
        KashiKariWasu = 10,
        Lending = 11,
        LendingTransaction = 12,

        #endregion

        #region 別名

        /// <summary>None の別名。値 0 の名前 (ToString、Enum.GetName) は NotSet で、勘定科目と会社の操作ログの明細 (BEOperationLog.SetDetailsByEntity) に出ます。</summary>
        NotSet = None,
        /// <summary>Dr の別名。値 1 の名前は DrScale で、勘定科目と会社の操作ログの明細に出ます。</summary>
        DrScale = Dr,
        /// <summary>Cr の別名。名前を引く二分探索が値 2 に CrScale を返すのはこの名前もあるときなので、残しています。</summary>
        Credit = Cr,
        /// <summary>Cr の別名。値 2 の名前は CrScale で、勘定科目と会社の操作ログの明細に出ます。</summary>
        CrScale = Cr,

        #endregion
    }
}
