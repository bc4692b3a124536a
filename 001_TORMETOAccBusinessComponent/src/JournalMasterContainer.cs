using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 仕訳の処理で読み込んだマスタを保持し、呼び出し間で引き継ぐコンテナです。
    /// </summary>
    public class JournalMasterContainer : IInputSlipRefMasterContainer
    {
        #region プロパティ

        /// <summary>会社情報</summary>
        public BEXComp XComp { get; set; }

        /// <summary>入力者（ログオン中の領域ユーザー）</summary>
        public BEAreaUser InputUser { get; set; }

        /// <summary>領域ユーザーのリスト</summary>
        public List<BEAreaUser> AreaUserList { get; set; }

        /// <summary>共通部門</summary>
        public BEBu CommonBu { get; set; }

        /// <summary>諸口科目</summary>
        public BEKmk Shokuchi { get; set; }

        /// <summary>仮払消費税科目</summary>
        public BEKmk KaribaraiZeiKmk { get; set; }

        /// <summary>仮受消費税科目</summary>
        public BEKmk KariukeZeiKmk { get; set; }

        /// <summary>勘定科目（IDがキー）</summary>
        public Dictionary<int, BEKmk> KmkDict { get; set; } = new Dictionary<int, BEKmk>();

        /// <summary>補助科目（IDがキー）</summary>
        public Dictionary<int, BEHojoSimple> HojoDict { get; set; } = new Dictionary<int, BEHojoSimple>();

        /// <summary>消費税区分（IDがキー）</summary>
        public Dictionary<int, BETaxClass> TaxClassDict { get; set; } = new Dictionary<int, BETaxClass>();

        /// <summary>資金科目リスト</summary>
        public List<BEFundTradeKmk> CFFundTradeKmkList { get; set; }

        /// <summary>金融勘定科目IDリスト</summary>
        public List<int> FNFundTradeKmkList { get; set; }

        /// <summary>マスタロックリスト</summary>
        public List<BEMasterLock> MasterLockList { get; set; }

        #endregion
    }
}
