/*
 * Builds and validates foreign-currency management pairs of an account (Kmk) and an optional
 * sub-account (Hojo) inside one business method context. Account and sub-account masters are
 * fetched in id blocks through the BC factories and merged into two lazily created dictionaries
 * that persist on the context, so several constraint checks can share them. The nested constraint
 * classes read the context's Target, call RetrieveKmk, RetrieveHojo or the row count, and report
 * failures through SetConstraintError instead of throwing. The CheckConstraintsFor methods only
 * assemble constraint lists and hand them to the base CheckConstraints.
 * CreateFCManageKmkHojoListForFDRegArea needs RetrieveComp to succeed first, because it reads
 * Comp.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent
{
    internal class BCFCManageKmkHojoMethodContext : BCMasterLockMasterMethodContextBase
    {
        /// <summary>
        /// ブロック毎の最大取得件数.
        /// </summary>
        private int m_BlockMaxCount;
        /// <summary>
        /// Block size handed to DACommonTool.SplitCollection by FindKmk and FindHojoSimple;
        /// computed on first read and cached, with zero meaning not yet set: 900 when
        /// ServiceHelper.IsSaaS is true, otherwise 2000.
        /// </summary>
        private int BlockMaxCount
        {
            get
            {
                if (this.m_BlockMaxCount == 0)
                {
                    m_BlockMaxCount = TORMETO.Services.ServiceHelper.IsSaaS ? 900 : 2000;
                }
                return this.m_BlockMaxCount;
            }
        }

        /// <summary>
        /// 勘定科目ディクショナリを取得します。
        /// </summary>
        public Dictionary<int, BEKmk> KmkDictionary
        {
            // Created on the first RetrieveKmk call and only added to afterwards, so it collects
            // accounts from every call on this context.
            get;
            private set;
        }

        /// <summary>
        /// 補助情報ディクショナリを取得します。
        /// </summary>
        public Dictionary<int, BEHojoSimple> HojoDictionary
        {
            // Created on the first RetrieveHojo call and kept for the life of the context, like
            // KmkDictionary.
            get;
            private set;
        }

        /// <summary>
        /// エンティティ名を取得します。
        /// </summary>
        public override string EntityName
        {
            get
            {
                return "外貨管理科目・補助";
            }
        }

        /// <summary>
        /// ロック名を取得します。
        /// </summary>
        public override string LockName
        {
            get
            {
                return "FCManageKmkHojo";
            }
        }

        /// <summary>
        /// 既定のコンストラクタです。
        /// </summary>
        public BCFCManageKmkHojoMethodContext()
        {
        }

        /// <summary>
        /// コンストラクタです。
        /// オーバーロードの多いメソッドで指定する仕様のためpublicを指定しています。
        /// </summary>
        public BCFCManageKmkHojoMethodContext(BusinessResult result)
            : base(result)
        {
        }

        /// <summary>
        /// マスタロックを取得する種類を取得します。
        /// </summary>
        protected override MasterLockItemType GetMasterLockSelectType
        {
            get
            {
                // Returns the enum's default value rather than a specific lock kind.
                return default(MasterLockItemType);
            }
        }

        /// <summary>
        /// 勘定科目マスタロックを調べます。
        /// </summary>
        protected override void CheckMasterLockCore(IKmkMasterLock entity)
        {
            // If master locks cannot be retrieved the entity is left unchanged and no error is
            // raised here.
            if (!RetrieveMasterLocks())
            {
                return;
            }

            BEFCManageKmkHojo beFCManageKmkHojo = entity as BEFCManageKmkHojo;
            if (beFCManageKmkHojo == null)
            {
                throw AccExceptionFactory.CreateArgumentException("entity");
            }

            // Raises KmkLockType to the highest lock type among locks on the same account; an
            // entity with KmkId 0 is never matched.
            MasterLocks.ForEach(delegate(BEMasterLock masterLock)
            {
                if (beFCManageKmkHojo.KmkId != 0 && beFCManageKmkHojo.KmkId == masterLock.LockKmkId)
                {
                    // Only a greater lock type replaces the current one, so with matching locks A
                    // < B the result is B whatever their order, and an entity already at B keeps
                    // B.
                    if (beFCManageKmkHojo.KmkLockType.CompareTo(masterLock.LockType) < 0)
                    {
                        beFCManageKmkHojo.KmkLockType = masterLock.LockType;
                    }
                }
            });
        }

        /// <summary>
        /// 部門マスタロックを調べます。
        /// </summary>
        protected override void CheckMasterLockCore(IBuMasterLock entity)
        {
        }

        /// <summary>
        /// 勘定科目を取得します。
        /// </summary>
        protected bool RetrieveKmk(IEnumerable<int> kmkIdCollection)
        {
            // The dictionary is created once and then reused, so lookups in later calls can find
            // accounts loaded by earlier ones.
            if (this.KmkDictionary == null)
            {
                this.KmkDictionary = new Dictionary<int, BEKmk>();
            }

            var kmkListResult = FindKmk(kmkIdCollection);
            // On failure the error code and message are copied onto this context, the inner result
            // is kept for the caller, and nothing is merged.
            if (kmkListResult.Status == BusinessStatus.Error)
            {
                this.SetConstraintError(kmkListResult.ErrorCode, kmkListResult.ErrorMessage);
                this.BusinessResult.InnerResult = kmkListResult;
                return false;
            }
            kmkListResult.Target.ForEach(delegate(BEKmk beKmk)
            {
                // When an id is already present the first entity loaded wins and later copies are
                // ignored instead of throwing on Add.
                if (!this.KmkDictionary.ContainsKey(beKmk.Id))
                {
                    this.KmkDictionary.Add(beKmk.Id, beKmk);
                }
            });
            return true;
        }

        /// <summary>
        /// 勘定科目を取得します。
        /// </summary>
        private BusinessEntityResult<List<BEKmk>> FindKmk(IEnumerable<int> idList)
        {
            var ret = new BusinessEntityResult<List<BEKmk>>
            {
                Target = new List<BEKmk>()
            };

            // One condition object is reused for every block, with only IdCollection replaced on
            // each pass.
            BEKmkCondition condition = new BEKmkCondition()
            {
                IdOperator = WhereQueryOperator.In
            };

            // The attribute pattern filter is applied only when Comp is loaded; without it
            // accounts are searched by id alone.
            if (this.Comp != null)
            {
                condition.Pattern = this.Comp.DefaultKmkAttributePattern;
            }

            foreach (IEnumerable<int> ids in DACommonTool.SplitCollection(idList, this.BlockMaxCount))
            {
                condition.IdCollection = ids.ToList();
                var result = BCFactory.Instance.CreateBCKmk().Find(condition);

                // A failing block returns that block's result at once, and accounts gathered from
                // earlier blocks are dropped.
                if (result.Status == BusinessStatus.Error)
                {
                    return result;
                }

                ret.Target.AddRange(result.Target);
            }

            // If SplitCollection yields no blocks, an empty list is returned.
            return ret;
        }

        /// <summary>
        /// 簡易補助情報を取得します。
        /// </summary>
        protected bool RetrieveHojo(IEnumerable<int> hojoIdCollection)
        {
            // Same lazy creation and accumulation as RetrieveKmk, but for simplified sub-account
            // entities.
            if (this.HojoDictionary == null)
            {
                this.HojoDictionary = new Dictionary<int, BEHojoSimple>();
            }

            var hojoListResult = FindHojoSimple(hojoIdCollection);
            if (hojoListResult.Status == BusinessStatus.Error)
            {
                this.SetConstraintError(hojoListResult.ErrorCode, hojoListResult.ErrorMessage);
                this.BusinessResult.InnerResult = hojoListResult;
                return false;
            }
            // Duplicate ids keep the first entity, as in RetrieveKmk.
            hojoListResult.Target.ForEach(delegate(BEHojoSimple beHojoSimple)
            {
                if (!this.HojoDictionary.ContainsKey(beHojoSimple.Id))
                {
                    this.HojoDictionary.Add(beHojoSimple.Id, beHojoSimple);
                }
            });
            return true;
        }
        /// <summary>
        /// 簡易補助情報を取得します。
        /// </summary>
        private BusinessEntityResult<List<BEHojoSimple>> FindHojoSimple(IEnumerable<int> idList)
        {
            var ret = new BusinessEntityResult<List<BEHojoSimple>>
            {
                Target = new List<BEHojoSimple>()
            };


            // Unlike FindKmk, no attribute pattern is set, so sub-accounts are searched by id
            // only.
            BEHojoCondition condition = new BEHojoCondition()
            {
                IdOperator = WhereQueryOperator.In,
            };

            foreach (IEnumerable<int> ids in DACommonTool.SplitCollection(idList, this.BlockMaxCount))
            {
                condition.IdCollection = ids.ToList();
                var result = BCFactory.Instance.CreateBCHojo().FindSimple(condition);

                if (result.Status == BusinessStatus.Error)
                {
                    // An error in any block discards the sub-accounts collected so far and returns
                    // that block's result.
                    return result;
                }
                ret.Target.AddRange(result.Target);
            }

            return ret;
        }

        /// <summary>
        /// 外貨管理科目・補助の取得件数を取得します。
        /// </summary>
        private int GetFCManageKmkHojoCount(int kmkId, int hojoId)
        {
            // Counts stored rows for this exact account and sub-account pair;
            // ConstraintUniqueFCManageKmkHojo treats any count above zero as a duplicate.
            return DAFactory.Instance.CreateDAFCManageKmkHojo().SelectCount(kmkId, hojoId);
        }


        /// <summary>
        /// 農漁協資金移動試算表登録エリア用の外貨管理科目・補助リストを取得する。[メソッドコンテキスト]
        /// </summary>
        /// <remarks>永続化はコミットしない</remarks>
        /// <returns>外貨管理科目補助のリスト</returns>
        public List<BEFCManageKmkHojo> CreateFCManageKmkHojoListForFDRegArea()
        {
            // Comp must be loaded because the account query below reads
            // DefaultKmkAttributePattern.
            if (!RetrieveComp())
            {
                return null;
            }

            //使用区分,会社コード　を指定して勘定科目を取得
            BusinessEntityResult<List<BEKmk>> kmkListResult = BCFactory.Instance.CreateBCKmk().Find(new BEKmkCondition()
            {
                Pattern = this.Comp.DefaultKmkAttributePattern,
                UseMode = true,
            });
            // Each failure path records the error on this context and returns null, not an empty
            // list.
            if (kmkListResult.Status == BusinessStatus.Error)
            {
                this.SetConstraintError(kmkListResult.ErrorCode, kmkListResult.ErrorMessage);
                this.BusinessResult.InnerResult = kmkListResult;
                return null;
            }


            //会社コードを指定して補助情報を取得
            BusinessEntityResult<List<BEHojoSimple>> hojoListResult = BCFactory.Instance.CreateBCHojo().FindSimple(null);
            if (hojoListResult.Status == BusinessStatus.Error)
            {
                this.SetConstraintError(hojoListResult.ErrorCode, hojoListResult.ErrorMessage);
                this.BusinessResult.InnerResult = hojoListResult;
                return null;
            }


            // Accounts go first, then sub-accounts. For example, account A with HojoCount 0 and
            // sub-accounts h1 and h2 of account B give (A, no sub-account), (B, h1), (B, h2).
            List<BEFCManageKmkHojo> beFCManageKmkHojoList = new List<BEFCManageKmkHojo>();

            //勘定科目を元にしてBEFCManageKmkHojoのリストを作成
            beFCManageKmkHojoList.AddRange(ConvertToBEFCManageKmkHojoList(kmkListResult.Target));

            //補助情報を元にしてBEFCManageKmkHojoのリストを作成
            beFCManageKmkHojoList.AddRange(ConvertToBEFCManageKmkHojoList(hojoListResult.Target));

            return beFCManageKmkHojoList;
        }

        /// <summary>
        /// BE勘定科目のリストをBEFCManageKmkHojoのリストに変換する。[メソッドコンテキスト]
        /// </summary>
        /// <param name="beKmkList">勘定科目エンティティリスト</param>
        /// <returns>外貨科目補助エンティティリスト</returns>
        private List<BEFCManageKmkHojo> ConvertToBEFCManageKmkHojoList(List<BEKmk> beKmkList)
        {
            //補助科目フラグが0のものをフィルタ
            return beKmkList.FindAll(delegate(BEKmk beKmk) { return beKmk.HojoCount == 0; })
                .ConvertAll<BEFCManageKmkHojo>(delegate(BEKmk beKmk)
                {
                    // HojoId is left at its default, which the constraints treat as no sub-account
                    // specified.
                    return new BEFCManageKmkHojo() { KmkId = beKmk.Id };
                });

        }

        /// <summary>
        /// BE補助情報のリストをBEFCManageKmkHojoのリストに変換する。[メソッドコンテキスト]
        /// </summary>
        /// <param name="beHojoList">補助情報簡易エンティティリスト</param>
        /// <returns>外貨科目補助エンティティリスト</returns>
        private List<BEFCManageKmkHojo> ConvertToBEFCManageKmkHojoList(List<BEHojoSimple> beHojoList)
        {
            // Every sub-account becomes one entry, with no filtering, paired with the account it
            // belongs to.
            return beHojoList.ConvertAll<BEFCManageKmkHojo>(
                delegate(BEHojoSimple beHojo)
                {
                    return new BEFCManageKmkHojo() { KmkId = beHojo.KmkId, HojoId = beHojo.Id };
                });
        }

        /// <summary>
        /// 新規登録時の制約条件をチェックします。
        /// </summary>
        public BusinessEntityResult<BEFCManageKmkHojo> CheckConstraintsForCreate()
        {
            // The checks are listed here in the order given to CheckConstraints; the last three
            // depend on the nested classes below, which read this context's Target.
            List<IBusinessConstraint> constraintCollection = new List<IBusinessConstraint>
            {
                new ExceptionConstraintNotNull(), // 引数のNullチェックの制約クラス.
                new ExceptionConstraintSpec(),
                new ConstraintInputLockEntity(ConstraintCheckType.Register),
                new ConstraintNecessaryToSpecifyHojo(), // 補助科目を指定する必要性チェックの制約クラス.
                new ConstraintExistsHojoCombination(), // 補助の存在チェック.
                new ConstraintUniqueFCManageKmkHojo(), // 勘定科目補助の重複チェック.
            };

            return this.CheckConstraints<BusinessEntityResult<BEFCManageKmkHojo>>(constraintCollection);
        }

        /// <summary>
        /// 削除時の制約条件をチェックします。
        /// </summary>
        public AccBusinessResult CheckConstraintsForErase()
        {
            // Deletion only begins the locks and performs no entity checks.
            List<IBusinessConstraint> constraintCollection = new List<IBusinessConstraint>
            {
                new ConstraintBeginAllLocks(),
            };

            return this.CheckConstraints<AccBusinessResult>(constraintCollection);
        }

        /// <summary>
        /// 検索時の制約条件をチェックします。
        /// </summary>
        public BusinessEntityResult<List<BEFCManageKmkHojo>> CheckConstraintsForFind()
        {
            List<IBusinessConstraint> constraintCollection = new List<IBusinessConstraint>
            {
                new ExceptionConstraintConditionSpec(), // 検索条件のチェックの制約クラス.
            };

            // Search validates only the condition, not any master data.
            return this.CheckConstraints<BusinessEntityResult<List<BEFCManageKmkHojo>>>(constraintCollection);
        }

        /// <summary>
        /// 取得時の制約条件をチェックします。
        /// </summary>
        public BusinessEntityWithLockResult<List<BEFCManageKmkHojoEx>> CheckConstraintsForGet(bool forUpdate)
        {
            List<IBusinessConstraint> constraintCollection = new List<IBusinessConstraint>();
            // Plain reads pass an empty list, so locks are begun only when the caller plans to
            // update.
            if (forUpdate)
            {
                constraintCollection.Add(new ConstraintBeginAllLocks());
            }

            return this.CheckConstraints<BusinessEntityWithLockResult<List<BEFCManageKmkHojoEx>>>(constraintCollection);
        }

        /// <summary>
        /// 初期化時の制約条件をチェックします。
        /// </summary>
        public AccBusinessResult CheckConstraintsForClearHsID()
        {
            // Like deletion, clearing only begins the locks.
            List<IBusinessConstraint> constraintCollection = new List<IBusinessConstraint>
            {
                new ConstraintBeginAllLocks(),
            };

            return this.CheckConstraints<AccBusinessResult>(constraintCollection);
        }

        /// <summary>
        /// 補助科目を指定する必要性チェックの制約クラスです。
        /// </summary>
        private class ConstraintNecessaryToSpecifyHojo : IBusinessConstraint
        {
            /// <summary>
            /// Casting to this context type gives access to RetrieveKmk and KmkDictionary; any
            /// other context type is a programming error and throws.
            /// </summary>
            void IBusinessConstraint.Check(BCMethodContext methodContext)
            {
                BCFCManageKmkHojoMethodContext bcMethodContext = methodContext as BCFCManageKmkHojoMethodContext;

                if (bcMethodContext == null)
                {
                    throw AccExceptionFactory.CreateArgumentException("methodContext");
                }

                BEFCManageKmkHojo being = bcMethodContext.Target as BEFCManageKmkHojo;

                if (being == null)
                {
                    throw AccExceptionFactory.CreateInvalidOperationException("context.Target");
                }

                // If loading the account fails, the error is already recorded by RetrieveKmk, so
                // the check just stops.
                if (!bcMethodContext.RetrieveKmk(new List<int>() { being.KmkId }))
                {
                    return;
                }

                BEKmk beKmk;

                // An account missing from the dictionary raises no error here. For example, an
                // account with HojoCount 3 and HojoId 0 fails with code 302, while HojoCount 0
                // with HojoId 0 passes.
                if (bcMethodContext.KmkDictionary.TryGetValue(being.KmkId, out beKmk) && beKmk.HojoCount > 0 && being.HojoId == 0)
                {
                    StringBuilder message = new StringBuilder();
                    message.AppendFormat("勘定科目 '{0} {1}' に補助科目が指定されていないため、登録できません。", beKmk.Code, beKmk.Name);
                    message.AppendLine();
                    message.Append("他のユーザーによって変更された可能性があるため [最新の情報に更新] を実行してください。");

                    // The error is set on the passed context, which is the same object as
                    // bcMethodContext.
                    methodContext.SetConstraintError("302", message.ToString());
                    return;
                }
            }
        }

        /// <summary>
        /// 補助の存在チェックの制約クラスです。
        /// </summary>
        private class ConstraintExistsHojoCombination : IBusinessConstraint
        {
            public void Check(BCMethodContext methodContext)
            {
                BCFCManageKmkHojoMethodContext bcMethodContext = methodContext as BCFCManageKmkHojoMethodContext;

                if (bcMethodContext == null)
                {
                    throw AccExceptionFactory.CreateArgumentException("methodContext");
                }

                BEFCManageKmkHojo being = bcMethodContext.Target as BEFCManageKmkHojo;

                if (being == null)
                {
                    throw AccExceptionFactory.CreateInvalidOperationException("context.Target");
                }

                // Pairs with no sub-account have nothing to look up, so they pass.
                if (being.HojoId == 0)
                {
                    return;
                }

                // A failed lookup has already set its own error through RetrieveHojo.
                if (!bcMethodContext.RetrieveHojo(new List<int>() { being.HojoId }))
                {
                    return;
                }

                BEHojoSimple beHojoSimple;
                // Error 007 is raised when the sub-account is not found or when it
                // belongs to a different account than KmkId.
                if (!bcMethodContext.HojoDictionary.TryGetValue(being.HojoId, out beHojoSimple) || being.KmkId != beHojoSimple.KmkId)
                {
                    methodContext.SetConstraintError("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1("外貨管理科目・補助", "補助科目"));
                    return;
                }
            }
        }

        /// <summary>
        /// 勘定科目補助の重複チェックの制約クラスです。
        /// </summary>
        private class ConstraintUniqueFCManageKmkHojo : IBusinessConstraint
        {
            public void Check(BCMethodContext methodContext)
            {
                BCFCManageKmkHojoMethodContext bcMethodContext = methodContext as BCFCManageKmkHojoMethodContext;

                if (bcMethodContext == null)
                {
                    throw AccExceptionFactory.CreateArgumentException("methodContext");
                }

                BEFCManageKmkHojo being = bcMethodContext.Target as BEFCManageKmkHojo;

                if (being == null)
                {
                    throw AccExceptionFactory.CreateInvalidOperationException("context.Target");
                }

                // 勘定科目補助の重複チェック。
                int count = bcMethodContext.GetFCManageKmkHojoCount(being.KmkId, being.HojoId);
                // Any existing row for the same account and sub-account pair, including a pair
                // with HojoId 0, is a duplicate and raises code 010.
                if (count > 0)
                {
                    methodContext.SetConstraintError("010", ErrorMessageConstraint.GetUniqueIdMessage2("外貨管理科目・補助"));
                }
            }
        }
    }
}
