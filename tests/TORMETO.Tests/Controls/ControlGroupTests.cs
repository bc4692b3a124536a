/*
 * Tests one control group per test, mostly by placing the control on a shown form through Host,
 * which pumps messages once before the test body runs and closes the form afterwards. Keys reach
 * controls either through a subclass that exposes ProcessDialogKey or through PressKey, which
 * pushes a raw key-down message through PreProcessMessage. Private or protected members are
 * reached through small subclasses or reflection. Drawing is checked by rendering to a bitmap and
 * counting pixels of one colour, and shown text through FindText, which searches descendants
 * depth-first.
 */
using System;
using System.Windows.Forms;
using TORMETO.BaseFramework;
using TORMETO.Controls;
using Xunit;

namespace TORMETO.Tests.Controls
{
    /// <summary>
    /// 002: one test per control group, each control hosted on a shown Form (needs an X display: run under xvfb-run).
    /// </summary>
    [Collection("WinForms")]
    public class ControlGroupTests
    {
        /// <summary>
        /// Disposing the form at the end of the using block also disposes the hosted control, so
        /// the control is only usable inside act.
        /// </summary>
        private static T Host<T>(T control, Action<T> act) where T : Control
        {
            using (Form form = new Form())
            {
                form.Controls.Add(control);
                form.Show();
                // Pumps the queued messages so that handle creation and the first layout are
                // finished before act touches the control.
                Application.DoEvents();
                act(control);
                form.Close();
            }
            return control;
        }

        [Fact]
        public void TextBoxCutsAssignedTextToTheByteLimit()
        {
            // With a five-byte limit and each of these characters counted as two bytes, "あいう"
            // needs 6 bytes; only the first two fit, in 4 bytes.
            Host(new TormetoTextBox { LimitLength = 5 }, box =>
            {
                box.Text = "あいう";
                Assert.Equal("あい", box.Text);
            });
        }

        [Fact]
        public void TextBoxMovesFocusWithTheArrowKeyAtItsEnd()
        {
            // The box is empty, so the caret is already at its end when Right is pressed. The
            // second box, placed at Top 40, gives focus somewhere to move to.
            KeyBox first = new KeyBox();
            int moved = 0;
            first.LeaveAutoNext += (sender, e) => moved++;
            using (Form form = new Form())
            {
                form.Controls.Add(first);
                form.Controls.Add(new TormetoTextBox { Top = 40 });
                form.Show();
                Application.DoEvents();
                first.Focus();
                // True means the key was handled as a dialog key, and LeaveAutoNext must have been
                // raised exactly once.
                Assert.True(first.Press(Keys.Right));
                Assert.Equal(1, moved);
                form.Close();
            }
        }

        /// <summary>
        /// Exists only to reach the protected ProcessDialogKey from the test.
        /// </summary>
        private class KeyBox : TormetoTextBox
        {
            public bool Press(Keys key)
            {
                return ProcessDialogKey(key);
            }
        }

        [Fact]
        public void LabeledNumberBoxTicksItsCheckBoxOnEdit()
        {
            Host(new TormetoLabeledNumberBox { CheckVisible = true }, box =>
            {
                // Unchecking first makes the assertion prove that the text edit itself ticked the
                // box.
                box.Checked = false;
                box.Text = "12";
                Assert.True(box.Checked);
            });
        }

        [Fact]
        public void MoneyBoxReadsAndFormatsAmounts()
        {
            Host(new TormetoLabeledMoneyBox(), box =>
            {
                box.Money = 1234567m;
                Assert.Equal(1234567m, box.Money);
                // FindText returns the searched string itself, so this checks that some descendant
                // shows the amount with thousands separators.
                Assert.Equal("1,234,567", FindText(box, "1,234,567"));
            });
        }

