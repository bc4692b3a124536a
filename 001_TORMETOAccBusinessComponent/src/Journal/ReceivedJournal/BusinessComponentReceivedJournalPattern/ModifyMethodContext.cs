/*
 * Implements the modify operation for a received-journal pattern. It follows Create, but it also
 * locks the stored row, requires it to exist and passes update checks before the target is written
 * with Update. The same transaction-detail key violations are mapped to codes 010 and 007.
 * Retrieve loads the stored row into Source, and lock members forward to a MasterLockContext
 * helper. The account/sub-account check builds a sub-account-to-account dictionary from the match
 * and fee elements once per context.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.Acc.BusinessEntity.Journal.ReceivedJournal;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent.Journal.ReceivedJournal.BusinessComponentReceivedJournalPattern
{
    /// <summary>
    /// Modifyのメソッドコンテキストクラス
    /// </summary>
    internal class ModifyMethodContext : WriteMethodContextBase<BEReceivedJournalPattern>, IMasterLockMethodContext, IKmkHojoCombinationMethodContext
    {
        /// <summary>
        /// Built in the constructor and used only through the forwarding IMasterLockMethodContext
        /// members.
        /// </summary>
        private readonly MasterLockContext m_MasterLockContext;
        /// <summary>
        /// 勘定科目と補助科目の組み合わせ検証用データ
        /// </summary>
        private Dictionary<int, int> m_HojoCombinationKmkDict;

        /// <summary>
        /// エンティティ名プロパティ
        /// </summary>
        public override String EntityName
        {
            // Passed to the combination constraint and to every error message below, so a change
            // here changes all of their wording.
            get { return "受入仕訳設定"; }
        }

        /// <summary>
        /// ロック名プロパティ
        /// </summary>
        public override String LockName
        {
            // Erase returns the same lock name, and Create does not override this property.
            get { return "ReceivedJournalPattern"; }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="methodCode">メソッドコード</param>
        /// <param name="target">ターゲット</param>
        public ModifyMethodContext(String methodCode, BEReceivedJournalPattern target)
            : base(methodCode, target)
        {
            // Because the field is readonly, the constructor is the only place the helper can be
            // set, and it is tied to this context instance.
            m_MasterLockContext = new MasterLockContext(this, this.Comp.Comp);
        }

        /// <summary>
        /// コンストレイントリストプロパティ
        /// </summary>
        protected override IEnumerable<IBusinessConstraint> Constraints
        {
            // Lock, existence and update checks against the stored row come before the input-lock
            // check in Register mode and the combination check. yield return builds each
            // constraint only when the sequence reaches it.
            get
            {
                // COMMON
                yield return new ExceptionConstraintNotNull();
                yield return new ExceptionConstraintSpec();
                yield return new ConstraintBeginLock();
                // Uses error codes 003 and 004, the same as Erase.
                yield return new ConstraintExist(true, "003", ErrorMessageConstraint.GetNotExistMessage1(this.EntityName));
                yield return new ConstraintUpdate("004", ErrorMessageConstraint.GetUpdateMessage1(this.EntityName));
                // INPUT
                yield return new ConstraintInputLockEntity(ConstraintCheckType.Register);
                // REF
                yield return new Constraint参照先1_勘定科目と補助科目の組み合わせ<ModifyMethodContext>(EntityName);
            }
        }

        /// <summary>
        /// ビジネスメソッドプロパティ
        /// </summary>
        /// <returns>エンティティリザルト</returns>
        protected override BusinessEntityResult<BEReceivedJournalPattern> ExecuteBusinessMethod()
        {
            try
            {
                // The entity returned by Update replaces the result target. Constraint violations
                // arrive as the exception types caught below.
                this.BusinessResult.Target = DAFactory.Instance.CreateDAReceivedJournalPattern().Update(this.Target);
            }
            catch (DuplicateKeyConstraintException ex)
            {
                // Only the named unique constraint becomes a business error. Any other name is
                // rethrown with a bare throw, which keeps the original stack trace.
                switch (ex.Constraint)
                {
                    // Changing a pattern's transaction-detail key to one another pattern already
                    // uses maps to code 010.
                    case "UK_ReceivedJournalPattern_TransactionDetailKeyId":
                        // ユニーク制約エラー: 同一の取引詳細キーを指定しています。
                        return this.SetConstraintError(new ConstraintUnique("010", ErrorMessageConstraint.GetUniqueIdMessage2(this.EntityName)));
                    default:
                        throw;
                }
            }
            catch (ReferenceConstraintException ex)
            {
                switch (ex.Constraint)
                {
                    // A transaction-detail key that matches no referenced row maps to code 007.
                    // Any other foreign-key name is rethrown.
                    case "FK_ReceivedJournalPattern_TransactionDetailKeyId":
                        return this.SetConstraintError(new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1(this.EntityName, "取引明細キー")));
                    default:
                        throw;
                }
            }
            // Reached only when Update completed without one of the handled violations.
            return this.BusinessResult;
        }

        /// <summary>
        /// IDを取得
        /// </summary>
        /// <returns>ID</returns>
        protected override int GetTargetId()
        {
            // KeyId is what this context reports as the target id, matching Erase.
            return this.Target.KeyId;
        }

        #region IMethodContext メンバ

        /// <summary>
        /// Retrieveメソッド
        /// </summary>
        /// <param name="id">ID</param>
        /// <param name="forUpdate">更新可能モードの場合True</param>
        /// <returns>成功場合True</returns>
        public override Boolean Retrieve(Int32 id, Boolean forUpdate)
        {
            // The condition carries only the requested id.
            BEReceivedJournalPatternCondition condition = new BEReceivedJournalPatternCondition(new List<int> { id });

            // forUpdate is passed straight to the select, and only the first returned row is used.
            List<BEReceivedJournalPattern> list = DAFactory.Instance.CreateDAReceivedJournalPattern().Select(condition, forUpdate);
            if (list.Count > 0)
            {
                // The stored row goes into Source while Target stays the entity supplied by the
                // caller, so the two can be compared.
                this.Source = list[0];
                return true;
            }
            else
            {
                // When no row matches the id, the method returns false and Source is left as it
                // was.
                return false;
            }
        }

        #endregion

        #region IMasterLockMethodContext メンバ

        /// <summary>
        /// マスタロックリストプロパティ
        /// </summary>
        public List<BEMasterLock> MasterLocks
        {
            get { return m_MasterLockContext.MasterLocks; }
        }

        /// <summary>
        /// マスタロックを取得します。
        /// </summary>
        /// <returns>成功したかどうか</returns>
        public bool RetrieveMasterLocks()
        {
            return m_MasterLockContext.RetrieveMasterLocks();
        }

        /// <summary>
        /// テンポラリ会計科目月、テンポラリテンポラリ会計科目日にチェックを行おうとしたことを記録しておきます。
        /// エラーがあればBusinessResultにIBusinessConstraintErrorを追加します。
        /// </summary>
        /// <param name="entity">エンティティ</param>
        public void CheckMasterLock(IKmkMasterLock entity)
        {
            m_MasterLockContext.CheckMasterLock(entity);
        }

        /// <summary>
        /// テンポラリ部門月、テンポラリ部門日、テンポラリ集計単位にチェックを行おうとしたことを記録しておきます。
        /// エラーがあればBusinessResultにIBusinessConstraintErrorを追加します。
        /// </summary>
        /// <param name="entity">エンティティ</param>
        public void CheckMasterLock(IBuMasterLock entity)
        {
            m_MasterLockContext.CheckMasterLock(entity);
        }

        #endregion

        #region IKmkHojoCombinationMethodContext メンバ

        /// <summary>
        /// 勘定科目・補助の組み合わせチェック対象になる要素を取得
        /// </summary>
        private IEnumerable<BEJournalElements> HojoCombinationTargets
        {
            // A new array is built on each access, with the match elements first and the fee
            // elements second.
            get { return new BEJournalElements[] { this.Target.MatchElements, this.Target.FeeElements }; }
        }

        /// <summary>
        /// 6.勘定科目と補助科目の組み合わせをチェックします。
        /// エラーの場合は、BusinessResultにエラー情報を設定します。
        /// </summary>
        /// <returns>エラーの場合はfalse.</returns>
        public bool ValidateKmkHojoCombination()
        {
            // The dictionary comes from HojoCombinationKmkDict, so the sub-account lookup runs
            // only when this validation is reached.
            return new KmkHojoConbinationContext(this.HojoCombinationTargets, this.HojoCombinationKmkDict).Validate();
        }

        /// <summary>
        /// 勘定科目と補助科目の組み合わせチェック用データ
        /// </summary>
        private Dictionary<int, int> HojoCombinationKmkDict
        {
            // Cached after the first build. If CreateHojoCombinationKmkDict throws, the field
            // stays null and the next access retries.
            get { return m_HojoCombinationKmkDict ?? (m_HojoCombinationKmkDict = this.CreateHojoCombinationKmkDict()); }
        }

        /// <summary>
        /// 勘定科目と補助科目の組み合わせチェック用データを作成
        /// </summary>
        /// <returns>勘定科目と補助科目の組み合わせチェック用データ</returns>
        /// <exception cref="TormetoBCException">補助が取得できない場合</exception>
        private Dictionary<int, int> CreateHojoCombinationKmkDict()
        {
            // 補助科目のチェックが必要な要素が存在するかを確認
            var hojoIds = this.HojoCombinationTargets.Select(elements => elements.HojoId).Distinct().Where(id => id != 0);
            // Zero means no sub-account and is dropped, and duplicates collapse. Example: match
            // HojoId 8 and fee HojoId 8 give {8}; both 0 give an empty dictionary with no query.
            if (hojoIds.Count() == 0)
            {
                return new Dictionary<int, int>();
            }

            // 補助科目チェックが必要な要素が存在していれば、その親勘定科目IDの辞書を作成して返す
            var condition = new BEHojoCondition { IdCollection = hojoIds.ToList(), IdOperator = WhereQueryOperator.Equal };
            // A lookup that reports an error status is raised as a TormetoBCException rather than
            // recorded in BusinessResult.
            var hojoResult = BCFactory.Instance.CreateBCHojo().FindSimple(condition);
            if (hojoResult.Status == BusinessStatus.Error)
            {
                // 不正な補助科目IDが入力されていたらエラー
                throw new TormetoBCException("補助科目の取得に失敗しました。");
            }
            // Example: sub-account Id 8 whose KmkId is 31 gives {8: 31}.
            return hojoResult.Target.ToDictionary(hojo => hojo.Id, hojo => hojo.KmkId);
        }

        #endregion

    }
}
