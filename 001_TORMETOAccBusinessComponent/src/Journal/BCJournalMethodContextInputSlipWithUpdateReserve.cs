/*
 * Abstract base shared by the create and modify contexts, adding UpdateReserveState. When a slip
 * refers to a reserve, the method marks the slip header as UpdateReserve and loads that reserve
 * through the BCFactory reserve component. It then passes the reserve to the internal state update
 * and returns the result of whichever step ends the sequence.
 */
using TORMETO.BaseFramework;
using TORMETO.Acc.BusinessEntity;

namespace TORMETO.Acc.BusinessComponent.Journal
{
    /// <summary>
    /// 入力伝票更新予約メソッドコンテキスト
    /// </summary>
    /// <remarks>
    /// 入力伝票作成と更新のみ
    /// </remarks>
    internal abstract class BCJournalMethodContextInputSlipWithUpdateReserve : BCJournalMethodContextInputSlipBase
    {
        /// <summary>
        /// コンストラクタです。
        /// </summary>
        public BCJournalMethodContextInputSlipWithUpdateReserve()
            : base()
        {
        }

        /// <summary>
        /// コンストラクタです。
        /// </summary>
        /// <param name="result">空の結果を作成する業務結果オブジェクト</param>
        public BCJournalMethodContextInputSlipWithUpdateReserve(BusinessResult result)
            : base(result)
        {
        }

        /// <summary>
        /// コンストラクタです。
        /// </summary>
        /// <param name="result">空の結果を作成する業務結果オブジェクト</param>
        /// <param name="masterContainer">マスタコンテナ</param>
        public BCJournalMethodContextInputSlipWithUpdateReserve(BusinessResult result, JournalMasterContainer masterContainer)
            : base(result, masterContainer)
        {
        }

        /// <summary>
        /// 予約情報の状態を確認し、入力済伝票情報として更新型予約区分に更新します（仕掛状態解除）。
        /// </summary>
        /// <returns>予約情報更新結果</returns>
        public BusinessEntityResult<BEReserve> UpdateReserveState(BEInputSlip beInputSlip)
        {
            // 予約参照していない場合（更新予約区分も含む）正常
            if (beInputSlip.ReserveId == 0)
            {
                // A ReserveId of 0 means no reserve is referenced, so a fresh result is returned
                // and the slip is left unchanged. beInputSlip must not be null, since ReserveId is
                // read before anything else.
                return new BusinessEntityResult<BEReserve>();
            }
            // 未入力伝票の状態を入力済伝票に更新する
            beInputSlip.InputSlipHeader.AuxiliaryInputMode = AuxiliaryInputMode.UpdateReserve;
            // 予約情報取得
            BusinessEntityWithLockResult<BEReserve> result =  BCFactory.Instance.CreateBCReserve().Get(beInputSlip.ReserveId, false);
            // The header mode is already set at this point. An error status or a missing reserve
            // therefore returns the lookup result while the slip keeps
            // AuxiliaryInputMode.UpdateReserve.
            if ((result.Status == BusinessStatus.Error) || (result.Target == null))
            {
                return result;
            }

            // 状態変更
            return BCFactory.Instance.CreateBCReserveInternal().UpdateState_Internal(result.Target);
        }
    }
}
