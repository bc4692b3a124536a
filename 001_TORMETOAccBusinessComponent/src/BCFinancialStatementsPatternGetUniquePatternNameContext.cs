/*
 * Produces a financial statements pattern name for one data pattern. ExecuteGetUniquePatternName
 * reads every existing header and the database collation, and takes the data pattern's default
 * name as the base. It asks UniqueTextCreator for a serial-numbered variant of that base against
 * the existing names, then runs a single constraint that rejects serial numbers above 100.
 * Failures of either lookup, and of the constraint, are recorded on the context's result rather
 * than thrown. An empty header list, an unknown data pattern or a non-numeric suffix throw
 * instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 決算書パターンの使用可能な決算書パターン名を取得するメソッドコンテキストのクラス。
    /// </summary>
    class BCFinancialStatementsPatternGetUniquePatternNameContext : BCMasterMethodContext
    {
        #region -- 非公開フィールド --

        /// <summary> データパターン。 </summary>
        private readonly int m_DataPattern;

        #endregion

        #region -- プロパティ --

        /// <summary>
        /// 業務値を有する処理結果クラスを取得します。
        /// </summary>
        private BusinessStringResult BusinessResult
        {
            get
            {
                // The cast holds because the constructor hands a BusinessStringResult to the base,
                // so the base result is always of this type here.
                return (BusinessStringResult)base.BusinessResult;
            }
        }

        #endregion

        #region -- コンストラクタ --

        /// <summary>
        /// コンストラクタ。
        /// </summary>
        /// <param name="methodCode">メソッドコード。</param>
        public BCFinancialStatementsPatternGetUniquePatternNameContext(string methodCode, int dataPattern)
            : base(new BusinessStringResult())
        {
            this.MethodCode = methodCode;
            // Read later by GetDefaultDataPatternName; it is not checked here, so an unknown value
            // only fails once the name is built.
            this.m_DataPattern = dataPattern;
        }

        #endregion

        #region -- 公開メソッド --

        /// <summary>
        /// 使用可能な決算書パターン名を取得します。
        /// </summary>
        /// <returns>処理結果クラス。取得した名称はBusinessValueプロパティに格納されています。</returns>
        public BusinessStringResult ExecuteGetUniquePatternName()
        {
            // An Error result is copied onto this context and the result is returned with no
            // BusinessValue. A completed lookup with zero headers never reaches this check,
            // because RetrieveFinancialStatementsHeader throws for it.
            BusinessEntityResult<List<BEFinancialStatementsHeader>> findResult = this.RetrieveFinancialStatementsHeader();
            if (findResult.Status == BusinessStatus.Error)
            {
                this.SetAccConstraintError(findResult);
                return this.BusinessResult;
            }

            // The collation is handed to ExecuteAppendSerialNumber together with the existing
            // names, so the comparison of names follows the database's collation.
            BusinessResult<DatabaseCollationType> collationResult = this.RetrieveDababaseCollation();
            if (collationResult.Status == BusinessStatus.Error)
            {
                this.SetAccConstraintError(collationResult);
                return this.BusinessResult;
            }

            var defaultDataPatternName = this.GetDefaultDataPatternName();
            var patternName = UniqueTextCreator.ExecuteAppendSerialNumber(
                this.GetNameCollection(findResult)
                , defaultDataPatternName
                , collationResult.BusinessValue);

            // BusinessValue is set only when the serial-number limit passes. Otherwise it keeps
            // its initial value, and the constraint error recorded during CheckConstraints is what
            // the caller gets.
            if (this.ValidateConstraints(patternName, defaultDataPatternName).Status == BusinessStatus.Completed)
            {
                this.BusinessResult.BusinessValue = patternName;
            }
            return this.BusinessResult;
        }
        #endregion

        #region -- 非公開メソッド --

        /// <summary>
        /// 決算書パターン情報を取得します。
        /// </summary>
        private BusinessEntityResult<List<BEFinancialStatementsHeader>> RetrieveFinancialStatementsHeader()
        {
            // Find is called with no condition, and its result is used as the complete list of
            // headers.
            var findResult = BCFactory.Instance.CreateBCFinancialStatementsPattern().Find(null);

            if (!this.ValidateFinancialStatementsPatternFindResult(findResult))
            {
                // Reached only for a Completed result with zero rows; an Error result passes
                // validation so that the caller can record it.
                throw AccExceptionFactory.CreateInvalidOperationException("result");
            }

            return findResult;
        }

        /// <summary>
        /// 決算書パターンの取得結果を検証します。
        /// </summary>
        /// <param name="findResult">決算書パターンの取得結果</param>
        /// <returns>検証の合否（成功：true 失敗：false）</returns>
        private bool ValidateFinancialStatementsPatternFindResult(BusinessEntityResult<List<BEFinancialStatementsHeader>> findResult)
        {
            //取得結果が正常時に0件だったら、原因を調査するためフローを通す。
            if (findResult.Status == BusinessStatus.Completed && findResult.Target.Count == 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// データベースの照合順序を取得します。
        /// </summary>
        /// <returns>データベースの照合順序</returns>
        private BusinessResult<DatabaseCollationType> RetrieveDababaseCollation()
        {
            return BCCommonFactory.Instance.CreateBCDatabaseManager().GetDatabaseCollation(String.Empty);
        }

        /// <summary>
        ///  埋めたい番号が入った決算書パターン名を返します
        /// </summary>
        private string GetDefaultDataPatternName()
        {
            // List.Find returns null when no entry has the requested Pattern, and the validator
            // then throws with the ArgumentNull type. The OutLine of the match is the base name
            // that serial numbers are appended to.
            var dataPattern = DataPatternTool.DataPatternList.Find(dataPtn => dataPtn.Pattern == this.m_DataPattern);
            ObjectNullValidator.ExecuteThrowException(NullExceptionType.ArgumentNull, dataPattern);
            return dataPattern.OutLine;
        }

        /// <summary>
        /// ヘッダ情報から、名称のコレクションを返します
        /// </summary>
        private IEnumerable<string> GetNameCollection(BusinessEntityResult<List<BEFinancialStatementsHeader>> findResult)
        {
            // Deferred LINQ projection; it is evaluated when ExecuteAppendSerialNumber enumerates
            // it.
            return findResult.Target.Select(header => header.Name);
        }

        /// <summary>
        /// 制約検証を行います。
        /// </summary>
        /// <param name="patterName">検証する決算書パターン名</param>
        /// <param name="defaultDataPatternName">決算書パターンのデフォルト名</param>
        /// <returns>制約の検証結果（合格：正常　不合格：エラー）</returns>
        private BusinessStringResult ValidateConstraints(string patterName, string defaultDataPatternName)
        {
            // Clearing first leaves the serial-number limit as the only constraint
            // CheckConstraints evaluates, even if this context ran constraints before.
            this.Constraints.Clear();
            this.Constraints.Add(new ConstraintPatternNameSerialNumberLimit(patterName, defaultDataPatternName));

            return (BusinessStringResult)this.CheckConstraints();
        }

        #endregion

        /// <summary>
        /// Rejects a generated name whose appended serial number exceeds 100, recording error code
        /// 552 on the context.
        /// </summary>
        private sealed class ConstraintPatternNameSerialNumberLimit : IBusinessConstraint
        {
            private const int LimitSerialNumber = 100;

            private readonly string m_PatternName;
            private readonly string m_DefaultDataPatternName;
            private readonly string m_ErrorMessage;

            public ConstraintPatternNameSerialNumberLimit(string patternName, string defaultDataPatternName)
            {
                // Both placeholders take the same word, giving a message that the pattern name's
                // serial number would exceed 100, so the pattern cannot be created.
                this.m_ErrorMessage = string.Format("{0}名の連番が100を超えてしまうため、{0}を作成できません。", "決算書パターン");
                this.m_PatternName = patternName;
                this.m_DefaultDataPatternName = defaultDataPatternName;
            }

            public void Check(BCMethodContext methodContext)
            {
                // Works only with this context type; any other context, or null, makes the
                // validator throw.
                var context = methodContext as BCFinancialStatementsPatternGetUniquePatternNameContext;
                ObjectNullValidator.ExecuteThrowException(NullExceptionType.NullReference, context);

                // The limit is inclusive: a suffix of 100 passes and 101 fails.
                if (this.GetAppendedSerialNumber() > LimitSerialNumber)
                {
                    context.SetConstraintError("552", this.m_ErrorMessage);
                }
            }

            /// <summary>
            /// 連番文言から連番（Int）を取得します
            /// </summary>
            /// <returns>連番（Int）</returns>
            private int GetAppendedSerialNumber()
            {
                // Every occurrence of the base name is removed, leaving the suffix. With base A
                // and candidate A12 the remainder is 12, which parses to 12 and passes the limit.
                string serialNumberString = this.m_PatternName.Replace(this.m_DefaultDataPatternName, string.Empty);

                if (string.IsNullOrEmpty(serialNumberString))
                {
                    // A candidate equal to the base name has no suffix and counts as serial number
                    // 0.
                    return 0;
                }

                int serialNumber;
                if (!int.TryParse(serialNumberString, out serialNumber))
                {
                    // A remainder that is not a plain integer, such as text the base name did not
                    // cover, throws rather than being treated as a limit failure.
                    throw AccExceptionFactory.CreateInvalidOperationException("serialNumber");
                }

                return serialNumber;
            }
        }
    }
}
