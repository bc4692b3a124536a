/*
 * Lower-level transfer contract built around an untyped IList of converted entities, where
 * OutputTempFile and LoadData both take a BCTransferMethodContextBase together with such a list
 * and return bool. Unlike ITransferDetail, it has LoadData where that contract has Update, and it
 * has no ProgressDetails.
 */
using System.Collections.Generic;
using System.Collections;
using TORMETO.BaseFramework;
using TORMETO.Acc.BusinessEntity;

namespace TORMETO.Acc.BusinessComponent
{
    interface IXTransferDetailCore
    {
        /// <summary>データインポートで使用する変数を初期化する</summary>
        void Initialize();

        /// <summary>一時ファイルを作成する</summary>
        /// <param name="collection">変換後エンティティのリスト</param>
        /// <param name="methodContext">メソッドコンテキスト</param>
        bool OutputTempFile(IList collection, BCTransferMethodContextBase methodContext);

        /// <summary>データを取得する</summary>
        /// <param name="methodContext">メソッドコンテキスト</param>
        /// <param name="beXEntityList">変換後エンティティのリスト</param>
        bool LoadData(BCTransferMethodContextBase methodContext, IList beXEntityList);
    }
}
