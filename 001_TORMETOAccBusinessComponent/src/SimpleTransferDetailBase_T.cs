/*
 * Generic form of the table export and import cycle. Entities are typed as T and created through
 * T's parameterless constructor instead of a factory method. The subclass's
 * ReadTargetDataForDatabase returns the rows and the status together in a BusinessEntityResult,
 * and its Target is written to the tab-separated Shift-JIS file named after TargetTableName in the
 * work directory. Update reads that file back, fills one new T per line through SetValueToEntity,
 * and passes the list to UpdateCore. Initialize must run first so that SchemaList holds the
 * columns both sides use. IsTargetCountZeroUpdate lets a subclass have UpdateCore run even when
 * the file holds no rows.
 */
using System;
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
    /// <typeparam name="T">処理対象エンティティ</typeparam>
    internal abstract class SimpleTransferDetailBase<T> : ITransferDetail where T : new()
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
        protected abstract object GetTargetItemValue(TextItemSchema schema, T targetData);

        /// <summary>
        /// 対象となるデータをDBから取得します。
        /// </summary>
        /// <returns>対象データのリストとBackupResulを含むBusinessResult</returns>
        /// <br>Created on: 2007/05/11</br>
        protected abstract BusinessEntityResult<List<T>> ReadTargetDataForDatabase();

        /// <summary>
        /// 取得したエンティティクラスに値をセットします。
        /// </summary>
        /// <param name="textItem">テキストファイルの情報</param>
        /// <param name="targetEntity">ターゲット</param>
        /// <br>Created on: 2007/05/11</br>
        protected abstract void SetValueToEntity(TextItem textItem, T targetEntity);

        /// <summary>
        /// データの更新を行います。
        /// </summary>
        /// <param name="targetEntityList">対象エンティティのリスト</param>
        /// <param name="methodContext">メソッドコンテキスト</param>
        /// <returns>更新結果を含むBusinessResult</returns>
        /// <br>Created on: 2007/05/11</br>
        protected abstract BusinessResult UpdateCore(List<T> targetEntityList, BCTransferMethodContextBase methodContext);

        #endregion

        #region Virtual メソッド

        /// <summary>
        /// 詳細の情報を取得します。
        /// </summary>
        /// <br>Created on: 2007/12/07</br>
        public virtual string ProgressDetails
        {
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
            // Stays empty until Initialize runs, so before that the writer and reader get no
            // columns.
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
            // Clearing first keeps a repeated Initialize from duplicating the subclass's schemas.
            SchemaList.Clear();
            SetTextFileSchema();
            // Columns are numbered 1 to n in the order SetTextFileSchema added them; with two
            // schemas, the first gets 1 and the second gets 2.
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
            BusinessEntityResult<List<T>> readResult = null;
            List<T> targetDataList;
            try
            {
                // If this throws TormetoBCException, readResult stays null, but the catch returns
                // before it is used. Exceptions of any other type propagate to the caller.
                readResult = ReadTargetDataForDatabase();
            }
            catch (TormetoBCException exception)
            {
                methodContext.SetDatabaseError(TargetTableName, exception);
                return false;
            }

            // An error status here comes from a read that did not throw.
            if (readResult.Status == BusinessStatus.Error)
            {
                // Takes three characters from index 8 of ErrorCode, so "ABCDEFGH123" gives "123".
                // Codes shorter than 11 characters make Substring throw.
                methodContext.SetConstraintError(readResult.ErrorCode.Substring(8, 3), readResult.ErrorMessage);
				methodContext.BusinessResult.InnerResult = readResult;
                return false;
            }

            // Target holds the rows to write; if it is empty, the file is still created but has no
            // data lines.
            targetDataList = readResult.Target;

            // Update reads this same path with the same encoding and separator.
            using (TextFileWriter writer = new TextFileWriter( Path.Combine(methodContext.GetWorkDirectory(), TargetTableName), TextEncodingType.SjisClassic) { Separator = TextFileSeparator.Tab })
            {
                SchemaList.ForEach(target => writer.Schemas.Add(target));

                if (!writer.Open())
                {
                    methodContext.SetConstraintError("312", "一時ファイルの書き込みに失敗しました。");
                    return false;
                }
                // Exists serves as a loop that can stop early. The lambda returns true only after
                // a failed WriteLine, which ends the scan and makes OutputTempFile return false;
                // returning false moves on to the next row. On an empty list, Exists is false and
                // the method goes on to Close and returns true.
                if (targetDataList.Exists(targetData =>
                {
                    SchemaList.ForEach(schema =>
                        {
                            object value = GetTargetItemValue(schema, targetData);

                            // Each boxed value must be exactly the case's type, or the unboxing
                            // cast throws InvalidCastException. An unmatched ItemType writes
                            // nothing for that column.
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
                                    writer.AddItem(schema, value.ToString());
                                    break;

                                case TextItemType.String:
                                    writer.AddItem(schema, (string)value);
                                    break;

                                case TextItemType.DateTime:
                                    // Invariant culture keeps the date text the same on every
                                    // machine.
                                    writer.AddItem(schema, ((DateTime)value).ToString(CultureInfo.InvariantCulture));
                                    break;
                            }
                        });

                    if (!writer.WriteLine())
                    {
                        methodContext.SetConstraintError("312", "一時ファイルの書き込みに失敗しました。");
                        // Returning true here means stop: the error is already recorded on
                        // methodContext, and Exists passes the failure up.
                        return true;
                    }

                    return false;
                }))
                    return false;

                writer.Close();
            }

            return true;
        }

        /// <summary>
        /// 転送対象が０件でも強制更新を行うかどうかを取得します。
        /// </summary>
        protected virtual bool IsTargetCountZeroUpdate { get { return false; } }

        /// <summary>
        /// 企業コードのテキストファイルをインポートし、データベースに書き込みます。
        /// </summary>
        /// <param name="methodContext">コンテキスト</param>
        /// <br>Created on: 2007/05/11</br>
        public bool Update(BCTransferMethodContextBase methodContext)
        {
            // Rows are gathered in file order, and nothing goes to the database until every line
            // has been validated.
            List<T> targetEntityList = new List<T>();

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
                    if (!reader.ValidateLine())
                    {
                        methodContext.SetConstraintError("313", "一時ファイルの読み込みに失敗しました。");
                        return false;
                    }

                    // The new() constraint on T allows this construction; each line gets its own
                    // fresh entity.
                    T targetEntity = new T();
                    foreach (TextItem textItem in reader.Items)
                        SetValueToEntity(textItem, targetEntity);

                    targetEntityList.Add(targetEntity);
                }
            }

            // When IsTargetCountZeroUpdate is true, UpdateCore runs even for an empty file and
            // receives an empty list. Otherwise an empty file returns true without any database
            // call.
            if (IsTargetCountZeroUpdate || (targetEntityList.Count > 0))
            {
                BusinessResult businessResult = null;
                try
                {
                    businessResult = UpdateCore(targetEntityList, methodContext);
                }
                catch (TormetoBCException exception)
                {
                    methodContext.SetDatabaseError(TargetTableName, exception);
                    return false;
                }

                // The error code is cut from index 8 for three characters, as in OutputTempFile.
                if (businessResult.Status == BusinessStatus.Error)
                {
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