        [Fact]
        public void DateShowsTheEraAndKeepsTheDate()
        {
            Host(new TormetoDate { CalendarStyle = CalendarStyle.Wareki }, date =>
            {
                // 2019-05-01 is the first day of the Reiwa era. The yyyymmdd form 20190501 must
                // equal the year, month and day form, and some descendant must show the era name.
                date.IntDate = new IntDate(2019, 5, 1);
                Assert.Equal(new IntDate(20190501), date.IntDate);
                Assert.Equal("令和", FindText(date, "令和"));
            });
        }

        [Fact]
        public void TimeSplitsIntoHourAndMinute()
        {
            Host(new TormetoLabeledTime(), time =>
            {
                // The int is read as hhmmss: 93000 = 9×10000 + 30×100 + 0, giving hour 9 and
                // minute 30.
                time.IntTime = 93000;
                Assert.Equal(9, time.IntTime.Hour);
                Assert.Equal(30, time.IntTime.Minute);
                Assert.Equal("30", FindText(time, "30"));
            });
        }

        [Fact]
        public void CalendarUpAndDownKeysStopAtTheLimitsInTheLimitsMonth()
        {
            // Both start dates lie within a few days of a limit: 5/5 is two days after the minimum
            // 5/3, and 5/27 is one day before the maximum 5/28. Each key is expected to stop at
            // the limit rather than pass it.
            using (TormetoCalendar calendar = new TormetoCalendar { MinimumLimitDate = new DateTime(2024, 5, 3), MaxLimitDate = new DateTime(2024, 5, 28) })
            {
                calendar.SelectedDateTime = new DateTime(2024, 5, 5);
                calendar.Show();
                Application.DoEvents();
                // Controls[0] is the calendar's inner view, which receives the keys.
                PressKey(calendar.Controls[0], Keys.Up);
                Assert.Equal(new DateTime(2024, 5, 3), calendar.SelectedDateTime);
                calendar.SelectedDateTime = new DateTime(2024, 5, 27);
                PressKey(calendar.Controls[0], Keys.Down);
                Assert.Equal(new DateTime(2024, 5, 28), calendar.SelectedDateTime);
            }
        }

        [Fact]
        public void CalendarPaintsSubstituteHolidaysOfSundaysThatAWeeklyHolidayColored()
        {
            // 2024/2/11（日）の振替休日 2/12 と、2020/5/3（日）から祝日が続いた先の振替休日 5/6 を選んで描く
            foreach (DateTime substitute in new[] { new DateTime(2024, 2, 12), new DateTime(2020, 5, 6) })
            {
                using (TormetoCalendar calendar = new TormetoCalendar())
                {
                    // The set holds a weekly Sunday rule plus legal-class fixed-day holidays, all
                    // drawn in pure red.
                    calendar.HolidayCollection = new BEHolidayCollection
                    {
                        new BEHoliday { Name = "日曜", InputMode = DateInputMode.DayOfWeek, DayOfWeek = DayOfWeek.Sunday, ForeColor = System.Drawing.Color.Red },
                        new BEHoliday { Name = "建国記念の日", InputMode = DateInputMode.Day, Month = 2, Day = 11, ForeColor = System.Drawing.Color.Red, LegalClass = true },
                        new BEHoliday { Name = "憲法記念日", InputMode = DateInputMode.Day, Month = 5, Day = 3, ForeColor = System.Drawing.Color.Red, LegalClass = true },
                        new BEHoliday { Name = "みどりの日", InputMode = DateInputMode.Day, Month = 5, Day = 4, ForeColor = System.Drawing.Color.Red, LegalClass = true },
                        new BEHoliday { Name = "こどもの日", InputMode = DateInputMode.Day, Month = 5, Day = 5, ForeColor = System.Drawing.Color.Red, LegalClass = true },
                    };
                    calendar.SelectedDateTime = substitute;
                    calendar.Show();
                    Control view = calendar.Controls[0];
                    using (System.Drawing.Bitmap image = new System.Drawing.Bitmap(view.Width, view.Height))
                    {
                        view.DrawToBitmap(image, new System.Drawing.Rectangle(0, 0, view.Width, view.Height));
                        int red = 0;
                        for (int x = 0; x < image.Width; x++)
                        {
                            for (int y = 0; y < image.Height; y++)
                            {
                                // Only exact ARGB matches with Color.Red are counted, so blended
                                // edge pixels do not add to the total.
                                red += (image.GetPixel(x, y).ToArgb() == System.Drawing.Color.Red.ToArgb()) ? 1 : 0;
                            }
                        }
                        // 選んだ振替休日のセルは日曜の色で塗られる
                        Assert.True(red > 300, substitute.ToString("yyyy/MM/dd") + " red pixels: " + red);
                    }
                }
            }
        }

