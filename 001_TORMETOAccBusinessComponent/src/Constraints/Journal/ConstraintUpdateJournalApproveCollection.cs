/*
 * Detects approvals whose journals were changed by another user after being loaded, by comparing
 * each approval's update time with the loaded journal header's update time.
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
	/// 承認対象の仕訳が、読み込んだ後にほかのユーザーに更新されていないかのチェックです。
	/// </summary>
	/// <typeparam name="T">承認情報</typeparam>
	class ConstraintUpdateJournalApproveCollection<T> : IBusinessConstraint where T : BEJournalApprove {
		const String ErrorCode = "004";

		/// <summary>
		/// 承認情報の更新日時と仕訳ヘッダーの更新日時が違えば制約エラーを設定します。
		/// </summary>
		/// <param name="methodContext">メソッド コンテキスト</param>
		public void Check( BCMethodContext methodContext ) {
			var journals = methodContext as IRetrieveJournalsMethodContext;
			var approves = methodContext as ICollectionMethodContext<T>;
			if( journals == null || approves == null ) {
				throw AccExceptionFactory.CreateArgumentException( "methodContext" );
			}
			// Indexes the loaded headers by Id; ToDictionary throws if two loaded journals share a
			// header Id.
			var headers = journals.Journals.ToDictionary( journal => journal.JournalHeader.Id, journal => journal.JournalHeader );
			foreach( T approve in approves.Targets ) {
				BEJournalHeader header;
				// Approvals whose journal was not loaded are skipped. A difference larger than
				// ConstraintCommon.UpdateDiffTime milliseconds, in either direction, counts as an
				// update.
				if( headers.TryGetValue( approve.JournalHeaderId, out header )
					&& Math.Abs( ( header.UpdateTime - approve.UpdateTime ).TotalMilliseconds ) > ConstraintCommon.UpdateDiffTime ) {
					methodContext.SetConstraintError( ErrorCode, ErrorMessageConstraint.GetUpdateMessage1( "仕訳" ) );
					// Stops at the first mismatch, so only one error is set.
					return;
				}
			}
		}
	}
}
