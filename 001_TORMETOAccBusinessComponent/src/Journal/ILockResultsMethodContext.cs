/*
 * Pairs LockAll, returning a BIExclusiveRecordResult, with UnlockAll, returning a BusinessResult.
 */
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessComponent.Journal
{
	internal interface ILockResultsMethodContext
	{
		BIExclusiveRecordResult LockAll();

		BusinessResult UnlockAll();
	}
}
