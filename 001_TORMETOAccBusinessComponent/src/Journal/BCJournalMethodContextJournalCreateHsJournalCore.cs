/*
 * Decides how a history journal is to be produced from the journal held as the context's Target.
 * It combines two facts: whether the journal header Id is 0, and whether the header state is one
 * of the two error states 作成ｴﾗｰ or 完了ｴﾗｰ.
 */
using TORMETO.BaseFramework;
using TORMETO.Acc.BusinessEntity;

namespace TORMETO.Acc.BusinessComponent.Journal
{
    /// <summary>
    /// 伝票から履歴仕訳の仕訳の作成を行うメソッドコンテキスト基底クラスです。
    /// </summary>
    /// <remarks>
    /// 特に、作業用仕訳の登録メソッドコンテキストの履歴作成部分で使用されます。
    /// </remarks>
    internal class BCJournalMethodContextJournalCreateHsJournalCore : BCJournalMethodContextBase
    {
        #region コンストラクタ


        /// <summary>
        /// 新しいインスタンスを初期化します。
        /// </summary>
        public BCJournalMethodContextJournalCreateHsJournalCore()
            : base()
        {
        }

        /// <summary>
        /// 新しいインスタンスを初期化します。
        /// </summary>
        public BCJournalMethodContextJournalCreateHsJournalCore(BusinessResult result)
            : base(result)
        {
        }

        public BCJournalMethodContextJournalCreateHsJournalCore(BusinessResult result, JournalMasterContainer masterContainer)
            : base(result, masterContainer)
        {
        }
        #endregion

        #region プロパティ

        /// <summary>
        /// 処理種別を取得します。
        /// </summary>
        /// <returns>処理種別</returns>
        public CreateHsJournalOperationType OperationType
        {
            get
            {
                // Target must be a BEJournal that has a header. The as cast yields null for any
                // other type, and the Id read on the next line then throws.
                BEJournal journal = base.Target as BEJournal;
                // The four cases are: Id 0 with an error state gives CreateErase, Id 0 otherwise
                // gives Create, a nonzero Id with an error state gives Erase, and a nonzero Id
                // otherwise gives Modify. For example, header Id 15 in state 完了ｴﾗｰ gives Erase,
                // and Id 0 in any non-error state gives Create.
                if (journal.JournalHeader.Id == 0)
                {
                    if (journal.JournalHeader.State == JournalState.作成ｴﾗｰ
                        || journal.JournalHeader.State == JournalState.完了ｴﾗｰ)
                    {
                        return CreateHsJournalOperationType.CreateErase;  // 作成・消去
                    }
                    else
                    {
                        return CreateHsJournalOperationType.Create;  // 作成
                    }
                }
                else
                {
                    if (journal.JournalHeader.State == JournalState.作成ｴﾗｰ
                        || journal.JournalHeader.State == JournalState.完了ｴﾗｰ)
                    {
                        return CreateHsJournalOperationType.Erase;  // 消去
                    }
                    else
                    {
                        return CreateHsJournalOperationType.Modify;  // 修正
                    }
                }
            }
        }
        #endregion
    }
}
