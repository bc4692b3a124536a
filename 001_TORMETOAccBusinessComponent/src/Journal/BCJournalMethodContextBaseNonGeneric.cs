/*
 * Shared base context for journal methods that keeps loaded masters in a JournalMasterContainer,
 * so a context built with an existing container works on what the caller already loaded. The
 * company record is loaded lazily by RetrieveXComp and stored in the container through the XComp
 * property. AddRangeToMasterDictionary merges fetched masters into ID-keyed dictionaries without
 * replacing entries already present.
 */
using System.Collections.Generic;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.BusinessEntity;

namespace TORMETO.Acc.BusinessComponent.Journal
{
    /// <summary>
    /// 仕訳のメソッドコンテキストの共通基底クラスです。
    /// 読み込んだマスタは <see cref="JournalMasterContainer"/> に保持し、呼び出し先へ引き継ぎます。
    /// </summary>
    internal class BCJournalMethodContextBase : BCMethodContext
    {
        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BCJournalMethodContextBase()
            : this(null, null)
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="result">結果</param>
        public BCJournalMethodContextBase(BusinessResult result)
            : this(result, null)
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="result">結果</param>
        /// <param name="masterContainer">呼び出し元から引き継ぐマスタ（null なら新しく作る）</param>
        public BCJournalMethodContextBase(BusinessResult result, JournalMasterContainer masterContainer)
            : base(result)
        {
            // Since the container is a shared reference, masters loaded through this context
            // become visible to the caller that passed it in, and the reverse.
            this.MasterContainer = masterContainer ?? new JournalMasterContainer();
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// マスタコンテナを取得します。
        /// </summary>
        public JournalMasterContainer MasterContainer { get; private set; }

        /// <summary>
        /// 会社情報を取得または設定します。
        /// </summary>
        public BEXComp XComp
        {
            get { return this.MasterContainer.XComp; }
            set { this.MasterContainer.XComp = value; }
        }

        #endregion

        #region メソッド

        /// <summary>
        /// 会社情報を取得し、プロパティにセットします。すでに読み込んでいれば読み直しません。
        /// </summary>
        /// <returns>取得できれば true</returns>
        public bool RetrieveXComp()
        {
            // A company already held by the container, whether loaded here or by a caller sharing
            // it, is returned without another read.
            if (this.XComp != null)
            {
                return true;
            }

            // Reads the company record without an update lock.
            BusinessEntityResult<BEXComp> result = BCFactory.Instance.CreateBPXComp().Get(false);
            if (result.Status == BusinessStatus.Error)
            {
                // Three characters from index 8 of the error code become the constraint code, and
                // the inner result keeps the full failure for the caller.
                this.SetConstraintError(result.ErrorCode.Substring(8, 3), result.ErrorMessage);
                this.BusinessResult.InnerResult = result;
                return false;
            }

            this.XComp = result.Target;
            return true;
        }

        /// <summary>
        /// 取得したマスタを、まだ持っていないものだけマスタ辞書に加えます。
        /// </summary>
        /// <param name="dictionary">マスタ辞書（IDがキー）</param>
        /// <param name="entities">取得したマスタ</param>
        protected static void AddRangeToMasterDictionary<T>(Dictionary<int, T> dictionary, IEnumerable<T> entities) where T : IEntityId
        {
            foreach (T entity in entities)
            {
                // Existing keys win: an entity whose Id is already present is skipped, e.g. with
                // key 5 stored, a newly fetched entity with Id 5 is ignored.
                if (!dictionary.ContainsKey(entity.Id))
                {
                    dictionary.Add(entity.Id, entity);
                }
            }
        }

        /// <summary>
        /// 仕訳の同期ロック（トランザクションの終わりまで持つロック）を取ります。
        /// </summary>
        public void ExecuteSyncLock()
        {
            // Public entry point for the inherited SyncLock, so callers outside the context can
            // take the journal lock.
            this.SyncLock();
        }

        #endregion
    }
}
