/*
 * Throws a warning-level exception when the context cannot retrieve a data format pattern. With
 * the int constructor, the pattern number comes from the constructor argument. With the
 * parameterless constructor, it is read from the target entity through IDataPattern at check time.
 * The private enum records which source this instance uses. Check throws only when
 * RetrieveDataPattern returns false.
 */
using System.Diagnostics;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.BusinessEntity;

namespace TORMETO.Acc.BusinessComponent.Constraints
{
	#region コンストレイント クラス: ExceptionConstraintWrongDataPattern

	/// <summary>
	/// 不明なフォーマットパターンの場合に例外をスローするコンストレイント クラスです。
	/// </summary>
	internal sealed class ExceptionConstraintWrongDataPattern : IBusinessConstraint
	{
		#region   フィールド

		/// <summary>
		/// This is used only when m_SelectPatternType is Parameter; otherwise it stays 0.
		/// </summary>
		private int m_DataPattern;

		private SelectPatternType m_SelectPatternType = SelectPatternType.Parameter;

		#endregion   フィールド

		#region   初期化処理

		/// <summary>
		/// コンストレイント クラスのインスタンスを初期化します。
		/// </summary>
		internal ExceptionConstraintWrongDataPattern()
		{
			// Target mode makes Check read the pattern from methodContext.Target, which must
			// implement IDataPattern.
			m_SelectPatternType = SelectPatternType.Target;
		}

		/// <summary>
		/// コンストレイント クラスのインスタンスを初期化します。
		/// </summary>
		/// <param name="dataPattern">フォーマットパターン。</param>
		internal ExceptionConstraintWrongDataPattern(int dataPattern)
		{
			m_DataPattern = dataPattern;
			m_SelectPatternType = SelectPatternType.Parameter;
		}

		#endregion   初期化処理

		#region   列挙子

		private enum SelectPatternType
		{
			Target,
			Parameter
		}

		#endregion   列挙子

		#region   IBusinessConstraint

		/// <summary>
		/// フォーマットパターンを参照し、選択されたパターンがマスタに存在しない場合に例外をスローします。
		/// </summary>
		/// <param name="methodContext">メソッドコンテキスト。</param>
		void IBusinessConstraint.Check(TORMETO.BaseFramework.BusinessComponent.BCMethodContext methodContext)
		{
			int dataPattern = 0;

			BCMasterDataPatternMethodContext context = methodContext as BCMasterDataPatternMethodContext;

			if (m_SelectPatternType == SelectPatternType.Parameter)
			{
				dataPattern = m_DataPattern;
			}
			else
			{
				dataPattern = (methodContext.Target as IDataPattern).Pattern;
			}

			// For example, an instance built with 3 looks up pattern 3 whatever the target holds.
			if (!context.RetrieveDataPattern(dataPattern))
			{	// 不明なフォーマットパターン
				throw new TormetoBCException(ErrorMessageException.GetDataPattern, EventLogEntryType.Warning);
			}
		}

		#endregion
	}

	#endregion   コンストレイント クラス
}
