/*
 * Method context for list output pattern operations. Besides loading the pattern by ID, it loads
 * and keeps related data for the constraints and the business component: the pattern owner's area
 * user, the logged-on area user, the logon info list and a list of simple Hs records. The area
 * user, logged-on user and logon info loaders reuse what they already hold; the Hs list loader
 * replaces its list on every call. It also cleans up department entries before they are saved.
 */
using System.Collections.Generic;
using System.Linq;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// （会計BC）一覧表出力パターンのメソッド実行時条件クラスです。
    /// </summary>
    internal class BCListConditionMethodContext : BCMasterMethodContext, ICollectionMethodContext<BEListCondition>
    {
        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BCListConditionMethodContext() : base() { }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="result">結果</param>
        public BCListConditionMethodContext(BusinessResult result) : base(result) { }
        #endregion

        #region プロパティ
        /// <summary>一括処理の対象</summary>
        public List<BEListCondition> Targets { get; set; }

        /// <summary>マスタ名</summary>
        public override string MasterName
        {
            // The master name comes from BCListCondition.Info, not from BCListConditionEntry.
            get { return BCListCondition.Info; }
        }

        /// <summary>排他テーブル上のマスタ種別コード</summary>
        public override string LockName
        {
            // This key identifies list output pattern rows in the exclusive lock table.
            get { return "ListCondition"; }
        }

        /// <summary>パターンの持ち主の領域ユーザー</summary>
        public BEAreaUser AreaUser { get; private set; }

        /// <summary>ログオン中の領域ユーザー</summary>
        public BECommonAreaUser LogOnAreaUser { get; private set; }

        /// <summary>ログオン情報のリスト</summary>
        public List<BECommonLogOnInfo> LogOnInfos { get; private set; }

        /// <summary>共通補助のリスト</summary>
        public List<BEHojoSimple> HojoSimpleList { get; private set; }
        #endregion

        #region メソッド
        /// <summary>
        /// 一覧表出力パターンを取得します。
        /// </summary>
        /// <param name="id">ID</param>
        /// <param name="forUpdate">更新用フラグ</param>
        /// <returns>取得成否</returns>
        public override bool Retrieve(int id, bool forUpdate)
        {
            // Loads through SelectWrapper by ID alone. Only the first row becomes Source.
            List<BEListCondition> result = DAFactory.Instance.CreateDAListCondition().SelectWrapper(new BEListConditionCondition { Id = id }, forUpdate);
            if (result.Count > 0)
            {
                this.Source = result[0];
                return true;
            }
            return false;
        }

        /// <summary>
        /// 対象の一覧表出力パターンの領域ユーザーを取得します。
        /// </summary>
        /// <returns>取得成否</returns>
        public bool RetrieveAreaUser()
        {
            // Returns false when Target is not set or is not a BEListCondition. Otherwise it loads
            // the owner named by AreaUserId.
            BEListCondition target = this.Target as BEListCondition;
            return target != null && this.RetrieveAreaUser(target.AreaUserId);
        }

        /// <summary>
        /// 指定したIDの領域ユーザーを取得します。
        /// </summary>
        /// <param name="areaUserId">領域ユーザーID</param>
        /// <returns>取得成否</returns>
        public bool RetrieveAreaUser(int areaUserId)
        {
            // Skips the lookup when the stored user already has this ID. A different ID fetches
            // and replaces it.
            if (this.AreaUser != null && this.AreaUser.Id == areaUserId)
            {
                return true;
            }
            BusinessEntityResult<List<BEAreaUser>> result = BCFactory.Instance.CreateBCAreaUser().Find(new BEAreaUserCondition { Id = areaUserId });
            // An error status or an empty result leaves AreaUser unchanged and returns false.
            if (result.Status == BusinessStatus.Error || result.Target.Count == 0)
            {
                return false;
            }
            this.AreaUser = result.Target[0];
            return true;
        }

        /// <summary>
        /// ログオン中の領域ユーザーを取得します。
        /// </summary>
        /// <returns>取得成否</returns>
        public bool RetrieveLogOnAreaUser()
        {
            if (this.LogOnAreaUser == null)
            {
                // Loaded only once. If the call returns null, the next call will try again.
                this.LogOnAreaUser = BCCommonFactory.Instance.CreateBCCommonAreaUser().GetLogOnUser_Internal();
            }
            return this.LogOnAreaUser != null;
        }

        /// <summary>
        /// ログオン情報のリストを取得します。
        /// </summary>
        /// <param name="collationType">照合順序</param>
        /// <returns>取得成否</returns>
        public bool RetrieveLogOnInfos(DatabaseCollationType collationType)
        {
            // Once a list is stored, later calls return true without fetching again, whatever
            // collationType is passed.
            if (this.LogOnInfos != null)
            {
                return true;
            }
            BusinessEntityResult<List<BECommonLogOnInfo>> result = BCCommonFactory.Instance.CreateBCCommonOperationStatus().FindLogOnInfos();
            if (result.Status == BusinessStatus.Error)
            {
                // On an error LogOnInfos stays null, so a later call retries.
                return false;
            }
            this.LogOnInfos = result.Target;
            return true;
        }

        /// <summary>
        /// 指定した補助IDの共通補助を取得します。
        /// </summary>
        /// <param name="hojoUnionIds">補助ID</param>
        /// <returns>取得成否</returns>
        public bool RetrieveHojoSimpleList(IEnumerable<int> hojoUnionIds)
        {
            // Searches through the cache for records whose union ID is in the given set.
            BEHojoCondition condition = new BEHojoCondition { ByCache = true, HojoUnionIdOperator = WhereQueryOperator.In };
            condition.HojoUnionIdCollection.AddRange(hojoUnionIds);
            BusinessEntityResult<List<BEHojoSimple>> result = BCFactory.Instance.CreateBCHojo().FindSimple(condition);
            if (result.Status == BusinessStatus.Error)
            {
                return false;
            }
            // Unlike the other loaders, this replaces the stored list on every successful call.
            this.HojoSimpleList = result.Target;
            return true;
        }

        /// <summary>
        /// 明細項目の部門とグループ部門を整えます。部門の明細はグループを持たず、グループ部門の明細は部門を持ちません。
        /// </summary>
        /// <param name="type">一覧表出力パターンの種類</param>
        /// <param name="entryList">明細項目</param>
        public void AdjustListConditionEntry(ListConditionType type, List<BEListConditionEntry> entryList)
        {
            // Only department-type patterns are adjusted; any other type, or a null list, is left
            // as it is.
            if (type != ListConditionType.Bu || entryList == null)
            {
                return;
            }
            foreach (BEListConditionEntry entry in entryList)
            {
                // An entry that has a group keeps only the group. For example, EntryBuGroupId 5
                // with EntryBuId 3 becomes EntryBuGroupId 5 with EntryBuId 0.
                if (entry.EntryBuGroupId != 0)
                {
                    entry.EntryBuId = 0;
                }
                else
                {
                    entry.EntryBuGroupId = 0;
                }
            }
        }
        #endregion
    }
}
