/*
 * Holds a list of foreign-currency-managed account and sub-account entries (Targets) and prepares
 * it for saving, by checking it and by editing it. AdjustTaxKmk loads the company and its two
 * consumption-tax accounts, then adds those accounts to Targets or removes them, depending on the
 * company's DomesticFCTransaction flag. Each CheckConstraintsFor method builds a list of
 * constraints to run against this context. The nested constraint classes cast the context back to
 * this type and call its private lookups, which fill the inherited KmkDictionary and
 * HojoDictionary. The annual-update methods copy Targets and filter or remap the entries against
 * the update area's accounts, sub-accounts and Hs records.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.BusinessComponent.Constraints;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// Implements ICollectionMethodContext over BEFCManageKmkHojo and IRefMasterLock on top of the
    /// single-entry context. Pairs of KmkId and HojoId are compared through the nested comparers.
    /// </summary>
    internal class BCFCManageKmkHojoCollectionMethodContext : BCFCManageKmkHojoMethodContext,
        ICollectionMethodContext<BEFCManageKmkHojo>, IRefMasterLock
    {
        #region フィールド
        /// <summary>
        /// 仮払消費税科目ID
        /// </summary>
        private int m_KaribaraiZeiKmkId;

        /// <summary>
        /// 仮受消費税科目ID
        /// </summary>
        private int m_KariukeZeiKmkId;
        #endregion

        #region コンストラクタ
        public BCFCManageKmkHojoCollectionMethodContext()
        {
        }

        public BCFCManageKmkHojoCollectionMethodContext(BusinessResult result)
            : base( result )
        {
        }
        #endregion

        #region プロパティ
        /// <summary>
        /// 対象外貨管理科目・補助情報リスト
        /// </summary>
        public List<BEFCManageKmkHojo> Targets{ get; set; }

        /// <summary>
        /// 自分以外のロックリスト(部門)
        /// </summary>
        public List<BEMasterLock> MasterLockListBu{ get; set; }

        /// <summary>
        /// 自分以外のロックリスト(科目)
        /// </summary>
        public List<BEMasterLock> MasterLockListKmk{ get; set; }
        #endregion

        #region 他テーブルのロック有無一括チェック
        /// <summary>
        /// 他テーブルのロック状態を一括で取得します。
        /// </summary>
        /// <returns></returns>
        public bool RetrieveMasterLockList( MasterLockItemType type )
        {
            // Loads the company only when it is not loaded yet. If that load fails, no lock list
            // is fetched and false is returned.
            if( Comp == null && !RetrieveComp() )
                return false;
        
            // Only the account lock type is supported. Any other MasterLockItemType throws instead
            // of returning false, so callers must pass Kmk.
            if( type != MasterLockItemType.Kmk )
                throw AccExceptionFactory.CreateArgumentException("type");

            BusinessEntityResult<List<BEMasterLock>> masterLockResult = BCFactory.Instance.CreateBCAreaUserInternal().GetMasterLock_Internal( type );
            if( masterLockResult.Status == BusinessStatus.Error )
            {
                // Uses characters 8 to 10 of the inner error code as this context's constraint
                // code. The inner result is kept on BusinessResult so the caller can inspect it.
                SetConstraintError( masterLockResult.ErrorCode.Substring( 8, 3), masterLockResult.ErrorMessage );
                BusinessResult.InnerResult = masterLockResult;
                return false;
            }

            // Only MasterLockListKmk is filled here. On the error path above it keeps its previous
            // value.
            MasterLockListKmk = masterLockResult.Target;
            
            return true;
        }
        #endregion

        #region プライベートメソッド
        /// <summary>
        /// キーに勘定科目IDを持つ勘定科目辞書を取得します。
        /// </summary>
        /// <param name="beFCManageKmkHojoList">外貨管理科目・補助情報リスト</param>
        /// <returns></returns>
        private bool RetrieveKmk( List<BEFCManageKmkHojo> beFCManageKmkHojoList )
        {
            // A null or empty list needs no lookup and counts as success, and the account
            // dictionary is left as it was.
            if( beFCManageKmkHojoList == null || beFCManageKmkHojoList.Count == 0 )
                return true;

            // The HashSet drops duplicate account IDs, so each account is requested once even when
            // several entries share it.
            HashSet<int> kmkIdHashSet = new HashSet<int>(beFCManageKmkHojoList.Select(delegate(BEFCManageKmkHojo beFCManageKmkHojo)
            {
                return beFCManageKmkHojo.KmkId;
            }));

            // ConstraintNecessaryToSpecifyHojoForCollection reads KmkDictionary only after this
            // call succeeds.
            return base.RetrieveKmk( kmkIdHashSet );
        }

        /// <summary>
        /// キーに補助科目IDを持つ補助科目辞書を取得します。
        /// </summary>
        /// <param name="beFCManageKmkHojoList">外貨管理科目・補助情報リスト</param>
        /// <returns></returns>
        private bool RetrieveHojo( List<BEFCManageKmkHojo> beFCManageKmkHojoList )
        {
            // 取得対象なしは取得不要
            if( beFCManageKmkHojoList == null || beFCManageKmkHojoList.Count == 0 )
                return true;

            // Duplicates collapse in the set. For example, entries with HojoIds 0, 31 and 31 give
            // {0, 31}, and after 0 is removed only 31 is looked up.
            HashSet<int> hojoIdHashSet = new HashSet<int>(beFCManageKmkHojoList.Select(delegate(BEFCManageKmkHojo beFCManageKmkHojo)
            {
                return beFCManageKmkHojo.HojoId;
            }));

            // 補助なしは除去
            hojoIdHashSet.Remove(0);

            // 補助ありがなければ取得不要
            if( hojoIdHashSet.Count == 0 )
                return true;

            // ConstraintExistsHojoCombinationForCollection reads HojoDictionary only after this
            // call succeeds.
            return base.RetrieveHojo( hojoIdHashSet );
        }

        /// <summary>
        /// 消費税科目情報を取得します。
        /// </summary>
        /// <param name="comp">会社情報</param>
        private bool RetrieveTaxKmk( BEComp comp )
        {
            // 消費税科目情報を取得済み
            if( m_KaribaraiZeiKmkId != 0 && m_KariukeZeiKmkId != 0 )
                return true;

            // Reached when either cached ID is still 0, so both IDs are reloaded together. The
            // query asks for accounts in the company's default attribute pattern whose attribute
            // link number is one of the two listed values.
            BEKmkCondition beKmkCondition = new BEKmkCondition()
            {
                KmkAttributeLinkNumberCollection = new List<int>() 
                { 
                    11150100,
                    12120420
                },
                KmkAttributeLinkNumberOperator = WhereQueryOperator.In,
                Pattern = comp.DefaultKmkAttributePattern
            };
            var kmkResult = BCFactory.Instance.CreateBCKmk().Find(beKmkCondition);
            // On failure the inner error code is used unchanged, unlike the trimmed code in
            // RetrieveMasterLockList. Both fields keep their previous values.
            if( kmkResult.Status == BusinessStatus.Error )
            {
                SetConstraintError( kmkResult.ErrorCode, kmkResult.ErrorMessage );
                BusinessResult.InnerResult = kmkResult;
                return false;
            }

            // 仮払消費税科目情報
            m_KaribaraiZeiKmkId = kmkResult.Target.Find(delegate(BEKmk kmk){
                // The account with link number 11150100 supplies m_KaribaraiZeiKmkId, and the one
                // with 12120420 supplies m_KariukeZeiKmkId below.
                return kmk.KmkAttributeLinkNumber == 11150100;
            }).Id;

            // 仮受消費税科目情報
            m_KariukeZeiKmkId = kmkResult.Target.Find(delegate(BEKmk kmk){
                return kmk.KmkAttributeLinkNumber == 12120420;
            }).Id;
            
            return true;
        }

        #endregion

        #region パブリックメソッド
        /// <summary>
        /// 消費税科目（仮払、仮受）を調整します。
        /// </summary>
        public bool AdjustTaxKmk()
        {
            // RetrieveComp runs on every call here, and then Comp is passed to the tax-account
            // lookup. If either step fails, the method returns false and Targets is unchanged.
            if( !RetrieveComp() || !RetrieveTaxKmk(Comp) )
                return false;

            // 内貨外貨転送モード
            if( Comp.DomesticFCTransaction )
            {
                // The set is built once, before anything is added, so an existing entry for a tax
                // account counts as registered whatever its HojoId. Example: if Targets holds
                // account 10 and the Karibarai tax account, only the Kariuke tax account is
                // appended.
                HashSet<int> kmkHashSet = new HashSet<int>( Targets.Select(delegate( BEFCManageKmkHojo beFCManageKmkHojo ){
                    return beFCManageKmkHojo.KmkId;
                }));

                // 仮払消費税科目未登録なら新規登録
                if( !kmkHashSet.Contains(m_KaribaraiZeiKmkId) )
                    Targets.Add( new BEFCManageKmkHojo(){ KmkId = m_KaribaraiZeiKmkId } );

                // 仮受消費税科目未登録なら新規登録
                if( !kmkHashSet.Contains(m_KariukeZeiKmkId) )
                    Targets.Add( new BEFCManageKmkHojo(){ KmkId = m_KariukeZeiKmkId } );
            }
            else
            {
                // 対象外貨管理科目・補助情報リストから仮払、仮受消費税科目の項目を除去
                Targets.RemoveAll(delegate( BEFCManageKmkHojo beFCManageKmkHojo ){
                    // In this mode every entry for either tax account is removed, regardless of
                    // its HojoId or HsId.
                    return beFCManageKmkHojo.KmkId == m_KaribaraiZeiKmkId || beFCManageKmkHojo.KmkId == m_KariukeZeiKmkId;
                });
            }

            return true;
        }

        /// <summary>
        /// 除外可否情報をセットします。
        /// </summary>
        /// <param name="beFCManageKmkHojoExList">
        ///     外貨管理科目・補助情報拡張リスト(対象科目と配下科目は現在のデータベースの情報で設定されているので更新前に呼び出すこと)</param>
        public List<BEFCManageKmkHojoEx> SetExcludableValue( List<BEFCManageKmkHojoEx> beFCManageKmkHojoExList )
        {
            // Keys are (KmkId, HojoId) pairs, and the nested comparer checks both parts.
            HashSet<KeyValuePair<int, int>> notExcludableKmkIdHojoIdHashSet = 
                new HashSet<KeyValuePair<int, int>>( new KmkIdHojoIdPairComparer() );
            
            // Loads, from the data-access layer, the set of pairs that may not be excluded.
            notExcludableKmkIdHojoIdHashSet.UnionWith( DAFactory.Instance.CreateDAFCManageKmkHojo().SelectNotExcludableKmkIdAndHojoId() );

            // Example: the set holds (10, 0). Entry (10, 0) matches directly and gets false. Entry
            // (10, 5) misses, but its account-level pair (10, 0) is present, so it also gets
            // false. Entry (11, 3) gets true when neither (11, 3) nor (11, 0) is in the set.
            beFCManageKmkHojoExList.ForEach(delegate(BEFCManageKmkHojoEx target)
            {
                // 除外不可なら除外情報に反映
                if( notExcludableKmkIdHojoIdHashSet.Contains( new KeyValuePair<int,int>( target.KmkId, target.HojoId ) ) )
                {
                    target.Excludable = false;
                }
                else if( target.HojoId != Const.INT_ZERO )
                {
                    // A sub-account entry follows the rule for its account: it is excludable only
                    // when the pair with Const.INT_ZERO as HojoId is absent from the set.
                    target.Excludable = !notExcludableKmkIdHojoIdHashSet.Contains( new KeyValuePair<int, int>( target.KmkId, Const.INT_ZERO ) );
                }
                else
                {
                    target.Excludable = true;
                }
            });

            // The entries are changed in place, and the same list instance is returned.
            return beFCManageKmkHojoExList;
        }
        
        /// <summary>
        /// 更新行えるリスト(1回目)を作成
        /// </summary>
        public List<BEFCManageKmkHojo> CreateUpdateAnnualTargetList(List<BEKmk> updateAreaKmkList)
        {
            // Works on a new list, so removals here do not shrink Targets itself.
            List<BEFCManageKmkHojo> newUpdateAreaFCManageKmkHojoList = new List<BEFCManageKmkHojo>(Targets);
            // Update-area accounts are keyed by OrgId, skipping those whose OrgId is
            // Const.INT_ZERO. ToDictionary throws if two accounts share an OrgId.
            Dictionary<int, BEKmk> kmkOrgIdDictionary = updateAreaKmkList.FindAll(
                    delegate(BEKmk beKmk)
                    {
                        return(beKmk.OrgId != Const.INT_ZERO);
                    }).ToDictionary(delegate(BEKmk beKmk)
                    {
                        return beKmk.OrgId;
                    });
            
            newUpdateAreaFCManageKmkHojoList.RemoveAll(
                    delegate(BEFCManageKmkHojo beFCManageKmkHojo)
                    {
                        BEKmk kmk;
                        // Each entry's KmkId is looked up as an OrgId. An entry with no matching
                        // account aborts the whole build with an exception, unlike the second-pass
                        // method, which simply drops it.
                        if(!kmkOrgIdDictionary.TryGetValue(beFCManageKmkHojo.KmkId, out kmk))
                            throw AccExceptionFactory.CreateInvalidOperationException("beFCManageKmkHojo.KmkId");

                        // Drops an entry that has no sub-account when its account has
                        // sub-accounts, e.g. an account with HojoCount 3 and an entry with HojoId
                        // Const.INT_ZERO. This pass leaves the IDs of the kept entries unchanged.
                        if( kmk.HojoCount > 0 && beFCManageKmkHojo.HojoId == Const.INT_ZERO )
                            return true;

                        return false;
                    });
            return newUpdateAreaFCManageKmkHojoList;
        }

        /// <summary>
        /// 更新行えるリスト(2回目)を作成
        /// </summary>
        public List<BEFCManageKmkHojo> CreateReUpdateAnnualTargetList(List<BEFCManageKmkHojo> updateAreaFCManageKmkHojoList, List<BEKmk> updateAreaKmkList, List<BEHojo> updateAreaHojoList, List<BEHs> updateAreaHsList)
        {
            // Uses the same copy-then-filter approach as the first pass, but the kept entries are
            // also remapped to update-area IDs.
            List<BEFCManageKmkHojo> newBEFCManageKmkHojoList = new List<BEFCManageKmkHojo>(Targets);
            // Both dictionaries are keyed by OrgId, so the IDs stored in the entries resolve to
            // update-area records.
            Dictionary<int, BEKmk> kmkOrgIdDictionary = UpdateAnnualTool.ToOrgIdKeyDictionary(updateAreaKmkList);
            Dictionary<int, BEHojo> hojoOrgIdDictionary = UpdateAnnualTool.ToOrgIdKeyDictionary(updateAreaHojoList);
            // IDs of the Hs records in the update area. Any HsId not in this set is cleared below.
            HashSet<int> hsIdHashSet = new HashSet<int>(updateAreaHsList.Select(delegate(BEHs beHs)
            {
                return beHs.Id;
            }));
            // Entries already present in the update area, compared only by KmkId and HojoId, so a
            // differing HsId does not make two entries distinct.
            HashSet<BEFCManageKmkHojo> updateAreaFCManageKmkHojoHashSet =
                new HashSet<BEFCManageKmkHojo>( updateAreaFCManageKmkHojoList, new FCManageKmkHojoComparer() );
            
            // ロック解除済みでかつ未編集チェック
            newBEFCManageKmkHojoList.RemoveAll(
                    delegate(BEFCManageKmkHojo beFCManageKmkHojo)
                    {
                        BEKmk kmk;
                        // Unlike the first pass, an unknown account OrgId silently drops the
                        // entry.
                        if(!kmkOrgIdDictionary.TryGetValue(beFCManageKmkHojo.KmkId, out kmk))
                            return true;

                        if( kmk.HojoCount > 0 && beFCManageKmkHojo.HojoId == Const.INT_ZERO )
                            return true;

                        BEHojo hojo = null;
                        // A nonzero HojoId with no matching update-area sub-account drops the
                        // entry. hojo stays null only when HojoId is Const.INT_ZERO, and the
                        // assignment below skips that case.
                        if( beFCManageKmkHojo.HojoId != Const.INT_ZERO && !hojoOrgIdDictionary.TryGetValue(beFCManageKmkHojo.HojoId, out hojo) )
                            return true;

                        // The remapping must come before the Contains check below, because the
                        // update-area set holds the new IDs. Example: KmkId 100 maps to account Id
                        // 205, HojoId 7 maps to sub-account Id 31, and an HsId missing from
                        // hsIdHashSet becomes Const.INT_ZERO.
                        beFCManageKmkHojo.KmkId = kmk.Id;
                        if( beFCManageKmkHojo.HojoId != Const.INT_ZERO )
                            beFCManageKmkHojo.HojoId = hojo.Id;
                        if( !hsIdHashSet.Contains(beFCManageKmkHojo.HsId) )
                            beFCManageKmkHojo.HsId = Const.INT_ZERO;                        

                        // 外貨管理科目・補助で未編集チェック
                        if( updateAreaFCManageKmkHojoHashSet.Contains(beFCManageKmkHojo) )
                            return true;

                        // An entry is kept only when it mapped fully and its new pair, such as
                        // (205, 31), is not already in the update area.
                        return false;
                    });
            return newBEFCManageKmkHojoList;
        }
        #endregion
        
        #region IBusinessConstraintCheckable メンバ
        /// <summary>
        /// 更新に係わる制約チェックをします。
        /// </summary>
        public BusinessEntityResult<List<BEFCManageKmkHojoEx>> CheckConstraintsForModify()
        {
            // The constraints are listed in this order: null and spec checks on the collection,
            // duplicate pairs, lock acquisition, the account lock check for editing, and then the
            // two sub-account rules defined below.
            var constraints = new List<IBusinessConstraint>(){ 
                    new ExceptionConstraintCollectionNotNull<BEFCManageKmkHojo>(),
                    new ExceptionConstraintCollectionSpec<BEFCManageKmkHojo>(),
                    new ExceptionConstraintUniqueFCManageKmkHojoInCollection(),
                    new ConstraintBeginAllLocks(),
                    new ConstraintRefMasterLock(ConstraintRefMasterLock.CheckEntityType.Kmk, ConstraintRefMasterLock.MessageType.Edit),
                    new ConstraintNecessaryToSpecifyHojoForCollection(),
                    new ConstraintExistsHojoCombinationForCollection()
                };

            // The result type carries BEFCManageKmkHojoEx entries, whereas the other two checks
            // use BEFCManageKmkHojo.
            return CheckConstraints<BusinessEntityResult<List<BEFCManageKmkHojoEx>>>( constraints );
        }

        /// <summary>
        /// 登録に係わる制約チェックをします。
        /// </summary>
        public BusinessEntityResult<List<BEFCManageKmkHojo>> CheckConstraintsForBatchCreate()
        {
            // Batch creation uses only the collection-level checks, with no lock or sub-account
            // rules.
            var constraints = new List<IBusinessConstraint>(){ 
                    new ExceptionConstraintCollectionNotNull<BEFCManageKmkHojo>(),
                    new ExceptionConstraintCollectionSpec<BEFCManageKmkHojo>(),
                    new ExceptionConstraintUniqueFCManageKmkHojoInCollection()
                };

            return CheckConstraints<BusinessEntityResult<List<BEFCManageKmkHojo>>>( constraints );
        }

        /// <summary>
        /// 一括更新に係わる制約チェックをします。
        /// </summary>
        public BusinessEntityResult<List<BEFCManageKmkHojo>> CheckConstraintsForUpdateAnnual()
        {
            // Annual update uses the same three checks as batch creation.
            var constraints = new List<IBusinessConstraint>(){ 
                    new ExceptionConstraintCollectionNotNull<BEFCManageKmkHojo>(),
                    new ExceptionConstraintCollectionSpec<BEFCManageKmkHojo>(),
                    new ExceptionConstraintUniqueFCManageKmkHojoInCollection()
                };
            
            return CheckConstraints<BusinessEntityResult<List<BEFCManageKmkHojo>>>( constraints );
        }
        #endregion

        #region IRefMasterLock メンバ
        /// <summary>
        /// Explicit interface implementation that forwards both get and set to the inherited
        /// Condition property.
        /// </summary>
        IBusinessEntityBase IRefMasterLock.Condition
        {
            get{ return Condition; }
            set{ Condition = value; }
        }
        #endregion

        #region インナークラス
        #region KmkIdHojoIdPairComparerクラス
        private class KmkIdHojoIdPairComparer : IEqualityComparer<KeyValuePair<int, int>>
        {
            public bool Equals(KeyValuePair<int, int> x, KeyValuePair<int, int> y)
            {
                return ( x.Key == y.Key && x.Value == y.Value );
            }
            /// <summary>
            /// XORs the two hash codes, so equal pairs always hash alike, as HashSet requires.
            /// </summary>
            public int GetHashCode(KeyValuePair<int, int> obj)
            {
                return ( obj.Key.GetHashCode() ^ obj.Value.GetHashCode() );
            }
        }
        #endregion

        #region FCManageKmkHojoComparerクラス
        private class FCManageKmkHojoComparer : IEqualityComparer<BEFCManageKmkHojo>
        {
            /// <summary>
            /// Two entries are equal when their KmkId and HojoId match. HsId and the other fields
            /// are ignored.
            /// </summary>
            public bool Equals(BEFCManageKmkHojo x, BEFCManageKmkHojo y)
            {
                return ( x.KmkId == y.KmkId && x.HojoId == y.HojoId );
            }
            public int GetHashCode(BEFCManageKmkHojo obj)
            {
                return ( obj.KmkId.GetHashCode() ^ obj.HojoId.GetHashCode() );
            }
        }
        #endregion

        #region ConstraintNecessaryToSpecifyHojoForCollectionクラス
        /// <summary>
        /// 補助科目指定必須の制約(外貨科目・補助)クラス
        /// </summary>
        private class ConstraintNecessaryToSpecifyHojoForCollection : IBusinessConstraint
        {
            /// <summary>
            /// 補助科目指定必須の制約チェックを行う。
            /// </summary>
            /// <param name="methodContext">メソッドコンテキストオブジェクト</param>
            void IBusinessConstraint.Check( BCMethodContext methodContext )
            {
                // This constraint works only on this context type. Any other context throws.
                BCFCManageKmkHojoCollectionMethodContext context = methodContext as BCFCManageKmkHojoCollectionMethodContext;

                if( context == null )
                    throw AccExceptionFactory.CreateArgumentException("methodContext");

                // If the account lookup fails, the check ends without recording error 302.
                if( !context.RetrieveKmk(context.Targets) )
                    return;

                StringBuilder errorMessage = new StringBuilder();
                // Exists stops at the first offending entry, so the message names only one
                // account. Entries whose account is missing from KmkDictionary are not flagged
                // here.
                if( context.Targets.Exists(delegate( BEFCManageKmkHojo beFCManageKmkHojo )
                    {
                        BEKmk beKmk;
                        if( context.KmkDictionary.TryGetValue(beFCManageKmkHojo.KmkId, out beKmk) )
                        {
                            if( beKmk.HojoCount > 0 && beFCManageKmkHojo.HojoId == Const.INT_ZERO )
                            {
                                errorMessage.AppendFormat("勘定科目 '{0} {1}' に補助科目が指定されていないため、登録できません。", beKmk.Code, beKmk.Name );
                                errorMessage.AppendLine();
                                errorMessage.Append( "他のユーザーによって変更された可能性があるため [最新の情報に更新] を実行してください。" );
                                return true;
                            }
                        }
                        return false;
                    }) )
                {
                    // Records code 302 on the context together with the message built above.
                    methodContext.SetConstraintError( "302", errorMessage.ToString() );
                }
            }
        }
        #endregion

        #region ConstraintExistsHojoCombinationForCollectionクラス
        /// <summary>
        /// 科目と補助の組み合わせが存在しない場合、エラーとする
        /// </summary>
        private class ConstraintExistsHojoCombinationForCollection : IBusinessConstraint
        {
            public void Check(BCMethodContext methodContext)
            {
                BCFCManageKmkHojoCollectionMethodContext context = methodContext as BCFCManageKmkHojoCollectionMethodContext;

                if( context == null )
                    throw AccExceptionFactory.CreateArgumentException("methodContext");

                // If the sub-account lookup fails, the check ends without recording error 007.
                if( !context.RetrieveHojo(context.Targets) )
                    return;

                // Flags an entry whose sub-account is found but belongs to a different account,
                // e.g. entry (KmkId 10, HojoId 31) where HojoDictionary[31].KmkId is 12. Entries
                // with no sub-account, or with a HojoId missing from the dictionary, pass this
                // check.
                if( context.Targets.Exists(delegate(BEFCManageKmkHojo beFCManageKmkHojo)
                    {
                        if( beFCManageKmkHojo.HojoId == Const.INT_ZERO )
                            return false;

                        BEHojoSimple beHojo;
                        if (context.HojoDictionary.TryGetValue(beFCManageKmkHojo.HojoId, out beHojo) &&
                            beFCManageKmkHojo.KmkId != beHojo.KmkId)
                            return true;

                        return false;
                    }))
                {
                    // Records code 007 once, however many entries mismatch.
                    methodContext.SetConstraintError("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1("外貨管理科目・補助", "補助科目"));
                }
            }
        }
        #endregion
        
        #region ExceptionConstraintUniqueFCManageKmkHojoInCollectionクラス
        /// <summary>
        /// 外貨管理科目・補助リスト内に勘定科目と補助科目の組み合わせが重複していないかチェック
        /// </summary>
        /// <remarks>
        /// 通常は入力チェックで補足されるが、内部ロジック等によって生じた場合、
        /// 排他エラーを発生させるため、システムエラー扱いとする
        /// </remarks>
        private class ExceptionConstraintUniqueFCManageKmkHojoInCollection : IBusinessConstraint
        {
            public void Check(BCMethodContext methodContext)
            {
                BCFCManageKmkHojoCollectionMethodContext context = methodContext as BCFCManageKmkHojoCollectionMethodContext;

                if( context == null )
                    throw AccExceptionFactory.CreateArgumentException("methodContext");

                // The comparer keys on KmkId and HojoId only, so entries that differ only in HsId
                // count as duplicates.
                var beFCManageKmkHojoHashSet = new HashSet<BEFCManageKmkHojo>( new FCManageKmkHojoComparer() );

                if (context.Targets.Exists(
                    delegate(BEFCManageKmkHojo beFCManageKmkHojo)
                    {
                        // Add returns false when the pair is already in the set. Example: for (10,
                        // 0), (10, 5), (10, 0) the check stops at the third entry.
                        return !beFCManageKmkHojoHashSet.Add(beFCManageKmkHojo);
                    }
                ))
                {
                    // Throws TormetoBCException instead of setting a constraint code.
                    throw new TormetoBCException("外貨管理科目・補助リストに勘定科目ID、補助科目IDの組み合わせが同じものが設定されています。");
                }
            }
        }
        #endregion
        #endregion
    }
}
