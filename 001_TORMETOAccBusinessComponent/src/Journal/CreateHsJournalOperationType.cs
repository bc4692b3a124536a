namespace TORMETO.Acc.BusinessComponent.Journal
{
	/// <summary>
	/// 振替伝票作成の操作の種類
	/// </summary>
	enum CreateHsJournalOperationType
	{
		Create,//振替伝票作成
		CreateErase,//振替伝票作成後消し込み
		Modify,//振替伝票再作成
		Erase//振替伝票作成別途消し込み
	}
}
