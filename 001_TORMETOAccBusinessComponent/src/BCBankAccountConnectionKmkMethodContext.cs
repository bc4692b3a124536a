/*
 * Loads, validates and lock-checks a master record that links three accounting items (bank
 * account, commission paid, miscellaneous income), each holding a kmk id and a hojo id. Retrieve
 * reads one record by id into Source. The validation and message methods read the record from
 * Target, so Target must hold a BEBankAccountConnectionKmk before they are called. The kmk and
 * hojo lists are fetched on first use through BCFactory, cached in m_KmkList and m_HojoSimpleList
 * for the life of the context, and any fetch error is written into the shared BusinessResult. The
 * master-lock check matches lock entries against the kmk records the three items point at and
 * raises the entity's KmkLockType; CreateMasterLockErrorMessage names an item whose linked kmk
 * record carries a lock type other than None.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.BaseFramework;
using TORMETO.Acc.BusinessComponent;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.DataAccess;
using TORMETO.BaseFramework.Menu;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 送金サービス費用科目・補助マスタの明細テーブルマスタの対象マスタ等
    /// BCBankAccountConnectionKmkMethodContext にアクセスするための
    /// メソッド用コンテキストクラス
    /// 送金サービス費用科目・補助マスタBusinessComponent にて使用される
    /// </summary>
    internal class BCBankAccountConnectionKmkMethodContext : BCMasterLockMasterMethodContextBase, ICollectionMethodContext<BEBankAccountConnectionKmk>
    {
        #region コンストラクタ

        /// <summary>
        /// 送金サービス費用科目・補助マスタの明細テーブルマスタの
        /// BCBankAccountConnectionKmkMethodContextクラスの
        /// 新しいインスタンスを初期化します。
        /// </summary>
        public BCBankAccountConnectionKmkMethodContext() { }

        /// <summary>
        /// 送金サービス費用科目・補助マスタの明細テーブルマスタの
        /// BCBankAccountConnectionKmkMethodContextクラスの
        /// 新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="result">
        /// 送金サービス費用科目・補助マスタの明細テーブルマスタのメソッド用のBusinessResult</param>
        public BCBankAccountConnectionKmkMethodContext(BusinessResult result) : base(result) { }

        #endregion

        #region メンバ

        /// <summary>
        /// 送金サービス費用科目・補助マスタの明細テーブルマスタのマスタ名を取得させます。
        /// </summary>
        public override string MasterName
        {
            get
            {
                return BEBankAccountConnectionKmk.MasterName;
            }
        }

        /// <summary>
        /// 送金サービス費用科目・補助マスタの明細テーブルマスタのロック名を取得させます。
        /// </summary>
        public override string LockName
        {
            get
            {
                return "BankAccountConnectionKmk";
            }
        }

        /// <summary>
        /// 渡されるIDのレコードを返します。
        /// </summary>
        /// <param name="id">
        /// 送金サービス費用科目・補助マスタの明細テーブルマスタのID</param>
        /// <param name="forUpdate">
        /// 排他ロックするかどうか</param>
        /// <returns>
        /// 送金サービス費用科目・補助マスタの明細テーブルマスタの取得の成否</returns>
        public override bool Retrieve(int id, bool forUpdate)
        {
            // 送金サービス費用科目・補助マスタの明細テーブルマスタDA
            var bankAccountConnectionKmkDA = DAFactory.Instance.CreateDABankAccountConnectionKmk();
            // 送金サービス費用科目・補助マスタの明細テーブルマスタ取得条件を作成し取得処理
            var condition = new BEBankAccountConnectionKmkCondition { Id = id };
            // The condition carries only Id, and forUpdate is passed straight to the DA select, so
            // any row locking is decided there.
            var results = bankAccountConnectionKmkDA.Select(condition, forUpdate);

            // Only the first returned row is kept. When no row matches, Source keeps its previous
            // value and false is returned.
            if (0 < results.Count)
            {
                Source = results[0];
                return true;
            }

            return false;
        }

        /// <summary>
        /// 勘定科目情報のリストを取得する。
        /// </summary>
        /// <returns>true:成功,false:失敗</returns>
        private bool RetrieveKmk()
        {
            // Once a fetch succeeds, every later call reuses the cached list. A failed fetch
            // leaves the field null, so the next call tries again.
            if (m_KmkList != null)
            {
                return true;
            }

            // 会計共通情報処理
            if (!RetrieveComp())
            {
                // Comp must be loaded first because its DefaultKmkAttributePattern is the search
                // pattern below. On failure this returns false and leaves the cache empty.
                return false;
            }

            // 勘定科目・補助科目シンプルマスタ検索条件
            var simpleCondition = new BEKmkCondition
                {
                    Pattern = Comp.DefaultKmkAttributePattern,
                };

            // Only kmk records matching the company's default attribute pattern are fetched. A
            // linked kmk id outside that pattern is therefore absent from the filtered lists built
            // later, and no lock or message check applies to it.
            var kmk = BCFactory.Instance.CreateBCKmk().Find(simpleCondition);
            if (kmk.Status == BusinessStatus.Error)
            {
                // The failed result's code and message become a constraint error, and the whole
                // failed result is nested as InnerResult, so the caller sees both the summary and
                // the inner detail.
                SetConstraintError(kmk.ErrorCode, kmk.ErrorMessage);
                BusinessResult.InnerResult = kmk;
                return false;
            }

            m_KmkList = kmk.Target;
            return true;
        }

        /// <summary>
        /// 補助科目の簡易情報のリストを取得する。
        /// </summary>
        /// <returns>true:成功,false:失敗</returns>
        private bool RetrieveHojo()
        {
            // This uses the same lazy caching as RetrieveKmk. Every hojo record is fetched because
            // the null condition puts no filter on the search.
            if (m_HojoSimpleList != null)
            {
                return true;
            }

            // 補助科目情報検索
            var hojoInfo = BCFactory.Instance.CreateBCHojo().FindSimple(null); // 補助科目全てを取得する。
            if (hojoInfo.Status == BusinessStatus.Error)
            {
                // An error here is reported the same way as a kmk fetch error: a constraint error
                // plus the nested InnerResult.
                SetConstraintError(hojoInfo.ErrorCode, hojoInfo.ErrorMessage);
                BusinessResult.InnerResult = hojoInfo;
                return false;
            }

            m_HojoSimpleList = hojoInfo.Target;
            return true;
        }

        /// <summary>
        /// 送金サービス費用科目補助マスタの明細テーブルマスタに設定されている科目を
        /// 勘定科目のリストより検索し、設定されているもののみを返す
        /// </summary>
        /// <param name="beBankAccountConnectionKmk">
        /// 送金サービス費用科目・補助マスタの明細テーブルマスタ</param>
        /// <returns>
        /// 送金サービス費用科目補助マスタの明細テーブルマスタに設定されている勘定科目リスト</returns>
        private List<BEKmk> CreateKmkListSetToConnectionKmk(BEBankAccountConnectionKmk beBankAccountConnectionKmk)
        {
            // A null entity or a failed fetch gives an empty list rather than null, so
            // CheckMasterLockCore and CreateMasterLockErrorMessage can search the result directly.
            if (beBankAccountConnectionKmk == null || RetrieveKmk() == false)
            {
                return new List<BEKmk>();
            }

            // Each kmk whose Id equals any of the three linked ids is kept. For example, linked
            // ids 10, 0, 10 against records 10 and 11 keep only record 10, once.
            return m_KmkList.Where(kmk => HasSetKmkIdToConnectionKmk(kmk.Id, beBankAccountConnectionKmk)).ToList();
        }

        /// <summary>
        /// 送金サービス費用科目補助マスタの明細テーブルマスタに設定されている補助を
        /// 補助科目のリストより検索し、設定されているもののみを返す
        /// </summary>
        /// <param name="beBankAccountConnectionKmk">
        /// 送金サービス費用科目・補助マスタの明細テーブルマスタ</param>
        /// <returns>
        /// 送金サービス費用科目補助マスタの明細テーブルマスタに設定されている補助科目</returns>
        private List<BEHojoSimple> CreateHojoListSetToConnectionKmk(BEBankAccountConnectionKmk beBankAccountConnectionKmk)
        {
            // The hojo fetch runs only when at least one hojo id is non-zero, because the
            // short-circuit stops before RetrieveHojo otherwise. With no hojo set, the empty list
            // makes IsCombination succeed.
            if (beBankAccountConnectionKmk == null || RetrieveHojo() == false || HasSetAtLeastHojoId(beBankAccountConnectionKmk) == false)
            {
                return new List<BEHojoSimple>();
            }

            return m_HojoSimpleList.Where(hojo => HasSetHojoIdToConnectionKmk(hojo.Id, beBankAccountConnectionKmk)).ToList();
        }

        /// <summary>
        /// 送金サービス費用科目補助マスタの明細テーブルマスタに勘定科目IDが設定されているかどうか
        /// </summary>
        /// <param name="kmkId">
        /// 対象の勘定科目ID</param>
        /// <param name="beBankAccountConnectionKmk">
        /// 送金サービス費用科目・補助マスタの明細テーブルマスタ</param>
        /// <returns>
        /// 送金サービス費用科目補助マスタの明細テーブルマスタに勘定科目IDが設定されているかどうか</returns>
        /// <remarks>銀行科目と支払い手数料、雑収入科目に設定されている科目であるか</remarks>
        private static bool HasSetKmkIdToConnectionKmk(int kmkId, BEBankAccountConnectionKmk beBankAccountConnectionKmk)
        {
            // This is a plain equality test against all three linked kmk ids, so it does not say
            // which item matched.
            return (kmkId == beBankAccountConnectionKmk.BankAccountKmkId
                || kmkId == beBankAccountConnectionKmk.CommissionPaidKmkId
                || kmkId == beBankAccountConnectionKmk.MiscellaneousIncomeKmkId);
        }

        /// <summary>
        /// 送金サービス費用科目補助マスタの明細テーブルマスタに補助IDが設定されているかどうか
        /// </summary>
        /// <param name="hojoId">
        /// 現在設定している補助ID</param>
        /// <param name="beBankAccountConnectionKmk">
        /// 送金サービス費用科目・補助マスタの明細テーブルマスタ</param>
        /// <returns>
        /// 送金サービス費用科目補助マスタの明細テーブルマスタに補助IDが設定されているかどうか</returns>
        /// <remarks>銀行科目と支払い手数料、雑収入科目に設定されている補助であるか</remarks>
        private static bool HasSetHojoIdToConnectionKmk(int hojoId, BEBankAccountConnectionKmk beBankAccountConnectionKmk)
        {
            // This is the same three-way test as the kmk version, applied to the three hojo ids.
            return (hojoId == beBankAccountConnectionKmk.BankAccountHojoId
                || hojoId == beBankAccountConnectionKmk.CommissionPaidHojoId
                || hojoId == beBankAccountConnectionKmk.MiscellaneousIncomeHojoId);
        }

        /// <summary>
        /// 送金サービス費用科目補助マスタの明細テーブルマスタに勘定科目IDが１つ以上設定されている状態か
        /// </summary>
        /// <returns>
        /// 送金サービス費用科目補助マスタの明細テーブルマスタに勘定科目IDが１つ以上設定されている状態かどうか</returns>
        public bool HasSetAtLeastKmkId()
        {
            // `as` yields null when Target is another type, and the next statement would then
            // throw a NullReferenceException, so the caller must set Target first.
            var beBankAccountConnectionKmk = Target as BEBankAccountConnectionKmk;

            // Zero means "not set". The result is false only when all three kmk ids are zero.
            if (beBankAccountConnectionKmk.BankAccountKmkId == 0
                    && beBankAccountConnectionKmk.CommissionPaidKmkId == 0
                    && beBankAccountConnectionKmk.MiscellaneousIncomeKmkId == 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 送金サービス費用科目補助マスタの明細テーブルマスタに補助IDが１つ以上設定されている状態か
        /// </summary>
        /// <param name="beBankAccountConnectionKmk">
        /// 送金サービス費用科目・補助マスタの明細テーブルマスタ</param>
        /// <returns>
        /// 送金サービス費用科目補助マスタの明細テーブルマスタに補助IDが１つ以上設定されている状態かどうか</returns>
        private bool HasSetAtLeastHojoId(BEBankAccountConnectionKmk beBankAccountConnectionKmk)
        {
            // Unlike HasSetAtLeastKmkId, this one takes the entity as a parameter and treats null
            // as "nothing set".
            if (beBankAccountConnectionKmk == null)
            {
                return false;
            }

            // The result is false only when all three hojo ids are zero. Any single non-zero hojo
            // id counts as set.
            if (beBankAccountConnectionKmk.BankAccountHojoId == 0
                    && beBankAccountConnectionKmk.CommissionPaidHojoId == 0
                    && beBankAccountConnectionKmk.MiscellaneousIncomeHojoId == 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 補助IDのみが設定された科目があるかどうか
        /// </summary>
        /// <param name="errorItemName">
        /// エラーの項目（会社口座科目/支払手数料科目/雑収入科目）</param>
        /// <returns>
        /// 補助IDのみが設定された科目があるかどうか</returns>
        /// <remarks>
        /// 会社口座科目/支払手数料科目/雑収入科目の内、一つでも補助のみが設定された科目があるかどうか</remarks>
        public bool IsOnlyHojoId(out string errorItemName)
        {
            // Target must hold a BEBankAccountConnectionKmk here too, because the getters below
            // dereference it without a null check.
            var beBankAccountConnectionKmk = Target as BEBankAccountConnectionKmk;
            var connectionItemTypes = new[] { ConnectionItemType.BankAccount,
                                              ConnectionItemType.CommissionPaid,
                                              ConnectionItemType.MiscellaneousIncome };

            // Items are checked in a fixed order and the first violation wins. For example, with
            // bank account kmk 0 / hojo 5 and commission paid kmk 0 / hojo 6, only the bank
            // account label is returned.
            foreach (ConnectionItemType connectionItemType in connectionItemTypes)
            {
                var kmkId = GetConnectionItemKmkId(beBankAccountConnectionKmk, connectionItemType);
                var hojoId = GetConnectionItemHojoId(beBankAccountConnectionKmk, connectionItemType);

                if (kmkId == 0 && hojoId != 0)
                {
                    errorItemName = GetErrorItemName(connectionItemType);
                    return true;
                }
            }

            // The out value must be assigned on every path, so "no violation" is reported as an
            // empty name together with false.
            errorItemName = string.Empty;
            return false;
        }

        /// <summary>
        /// 補助科目と勘定科目が科目補助の組み合わせになっているかどうか
        /// </summary>
        /// <returns>
        /// 補助科目と勘定科目が科目補助の組み合わせになっているかどうか</returns>
        public bool IsCombination()
        {
            var beBankAccountConnectionKmk = Target as BEBankAccountConnectionKmk;
            // Only hojo records referenced by the entity are looked up. Each record's own KmkId is
            // what the loop compares against the item's kmk id.
            var hojoList = CreateHojoListSetToConnectionKmk(beBankAccountConnectionKmk);
            var connectionItemTypes = new[] { ConnectionItemType.BankAccount,
                                              ConnectionItemType.CommissionPaid,
                                              ConnectionItemType.MiscellaneousIncome };

            foreach (ConnectionItemType connectionItemType in connectionItemTypes)
            {
                var hojoId = GetConnectionItemHojoId(beBankAccountConnectionKmk, connectionItemType);

                // Items without a hojo skip the check, so a kmk on its own is always accepted.
                if (hojoId != 0)
                {
                    var hojo = hojoList.Find(hojo_ => hojo_.Id == hojoId);
                    // A hojo id missing from the fetched list is not counted as a mismatch; only a
                    // found hojo whose KmkId differs fails. Example: bank account hojo 7, whose
                    // record has KmkId 12, paired with bank account kmk 10 returns false.
                    if (hojo != null && hojo.KmkId != GetConnectionItemKmkId(beBankAccountConnectionKmk, connectionItemType))
                    {
                        return false;
                    }
                }
            }

            // The result is also true when no hojo id is set or the hojo fetch failed, since the
            // list is then empty.
            return true;
        }

        /// <summary>
        /// マスタロックエラーメッセージを作成する
        /// </summary>
        /// <returns>マスタロックエラーメッセージ</returns>
        public string CreateMasterLockErrorMessage()
        {
            var beBankAccountConnectionKmk = Target as BEBankAccountConnectionKmk;
            var connectionItemTypes = new[] { ConnectionItemType.BankAccount,
                                              ConnectionItemType.CommissionPaid,
                                              ConnectionItemType.MiscellaneousIncome };
            var itemName = string.Empty;

            foreach (ConnectionItemType connectionItemType in connectionItemTypes)
            {
                // Each item looks up its own kmk id among the kmk records linked to the entity.
                // The list comes from the cached m_KmkList, so the repeated build does not
                // refetch.
                var kmkList = CreateKmkListSetToConnectionKmk(beBankAccountConnectionKmk);
                var kmkId = GetConnectionItemKmkId(beBankAccountConnectionKmk, connectionItemType);
                var kmk = kmkList.Find(kmk_ => kmk_.Id == kmkId);

                // A later locked item overwrites an earlier one, so with several locked items the
                // last one in the fixed order names the error. With none, itemName stays empty.
                if (kmk != null && kmk.KmkLockType != MasterLockType.None)
                {
                    itemName = GetErrorItemName(connectionItemType);
                }
            }

            // Three characters are taken starting at index 5 of MethodCode, matching the
            // AbbreviatedNameLength and FunctionNumberLength values. "030" picks the delete
            // wording and any other value picks the registration wording. Substring throws
            // ArgumentOutOfRangeException when MethodCode is shorter than eight characters.
            var message = (MethodCode.Substring(5, 3).Equals("030") == true) ? Delete : Registry;

            // The item label, the fixed kmk wording and the chosen operation word are passed to
            // the shared constraint message builder.
            return ErrorMessageConstraint.GetMasterLockMessage2(itemName, "勘定科目", message);
        }

        /// <summary>
        /// 送金サービス費用科目・補助マスタの対象マスタ等連携科目を取得する
        /// </summary>
        /// <param name="connectionKmk">送金サービス費用科目・補助マスタの対象マスタ等連携科目</param>
        /// <param name="connectionItemType">連携項目種別</param>
        /// <returns>連携科目ID</returns>
        private int GetConnectionItemKmkId(BEBankAccountConnectionKmk connectionKmk, ConnectionItemType connectionItemType)
        {
            // The default returns 0, the same value as "not set", so an unmatched type is treated
            // as an empty item by every caller.
            switch (connectionItemType)
            {
                case ConnectionItemType.BankAccount:
                    return connectionKmk.BankAccountKmkId;
                case ConnectionItemType.CommissionPaid:
                    return connectionKmk.CommissionPaidKmkId;
                case ConnectionItemType.MiscellaneousIncome:
                    return connectionKmk.MiscellaneousIncomeKmkId;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// 送金サービス費用科目・補助マスタの対象マスタ等連携補助を取得する
        /// </summary>
        /// <param name="connectionKmk">送金サービス費用科目・補助マスタの対象マスタ等連携科目</param>
        /// <param name="connectionItemType">連携項目種別</param>
        /// <returns>連携補助ID</returns>
        private int GetConnectionItemHojoId(BEBankAccountConnectionKmk connectionKmk, ConnectionItemType connectionItemType)
        {
            // This mirrors GetConnectionItemKmkId, with 0 again standing for both "not set" and an
            // unmatched type.
            switch (connectionItemType)
            {
                case ConnectionItemType.BankAccount:
                    return connectionKmk.BankAccountHojoId;
                case ConnectionItemType.CommissionPaid:
                    return connectionKmk.CommissionPaidHojoId;
                case ConnectionItemType.MiscellaneousIncome:
                    return connectionKmk.MiscellaneousIncomeHojoId;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// エラーの項目を取得
        /// </summary>
        /// <param name="itemType">項目種別</param>
        /// <returns>エラーの項目名</returns>
        private string GetErrorItemName(ConnectionItemType itemType)
        {
            // The bank account label is built once, at type initialisation, through
            // Organization.ReplaceCompanyText. The other two labels are fixed strings.
            switch (itemType)
            {
                case ConnectionItemType.BankAccount:
                    return BankAccountKmk;
                case ConnectionItemType.CommissionPaid:
                    return CommissionPaidKmk;
                case ConnectionItemType.MiscellaneousIncome:
                    return MiscellaneousIncomeKmk;
                default:
                    return string.Empty;
            }
        }

        protected override MasterLockItemType GetMasterLockSelectType
        {
            get { return MasterLockItemType.None; }
        }

        /// <summary>
        /// 科目マスタのマスタロックチェック
        /// </summary>
        /// <param name="entity">entity</param>
        protected override void CheckMasterLockCore(IKmkMasterLock entity)
        {
            // マスタロック情報取得
            if (MasterLocks == null && !RetrieveMasterLocks())
            {
                // MasterLocks is fetched only when it has not been loaded yet. If that fetch
                // fails, the check ends and the entity's lock type is left unchanged.
                return;
            }

            var connectionKmk = entity as BEBankAccountConnectionKmk;

            if (connectionKmk == null)
            {
                // Entities of any other IKmkMasterLock type leave this override without changes.
                return;
            }

            // 対象勘定科目リストを作成する
            var kmkList = CreateKmkListSetToConnectionKmk(connectionKmk);

            // 会計情報マスタロックBEで処理する
            MasterLocks.ForEach(target =>
            {
                // Lock entries with no kmk id cannot match a linked kmk and are skipped.
                if (target.LockKmkId == 0)
                {
                    return;
                }

                // Only lock entries on kmk records linked to the entity count. A linked id outside
                // the fetched pattern never matches.
                if (kmkList.Exists(targetKmk => targetKmk.Id == target.LockKmkId))
                {
                    // The lock type is raised only when the current value orders below the entry's
                    // type. Across several matching entries the highest-ordered type remains, and
                    // a value already above every match is kept.
                    if (connectionKmk.KmkLockType.CompareTo(target.LockType) == -1)
                    {
                        connectionKmk.KmkLockType = target.LockType;
                    }
                }
            });
        }

        /// <summary>
        /// BUのチェック
        /// </summary>
        /// <param name="entity"></param>
        protected override void CheckMasterLockCore(IBuMasterLock entity)
        {
            // 何も行わない
        }

        #endregion

        #region インナークラス

        /// <summary>
        /// 連携種別
        /// </summary>
        private enum ConnectionItemType
        {
            /// <summary>
            /// 会社口座科目
            /// </summary>
            BankAccount,

            /// <summary>
            /// 支払手数料科目
            /// </summary>
            CommissionPaid,

            /// <summary>
            /// 雑収入科目
            /// </summary>
            MiscellaneousIncome
        }

        #endregion

        #region 定数フィールド
        /// <summary>
        /// メソッドコード中の機能番号の長さ
        /// </summary>
        private const int FunctionNumberLength = 3;

        /// <summary>
        /// メソッドコード中の略称の長さ
        /// </summary>
        private const int AbbreviatedNameLength = 5;

        /// <summary>
        /// 連携項目最大件数
        /// </summary>
        private const int ConnectionItemMaxCount = 3;

        /// <summary>
        /// 登録処理
        /// </summary>
        private const string Registry = "登録";

        /// <summary>
        /// 削除処理
        /// </summary>
        private const string Delete = "削除";

        /// <summary>
        /// 銀行科目
        /// </summary>
        private static readonly string BankAccountKmk = Organization.ReplaceCompanyText("会社口座科目");

        /// <summary>
        /// 支払手数料科目
        /// </summary>
        private const string CommissionPaidKmk = "支払手数料科目";

        /// <summary>
        /// 雑収入科目
        /// </summary>
        private const string MiscellaneousIncomeKmk = "雑収入科目";

        #endregion

        #region フィールド

        /// <summary>
        /// 勘定科目リスト
        /// </summary>
        private List<BEKmk> m_KmkList;

        /// <summary>
        /// 補助科目簡易リスト
        /// </summary>
        private List<BEHojoSimple> m_HojoSimpleList;

        #endregion

        #region ICollectionMethodContext<BEBankAccountConnectionKmk>メンバ

        /// <summary>
        /// 送金サービス費用科目・補助マスタの明細テーブルマスタの一覧
        /// </summary>
        public List<BEBankAccountConnectionKmk> Targets
        {
            get;
            set;
        }

        #endregion
    }
}
