/*
 * Writes rows of one entity type to a tab-separated Shift_JIS text file, named after
 * TargetTableName in the work directory, and reads them back into new entities. Initialize builds
 * SchemaList through the subclass and numbers its columns. OutputTempFile and LoadData both give
 * that same list to the writer and the reader, so the file is read with the layout it was written
 * with. Subclasses convert the incoming list, pick each column's value, fill entities from read
 * items and merge the loaded entities into the caller's list.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.BaseFramework.TextFileTools;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// Xデータからの移行詳細処理インターフェースコアのベースクラスです
    /// </summary>
    internal abstract class XTransferDetailCoreBase<T> : IXTransferDetailCore where T : new()
    {
        #region プロパティ

        /// <summary>
        /// TextFileのスキーマを保持します
        /// </summary>
        protected List<TextItemSchema> SchemaList { get; private set; }

        #endregion

        #region 抽象フィールド

        /// <summary>
        /// 出力対象のテーブル名
        /// </summary>
        protected abstract string TargetTableName { get; }

        #endregion

        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public XTransferDetailCoreBase()
        {
            // SchemaList is filled only by Initialize, so Initialize must run before
            // OutputTempFile or LoadData.
            SchemaList = new List<TextItemSchema>();
        }

        #endregion

        #region メソッド

        /// <summary>
        /// 初期化処理
        /// </summary>
        public void Initialize()
        {
            SchemaList.Clear();
            SetTextFileSchema();
            int columnNumber = 0;
            // Columns are numbered from 1 in the order SetTextFileSchema added them; with three
            // schemas they get 1, 2 and 3.
            SchemaList.ForEach(target => target.ColumnNumber = ++columnNumber);
        }

        /// <summary>
        /// テキストファイルスキーマ設定
        /// </summary>
        protected abstract void SetTextFileSchema();

        /// <summary>
        /// 一時ファイル出力
        /// </summary>
        /// <param name="collection">出力対象のデータリスト</param>
        /// <param name="methodContext">ジョブコントキスト</param>
        /// <returns>成功した場合はtrue</returns>
        public bool OutputTempFile(IList collection, BCTransferMethodContextBase methodContext)
        {
            // A null result from ComvertList makes the method return false without recording any
            // error on the context.
            var targetDataList = ComvertList(collection);
            if (targetDataList == null)
            {
                return false;
            }

            using (var writer = new TextFileWriter(Path.Combine(methodContext.GetWorkDirectory(), TargetTableName), TextEncodingType.ShiftJIS) { Separator = TextFileSeparator.Tab })
            {
                SchemaList.ForEach(target => writer.Schemas.Add(target));
                // An open failure is recorded under the fixed code 312.
                if (!writer.Open())
                {
                    methodContext.SetConstraintError("312", "一時ファイルの書き込みに失敗しました。");
                    return false;
                }

                // Exists stops at the first row whose predicate returns true, which here means
                // WriteLine failed, so later rows are not written.
                if (targetDataList.Exists(targetData =>
                {
                    SchemaList.ForEach(schema =>
                    {
                        // The value's runtime type must match the schema's ItemType, or the casts
                        // below throw InvalidCastException; a null value throws for String and
                        // the numeric types.
                        var value = GetTargetItemValue(schema, targetData);

                        // An ItemType outside these five cases adds no item for that column.
                        switch (schema.ItemType)
                        {
                            case TextItemType.String:
                                writer.AddItem(schema, value.ToString());
                                break;

                            case TextItemType.FixedString:
                                writer.AddItem(schema, (string)value);
                                break;

                            case TextItemType.Short:
                                writer.AddItem(schema, (short)value);
                                break;

                            case TextItemType.Integer:
                                writer.AddItem(schema, (int)value);
                                break;

                            case TextItemType.Decimal:
                                writer.AddItem(schema, (decimal)value);
                                break;
                        }
                    });
                    if (!writer.WriteLine())
                    {
                        methodContext.SetConstraintError("312", "一時ファイルの書き込みに失敗しました。");
                        // Returning true here ends the row loop and makes the method return false;
                        // the using block still disposes the writer.
                        return true;
                    }
                    return false;
                }))
                {
                    return false;
                }

                writer.Close();
            }
            return true;
        }

        /// <summary>
        /// 明細データの取得取得変換処理を行います
        /// </summary>
        /// <param name="methodContext">Jobのコンテクスト</param>
        /// <param name="beXEntityList">統合先のエンティティリスト</param>
        /// <returns>成功した場合はtrue</returns>
        public bool LoadData(BCTransferMethodContextBase methodContext, IList beXEntityList)
        {
            var targetEntityList = new List<T>();

            // The reader gets the same schemas, in the same order, as the writer in
            // OutputTempFile.
            using (var reader = new TextFileReader(Path.Combine(methodContext.GetWorkDirectory(), TargetTableName), TextEncodingType.ShiftJIS) { Separator = TextFileSeparator.Tab })
            {
                SchemaList.ForEach(target => reader.Schemas.Add(target));
                if (!reader.Open())
                {
                    methodContext.SetConstraintError("313", "一時ファイルの読み込みに失敗しました。");
                    return false;
                }

                while (reader.ReadLine())
                {
                    // One invalid line fails the whole load: the entities built so far are
                    // dropped, and nothing is merged into the caller's list.
                    if (!reader.ValidateLine())
                    {
                        methodContext.SetConstraintError("313", "一時ファイルの読み込みに失敗しました。");
                        return false;
                    }

                    // T needs a parameterless constructor; each line becomes one new entity,
                    // filled item by item through SetValueToEntity.
                    var targetEntity = new T();
                    foreach (TextItem textItem in reader.Items)
                    {
                        SetValueToEntity(textItem, targetEntity);
                    }
                    targetEntityList.Add(targetEntity);
                }
            }
            // Merging happens only after every line has been read; an empty file merges an empty
            // list and still returns true.
            MergeXEntity(targetEntityList, beXEntityList);
            return true;
        }

        /// <summary>
        /// 渡されたテキストアイテムスキーマから目的の値を返す。
        /// </summary>
        /// <param name="schema">テキストアイテムスキーマ</param>
        /// <param name="targetData">目的のデータ</param>
        /// <returns>目的の値を返す</returns>
        protected abstract object GetTargetItemValue(TextItemSchema schema, T targetData);

        /// <summary>
        /// 渡されたリストを目的のリストに変換する。
        /// </summary>
        /// <param name="collection">変換元リスト</param>
        /// <returns>目的のリスト</returns>
        protected abstract List<T> ComvertList(IList collection);

        /// <summary>
        /// 渡されたテキストアイテムを目的のEntityへ反映する。
        /// </summary>
        /// <param name="textItem">テキストアイテム</param>
        /// <param name="targetEntity">目的のEntity</param>
        protected abstract void SetValueToEntity(TextItem textItem, T targetEntity);

        /// <summary>
        /// 渡されたリストに渡されたリストを統合する。
        /// </summary>
        /// <param name="targetEntityList">目的のモデルリスト</param>
        /// <param name="beXEntityList">統合先のリスト</param>
        protected abstract void MergeXEntity(List<T> targetEntityList, IList beXEntityList);
        #endregion
    }
}
