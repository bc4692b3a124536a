/*
 * Carries the state that one financial statements pattern operation needs, loading each piece
 * lazily from the business or data access components and keeping it for later calls. Each Retrieve
 * method returns true at once when its data is already held. Otherwise it queries and stores the
 * result, or records the failure with SetConstraintError and returns false. The lists and file
 * paths have private setters, so only their Retrieve methods fill them. The layout, edit and note
 * lookups depend on TargetId, Target and TargetNotesList already being set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.BaseFramework;
using TORMETO.Acc.DataAccess;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework.BusinessComponent;



namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 決算書パターンのメソッドコンテキスト
    /// </summary>
    internal class BCFinancialStatementsPatternMethodContext : BCMasterDataPatternMethodContext
    {
        #region プロパティと変数

        /// <summary>
        /// 対象メモ情報
        /// </summary>
        public List<BEFinancialStatementsNotes> TargetNotesList { get; set; }

        /// <summary>
        /// 更新元メモ
        /// </summary>
        public List<BEFinancialStatementsNotes> SourceNotesList { get; set; }

        /// <summary>
        /// エンティティ名取得
        /// </summary>
        public override string EntityName
        {
            get
            {
                return "決算書パターン";
            }
        }

        /// <summary>
        /// ロック名取得
        /// </summary>
        public override string LockName
        {
            get
            {
                return "FinancialStatements";
            }
        }

        /// <summary>
        /// データベースの照合順序を取得します。
        /// </summary>
        public DatabaseCollationType CollationType { get; set; }

        #endregion

        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BCFinancialStatementsPatternMethodContext()
            : base()
        {
        }

        /// <summary>
        /// コンストラクタ(初期化処理でPerameterをセットしてから呼び出して下さい)
        /// </summary>
        /// <param name="result">処理結果クラス</param>
        public BCFinancialStatementsPatternMethodContext(BusinessResult result)
            : base(result)
        {
        }

        #endregion

        #region メソッド

        /// <summary>
        /// メモ情報データ取得
        /// </summary>
        public bool RetrieveNotesList()
        {
            // A non-null SourceNotesList counts as loaded, even when it is empty, so repeated
            // calls do not query again. A caller that needs fresh notes must reset it through its
            // public setter.
            if (this.SourceNotesList != null)
            {
                // 取得済み
                return true;
            }
            // 決算書Noteデータ取得
            var noteCondition = new BEFinancialStatementsLayoutAndEditCondition()
            {
                FinancialStatementsHeaderId = ((BEFinancialStatementsHeader)(object)Target).Id,
                IdOperator = WhereQueryOperator.In
            };
            // TargetNotesList must be set before this call, because it is enumerated without a
            // null check, and Target must hold a BEFinancialStatementsHeader for the cast above.
            // Each target note's Id is added to the In filter, so an empty list adds no ids.
            this.TargetNotesList.ForEach(target =>
            {
                noteCondition.IdCollection.Add(target.Id);
            });
            // Notes are read through the internal interface of the pattern component, filtered by
            // the header id and the collected note ids.
            BusinessEntityResult<List<BEFinancialStatementsNotes>> noteResult = BCFactory.Instance.CreateBCFinancialStatementsPatternInternal().FindNote_Internal(noteCondition);
            if (noteResult.Status == BusinessStatus.Error)
            {
                this.SetConstraintError(noteResult.ErrorCode, noteResult.ErrorMessage);
                return false;
            }
            this.SourceNotesList = noteResult.Target;
            return true;
        }

        /// <summary>
        /// データ取得
        /// </summary>
        /// <param name="id">決算書パターンID</param>
        /// <param name="forUpdate">更新か否か</param>
        public override bool Retrieve(int id, bool forUpdate)
        {
            // A held Source skips the query, so forUpdate has no effect on a second call.
            if (this.Source != null)
            {
                // キャッシュ済み
                return true;
            }
            // ヘッダデータ取得
            BEFinancialStatementsHeaderCondition condition = new BEFinancialStatementsHeaderCondition();
            condition.Id = id;
            // Reads the header straight from the data access layer, passing forUpdate unchanged to
            // SelectHeader.
            DAFinancialStatementsPattern DaFinancialStatementsPattern =
                DAFactory.Instance.CreateDAFinancialStatementsPattern();

            List<BEFinancialStatementsHeader> al = DaFinancialStatementsPattern.SelectHeader(condition, forUpdate);
            // Only the first row is kept. When there are no rows the method returns false without
            // recording a constraint error, leaving the reaction to the caller.
            if (0 < al.Count)
            {
                // 取得成功
                this.Source = al[0];
                return true;
            }
            return false;
        }

        /// <summary>
        /// 初期データパターン設定済の対象勘定科目を取得
        /// </summary>
        public override bool RetrieveKmk(int pattern)
        {
            // The cached KmkList is returned whatever the pattern, so a second call with another
            // pattern still sees the first pattern's accounts.
            if (this.KmkList != null)
            {
                // 勘定科目取得済
                return true;
            }
            // 条件設定
            BEKmkCondition condition = new BEKmkCondition();
            condition.Pattern = pattern;
            // Accounts are filtered only by the data pattern.
            BusinessEntityResult<List<BEKmk>> result = BCFactory.Instance.CreateBCKmk().Find(condition);
            if (result.Status == BusinessStatus.Error)
            {
                this.SetConstraintError(result.ErrorCode, result.ErrorMessage);
                return false;
            }
            this.KmkList = result.Target;
            return true;
        }

        /// <summary>決算書パターンヘッダリスト。</summary>
        public List<BEFinancialStatementsHeader> FinancialStatementsHeaderList { get; private set; }

        /// <summary>
        /// 決算書パターンヘッダリストを取得します。
        /// </summary>
        /// <returns></returns>
        public bool RetrieveHeaderList()
        {
            // Unlike the layout and edit lists, the header list is not limited to the target,
            // because Find(null) is used with no condition.
            if (this.FinancialStatementsHeaderList != null)
            {
                return true;
            }

            // An Error status is recorded; a successful empty list is stored and then counts as
            // loaded.
            var result = BCFactory.Instance.CreateBCFinancialStatementsPattern().Find(null);
            if (result.Status == BusinessStatus.Error)
            {
                this.SetConstraintError(result.ErrorCode, result.ErrorMessage);
                return false;
            }
            this.FinancialStatementsHeaderList = result.Target;
            return true;
        }


        /// <summary>決算書レイアウトリスト。</summary>
        public List<BEFinancialStatementsLayout> FinancialStatementsLayoutList { get; private set; }

        /// <summary>
        /// 決算書レイアウトリストを取得します。
        /// </summary>
        /// <returns></returns>
        public bool RetrieveLayoutList()
        {
            if (this.FinancialStatementsLayoutList != null)
            {
                return true;
            }
            // Layout rows are limited to the target header by TargetId with Equal, and come back
            // ordered by Id.
            var condition = new BEFinancialStatementsLayoutAndEditCondition()
            {
                FinancialStatementsHeaderId = this.TargetId
                ,
                FinancialStatementsHeaderIdOperator = WhereQueryOperator.Equal
                ,
                OrderBy = BEFinancialStatementsLayoutAndEditCondition.OrderByType.Id
            };
            var result = BCFactory.Instance.CreateBCFinancialStatementsPattern().FindLayout(condition);
            if (result.Status == BusinessStatus.Error)
            {
                this.SetConstraintError(result.ErrorCode, result.ErrorMessage);
                return false;
            }
            this.FinancialStatementsLayoutList = result.Target;
            return true;
        }

        /// <summary>決算書編集リスト。</summary>
        public List<BEFinancialStatementsEdit> BEFinancialStatementsEditList { get; private set; }

        /// <summary>
        /// 決算書編集リストを取得します。
        /// </summary>
        /// <returns></returns>
        public bool RetrieveEditList()
        {
            if (this.BEFinancialStatementsEditList != null)
            {
                return true;
            }
            var condition = new BEFinancialStatementsLayoutAndEditCondition()
            {
                FinancialStatementsHeaderId = this.TargetId
                ,
                FinancialStatementsHeaderIdOperator = WhereQueryOperator.Equal
                ,
                OrderBy = BEFinancialStatementsLayoutAndEditCondition.OrderByType.Id
            };
            // Uses the same condition shape as the layout list, but reads through the internal
            // interface's FindEdit_Internal.
            var result = BCFactory.Instance.CreateBCFinancialStatementsPatternInternal().FindEdit_Internal(condition);
            if (result.Status == BusinessStatus.Error)
            {
                this.SetConstraintError(result.ErrorCode, result.ErrorMessage);
                return false;
            }
            this.BEFinancialStatementsEditList = result.Target;
            return true;
        }

        /// <summary>
        /// データパターンが存在するか確認して取得
        /// </summary>
        /// <param name="dataPattern"></param>
        public override bool RetrieveDataPattern(int dataPattern)
        {
            // Zero stands for both not yet loaded and not found. Once a non-zero DataPattern is
            // stored, it is kept even if a different dataPattern is requested later.
            if (this.DataPattern != 0)
            {
                return true;
            }
            BusinessEntityResult<List<int>> result = BCFactory.Instance.CreateBCKmkAttribute().GetPatternList();
            if (result.Status == BusinessStatus.Error)
            {
                this.SetConstraintError(result.ErrorCode, result.ErrorMessage);
                return false;
            }
            // List<int>.Find returns 0 when no item matches, so an unknown pattern leaves
            // DataPattern at 0 and the method returns false without a constraint error. A
            // requested pattern of 0 also returns false.
            this.DataPattern = result.Target.Find(item => item == dataPattern);
            if (this.DataPattern != 0)
            {
                return true;
            }
            else
            {
                return false;
            }

        }

        /// <summary>
        /// 決算書パターン初期化に必要なファイルパスを取得
        /// </summary>
        public string DataFilePathLayout { get; private set; }

        /// <summary>
        /// 決算書パターン初期化(編集)に必要なファイルパスを取得
        /// </summary>
        public string DataFilePathEdit { get; private set; }

        /// <summary>
        /// 決算書パターン初期化(メモ)に必要なファイルパスを取得
        /// </summary>
        public string DataFilePathNotes { get; private set; }

        /// <summary>
        /// 決算書パターン再度初期化に必要なファイルパスを取得
        /// </summary>
        public string DataFilePathLayoutReInit { get; private set; }

        /// <summary>
        /// 決算書パターン再度初期化(編集)に必要なファイルパスを取得
        /// </summary>
        public string DataFilePathEditReInit { get; private set; }

        /// <summary>
        /// 決算書パターン再度初期化(メモ)に必要なファイルパスを取得
        /// </summary>
        public string DataFilePathNotesReInit { get; private set; }

        /// <summary>
        /// データパターンに対応する決算書の初期化に必要なファイルパスを取得
        /// </summary>
        /// <param name="dataPattern"></param>
        /// <returns></returns>
        public bool RetrieveDataFilePath(int dataPattern)
        {
            // Only DataFilePathLayout serves as the loaded marker; all three paths are set
            // together below, so they stay consistent with each other.
            if (!String.IsNullOrEmpty(this.DataFilePathLayout))
            {
                // 取得済
                return true;
            }
            string fileFullPathLayout = PathCreator.CreateScriptFilePath(DataPatternTool.GetFinancialStatementsLayoutInitialDataScriptName(dataPattern));
            string fileFullPathEdit = PathCreator.CreateScriptFilePath(DataPatternTool.GetFinancialStatementsEditInitialDataScriptName(dataPattern));
            string fileFullPathNotes = PathCreator.CreateScriptFilePath(DataPatternTool.GetFinancialStatementsNotesInitialDataScriptName(dataPattern));
            // No existence check is made on the files. Only an empty path from PathCreator makes
            // the method return false, and in that case all three properties stay unset.
            if (String.IsNullOrEmpty(fileFullPathLayout) || String.IsNullOrEmpty(fileFullPathEdit) || String.IsNullOrEmpty(fileFullPathNotes))
            {
                return false;
            }
            else
            {
                this.DataFilePathLayout = fileFullPathLayout;
                this.DataFilePathEdit = fileFullPathEdit;
                this.DataFilePathNotes = fileFullPathNotes;
                return true;
            }
        }

        /// <summary>
        /// マスタロック種類
        /// </summary>
        protected override MasterLockItemType GetMasterLockSelectType
        {
            get { return MasterLockItemType.None; }
        }

        /// <summary>
        /// マスタロック時の循環参照しないデータを比較チェック
        /// </summary>
        /// <param name="entity">新データ</param>
        protected override void CheckMasterLockCore(IKmkMasterLock entity)
        {
            // Returning at once means no comparison against account master lock data takes place
            // for this entity.
            return;
        }

        /// <summary>
        /// マスタロック時の循環参照しないデータを比較チェック
        /// </summary>
        /// <param name="entity">新データ</param>
        protected override void CheckMasterLockCore(IBuMasterLock entity)
        {
            // Likewise, no comparison against the other master lock entity type takes place.
            return;
        }

        #endregion
    }
}
