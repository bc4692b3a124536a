/*
 * Creates typed accessors over the BPContext.Cache dictionary. Each factory method returns a
 * CacheTool bound to a name, and the key is that name followed by the context's DatabaseName, so
 * the same tool gives separate entries per database. Set first validates the data and throws on a
 * mismatch. It then adds the entry only when the key is missing, or replaces it when overwrites is
 * true. Get returns null when the key is absent or holds an object of another type.
 * CacheToolAgreeCode and CacheToolLogOnUser change the key or the validation.
 */
using System;
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 業務機能からキャッシュを操作するためのツールファクトリクラスです。
    /// </summary>
    internal static class CacheToolFactory
    {
        /// <summary>単一データ用キャッシュキーの書式</summary>
        private const string KeyFormat_Single = "{0}_Single";

        /// <summary>
        /// 会社情報用キャッシュツールのインスタンスを生成します。
        /// </summary>
        /// <returns>用途に応じたキャッシュツール</returns>
        public static ICacheTool<BEComp> CreateCompCacheTool()
        {
            // The key is Comp followed by the database name; e.g. database DB1 gives CompDB1.
            return new CacheTool<BEComp>("Comp");
        }

        /// <summary>
        /// マスタロック情報(ビジネスエンティティ)の一覧用キャッシュツールのインスタンスを生成します。
        /// </summary>
        /// <returns>用途に応じたキャッシュツール</returns>
        public static ICacheTool<List<BEMasterLock>> CreateMasterLocksCacheTool()
        {
            return new CacheTool<List<BEMasterLock>>("MasterLock");
        }

        /// <summary>
        /// 税区分情報(ビジネスエンティティ)用キャッシュツールのインスタンスを生成します。
        /// </summary>
        /// <param name="targetCode">対象とするコード</param>
        /// <param name="collationType">DBの照合順序</param>
        /// <returns>用途に応じたキャッシュツール</returns>
        public static ICacheTool<BETaxClass> CreateTaxClassCacheToolAgreeCode(string targetCode, DatabaseCollationType collationType)
        {
            // The target code is appended to the key, so each tax class code has its own entry,
            // and Set accepts only an entity whose Code matches it.
            return new CacheToolAgreeCode<BETaxClass>("TaxClass", targetCode, collationType);
        }

        /// <summary>
        /// 科目属性情報(ビジネスエンティティ)のディクショナリ用キャッシュツールのインスタンスを生成します。
        /// </summary>
        /// <returns>用途に応じたキャッシュツール</returns>
        public static ICacheTool<Dictionary<int, BEKmkAttribute>> CreateKmkAttributeDictCacheTool()
        {
            return new CacheTool<Dictionary<int, BEKmkAttribute>>("KmkAttribute");
        }

        /// <summary>
        /// ログオンユーザー情報(ビジネスエンティティ)用キャッシュツールのインスタンスを生成します。
        /// </summary>
        /// <param name="collationType">DBの照合順序</param>
        /// <returns>用途に応じたキャッシュツール</returns>
        public static ICacheTool<BECommonAreaUser> CreateLogOnUserCacheTool(DatabaseCollationType collationType)
        {
            // The key holds only LogOnUser and the database name. Which user may be stored is
            // enforced in Set, not by the key.
            return new CacheToolLogOnUser(collationType);
        }

        /// <summary>
        /// 部門グループ情報(ビジネスエンティティ)用のリストキャッシュツールのインスタンスを生成します。
        /// </summary>        
        public static ICacheTool<List<BEBuGroup>> CreateBuGroupsCacheTool()
        {
            return new CacheTool<List<BEBuGroup>>("BuGroup");
        }

        /// <summary>
        /// 部門グループ情報(ビジネスエンティティ)用のキャッシュツールのインスタンスを生成します。
        /// </summary>        
        public static ICacheTool<BEBuGroup> CreateBuGroupCacheTool()
        {
            // Single-entity tools add the _Single suffix, so BuGroup_Single never shares a key
            // with the BuGroup list tool on the same database.
            return new CacheTool<BEBuGroup>(string.Format(KeyFormat_Single, "BuGroup"));
        }

        /// <summary>
        /// 部門情報(ビジネスエンティティ)用のキャッシュツールのインスタンスを生成します。
        /// </summary>        
        public static ICacheTool<BEBu> CreateBuCacheTool()
        {
            return new CacheTool<BEBu>(string.Format(KeyFormat_Single, "Bu"));
        }

        /// <summary>
        /// 試算表情報(ビジネスエンティティ)用のキャッシュツールのインスタンスを生成します。
        /// </summary>        
        public static ICacheTool<BETrialBalanceHeader> CreateTrialBalanceHeaderCacheTool()
        {
            return new CacheTool<BETrialBalanceHeader>("TrialBalance");
        }

        /// <summary>
        /// 科目情報(ビジネスエンティティ)用のキャッシュツールのインスタンスを生成します。
        /// </summary>        
        public static ICacheTool<List<BEKmk>> CreateKmksCacheTool()
        {
            return new CacheTool<List<BEKmk>>("Kmk");
        }

        /// <summary>
        /// 予算区分情報(ビジネスエンティティ)用のキャッシュツールのインスタンスを生成します。
        /// </summary>
        public static ICacheTool<BEBudgetClass> CreateBudgetClassCacheTool()
        {
            return new CacheToolFactory.CacheTool<BEBudgetClass>(string.Format(KeyFormat_Single, "BudgetClass"));
        }

        /// <summary>
        /// 補助科目情報(ビジネスエンティティ)用のキャッシュツールのインスタンスを生成します。
        /// </summary>
        public static ICacheTool<List<BEHojoSimple>> CreateHojoSimplesCacheTool()
        {
            return new CacheToolFactory.CacheTool<List<BEHojoSimple>>("Hojo");
        }

        /// <summary>
        /// 予算表情報(ビジネスエンティティ)用のキャッシュツールのインスタンスを生成します。
        /// </summary>
        public static ICacheTool<List<BEBudgetReport>> CreateBudgetReportCacheTool()
        {
            // Any text works as the key prefix here; it only needs to differ from the other names,
            // or two tools would read each other's entries.
            return new CacheTool<List<BEBudgetReport>>("予算の一覧");
        }

        /// <summary>
        /// 照会対象年度(ビジネスエンティティ)用のキャッシュツールのインスタンスを生成します。
        /// </summary>
        public static ICacheTool<BEPastCompTerm> CreatePastCompTermTool()
        {
            return new CacheTool<BEPastCompTerm>(string.Format(KeyFormat_Single, "PastCompTerm"));
        }

        #region キャッシュツールの内部クラス

        /// <summary>
        /// ビジネスエンティティのキャッシュツールクラスです。
        /// </summary>
        /// <typeparam name="T">キャッシュ対象のクラス</typeparam>
        private class CacheTool<T> : ICacheTool<T>
            where T : class
        {
            #region プロパティ

            /// <summary>テーブル名</summary>
            protected string TableName { get; private set; }

            #endregion

            #region コンストラクタ
            /// <summary>
            /// キャッシュツールのインスタンスを生成します。
            /// </summary>
            /// <param name="tableName">テーブル名</param>
            public CacheTool(string tableName)
            {
                this.TableName = tableName;
            }

            #endregion

            #region メソッド

            /// <summary>
            /// キーを生成する
            /// </summary>
            protected virtual string CreateKey(BPContext context)
            {
                // The key is the name followed directly by DatabaseName; subclasses extend this
                // string rather than replace it.
                return this.TableName + context.DatabaseName;
            }

            /// <summary>
            /// <see cref="ICacheTool{T}.Get"/>
            /// </summary>
            public T Get(BPContext context)
            {
                Object o;
                // TryGetValue leaves o null when the key is missing, and the as-cast also gives
                // null when the stored object is not a T.
                context.Cache.TryGetValue(this.CreateKey(context), out o);

                return o as T;
            }

            /// <summary>
            /// <see cref="ICacheTool{T}.Set"/>
            /// </summary>
            public void Set(T data, BPContext context, Boolean overwrites = false)
            {
                // Validation runs before any write, so mismatched data throws TormetoException and
                // leaves the cache unchanged.
                if (!this.ValidateCacheData(data, context))
                {
                    throw new TormetoException("キャッシュ対象データ以外のデータが指定されました。");
                }

                var key = this.CreateKey(context);
                // An existing entry is kept unless overwrites is true, so a plain Set never
                // replaces data already cached under the key. The ContainsKey check avoids Add
                // throwing on a duplicate key.
                if (!context.Cache.ContainsKey(key))
                {
                    context.Cache.Add(key, data);
                }
                else
                {
                    if (overwrites)
                    {
                        context.Cache[key] = data;
                    }
                }
            }

            #endregion

            /// <summary>
            /// The base tool accepts any data; the subclasses below narrow what Set will store.
            /// </summary>
            protected virtual Boolean ValidateCacheData(T data, BPContext context)
            {
                return true;
            }
        }

        /// <summary>
        /// ビジネスエンティティ（マスタコードと一意である）のキャッシュツールクラスです。
        /// </summary>
        /// <typeparam name="T">IMasterCode を実装したビジネスエンティティクラス</typeparam>
        private class CacheToolAgreeCode<T> : CacheTool<T>
            where T : class, IMasterCode
        {
            #region フィールド

            /// <summary>キャッシュ格納対象のコード</summary>
            private string m_TargetCode;

            /// <summary>DBの照合順序</summary>
            private DatabaseCollationType m_CollationType;

            #endregion

            #region コンストラクタ

            /// <summary>
            /// キャッシュツールのインスタンスを生成します。
            /// </summary>
            /// <param name="tableName">テーブル名</param>
            /// <param name="targetCode">対象とするコード</param>
            /// <param name="collationType">DBの照合順序</param>
            public CacheToolAgreeCode(string tableName, string targetCode, DatabaseCollationType collationType)
                : base(tableName)
            {
                this.m_TargetCode = targetCode;
                this.m_CollationType = collationType;
            }

            #endregion

            #region メソッド

            /// <summary>
            /// キーを生成する
            /// </summary>
            protected override string CreateKey(BPContext context)
            {
                // e.g. TaxClass + DB1 + code 01 gives TaxClassDB101.
                return base.CreateKey(context) + this.m_TargetCode;
            }

            /// <summary>
            /// キャッシュ対象データかどうかを検証する
            /// </summary>
            /// <param name="data">キャッシュ対象データ</param>
            /// <param name="context">BPContext</param>
            /// <returns>比較結果</returns>
            protected override Boolean ValidateCacheData(T data, BPContext context)
            {
                // The entity's Code must equal the code given at construction under the configured
                // collation type; otherwise Set throws.
                return StringTool.Equals(data.Code, this.m_TargetCode, this.m_CollationType);
            }


            #endregion

        }

        /// <summary>
        /// ログオンユーザー情報のキャッシュツールクラスです。
        /// </summary>
        private class CacheToolLogOnUser : CacheTool<BECommonAreaUser>
        {
            #region 定数

            /// <summary>キャッシュキー名</summary>
            private const string KeyName = "LogOnUser";

            #endregion

            #region フィールド

            /// <summary>DBの照合順序</summary>
            private DatabaseCollationType m_CollationType;

            #endregion

            #region コンストラクタ

            /// <summary>
            /// キャッシュツールのインスタンスを生成します。
            /// </summary>
            /// <param name="collationType">DBの照合順序</param>
            public CacheToolLogOnUser(DatabaseCollationType collationType)
                : base(KeyName)
            {
                this.m_CollationType = collationType;
            }

            #endregion

            #region メソッド

            /// <summary>
            /// キャッシュ対象データかどうかを検証する
            /// </summary>
            /// <param name="data">キャッシュ対象データ</param>
            /// <param name="context">BPContext</param>
            /// <returns>比較結果</returns>
            protected override Boolean ValidateCacheData(BECommonAreaUser data, BPContext context)
            {
                // Only the logged-on user's own record passes, compared with context.LogOnUserId
                // under the configured collation type. Get does not recheck this and relies on Set
                // having validated.
                return StringTool.Equals(data.UserId, context.LogOnUserId, this.m_CollationType);
            }

            #endregion
        }

        #endregion
    }
}
