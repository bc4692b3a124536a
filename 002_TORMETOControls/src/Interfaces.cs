/*
 * Declares the contracts the controls share: an auto top margin switch, graph data conversion and
 * axis building, entity data binding in a chosen direction, and a refer action. Internal hooks let
 * a table read cell values, the last key handled, value completion and the value type.
 * IViewDataSet describes a row store addressed by row index and cell name, with a row count and a
 * capacity that can both be set.
 */
using System;
using System.Windows.Forms;

namespace TORMETO.Controls
{
    /// <summary>
    /// 上マージンを自動調整するコントロール
    /// </summary>
    public interface IAutoTopMargin
    {
        bool AutoTopMargin { get; set; }
    }

    /// <summary>
    /// グラフの軸を生成する
    /// </summary>
    public interface IAxisCreater
    {
        void SetGraphData(GraphDataSeriesCollection seriesCollection);

        void CreateAxis();
    }

    /// <summary>
    /// 業務データをグラフデータに変換する
    /// </summary>
    public interface IGraphConverter
    {
        void SetGraphdata(object businessEntityCollection);

        GraphDataSeriesCollection ToGraphData();
    }

    /// <summary>
    /// ラベル付きの線を持つコントロール
    /// </summary>
    public interface ILabeledLine : IAutoTopMargin
    {
        /// <summary>
        /// Because this extends IAutoTopMargin, any implementer must also provide AutoTopMargin
        /// alongside LabeledLineVisible.
        /// </summary>
        bool LabeledLineVisible { get; set; }
    }

    /// <summary>
    /// エンティティとのデータバインドを行うコントロール
    /// </summary>
    public interface ITormetoDataBinding
    {
        object BindingEntity { get; set; }

        string TargetProperty { get; set; }

        /// <summary>
        /// DataBindingDirection has two values, ControlToEntity and EntityToControl.
        /// </summary>
        void BindData(DataBindingDirection direction);
    }

    /// <summary>
    /// 参照操作が可能なコントロール
    /// </summary>
    public interface IReferableControl
    {
        bool CanRefer { get; }

        void PerformRefer();
    }

    /// <summary>
    /// テーブル内で使用するコントロール
    /// </summary>
    internal interface ITableControl
    {
        object CellValue { get; set; }

        /// <summary>
        /// Read-only, unlike CellValue, which can also be set.
        /// </summary>
        object UncompletedCellValue { get; }
    }

    /// <summary>
    /// テーブル内で最後に処理したキーを保持する
    /// </summary>
    internal interface ITableProcessKey
    {
        Keys LastProcessKey { get; }
    }

    /// <summary>
    /// テーブル内の値を完了させる
    /// </summary>
    internal interface ITableValueCompletion
    {
        void Complete();
    }

    /// <summary>
    /// テーブル内の値の型を保持する
    /// </summary>
    internal interface ITableValueType
    {
        Type ValueType { get; set; }
    }

    /// <summary>
    /// 表示用データセット
    /// </summary>
    internal interface IViewDataSet
    {
        int DataRowCount { get; set; }

        int Capacity { get; set; }

        void InitializeColumnSchema(string[] cellNames);

        object GetCellValue(int rowIndex, string cellName);

        void SetCellValue(int rowIndex, string cellName, object cellValue);

        string GetFormatCellString(int rowIndex, TormetoCell cellSchema, TormetoCellStyle bodyCellStyle, bool useDefaultValue);

        /// <summary>
        /// The inserted row is passed as another IViewDataSet rather than as an array of values.
        /// </summary>
        void InsertDataRow(int rowIndex, IViewDataSet dataRow);

        void Clear();

        void RemoveDataRow(int rowIndex);
    }
}