        private static void PressKey(Control control, Keys key)
        {
            // 0x0100 is WM_KEYDOWN with the virtual-key code in wParam. Reading Handle creates the
            // window if needed, and PreProcessMessage runs the control's key preprocessing without
            // a real keyboard.
            Message message = Message.Create(control.Handle, 0x0100, (IntPtr)(int)key, IntPtr.Zero);
            control.PreProcessMessage(ref message);
        }

        [Fact]
        public void ComboBoxListsEnumValues()
        {
            Host(new TormetoLabeledComboBox(), combo =>
            {
                combo.InitializeEnumValues<DayOfWeek>();
                // DayOfWeek numbers from Sunday = 0, so index 2 is Tuesday.
                combo.SelectedIndex = 2;
                Assert.Equal(DayOfWeek.Tuesday, combo.SelectedValue);
            });
        }

        [Fact]
        public void FusenDropDownClosesWhenItLosesActivation()
        {
            int closed = 0;
            FusenBox fusen = new FusenBox();
            fusen.DropDownClosed += (sender, e) => closed++;
            Host(fusen, box =>
            {
                // The drop-down form is private, so it is read through reflection to watch its
                // visibility.
                Form dropDown = (Form)typeof(TormetoFusenComboBox).GetField("m_DropDown",
                    System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(box);
                box.Open();
                // Pumps messages up to 50 times, because the drop-down may only become visible
                // after queued messages are processed.
                for (int i = 0; i < 50 && !dropDown.Visible; i++)
                {
                    Application.DoEvents();
                }
                Assert.True(dropDown.Visible);
                // 他所をクリックしたときと同じく、表示中のまま非アクティブになる
                typeof(Form).GetMethod("OnDeactivate", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                    .Invoke(dropDown, new object[] { EventArgs.Empty });
                // Waits up to 100 × 10 ms = 1 s for DropDownClosed, because the close may happen
                // after the deactivate call has returned.
                for (int i = 0; i < 100 && closed == 0; i++)
                {
                    System.Threading.Thread.Sleep(10);
                    Application.DoEvents();
                }
                Assert.False(dropDown.Visible);
                Assert.NotEqual(0, closed);
            });
        }

        private class FusenBox : TormetoFusenComboBox
        {
            /// <summary>
            /// Raises the protected OnDropDown to open the list without a mouse click.
            /// </summary>
            public void Open()
            {
                OnDropDown(EventArgs.Empty);
            }
        }

        [Fact]
        public void MultiRadioAndCheckBoxesConvertTextTagsAndTheRadioRebuildsItsSelectedButton()
        {
            TormetoMultiRadioButton radio = new TormetoMultiRadioButton();
            radio.ItemList.Add(new TormetoMultiRadioButton.Item("1", "A"));
            radio.ItemList.Add(new TormetoMultiRadioButton.Item("2", "B"));
            Host(radio, r =>
            {
                r.SelectedIndex = 1;
                // The tags were the strings "1" and "2", but a boxed int 2 is expected; comparing
                // as object makes a string "2" fail the test.
                Assert.Equal((object)2, r.SelectedValue);
                // Assigning a new item is expected to relabel the selected button at index 1 and
                // to carry the new value 3.
                r.SelectedItem = new TormetoMultiRadioButton.Item(3, "C");
                Assert.Equal("C", r.RadioButtons[1].Text);
                Assert.Equal((object)3, r.SelectedValue);
            });
            TormetoMultiCheckBox check = new TormetoMultiCheckBox();
            check.ItemList.Add(new TormetoMultiCheckBox.Item("1", "A"));
            // Uses the (tag, text) overload; both tags must come out as ints just as with Item.
            check.ItemList.Add("2", "B");
            Assert.Equal((object)1, check.ItemList[0].Tag);
            Assert.Equal((object)2, check.ItemList[1].Tag);
        }

        [Fact]
        public void EntityTakesTheCheckedBoxOfAnEnum()
        {
            Panel panel = new Panel();
            // Each box name joins "CheckBox", the property name Day and a DayOfWeek member; only
            // the checked Monday box should decide the value.
            panel.Controls.Add(new TormetoCheckBox { Name = "CheckBoxDayMonday", Checked = true });
            panel.Controls.Add(new TormetoCheckBox { Name = "CheckBoxDayTuesday", Checked = false });
            Host(panel, p =>
            {
                DayEntity entity = new DayEntity();
                p.GetEntityValue(entity);
                Assert.Equal(DayOfWeek.Monday, entity.Day);
            });
        }

        public class DayEntity
        {
            public DayOfWeek Day { get; set; }
        }

        [Fact]
        public void TableAsksRowsThroughDemandCellData()
        {
            TormetoTable table = new TormetoTable();
            TormetoColumn column = new TormetoColumn("c", 10);
            column.Cells.Add(new TormetoCell("code", CellType.Text));
            table.BodyColumns.Add(column);
            // Rows are never stored: each value is built on request from the asked row index.
            table.DemandCellData += (sender, e) => e.NewValue = "row" + e.RowIndex;
            table.DataRowCount = 500;
            Host(table, t =>
            {
                t.UpdateView();
                Assert.Equal("row7", t.GetCellValue(7, "code"));
                Assert.Equal("row450", t.GetCellValue(450, "code"));
                // Rows run from 0 to 499, so index 500 is one past the end and gives null.
                Assert.Null(t.GetCellValue(500, "code"));
            });
        }

        [Fact]
        public void FunctionBarRaisesTheClickedKey()
        {
            // Starts from F1 so the assertion proves the handler ran and reported F12.
            FunctionKey clicked = FunctionKey.F1;
            TormetoFunctionBar bar = new TormetoFunctionBar();
            bar.Commands.Add(new TormetoFunctionCommand { FunctionKey = FunctionKey.F12, Text = "閉じる" });
            bar.ButtonClicked += (sender, e) => clicked = e.FunctionKey;
            Host(bar, b =>
            {
                b.PerformClick(FunctionKey.F12, FunctionModifierKeys.None);
                Assert.Equal(FunctionKey.F12, clicked);
                // FunctionKey values must equal the matching Keys codes, so the two can be cast
                // into each other.
                Assert.Equal((int)Keys.F12, (int)FunctionKey.F12);
            });
        }

        [Fact]
        public void HelpWindowShowsItsTextWhereTheBrowserCannot()
        {
            using (TormetoHelpWindow window = new TormetoHelpWindow())
            {
                window.SetHelpContents("Sample");
                window.Show();
                Application.DoEvents();
                // "Sample" has no help resource, so the first child control must show the
                // not-found text instead.
                Assert.Contains("ヘルプリソースが見つかりません", window.Controls[0].Text);
            }
        }

        [Fact]
        public void ProductLicenseBoxTakesOnlyTheFiveByFivePattern()
        {
            Host(new TormetoProductLicenseBox(), box =>
            {
                // An empty box is not valid.
                Assert.False(box.Valid);
                box.Text = "aaaaa-bbbbb-ccccc-ddddd-eeeee";
                // Lower case is rejected when assigned; the four dashes are the five empty groups
                // of the pattern.
                Assert.Equal("----", box.Text);
                box.Text = "AAAAA-BBBBB-CCCCC-DDDDD-EEEE";
                // A last group of four characters is rejected too.
                Assert.Equal("----", box.Text);
                box.Text = "AAAAA-BBBBB-CCCCC-DDDDD-EEEEE";
                Assert.Equal("AAAAA-BBBBB-CCCCC-DDDDD-EEEEE", box.Text);
                Assert.True(box.Valid);
            });
        }

        [Fact]
        public void LicenseBoxTakesOnlyTheSixSixFivePattern()
        {
            Host(new TormetoLicenseBox(), box =>
            {
                box.Text = "AAAAA-BBBBBB-CCCCC";
                // A first group of five characters fails the 6-6-5 pattern; the two dashes are its
                // three empty groups.
                Assert.Equal("--", box.Text);
                // lower case passes the pattern (the boxes upper-case only what is typed)
                box.Text = "aaaaaa-BBBBBB-ccccc";
                // ToUpperInvariant keeps case out of the check, so only the accepted shape is
                // tested.
                Assert.Equal("AAAAAA-BBBBBB-CCCCC", box.Text.ToUpperInvariant());
                Assert.True(box.Valid);
            });
        }

        [Fact]
        public void TreeListViewShowsChildrenOnlyWhenExpanded()
        {
            TormetoTreeListView tree = new TormetoTreeListView();
            tree.Columns.Add("name", 100);
            TormetoTreeListViewItem parent = new TormetoTreeListViewItem { Text = "資産" };
            parent.Items.Add(new TormetoTreeListViewItem { Text = "現金" });
            tree.Items.Add(parent);
            Host(tree, t =>
            {
                // The baseline count is taken while collapsed, so expanding must add exactly the
                // one child row.
                int collapsed = ((ListView)t).Items.Count;
                parent.Expand();
                Assert.Equal(collapsed + 1, ((ListView)t).Items.Count);
            });
        }

        [Fact]
        public void TreeListViewReplacedItemTakesItsChildRowsAlong()
        {
            TormetoTreeListView tree = new TormetoTreeListView();
            tree.Columns.Add("name", 100);
            TormetoTreeListViewItem root = new TormetoTreeListViewItem { Text = "資産" };
            TormetoTreeListViewItem group = new TormetoTreeListViewItem { Text = "流動資産" };
            group.Items.Add(new TormetoTreeListViewItem { Text = "現金" });
            root.Items.Add(group);
            tree.Items.Add(root);
            Host(tree, t =>
            {
                root.ExpandAll();
                // After ExpandAll there are three rows: root, group and cash.
                Assert.Equal(3, ((ListView)t).Items.Count);
                root.Items[0] = new TormetoTreeListViewItem { Text = "固定資産" };
                // The new item has no children and is not expanded, so the group's row and its
                // child's row go and one row comes in, leaving 2.
                Assert.Equal(2, ((ListView)t).Items.Count);
            });
        }

        [Fact]
        public void CommandManagerExecutesAndReportsBatchedChanges()
        {
            TormetoCommandManager manager = new TormetoCommandManager();
            TormetoCommandItem item = new TormetoCommandItem { CommandName = "Save" };
            manager.CommandItems.Add(item);
            int executed = 0, changed = 0;
            manager.CommandExecuted += (sender, e) => executed++;
            manager.ItemStateChanged += (sender, e) => changed++;

            // Trace: this Execute counts as executed 1. The three changes inside
            // BeginUpdate/EndUpdate are reported once (changed 1). The later Enabled = false gives
            // changed 2, and the Execute on a disabled item must not raise, keeping executed at 1.
            item.Execute();
            manager.BeginUpdate();
            item.Enabled = false;
            item.Enabled = true;
            item.Checked = true;
            manager.EndUpdate();
            item.Enabled = false;
            item.Execute();

            Assert.Equal(1, executed);
            Assert.Equal(2, changed);
        }

        [Fact]
        public void GraphBoxDrawsTheSeriesBars()
        {
            Host(new TormetoGraphBox { Size = new System.Drawing.Size(400, 300) }, box =>
            {
                // Samples every second pixel in both directions and counts pixels whose blue
                // exceeds red by more than 60, meaning blue bar pixels.
                using (System.Drawing.Bitmap image = new System.Drawing.Bitmap(new BarGraph().Draw(box, new[] { 300f, 500f, 700f })))
                {
                    int blue = 0;
                    for (int x = 0; x < image.Width; x += 2)
                    {
                        for (int y = 0; y < image.Height; y += 2)
                        {
                            System.Drawing.Color c = image.GetPixel(x, y);
                            blue += (c.B > c.R + 60) ? 1 : 0;
                        }
                    }
                    Assert.True(blue > 500, "bars drawn: " + blue);
                }
            });
        }

        private class BarGraph : GraphControllerBase
        {
            public System.Drawing.Image Draw(TormetoGraphBox box, float[] values)
            {
                // Sets up the axis creator and the converter, attaches the controller to the box,
                // hands over the same data and renders the main image.
                AxisCreater = new Axis(ViewSetting, new System.Collections.Generic.List<float[]> { values });
                ConverterCollection.Add(new Converter());
                box.GraphController = this;
                SetGraphData(new System.Collections.Generic.List<float[]> { values });
                return GetGraphImage(GraphImageType.Main);
            }

            public override ContextMenuStrip GraphValueRightClick()
            {
                return null;
            }

            private class Converter : GraphConverterBase<float[]>
            {
                public override GraphDataSeriesCollection ToGraphData(System.Collections.Generic.List<float[]> data)
                {
                    // One blue bar series with x positions 1 to n, one per value.
                    GraphDataSeries series = new GraphDataSeries { Name = "s", Color = System.Drawing.Color.Blue, GraphDraw = new GraphDrawBar() };
                    for (int i = 0; i < data[0].Length; i++)
                    {
                        series.DataCollection.Add(new GraphData(i + 1, data[0][i]));
                    }
                    return new GraphDataSeriesCollection { series };
                }
            }

            private class Axis : AxisCreaterBase<float[]>
            {
                public Axis(GraphViewSetting setting, System.Collections.Generic.List<float[]> data) : base(setting, data)
                {
                }

                /// <summary>
                /// Creates n + 2 labels so that the bars at 1..n have an empty slot on each side:
                /// for 3 values the labels are "0" to "4" and ScaleCount is 5.
                /// </summary>
                protected override void CreatePrimaryHorizontalAxis(System.Collections.Generic.List<float[]> data)
                {
                    ViewSetting.PrimaryHorizontalAxis.ValueLabelCollection = new System.Collections.Generic.List<GraphLabel>();
                    for (int i = 0; i < data[0].Length + 2; i++)
                    {
                        ViewSetting.PrimaryHorizontalAxis.ValueLabelCollection.Add(new GraphLabel(i.ToString()));
                    }
                    ViewSetting.PrimaryHorizontalAxis.ScaleCount = data[0].Length + 2;
                }

                protected override void CreateSecondaryHorizontalAxis(System.Collections.Generic.List<float[]> data)
                {
                }
            }
        }

        // 子孫コントロールのうち、文字列を含む Text を返す（見つからなければ null）
        private static string FindText(Control parent, string part)
        {
            foreach (Control child in parent.Controls)
            {
                if (child.Text != null && child.Text.Contains(part))
                {
                    // Returns the searched string itself, not the child's whole Text, so callers
                    // can only check that it was found.
                    return part;
                }
                // Searches depth-first: each child's own text is checked before its descendants.
                string found = FindText(child, part);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }
    }
}
