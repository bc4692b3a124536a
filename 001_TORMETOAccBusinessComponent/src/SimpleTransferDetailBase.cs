/*
 * Provides the shared export and import cycle for one table. OutputTempFile reads rows from the
 * database through the subclass and writes them as a tab-separated Shift-JIS text file in the work
 * directory. Update reads that file back into new entities and hands them to UpdateCore.
 * Initialize must run first, because SetTextFileSchema fills SchemaList, and that one list drives
 * both the writer's columns and the reader's parsing. The two halves meet only through the file,
 * whose path is the work directory joined with TargetTableName. Failures are recorded on
 * methodContext and returned as false; only TormetoBCException is turned into false, and other
 * exceptions reach the caller.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.TextFileTools;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 転送詳細の実装基底クラスです。
    /// </summary>
    internal abstract class SimpleTransferDetailBase : ITransferDetail
    {
        #region Abstract メソッド

        /// <summary>
        /// 処理対象のテーブル名を取得します。
        /// </summary>
        protected abstract string TargetTableName { get; }

        /// <summary>
        /// テキストファイルのスキーマ情報の定義を行います。
        /// </summary>
        /// <br>Created on: 2007/05/11</br>
        protected abstract void SetTextFileSchema();

        /// <summary>
        /// BEのプロパティに値を取得します。
        /// </summary>
        /// <param name="schema">スキーマ</param>
        /// <param name="targetData">対象データ</param>
        /// <returns>プロパティに適用する値</returns>
        /// <br>Created on: 2007/05/11</br>
        protected abstract object GetTargetItemValue(TextItemSchema schema, BusinessEntityBase targetData);

        /// <summary>
        /// 対象となるデータをDBから取得します。
        /// </summary>
        /// <param name="businessResult">取得失敗理由を含むBusinessResult</param>
        /// <returns>対象データのリスト</returns>
        /// <br>Created on: 2007/05/11</br>
        protected abstract IList ReadTargetDataForDatabase(out BusinessResult businessResult);

        /// <summary>
        /// 取得したエンティティクラスに値をセットします。
        /// </summary>
        /// <param name="textItem">テキストファイルの情報</param>
        /// <param name="targetEntity">ターゲット</param>
        /// <br>Created on: 2007/05/11</br>
        protected abstract void SetValueToEntity(TextItem textItem, BusinessEntityBase targetEntity);

        /// <summary>
        /// データの更新を行います。
        /// </summary>
        /// <param name="targetEntityList">対象エンティティのリスト</param>
        /// <param name="methodContext">メソッドコンテキスト</param>
        /// <returns>更新結果を含むBusinessResult</returns>
        /// <br>Created on: 2007/05/11</br>
        protected abstract BusinessResult UpdateCore(List<BusinessEntityBase> targetEntityList, BCTransferMethodContextBase methodContext);

        /// <summary>
        /// 既定のエンティティを生成します。
        /// </summary>
        /// <returns>生成されたエンティティ</returns>
        /// <br>Created on: 2007/05/11</br>
        protected abstract BusinessEntityBase CreateEntity();

        #endregion

        #region Virtual メソッド

        /// <summary>
        /// 詳細の情報を取得します。
        /// </summary>
        /// <br>Created on: 2007/12/07</br>
        public virtual string ProgressDetails
        {
            // Subclasses override this to describe their step; any subclass that does not override
            // it returns this default text.
            get { return "詳細未実装"; }
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// テキストファイルのスキーマ情報を取得します。
        /// </summary>
        /// <br>Created on: 2007/05/11</br>
        protected List<TextItemSchema> SchemaList { get; private set; }

        #endregion

        #region コンストラクタ

        /// <summary>
        /// <see cref="SimpleTransferDetailBase"/> インスタンスを初期化します。
        /// </summary>
        /// <br>Created on: 2007/05/11</br>
        public SimpleTransferDetailBase()
        {
            // Created empty so that Initialize can clear and refill it; until Initialize runs, the
            // writer and reader are given no columns.
            SchemaList = new List<TextItemSchema>();
        }

        #endregion

        #region メソッド

        /// <summary>
        /// クラスの初期設定処理を行います。
        /// </summary>
        /// <br>Created on: 2007/05/11</br>
        public void Initialize()
        {
            // Clearing first lets Initialize run again without the subclass's schemas being added
            // a second time.
            SchemaList.Clear();
            SetTextFileSchema();

            // Numbers the columns from 1 in list order. Schemas added as A, B, C get ColumnNumber
            // 1, 2 and 3, so the order in which SetTextFileSchema adds them is the column order in
            // the file.
            int columnNumber = 0;
            SchemaList.ForEach(target => target.ColumnNumber = ++columnNumber);
        }

        /// <summary>
        /// DBから取得したデータをもとにテキストファイルを作成します。
        /// </summary>
        /// <param name="methodContext">コンテキスト</param>
        /// <returns>処理結果</returns>
        /// <br>Created on: 2007/05/11</br>
        public bool OutputTempFile(BCTransferMethodContextBase methodContext)
        {
            BusinessResult businessResult;
            IList targetDataList = null;
            try
            {
                // businessResult is assigned through the out parameter; if the call throws, the
                // catch returns before businessResult is read.
                targetDataList = ReadTargetDataForDatabase(out businessResult);
            }
            catch (TormetoBCException exception)
            {
                // Only TormetoBCException is caught here; any other exception goes to the caller.
                methodContext.SetDatabaseError(TargetTableName, exception);
                return false;
            }

            // A read that returns normally can still carry an error status. It is reported as a
            // constraint error, and the inner result is kept on the context for the caller.
            if (businessResult.Status == BusinessStatus.Error)
            {
                // Takes three characters starting at index 8 of ErrorCode, so a code of
                // "ABCDEFGH123" gives "123". The code must be at least 11 characters long, or
                // Substring throws ArgumentOutOfRangeException.
                methodContext.SetConstraintError(businessResult.ErrorCode.Substring(8, 3), businessResult.ErrorMessage);
				methodContext.BusinessResult.InnerResult = businessResult;
                return false;
            }

            // Update opens exactly this path with the same encoding and separator, so a change on
            // one side needs the same change on the other.
            using (TextFileWriter writer = new TextFileWriter(Path.Combine(methodContext.GetWorkDirectory(), TargetTableName), TextEncodingType.SjisClassic) { Separator = TextFileSeparator.Tab })
            {
                // The writer gets the same schema objects, with their ColumnNumber values, that
                // Update gives the reader.
                SchemaList.ForEach(target => writer.Schemas.Add(target));

                if (!writer.Open())
                {
                    methodContext.SetConstraintError("312", "一時ファイルの書き込みに失敗しました。");
                    return false;
                }

                // Each element must be a BusinessEntityBase, or the foreach cast throws
                // InvalidCastException. An empty list leaves a file with no data lines, and the
                // method still returns true.
                foreach (BusinessEntityBase targetData in targetDataList)
                {
                    // Appends one value per schema, in column order, to the current line before
                    // WriteLine.
                    SchemaList.ForEach(schema =>
                        {
                            object value = GetTargetItemValue(schema, targetData);

                            // The boxed value must be exactly the type named by the case. For
                            // example, an int returned for a Short column fails the (short)
                            // unboxing with InvalidCastException. An ItemType that matches no case
                            // adds nothing for that column.
                            switch (schema.ItemType)
                            {
                                case TextItemType.Short:
                                    writer.AddItem(schema, (short)value);
                                    break;

                                case TextItemType.Integer:
                                    writer.AddItem(schema, (int)value);
                                    break;

                                case TextItemType.Decimal:
                                    writer.AddItem(schema, (decimal)value);
                                    break;

                                case TextItemType.Enum:
                                    // Enum values are written as the text ToString returns.
                                    writer.AddItem(schema, value.ToString());
                                    break;

                                case TextItemType.String:
                                    writer.AddItem(schema, (string)value);
                                    break;

                                case TextItemType.DateTime:
                                    // Invariant culture keeps the date text independent of the
                                    // machine's regional settings.
                                    writer.AddItem(schema, ((DateTime)value).ToString(CultureInfo.InvariantCulture));
                                    break;
                            }
                        });

                    // A failed WriteLine ends the export at that row with code 312, and the
                    // remaining rows are not written.
                    if (!writer.WriteLine())
                    {
                        methodContext.SetConstraintError("312", "一時ファイルの書き込みに失敗しました。");
                        return false;
                    }
                }

                writer.Close();
            }

            return true;
        }

        /// <summary>
        /// 企業コードのテキストファイルをインポートし、データベースに書き込みます。
        /// </summary>
        /// <param name="methodContext">コンテキスト</param>
        /// <br>Created on: 2007/05/11</br>
        public bool Update(BCTransferMethodContextBase methodContext)
        {
            // Entities are collected in file order and passed to UpdateCore only after every line
            // has been read and validated. A bad line anywhere therefore means no database update
            // at all.
            List<BusinessEntityBase> targetEntityList = new List<BusinessEntityBase>();

            using (TextFileReader reader = new TextFileReader(Path.Combine(methodContext.GetWorkDirectory(), TargetTableName), TextEncodingType.SjisClassic) { Separator = TextFileSeparator.Tab })
            {
                SchemaList.ForEach(target => reader.Schemas.Add(target));

                if (!reader.Open())
                {
                    methodContext.SetConstraintError("313", "一時ファイルの読み込みに失敗しました。");
                    return false;
                }

                while (reader.ReadLine())
                {
                    // Each line is checked against the schemas before any of its values are copied
                    // into an entity.
                    if (!reader.ValidateLine())
                    {
                        methodContext.SetConstraintError("313", "一時ファイルの読み込みに失敗しました。");
                        return false;
                    }

                    BusinessEntityBase targetEntity = CreateEntity();    // targetDataは転送対象のBe
                    foreach (TextItem textItem in reader.Items)
                        SetValueToEntity(textItem, targetEntity);

                    targetEntityList.Add(targetEntity);
                }
            }

            // An empty file skips UpdateCore entirely and still returns true.
            if (targetEntityList.Count > 0)
            {
                BusinessResult businessResult = null;
                try
                {
                    // UpdateCore receives the whole list in one call.
                    businessResult = UpdateCore(targetEntityList, methodContext);
                }
                catch (TormetoBCException exception)
                {
                    methodContext.SetDatabaseError(TargetTableName, exception);
                    return false;
                }

                if (businessResult.Status == BusinessStatus.Error)
                {
                    // Uses the same three-character cut from index 8 of ErrorCode as
                    // OutputTempFile, with the same rule that the code must be at least 11
                    // characters long.
                    methodContext.SetConstraintError(businessResult.ErrorCode.Substring(8, 3), businessResult.ErrorMessage);
                    methodContext.BusinessResult.InnerResult = businessResult;
                    return false;
                }
            }

            return true;
        }

        #endregion
    }
}
