/*
 * Constraint that loads every requested journal and reports a constraint error when any is
 * missing. The method context must implement IRetrieveJournalsMethodContext.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.BusinessComponent.Journal;
using TORMETO.Acc.BusinessEntity;

namespace TORMETO.Acc.BusinessComponent.Constraints.Journal {
	/// <summary>
	/// 要求された仕訳がすべて存在するかのチェックです。
	/// </summary>
	class ConstraintExistJournalCollection : IBusinessConstraint {
		const String ErrorCode = "003";
		const String ErrorMessage = "要求された仕訳が存在しませんでした。他のユーザーによって削除された可能性があるので[最新の情報に更新]を実行してください。";
		private readonly Boolean m_ForUpdate;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="forUpdate">更新用にロックを取得するなら True </param>
		public ConstraintExistJournalCollection( Boolean forUpdate ) {
			m_ForUpdate = forUpdate;
		}

		/// <summary>
		/// 対象の仕訳を読み込み、足りなければ制約エラーを設定します。
		/// </summary>
		/// <param name="methodContext">メソッド コンテキスト</param>
		public void Check( BCMethodContext methodContext ) {
			var context = methodContext as IRetrieveJournalsMethodContext;
			if( context == null ) {
				// Any other context type is rejected with an exception rather than a constraint
				// error.
				throw AccExceptionFactory.CreateArgumentException( "methodContext" );
			}
			// The Ids are read into a list once, so the load and the count check use the same set.
			var ids = context.TargetIds.ToList();
			// The error is set when the load fails or the count differs; for example, asking for 3
			// journals and getting 2 back sets the error.
			if( !context.RetrieveJournals( ids, m_ForUpdate ) || context.Journals.Count() != ids.Count ) {
				methodContext.SetConstraintError( ErrorCode, ErrorMessage );
			}
		}
	}
}
