/*
 * Turns journal records into input slips for one account, auxiliary and department ID, and loads
 * the master data needed before that. RetrieveMaster checks the company master, then the area and
 * log-on user data, and stops at the first failure. ConvertToInputSlip converts up to 1,000
 * journals on the calling thread. Larger lists are split into parts, each part is converted
 * through an asynchronous delegate call, and the results are joined in part order. Each slip it
 * produces gets a slip state worked out from its journal header and the log-on user.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessComponent.Journal
{
    #region 入力伝票検索(調整補助) MethodContext

    /// <summary>
    /// 入力伝票検索(調整補助) MethodContext クラス です。
    /// </summary>
    internal class BCJournalMethodContextInputSlipFindTyobo : BCJournalMethodContextInputSlipBase
    {
        #region コンストラクタ
        /// <summary>
        /// 入力伝票検索(調整補助) MethodContext	コンストラクタ
        /// </summary>
        public BCJournalMethodContextInputSlipFindTyobo() : base()
        {
        }

        /// <summary>
        ///	入力伝票検索(調整補助) MethodContext	コンストラクタ
        /// </summary>
        /// <param name="result">BusinessResult オブジェクト</param>
        public BCJournalMethodContextInputSlipFindTyobo(BusinessResult result) : base(result)
        {
        }

        /// <summary>
        ///	入力伝票検索(調整補助) MethodContext	コンストラクタ
        /// </summary>
        /// <param name="result"></param>
        /// <param name="masterContainer"></param>
        public BCJournalMethodContextInputSlipFindTyobo(BusinessResult result, JournalMasterContainer masterContainer)
            : base(result, masterContainer)
        {

        }
        #endregion

        #region メソッド

        /// <summary>
        /// 業務制約満足チェック
        /// </summary>
        /// <typeparam name="TResult">業務結果</typeparam>
        /// <returns>業務結果</returns>
        public override TResult SatisfiesConstraints<TResult>()
        {
            return CheckConstraint<TResult>(new TORMETO.BaseFramework.BusinessComponent.ExceptionConstraintConditionSpec());
        }

        /// <summary>
        /// マスタ情報を取得します
        /// </summary>
        /// <returns></returns>
        public bool RetrieveMaster()
        {
            //会社マスタ存在チェック
            if (!this.RetrieveXComp())
            {
                // The area and user lookups are skipped when the company check fails.
                return false;
            }

            //部署マスタ、ログインユーザ情報取得
            if ((!this.RetrieveAreaUser()) || !this.RetrieveLogOnAreaUser(true))
            {
                // Because || short-circuits, RetrieveLogOnAreaUser runs only when RetrieveAreaUser
                // succeeds.
                return false;
            }

            return true;
        }
        #endregion



        //検索結果を、Journalから入力伝票(調整補助)形式に変換
        private List<BEInputSlip> ConvertToInputSlipCore(IEnumerable<BEJournal> journalList, int kmkId, int hojoId, int buId)
        {
            // One journal may yield zero or many slips, and SelectMany flattens them into a single
            // list in journal order.
            return
                journalList.SelectMany(
                    target =>
                    {
                        //伝票を取得
                        IEnumerable<BEInputSlip> inputSlipList = target.ConvertToInputSlipTyobo(kmkId, hojoId, buId);

                        //画面状態を取得
                        foreach (BEInputSlip inputSlip in inputSlipList)
                        {
                            // The state is set on each slip after conversion, with false passed as
                            // the last argument. LogOnAreaUser is only read here, so all parallel
                            // parts share it.
                            inputSlip.SlipState = GetSlipState(inputSlip, target.JournalHeader, this.LogOnAreaUser, false);
                        }

                        return inputSlipList;
                    }).ToList();
        }

        /// <summary>
        /// 受け取ったコレクションから入力伝票(調整補助)リストを生成します
        /// </summary>
        /// <param name="journalList">仕訳リスト</param>
        /// <param name="kmkId">科目ID</param>
        /// <param name="hojoId">補助ID</param>
        /// <param name="buId">部門ID</param>
        /// <returns>入力伝票(調整補助)リスト</returns>
        public List<BEInputSlip> ConvertToInputSlip(List<BEJournal> journalList, int kmkId, int hojoId, int buId)
        {
            // A list of exactly 1,000 journals still takes the single-threaded path, and an empty
            // list gives an empty result.
            if (journalList.Count <= 1000)
            {
                return this.ConvertToInputSlipCore(journalList, kmkId, hojoId, buId);
            }
            
            //件数が多い場合は、仕訳リストを分割して非同期で変換する
            Func<IEnumerable<BEJournal>, int, int, int, List<BEInputSlip>> inputSlpCore =
                this.ConvertToInputSlipCore;

            // The size passed is Count / 5 with integer division, so 1,001 journals give 200.
            IEnumerable<IEnumerable<BEJournal>> splitJournalList = DACommonTool.SplitCollection<BEJournal>(journalList, journalList.Count / 5);
            List<IAsyncResult> asyncResults = new List<IAsyncResult>();
            foreach (IEnumerable<BEJournal> journalPart in splitJournalList)
            {
                // BeginInvoke, called with no callback or state, queues each part and returns at
                // once, so the parts may run at the same time.
                asyncResults.Add(inputSlpCore.BeginInvoke(journalPart, kmkId, hojoId, buId, null, null));
            }
          
            List<BEInputSlip> result = new List<BEInputSlip>();
            // EndInvoke blocks until its part finishes. The parts are read in the order their
            // calls were started, so the result follows the order of the parts whatever order they
            // finish in. An exception thrown inside a part is raised here.
            asyncResults.ForEach(asyncResult => result.AddRange(inputSlpCore.EndInvoke(asyncResult)));

            return result;
        }

    }
    #endregion
}
