/*
 * Implements one core of a multi-part transfer step. OutputTempFile turns the list read by its
 * owner into this core's own rows through ComvertList and writes them to a tab-separated Shift-JIS
 * file named after TargetTableName in the work directory. LoadData reads that file back, builds
 * one entity per line through CreateEntity and SetValueToEntity, and hands the whole list to
 * MergeXEntity, which adds the result to a list supplied and shared by the caller. Initialize must
 * run before either method, so that SchemaList holds the numbered columns used by both the writer
 * and the reader.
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
    /// 期間別科目残高などの処理を行う場合に使用する転送詳細の実装基底クラスです。
    /// </summary>
    internal abstract class XTransferDetailCoreBase : IXTransferDetailCore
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
        /// 対象となるデータをXListに変換します。
        /// </summary>
        /// <param name="beXEntityList">対象となるデータ</param>
        /// <returns>対象データのリスト</returns>
        /// <br>Created on: 2007/05/11</br>
        protected abstract IList ComvertList(IList beXEntityList);

        /// <summary>
        /// 取得したエンティティクラスに値をセットします。
        /// </summary>
        /// <param name="textItem">テキストファイルの情報</param>
        /// <param name="targetEntity">ターゲット</param>
        /// <br>Created on: 2007/05/11</br>
        protected abstract void SetValueToEntity(TextItem textItem, BusinessEntityBase targetEntity);

        /// <summary>
        /// 複数のXListを1つにマージし、追加します。
        /// </summary>
        /// <param name="targetEntityList">対象エンティティのリスト</param>
        /// <param name="beXEntityList">XEntityのリスト</param>
        /// <br>Created on: 2007/05/11</br>
        protected abstract void MergeXEntity(IList targetEntityList, IList beXEntityList);

        /// <summary>
        /// 既定のエンティティを生成します。
        /// </summary>
        /// <returns>生成されたエンティティ</returns>
        /// <br>Created on: 2007/05/11</br>
        protected abstract BusinessEntityBase CreateEntity();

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
        /// <see cref="XTransferDetailCoreBase"/> インスタンスを初期化します。
        /// </summary>
        /// <br>Created on: 2007/05/11</br>
        public XTransferDetailCoreBase()
        {
            // Stays empty until Initialize runs, so before that the writer and reader are given no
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

            // Numbers the columns from 1 in the order SetTextFileSchema added them; three schemas
            // get 1, 2 and 3.
            int columnNumber = 0;
            SchemaList.ForEach(target => target.ColumnNumber = ++columnNumber);
        }

        /// <summary>
        /// DBから取得したデータをもとにテキストファイルを作成します。
        /// </summary>
        /// <param name="beXEntityList">対象となるデータ</param>
        /// <param name="methodContext">コンテキスト</param>
        /// <returns>処理結果</returns>
        /// <br>Created on: 2007/05/11</br>
        public bool OutputTempFile(IList beXEntityList, BCTransferMethodContextBase methodContext)
        {
            // 対象EntityをXListに変換する
            IList targetDataList = ComvertList(beXEntityList);
            // A null result from ComvertList ends the export with false without recording any
            // error on methodContext, and no file is opened.
            if (targetDataList == null)
            {
                return false;
            }

            // The file path comes from this core's TargetTableName, and LoadData reads the same
            // path with the same encoding and separator.
            using (TextFileWriter writer = new TextFileWriter(Path.Combine(methodContext.GetWorkDirectory(), TargetTableName), TextEncodingType.SjisClassic) { Separator = TextFileSeparator.Tab })
            {
                // The writer gets the same numbered schema objects that LoadData gives the reader.
                SchemaList.ForEach(target => writer.Schemas.Add(target));

                if (!writer.Open())
                {
                    methodContext.SetConstraintError("312", "一時ファイルの書き込みに失敗しました。");
                    return false;
                }

                // Each converted element must be a BusinessEntityBase, or the foreach cast throws
                // InvalidCastException. An empty converted list leaves a file with no data lines.
                foreach (BusinessEntityBase targetData in targetDataList)
                {
                    SchemaList.ForEach(schema =>
                        {
                            object value = GetTargetItemValue(schema, targetData);

                            // The boxed value must be exactly the case's type; for example, an int
                            // returned for a Short column throws InvalidCastException. An ItemType
                            // that matches no case adds nothing for that column.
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

                    // A failed WriteLine ends the export at that row with code 312.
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
        /// 企業コードのテキストファイルをインポートし、XListを作成します。
        /// </summary>
        /// <param name="beXEntityList">対象となるデータ</param>
        /// <param name="methodContext">コンテキスト</param>
        /// <br>Created on: 2007/05/11</br>
        public bool LoadData(BCTransferMethodContextBase methodContext, IList beXEntityList)
        {
            // Rows are gathered in this local list, and the caller's beXEntityList is changed only
            // by MergeXEntity after the whole file has been read and validated. On a read or
            // validation failure, this core adds nothing to the shared list.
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
                    // Each line is checked against the schemas before any value is copied into an
                    // entity.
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
            //複数のXListを1つにマージし、追加する
            MergeXEntity(targetEntityList, beXEntityList);     

            // Returning true tells the owner's Exists loop to go on to the next core.
            return true;
        }

        #endregion
    }
}
