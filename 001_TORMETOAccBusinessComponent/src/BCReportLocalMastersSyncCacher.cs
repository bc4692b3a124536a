using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 共通帳票用のローカルマスタ再キャッシュを行うクラスです。
    /// </summary>
    class BCReportLocalMastersSyncCacher
    {
        #region"メンバ変数"

        /// <summary>
        /// Callers fill this list through SyncCachers before calling SyncCacheLocalMasters. Its
        /// order sets the order in which the masters are refreshed.
        /// </summary>
        private List<LocalMasterSyncCacher> m_SyncCachers = new List<LocalMasterSyncCacher>();
        /// <summary>
        /// Holds only the details of a failed refresh. A later successful run does not clear them,
        /// because the same instance is kept for the life of this object.
        /// </summary>
        private BusinessResult m_Result = new BusinessResult();

        #endregion"メンバ変数"

        #region"コンストラクタ"

        /// <summary>
        /// BCReportLocalMastersSyncCacherのデフォルトコンストラクタです。
        /// </summary>
        public BCReportLocalMastersSyncCacher()
        {
        }

        #endregion ("コンストラクタ")

        #region"プロパティ"

        /// <summary>
        /// キャッシング対象を定義したリストを取得するアクセサです。  
        /// </summary>
        public List<LocalMasterSyncCacher> SyncCachers
        {
            // The live list is returned, not a copy, so adding or removing items here changes what
            // SyncCacheLocalMasters will process.
            get{return m_SyncCachers;}
            set{m_SyncCachers = value;}
        }

        /// <summary>
        /// 処理結果を取得するアクセサです。
        /// </summary>
        public BusinessResult Result
        {
            get{return m_Result;}
        }
        #endregion"プロパティ"

        #region"メソッド"

        /// <summary>
        /// ローカルマスタをキャッシングします。
        /// </summary>
        /// <returns>すべて成功した場合はtrue</returns>
        public bool SyncCacheLocalMasters()
        {
            // An empty list (or null) counts as success. Result is left untouched, so it carries
            // no error details in that case.
            if (this.m_SyncCachers == null || this.m_SyncCachers.Count <= 0)
            {
                return true;
            }

            // The result is reassigned on every pass and read only inside the loop, so this
            // initial instance is never inspected.
            BusinessResult result = new BusinessResult();
            bool isSuccess = true;
            // Every cacher runs even after an earlier one fails, so one error does not stop the
            // remaining masters from refreshing. The list is walked in order, and a cacher that
            // throws stops the loop with the exception uncaught.
            m_SyncCachers.ForEach((LocalMasterSyncCacher syncCacher) =>
            {
                result = syncCacher.SyncCache();
                if (result.Status == BusinessStatus.Error)
                {
                    // Each failure overwrites the error fields, so with several failures only the
                    // last one's code, message and inner result are kept in Result. Setting the
                    // error code makes Result an error; the return value tells success as well.
                    this.m_Result.ErrorCode = result.ErrorCode;
                    this.m_Result.ErrorMessage = result.ErrorMessage;
                    this.m_Result.InnerResult = result.InnerResult;
                    isSuccess = false;
                }
            });

            // The return is true only if no cacher reported ERROR. Any status other than ERROR
            // counts as success.
            return isSuccess;
        }

        #endregion"メソッド"
    }

    /// <summary>
    /// ローカルマスタキャッシュの基底クラス。
    /// </summary>
    abstract class LocalMasterSyncCacher
    {
        /// <summary>
        /// サブクラスで実装するキャッシュ同期メソッド。
        /// </summary>
        public abstract BusinessResult SyncCache();
    }

    /// <summary>
    /// 科目ローカルマスタのキャッシュクラス。
    /// </summary>
    class KmkSyncCacher : LocalMasterSyncCacher
    {
        /// <summary>
        /// コンストラクタ。
        /// </summary>
        public KmkSyncCacher()
        {
        }

        /// <summary>
        /// 科目ローカルマスタのキャッシュ同期メソッド。
        /// </summary>
        public override BusinessResult SyncCache()
        {
            // A new component is built on every call, so no state is carried between refreshes.
            BCKmk acinfSaver = new BCKmk();
            return acinfSaver.SyncCache();
        }
    }

    /// <summary>
    /// 科目属性ローカルマスタのキャッシュクラス。
    /// </summary>
    class KmkAttributeCacher : LocalMasterSyncCacher
    {
        /// <summary>
        /// コンストラクタ。
        /// </summary>
        public KmkAttributeCacher()
        {
        }

        /// <summary>
        /// 科目属性ローカルマスタのキャッシュ同期メソッド。
        /// </summary>
        public override BusinessResult SyncCache()
        {
            BCKmkAttribute kmkatbSaver = new BCKmkAttribute();
            return kmkatbSaver.SyncCache();
        }
    }

    /// <summary>
    /// 科目属性グループローカルマスタのキャッシュクラス。
    /// </summary>
    class KmkAttributeGroupCacher : LocalMasterSyncCacher
    {
        /// <summary>
        /// コンストラクタ。
        /// </summary>
        public KmkAttributeGroupCacher()
        {
        }

        /// <summary>
        /// 科目属性グループローカルマスタのキャッシュ同期メソッド。
        /// </summary>
        public override BusinessResult SyncCache()
        {
            BCKmkAttributeGroup kmkatbSaver = new BCKmkAttributeGroup();
            return kmkatbSaver.SyncCache();
        }
    }

    /// <summary>
    /// 補助ローカルマスタのキャッシュクラス。
    /// </summary>
    class HojoSyncCacher : LocalMasterSyncCacher
    {
        /// <summary>
        /// コンストラクタ。
        /// </summary>
        public HojoSyncCacher()
        {
        }

        /// <summary>
        /// 補助ローカルマスタのキャッシュ同期メソッド。
        /// </summary>
        public override BusinessResult SyncCache()
        {
            BCHojo hojoSaver = new BCHojo();
            return hojoSaver.SyncCache();
        }
    }

    /// <summary>
    /// BUローカルマスタのキャッシュクラス。
    /// </summary>
    class BuSyncCacher : LocalMasterSyncCacher
    {
        /// <summary>
        /// コンストラクタ。
        /// </summary>
        public BuSyncCacher()
        {
        }

        /// <summary>
        /// BUローカルマスタのキャッシュ同期メソッド。
        /// </summary>
        public override BusinessResult SyncCache()
        {
            BCBu buaSaver = new BCBu();
            return buaSaver.SyncCache();
        }
    }

    /// <summary>
    /// BUグループローカルマスタのキャッシュクラス。
    /// </summary>
    class BuGroupSyncCacher : LocalMasterSyncCacher
    {
        /// <summary>
        /// コンストラクタ。
        /// </summary>
        public BuGroupSyncCacher()
        {
        }

        /// <summary>
        /// BUグループローカルマスタのキャッシュ同期メソッド。
        /// </summary>
        public override BusinessResult SyncCache()
        {
            BCBuGroup buGroupSaver = new BCBuGroup();
            return buGroupSaver.SyncCache();
        }
    }

    /// <summary>
    /// 税区分ローカルマスタのキャッシュクラス。
    /// </summary>
    class TaxCalssSyncCacher : LocalMasterSyncCacher
    {
        /// <summary>
        /// コンストラクタ。
        /// </summary>
        public TaxCalssSyncCacher()
        {
        }

        /// <summary>
        /// 税区分ローカルマスタのキャッシュ同期メソッド。
        /// </summary>
        public override BusinessResult SyncCache()
        {
            BCTaxClass taxClassSaver = new BCTaxClass();
            return taxClassSaver.SyncCache();
        }
    }

    /// <summary>
    /// 振込元ローカルマスタのキャッシュクラス。
    /// </summary>
    class BankTransferSyncCacher : LocalMasterSyncCacher
    {
        /// <summary>
        /// コンストラクタ。
        /// </summary>
        public BankTransferSyncCacher()
        {
        }

        /// <summary>
        /// 振込元ローカルマスタのキャッシュ同期メソッド。
        /// </summary>
        public override BusinessResult SyncCache()
        {
            BCBankTransfer transferSaver = new BCBankTransfer();
            return transferSaver.SyncCache();
        }
    }

    /// <summary>
    /// 銀行ローカルマスタのキャッシュクラス。
    /// </summary>
    class BankSyncCacher : LocalMasterSyncCacher
    {
        /// <summary>
        /// コンストラクタ。
        /// </summary>
        public BankSyncCacher()
        {
        }

        /// <summary>
        /// 銀行ローカルマスタのキャッシュ同期メソッド。
        /// </summary>
        public override BusinessResult SyncCache()
        {
            BCBank bankSaver = new BCBank();
            return bankSaver.SyncCache();
        }
    }

    /// <summary>
    /// 地域ローカルマスタのキャッシュクラス。
    /// </summary>
    class AreaUserSyncCacher : LocalMasterSyncCacher
    {
        /// <summary>
        /// コンストラクタ。
        /// </summary>
        public AreaUserSyncCacher()
        {
        }

        /// <summary>
        /// 地域ローカルマスタのキャッシュ同期メソッド。
        /// </summary>
        public override BusinessResult SyncCache()
        {
            // As with the other cachers, a fresh component is created per call and its result is
            // passed back unchanged for the caller to inspect.
            var areaNoSaver = new BCAreaUser();
            return areaNoSaver.SyncCache();
        }
    }

    /// <summary>
    /// 通貨ローカルマスタのキャッシュクラス。
    /// </summary>
    class ForeignCurrencySyncCacher : LocalMasterSyncCacher
    {
        /// <summary>
        /// コンストラクタ。
        /// </summary>
        public ForeignCurrencySyncCacher()
        {
        }

        /// <summary>
        /// 通貨ローカルマスタのキャッシュ同期メソッド。
        /// </summary>
        public override BusinessResult SyncCache()
        {
            var currencySaver = new BCForeignCurrency();
            return currencySaver.SyncCache();
        }
    }

}
