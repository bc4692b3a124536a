/*
 * Rejects report and find conditions that pair a department or department group with non-P/L
 * accounts when the company's department management mode is BuManageMode.PL, by setting constraint
 * error "013". Each class reads its condition from the method context, has the context load the
 * company with RetrieveComp and then the account masters it needs, and tests each account with
 * IsGroupType(KmkAttributeGroupType.Pl). When a master retrieval fails, the class ends the check
 * without an error. The classes differ in what they examine: one account, an account list, the
 * accounts of KmkHojoConditionList against BuList, or the four account and department pairs of a
 * find condition. Several classes take an EntityType only to choose the entity name placed in the
 * message.
 */
using System.Linq;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent.Constraints
{
    /// <summary>
    /// ビジネス制約：部門管理が[損益計算書科目]のとき、条件指示BEが有効な部門とP/L科目を一緒に指示していないかのチェック
    /// </summary>
    internal sealed class ConstraintBuKmkConsistencyPL : IBusinessConstraint
    {
        /// <summary>
        /// Chooses the entity name written into {0} of the message: Condition gives "条件指示" and
        /// OutputCondition gives "印刷指示".
        /// </summary>
        public enum EntityType
        {
            Condition,
            OutputCondition
        }

        /// <summary>
        /// エラーメッセージのフォーマット文字列
        /// </summary>
        private const string ErrorMessage = "部門管理が [損益計算書科目] のため、{0}で [{1}] とP/L科目以外を組み合わせて指定できません。";
        /// <summary>
        /// エンティティ名
        /// </summary>
        private string m_EntityName;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="entityType">エンティティの種別</param>
        public ConstraintBuKmkConsistencyPL(EntityType entityType)
        {
            // A value outside the two members leaves m_EntityName null, and string.Format then
            // inserts empty text for {0}.
            switch (entityType)
            {
                case EntityType.Condition:
                    m_EntityName = "条件指示";
                    break;
                case EntityType.OutputCondition:
                    m_EntityName = "印刷指示";
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// チェック実装メソッド
        /// </summary>
        /// <param name="methodContext">
        /// チェック対象のビジネスコンポーネント
        /// のメソッドから引き渡される引数
        /// </param>
        /// <remarks>詳細は親クラスを参照してください</remarks>
        void IBusinessConstraint.Check(BCMethodContext methodContext)
        {
            BCReportMethodContext context = methodContext as BCReportMethodContext;
            BEAccCondition condition = context.Condition as BEAccCondition;
            // 条件指示に部門指定が無い or 科目未指定ならば
            if (condition.BuCondition.BuId <= 0 || condition.Kmk <= 0)
            {
                // Returns when BuId or Kmk is zero or negative, so only a positive department ID
                // together with a positive account ID reaches the master lookups.
                return; // 単純に戻る
            }
            // A failed master lookup ends the check without raising the constraint error.
            if (!context.RetrieveComp() || !context.RetrieveKmk())
            {
                return;
            }
            // The error needs both PL mode and an account whose group type is not Pl. For example,
            // an instance built with Condition, with IsGroup false, gives "部門管理が [損益計算書科目]
            // のため、条件指示で [部門] とP/L科目以外を組み合わせて指定できません。".
            if (context.Comp.BuManageMode == BuManageMode.PL && condition.BuCondition.BuId > 0)
            {
                if (context.Kmk.IsGroupType(KmkAttributeGroupType.Pl) == false)
                {
                    // 部門or部門グループ
                    string targetBuType = (condition.BuCondition.IsGroup ? "部門グループ" : "部門");
                    // {0} takes the entity name chosen in the constructor and {1} the department
                    // kind just derived from IsGroup.
                    methodContext.SetConstraintError("013", string.Format(ErrorMessage, m_EntityName, targetBuType));
                }
            }
        }
    }

    /// <summary>
    /// ビジネス制約：部門管理が[損益計算書科目]のとき、P/L科目以外を指定していないかのチェック
    /// </summary>
    internal sealed class ConstraintBuManageKmkConsistencyPL : IBusinessConstraint
    {
        /// <summary>
        /// エラーメッセージのフォーマット文字列
        /// </summary>
        private const string ErrorMessage = "部門管理が [損益計算書科目] のため、P/L科目以外を指定できません。";

        /// <summary>
        /// チェック実装メソッド
        /// </summary>
        /// <param name="methodContext">
        /// チェック対象のビジネスコンポーネント
        /// のメソッドから引き渡される引数
        /// </param>
        /// <remarks>詳細は親クラスを参照してください</remarks>
        public void Check(BCMethodContext methodContext)
        {
            // Unlike the class above, this check ignores the department, so under PL mode any
            // non-P/L account is rejected even when no department is named.
            BCReportMethodContext context = methodContext as BCReportMethodContext;
            BEAccCondition condition = context.Condition as BEAccCondition;

            // 条件指示に科目未指定時は処理しない
            if (condition.Kmk <= 0)
            {
                // A zero or negative Kmk means no account is chosen, so there is nothing to test.
                return;
            }
            // 部門管理モードを取得
            if (!context.RetrieveComp())
            {
                // The company must be loaded because its BuManageMode decides the error, and the
                // account master supplies IsGroupType. When either lookup fails, the check ends
                // without an error.
                return;
            }
            // 科目マスタを取得
            if (!context.RetrieveKmk())
            {
                return;
            }

            // 部門管理が損益計算書科目かつP/L科目以外ならば
            if (context.Comp.BuManageMode == BuManageMode.PL && !context.Kmk.IsGroupType(KmkAttributeGroupType.Pl))
            {
                // エラーコードを設定
                methodContext.SetConstraintError("013", ErrorMessage);
            }
        }
    }

    /// <summary>
    /// ビジネス制約：部門管理が[損益計算書科目]のとき、条件指示コレクションが
    /// 有効な部門とP/L科目を一緒に指示していないかのチェック
    /// </summary>
    internal sealed class ConstraintBuKmkListConsistencyPL : IBusinessConstraint
    {
        /// <summary>
        /// Chooses the entity name for {0} of the message, as in the single-account class.
        /// </summary>
        public enum EntityType
        {
            Condition,
            OutputCondition
        }

        /// <summary>
        /// エラーメッセージのフォーマット文字列
        /// </summary>
        private const string ErrorMessage = "部門管理が [損益計算書科目] のため、{0}で [{1}] とP/L科目以外を組み合わせて指定できません。";
        /// <summary>
        /// エンティティ名
        /// </summary>
        private string m_EntityName;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="entityType">エンティティの種別</param>
        public ConstraintBuKmkListConsistencyPL(EntityType entityType)
        {
            switch (entityType)
            {
                case EntityType.Condition:
                    m_EntityName = "条件指示";
                    break;
                case EntityType.OutputCondition:
                    m_EntityName = "印刷指示";
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// チェック実装メソッド
        /// </summary>
        /// <param name="methodContext">
        /// チェック対象のビジネスコンポーネント
        /// のメソッドから引き渡される引数
        /// </param>
        /// <remarks>詳細は親クラスを参照してください</remarks>
        void IBusinessConstraint.Check(BCMethodContext methodContext)
        {
            BCReportMethodContext context = methodContext as BCReportMethodContext;
            BEAccCondition condition = context.Condition as BEAccCondition;

            // 条件指示で部門指定が無い or 科目未指定ならば
            if (condition.BuCondition.BuId <= 0 || condition.KmkList.Count == 0)
            {
                // A non-positive BuId or an empty KmkList means there is no department and account
                // pair to test.
                return; // 単純に戻る
            }

            if (!context.RetrieveComp())
            {
                return;
            }
            // The mode is tested before the account list is loaded, so the list lookup runs only
            // when the company uses PL management.
            if (context.Comp.BuManageMode != BuManageMode.PL)
            {
                return;
            }
            // Called without arguments, this lookup fills context.KmkList, which the predicate
            // below walks.
            if (!context.RetrieveKmkList_InCollection())
            {
                return;
            }

            // Exists is used for its stop-at-first-match behaviour. The predicate sets the error
            // and returns true on the first non-P/L account, so the list [P/L, B/S, B/S] produces
            // one error, raised by the second entry. The boolean result itself is discarded.
            context.KmkList.Exists(kmk =>
           {
                   // P/L科目以外ならば
                   if (!kmk.IsGroupType(KmkAttributeGroupType.Pl))
               {
                       // 部門or部門グループ
                       string targetBuType = (condition.BuCondition.IsGroup ? "部門グループ" : "部門");
                       methodContext.SetConstraintError("013", string.Format(ErrorMessage, m_EntityName, targetBuType));
                       return true;
                   }

                   // A P/L account returns false so the scan moves on to the next entry.
                   return false;
               });
        }
    }

    /// <summary>
    /// ビジネス制約：部門マスタ運用で[損益計算書科目]のとき、条件指示コレクションが部門を指示していないならP/L科目も指示していないかのチェック
    /// </summary>
    internal sealed class ConstraintBuListKmkListConsistencyPL : IBusinessConstraint
    {
        /// <summary>
        /// The EnumFieldTextAttribute text of each member is read through Tool.GetEnumFieldText
        /// when the message is built, so no constructor switch is needed.
        /// </summary>
        public enum EntityType
        {
            [EnumFieldTextAttribute("条件指示")] Condition,
            [EnumFieldTextAttribute("印刷指示")] OutputCondition
        }

        /// <summary>
        /// The enum value is kept as given and turned into text only when ErrorMessage is read.
        /// </summary>
        private readonly EntityType m_EntityType;

        private string ErrorMessage
        {
            get
            {
                // Built from ErrorMessageConstraint.GetBuManageModeMessage4 with the entity text
                // and "部門".
                return ErrorMessageConstraint.GetBuManageModeMessage4(Tool.GetEnumFieldText(m_EntityType), "部門");
            }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="entityType">エンティティの種別</param>
        public ConstraintBuListKmkListConsistencyPL(EntityType entityType)
        {
            m_EntityType = entityType;
        }

        /// <summary>
        /// Raises "013" only when all of these hold: the company is in PL mode, BuList holds a
        /// positive ID, and the accounts of KmkHojoConditionList were loaded but none of them is a
        /// P/L account. For example, BuList [0, 5] with two account conditions that are both
        /// non-P/L gives the error, while BuList [0] or an empty KmkHojoConditionList gives none.
        /// </summary>
        public void Check(BCMethodContext methodContext)
        {
            // Unlike the other classes in this file, these casts throw an argument exception from
            // AccExceptionFactory when the context or condition is of the wrong type.
            var context = CastToReportMethodContext(methodContext);
            var condition = CastToAccCondition(context.Condition);

            if (!IsBuManagePLKmk(context))
            {
                return;
            }
            if (!IsSpecifiedBu(condition))
            {
                return;
            }
            if (!ExistsPlKmk(context, condition))
            {
                // The error is set through context, which is the same object as methodContext
                // after the cast.
                context.SetConstraintError("013", ErrorMessage);
            }
        }

        /// <summary>
        /// 実行コンテキストをCastする
        /// </summary>
        /// <param name="methodContext">実行コンテキスト</param>
        /// <returns>Castした実行コンテキスト</returns>
        private BCReportMethodContext CastToReportMethodContext(BCMethodContext methodContext)
        {
            var context = methodContext as BCReportMethodContext;
            // The type test is made on the original argument, so a wrong type throws before the
            // null result of the as cast can be used.
            if (methodContext is BCReportMethodContext == false)
            {
                throw AccExceptionFactory.CreateArgumentException("実行コンテキスト");
            }
            return context;
        }

        /// <summary>
        /// 条件指示をCastする
        /// </summary>
        /// <param name="condition">条件指示</param>
        /// <returns>Castした条件指示</returns>
        private BEAccCondition CastToAccCondition(IBusinessEntityBase condition)
        {
            var accCondition = condition as BEAccCondition;
            if (condition is BEAccCondition == false)
            {
                throw AccExceptionFactory.CreateArgumentException("実行コンテキストの条件指示");
            }
            return accCondition;
        }

        /// <summary>
        /// 関連マスタを必要に応じて再取得する
        /// </summary>
        /// <param name="context">実行コンテキスト</param>
        /// <param name="condition">条件指示</param>
        /// <returns>true:取得成功 false:取得失敗</returns>
        private bool RetrieveRelationMaster(BCReportMethodContext context, BEAccCondition condition)
        {
            if (!context.RetrieveComp())
            {
                return false;
            }
            var kmkIdList = condition.KmkHojoConditionList.Select(kmkHojoCondition => kmkHojoCondition.KmkId).ToList();
            if (!context.RetrieveKmkList_InCollection(kmkIdList))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 部門マスタ運用 かつ 損益計算書科目 か
        /// </summary>
        /// <param name="context">実行コンテキスト</param>
        /// <returns>部門マスタ運用 かつ 損益計算書科目ならtrue、そうでなければfalse</returns>
        private bool IsBuManagePLKmk(BCReportMethodContext context)
        {
            // When the company cannot be loaded, this returns false and Check does nothing
            // further.
            if (context.RetrieveComp() == false)
            {
                return false;
            }
            return context.Comp.BuManageMode == BuManageMode.PL;
        }

        /// <summary>
        /// 部門を指定しているか
        /// </summary>
        /// <param name="condition">条件指示</param>
        /// <returns>部門を指定していればtrue、そうでなければfalse</returns>
        private bool IsSpecifiedBu(BEAccCondition condition)
        {
            // A null or empty BuList counts as no department. Otherwise at least one ID above zero
            // is required, so a list holding only zeros also counts as none.
            if (condition.BuList == null || condition.BuList.Count == 0)
            {
                return false;
            }
            return condition.BuList.Exists(id => id > 0);
        }

        /// <summary>
        /// P/L科目が存在するか
        /// </summary>
        /// <param name="context">実行コンテキスト</param>
        /// <param name="condition">条件指示</param>
        /// <returns>存在していればtrue or 存在のチェックが必要ない場合はtrue、それ以外はfalse</returns>
        private bool ExistsPlKmk(BCReportMethodContext context, BEAccCondition condition)
        {
            // When the check is not needed, true is returned so that Check treats the condition as
            // passing.
            if (!RequiredExistsPlKmkCheck(context, condition))
            {
                return true;
            }
            // Reads context.KmkList, which RequiredExistsPlKmkCheck has just filled from the
            // account IDs of KmkHojoConditionList.
            return context.KmkList.Exists(kmk => kmk.IsGroupType(KmkAttributeGroupType.Pl));
        }

        /// <summary>
        /// P/L科目のチェックが必要か
        /// </summary>
        /// <param name="context">実行コンテキスト</param>
        /// <param name="condition">条件指示</param>
        /// <returns>P/L科目のチェックが必要ならばtrue、そうでないならばfalse</returns>
        private bool RequiredExistsPlKmkCheck(BCReportMethodContext context, BEAccCondition condition)
        {
            // With no account conditions there is nothing to test, so no error can follow.
            if (condition.KmkHojoConditionList == null || condition.KmkHojoConditionList.Count == 0)
            {
                return false;
            }

            // Each entry contributes its KmkId to the lookup, and a failed lookup also skips the
            // test rather than raising an error.
            var kmkIdList = condition.KmkHojoConditionList.Select(kmkHojoCondition => kmkHojoCondition.KmkId).ToList();
            if (!context.RetrieveKmkList_InCollection(kmkIdList))
            {
                return false;
            }
            return true;
        }
    }

    /// <summary>
    /// ビジネス制約：部門管理が[損益計算書科目]のとき、検索条件が
    /// 有効な部門とP/L科目を一緒に指示していないかのチェック
    /// </summary>
    internal sealed class ConstraintBuKmkFindConsistencyPL : IBusinessConstraint
    {
        /// <summary>
        /// Chooses the entity name for {0} of the message, as in the other classes.
        /// </summary>
        public enum EntityType
        {
            Condition,
            OutputCondition
        }

        /// <summary>
        /// エラーメッセージのフォーマット文字列
        /// </summary>
        private const string ErrorMessage = "部門管理が [損益計算書科目] のため、{0}で [{1}] とP/L科目以外を組み合わせて指定できません。";
        /// <summary>
        /// The two department kinds that CheckCore can write into {1} of the message.
        /// </summary>
        private const string Name_Bu = "部門";
        private const string Name_BuGroup = "部門グループ";

        /// <summary>
        /// エンティティ名
        /// </summary>
        private string m_EntityName;
        /// <summary>
        /// Holds the department kind found by the latest CheckCore run, so CheckCore must run
        /// before Check formats the message.
        /// </summary>
        private string m_ErrorBuType;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="entityType">エンティティの種別</param>
        public ConstraintBuKmkFindConsistencyPL(EntityType entityType)
        {
            switch (entityType)
            {
                case EntityType.Condition:
                    m_EntityName = "条件指示";
                    break;
                case EntityType.OutputCondition:
                    m_EntityName = "印刷指示";
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// チェック実装メソッド
        /// </summary>
        /// <param name="methodContext">
        /// チェック対象のビジネスコンポーネント
        /// のメソッドから引き渡される引数
        /// </param>
        /// <remarks>詳細は親クラスを参照してください</remarks>
        void IBusinessConstraint.Check(BCMethodContext methodContext)
        {
            BCFindMethodContext context = methodContext as BCFindMethodContext;
            BEAccFindCondition condition = context.Condition as BEAccFindCondition;
            // A condition of any other type ends the check silently.
            if (condition == null)
            {
                return;
            }
            if (!context.RetrieveComp())
            {
                return;
            }

            // Each account master is loaded only when its ID is positive, and the check ends
            // without error if any requested load fails. Because || short-circuits, the accounts
            // after a failed one are not loaded.
            if ((condition.Kmk1 > 0 && !context.RetrieveKmk1()) ||
                (condition.Kmk2 > 0 && !context.RetrieveKmk2()) ||
                (condition.JournalCondition.DrKmk > 0 && !context.RetrieveDrKmk()) ||
                (condition.JournalCondition.CrKmk > 0 && !context.RetrieveCrKmk()))
            {
                return;
            }

            // 部門管理区分は『損益計算書科目』かをチェック
            if (context.Comp.BuManageMode != BuManageMode.PL)
            {
                // Reached for any mode other than PL, after the account masters have already been
                // loaded.
                return;
            }

            // 検索条件もしくは出力条件のチェック処理
            if (CheckCore(context, condition))
            {
                return;
            }

            // Reached only when CheckCore returned false, by which time m_ErrorBuType holds the
            // department kind for {1}.
            methodContext.SetConstraintError("013", string.Format(ErrorMessage, m_EntityName, m_ErrorBuType));
            return;
        }

        /// <summary>
        /// Returns false at the first failing pair, tested in the order Bu1 with Kmk1, Bu2 with
        /// Kmk2, debit, then credit, and returns true when every pair passes. Each account is read
        /// only when its ID is positive, the same case in which Check loaded it. For example, if
        /// Bu1 is group ID 3 and Kmk1 is non-P/L, m_ErrorBuType becomes "部門グループ" and the later
        /// pairs are not examined.
        /// </summary>
        private bool CheckCore(BCFindMethodContext context, BEAccFindCondition condition)
        {
            // 科目１がP/L科目以外かチェック
            if (condition.Bu1.BuId > 0 && condition.Kmk1 > 0 && !context.Kmk1.IsGroupType(KmkAttributeGroupType.Pl))
            {
                // 部門or部門グループ
                if (condition.Bu1.IsGroup)
                {
                    m_ErrorBuType = Name_BuGroup;
                }
                else
                {
                    m_ErrorBuType = Name_Bu;
                }
                return false; // 単純に戻る
            }

            // 科目２がP/L科目以外かチェック
            if (condition.Bu2.BuId > 0 && condition.Kmk2 > 0 && !context.Kmk2.IsGroupType(KmkAttributeGroupType.Pl))
            {
                // 部門or部門グループ
                if (condition.Bu2.IsGroup)
                {
                    m_ErrorBuType = Name_BuGroup;
                }
                else
                {
                    m_ErrorBuType = Name_Bu;
                }
                return false; // 単純に戻る
            }

            // 借方科目がP/L科目以外かチェック
            if ((condition.JournalCondition.DrBu > 0 && condition.JournalCondition.DrKmk > 0) && !context.DrKmk.IsGroupType(KmkAttributeGroupType.Pl))
            {
                // The debit and credit sides carry a plain department ID with no group flag, so
                // they always report "部門".
                m_ErrorBuType = Name_Bu;
                return false; // 単純に戻る
            }

            // 貸方科目がP/L科目以外かチェック
            if ((condition.JournalCondition.CrBu > 0 && condition.JournalCondition.CrKmk > 0) && !context.CrKmk.IsGroupType(KmkAttributeGroupType.Pl))
            {
                m_ErrorBuType = Name_Bu;
                return false; // 単純に戻る
            }
            return true;
        }
    }
}
