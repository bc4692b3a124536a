/*
 * Reads and upserts per-program permission levels in public."Common_App_ProgramLevel", keyed by
 * data area and program ID. Where no data area is given, both methods use the DatabaseName of the
 * current call context, which is the running request's data area.
 */
using System.Collections.Generic;

namespace TORMETO.BaseFramework.BusinessComponent
{
    /// <summary>
    /// プログラムの権限 (public."Common_App_ProgramLevel") のビジネスコンポーネントです。
    /// </summary>
    public class BCCommonProgramLevel
    {
        /// <summary>
        /// プログラムの権限を検索します。
        /// </summary>
        /// <param name="condition">条件 (データ領域が null なら現在のデータ領域)</param>
        /// <returns>プログラムの権限</returns>
        public BusinessEntityResult<List<BECommonProgramLevel>> Find(BECommonProgramLevelCondition condition)
        {
            // A null condition becomes an empty one. A null ProgramId then matches every program
            // of the current data area.
            condition = condition ?? new BECommonProgramLevelCondition();
            return new BusinessEntityResult<List<BECommonProgramLevel>>
            {
                Target = CommonDb.Query(false, "SELECT \"Id\", \"DataArea\", \"ProgramId\", \"Level\" FROM public.\"Common_App_ProgramLevel\" " +
                    "WHERE \"DataArea\" = @p0 AND (@p1::text IS NULL OR \"ProgramId\" = @p1) ORDER BY \"ProgramId\"",
                    r => new BECommonProgramLevel { Id = r.GetInt32(0), DataArea = r.GetString(1), ProgramId = r.GetString(2), Level = r.GetInt16(3) },
                    condition.DataArea ?? CallContextAccessor.GetBPContext().DatabaseName, condition.ProgramId)
            };
        }

        /// <summary>
        /// プログラムの権限を登録または修正します。
        /// </summary>
        /// <param name="programLevel">プログラムの権限 (データ領域が null なら現在のデータ領域)</param>
        /// <returns>登録したプログラムの権限</returns>
        public BusinessEntityResult<BECommonProgramLevel> Modify(BECommonProgramLevel programLevel)
        {
            // The passed entity is changed in place and is itself returned as the result.
            programLevel.DataArea = programLevel.DataArea ?? CallContextAccessor.GetBPContext().DatabaseName;
            // Upsert on (DataArea, ProgramId): a new pair inserts a row, and an existing pair only
            // gets its Level replaced. RETURNING Id gives that row's Id either way.
            programLevel.Id = System.Convert.ToInt32(CommonDb.Scalar(false,
                "INSERT INTO public.\"Common_App_ProgramLevel\" (\"DataArea\", \"ProgramId\", \"Level\") VALUES (@p0, @p1, @p2) " +
                "ON CONFLICT (\"DataArea\", \"ProgramId\") DO UPDATE SET \"Level\" = EXCLUDED.\"Level\" RETURNING \"Id\"",
                programLevel.DataArea, programLevel.ProgramId, programLevel.Level));
            return new BusinessEntityResult<BECommonProgramLevel> { Target = programLevel };
        }
    }
}
