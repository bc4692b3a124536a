/*
 * Confirms that the requested journal still exists by having the context retrieve it by TargetId,
 * passing the stored forUpdate flag. It sets error 003 when the retrieval returns false.
 */
using System;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.BaseFramework.DataAccess;
using TORMETO.Acc;
using TORMETO.Acc.BusinessComponent.Journal;
using TORMETO.Acc.BusinessEntity;

namespace TORMETO.Acc.BusinessComponent.Constraints.Journal {
	/// <summary>
	/// 要求された仕訳が存在するかのチェックです。
	/// </summary>
	class ConstraintExistJournal : IBusinessConstraint {
		const String ErrorCode = "003";
		const String ErrorMessage = "要求された仕訳が存在しませんでした。他のユーザーによって削除された可能性があるので[最新の情報に更新]を実行してください。";

		/// <summary>
		/// This defaults to true, so the parameterless constructor requests the update lock;
		/// construct with false to retrieve without it.
		/// </summary>
		private Boolean m_ForUpdate = true;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public ConstraintExistJournal() {
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="forUpdate">更新用にロックを取得するなら True </param>
		public ConstraintExistJournal( Boolean forUpdate ) {
			m_ForUpdate = forUpdate;
		}

		/// <summary>
		/// ビジネス制約チェックを行います。
		/// </summary>
		/// <param name="methodContext">メソッド コンテキスト</param>
		public void Check( BCMethodContext methodContext ) {
			// 不明なメソッド コンテキスト タイプの場合は、エラー。
			BCJournalMethodContextBase context = methodContext as BCJournalMethodContextBase;
			// The type test rejects any context that does not derive from
			// BCJournalMethodContextBase before the cast result is used.
			if( !( methodContext is BCJournalMethodContextBase ) ) {
				throw AccExceptionFactory.CreateArgumentException( "methodContext" );
			}

			if( context.Retrieve( context.TargetId, m_ForUpdate ) == false ) {
				methodContext.SetConstraintError( ErrorCode, ErrorMessage );
			}
		}
	}
}
