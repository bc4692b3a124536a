/*
 * Builds a single Windows Forms window that shows sample controls filled with data made here:
 * labeled inputs, selectors, a virtual table, list and tree views, a graph and a function bar.
 * CreateForm creates and places every control. CreateTable, CreateTree and CreateSales build the
 * parts that need more setup. The table gets its cell values on request from an event handler. The
 * graph is drawn only when the form is first shown.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using TORMETO.BaseFramework;
using TORMETO.Controls;

namespace ControlsExample
{
    /// <summary>
    /// TORMETO.Controls の各グループの主なコントロールを、ここで作ったデータで並べる画面です。
    /// </summary>
    internal static class Program
    {
        /// <summary>
        /// Windows Forms needs a single-threaded apartment on the UI thread, for example for the
        /// clipboard and common dialogs.
        /// </summary>
        [STAThread]
        private static void Main()
        {
            Application.EnableVisualStyles();
            Application.Run(CreateForm());
        }

        /// <summary>
        /// Building the form is kept separate from Main, so other code can create the form without
        /// starting a message loop.
        /// </summary>
        internal static Form CreateForm()
        {
            Form form = new Form { Text = "TORMETO.Controls example", ClientSize = new Size(980, 660), StartPosition = FormStartPosition.CenterScreen };

            // 見出し・入力（文字・金額・数値・日付・時間・コード）
            TormetoHeaderLabel header = new TormetoHeaderLabel { Text = "取引先の登録", InformationText = "各グループのコントロール", Location = new Point(10, 8), Width = 460 };
            // The labeled inputs sit 28 pixels apart, and they share MaxLabelLength 8 so their
            // input parts line up.
            TormetoLabeledTextBox name = new TormetoLabeledTextBox { LabelText = "名称", MaxLabelLength = 8, LimitLength = 30, Location = new Point(10, 44) };
            name.Text = "株式会社サンプル商事";
            TormetoLabeledMoneyBox money = new TormetoLabeledMoneyBox { LabelText = "取引金額", MaxLabelLength = 8, Location = new Point(10, 72) };
            money.Money = 1234567m;
            TormetoLabeledNumberBox number = new TormetoLabeledNumberBox { LabelText = "数量", MaxLabelLength = 8, Location = new Point(10, 100) };
            number.Text = "42";
            TormetoLabeledDate date = new TormetoLabeledDate { LabelText = "取引日", MaxLabelLength = 8, CalendarStyle = CalendarStyle.Wareki, Location = new Point(10, 128) };
            date.Holidays = new BEHolidayCollection { new BEHoliday { Name = "元日", InputMode = DateInputMode.Day, Month = 1, Day = 1, ForeColor = Color.Red, LegalClass = true } };
            date.Date = new DateTime(2024, 4, 1);
            TormetoLabeledTime time = new TormetoLabeledTime { LabelText = "時刻", MaxLabelLength = 8, Location = new Point(10, 156) };
            time.IntTime = 93000;
            TormetoCodeSet code = new TormetoCodeSet { MaxLabelLength = 8, MaxCodeLength = 6, MaxNameLength = 20, Location = new Point(10, 184) };
            code.Text = "部門";
            code.CodeText = "000100";
            code.NameText = "営業部";

            // 一覧・選択
            TormetoLabeledComboBox combo = new TormetoLabeledComboBox { LabelText = "曜日", MaxLabelLength = 8, Location = new Point(10, 240) };
            // The combo box items come from the DayOfWeek enum values.
            combo.InitializeEnumValues<DayOfWeek>();
            TormetoCheckBox check = new TormetoCheckBox { Text = "請求書を発行する", Checked = true, Location = new Point(10, 270) };
            TormetoRadioButton radio = new TormetoRadioButton { Text = "税込", Checked = true, Location = new Point(200, 270) };

            // 承認印・ヘルプ・ライセンス入力（空のまま）
            TormetoApproval approval = new TormetoApproval { UserName = "山田", ApprovalDate = new DateTime(2024, 4, 1), ApprovalStamp = true, Location = new Point(500, 44) };
            TormetoHelpButton help = new TormetoHelpButton { ContentsId = "Sample", Location = new Point(950, 44) };
            TormetoProductLicenseBox license = new TormetoProductLicenseBox { Location = new Point(500, 140) };

            // 表（仮想グリッド）: 行データは DemandCellData で渡す
            TormetoTable table = CreateTable();
            // CreateTable only builds the table, so its position and size are set here.
            table.Bounds = new Rectangle(10, 300, 480, 310);

            // リストビュー・ツリーリストビュー
            TormetoListView list = new TormetoListView { View = View.Details, Bounds = new Rectangle(500, 175, 280, 160), FullRowSelect = true };
            list.Columns.Add("コード", 50);
            list.Columns.Add("科目", 100);
            list.Columns.Add("残高", 100, HorizontalAlignment.Right);
            string[] accounts = { "現金", "普通預金", "売掛金", "買掛金", "売上高" };
            for (int i = 0; i < accounts.Length; i++)
            {
                // Row i shows code 100+i and a balance of (i+1)*125000. For i=2 that gives "102",
                // the third account name and "375,000".
                list.Items.Add(new ListViewItem(new[] { (100 + i).ToString(), accounts[i], ((i + 1) * 125000m).ToString("#,0") }));
            }
            TormetoTreeListView tree = CreateTree();
            tree.Bounds = new Rectangle(790, 175, 180, 160);

            // グラフ（月別の売上を棒、原価を折れ線で）
            TormetoGraphBox graph = new TormetoGraphBox { Bounds = new Rectangle(500, 345, 470, 265) };

            // ファンクションバー
            TormetoFunctionBar bar = new TormetoFunctionBar();
            bar.Commands.Add(new TormetoFunctionCommand { FunctionKey = FunctionKey.F1, Text = "ヘルプ" });
            bar.Commands.Add(new TormetoFunctionCommand { FunctionKey = FunctionKey.F8, Text = "参照" });
            bar.Commands.Add(new TormetoFunctionCommand { FunctionKey = FunctionKey.F12, Text = "閉じる" });
            // Only F12 has a handler; it closes the form.
            bar.ButtonClicked += (sender, e) => { if (e.FunctionKey == FunctionKey.F12) form.Close(); };

            // A control appears on the form only once it is added to form.Controls.
            form.Controls.AddRange(new Control[] { header, name, money, number, date, time, code, combo, check, radio, approval, help, license, table, list, tree, graph, bar });
            // The sales data is drawn onto the graph when the form is first shown, not while the
            // form is being built.
            form.Shown += (sender, e) => new SalesGraph().Draw(graph, CreateSales());
            return form;
        }

        private static System.Collections.Generic.List<MonthlySales> CreateSales()
        {
            System.Collections.Generic.List<MonthlySales> sales = new System.Collections.Generic.List<MonthlySales>();
            for (int month = 4; month <= 9; month++)
            {
                // Month 4 gives Sales 460 and Cost 300, and month 9 gives Sales 660 and Cost 425,
                // so both grow steadily across the six months.
                sales.Add(new MonthlySales { Month = month + "月", Sales = 300 + month * 40, Cost = 200 + month * 25 });
            }
            return sales;
        }

        private static TormetoTable CreateTable()
        {
            TormetoTable table = new TormetoTable();
            string[] heads = { "日付", "摘要", "金額" };
            CellType[] types = { CellType.Date, CellType.Text, CellType.Money };
            float[] widths = { 14, 22, 14 };
            for (int i = 0; i < heads.Length; i++)
            {
                // Each head column and body column share the same index and width, so the headings
                // stay above their data.
                TormetoColumn head = new TormetoColumn("head" + i, widths[i]);
                head.Cells.Add(new TormetoCell(heads[i], CellType.Label));
                table.HeadColumns.Add(head);
                TormetoColumn body = new TormetoColumn("body" + i, widths[i]);
                body.Cells.Add(new TormetoCell("cell" + i, types[i]));
                table.BodyColumns.Add(body);
            }
            // No row data is stored. Each cell is computed from its name and row index when
            // requested, so row 0 gives "仕訳 1" and 1000, and row 99 gives "仕訳 100" and 100000.
            table.DemandCellData += (sender, e) =>
            {
                switch (e.Name)
                {
                    case "cell0": e.NewValue = new IntDate(2024, 4, 1).AddDays(e.RowIndex); break;
                    case "cell1": e.NewValue = "仕訳 " + (e.RowIndex + 1); break;
                    case "cell2": e.NewValue = (e.RowIndex + 1) * 1000m; break;
                }
            };
            // With 100 rows, the handler is asked for row indexes 0 to 99.
            table.DataRowCount = 100;
            // 列の構成を確定して表示する
            table.UpdateView();
            return table;
        }

        private static TormetoTreeListView CreateTree()
        {
            TormetoTreeListView tree = new TormetoTreeListView();
            tree.Columns.Add("勘定科目", 170);
            string[][] groups = { new[] { "資産", "現金", "普通預金" }, new[] { "負債", "買掛金", "未払金" } };
            foreach (string[] group in groups)
            {
                TormetoTreeListViewItem parent = new TormetoTreeListViewItem { Text = group[0] };
                for (int i = 1; i < group.Length; i++)
                {
                    TormetoTreeListViewItem child = new TormetoTreeListViewItem { Text = group[i] };
                    parent.Items.Add(child);
                }
                tree.Items.Add(parent);
                // Expand is called after the parent is added to the tree, so each group opens
                // showing its two children.
                parent.Expand();
            }
            return tree;
        }
    }
}
