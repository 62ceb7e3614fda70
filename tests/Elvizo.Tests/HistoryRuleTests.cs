/*
 * Tests the execution history's FilterControl and PageNavigator on their own, built directly
 * without a shell. FilterControl gets its columns through NewFilter, with Started and Finished as
 * date columns. PageNavigator is driven by setting its totals and clicking its ToolStrip items.
 * Listen records the order of the events it raises. The Rules collection keeps these tests from
 * running in parallel with the other tests of that collection.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Forms;

using Xunit;

using Elvizo.ESD.Common.Applications.Execution.History;
using Elvizo.ESD.SAL.DataTypes;

namespace Elvizo.Tests
{
    /// <summary>
    /// Rules of part 002 the execution history (EX1) rests on: the filter control's operator and
    /// operands, and the page navigator's paging. The filter text itself is put together by
    /// JobHistoryControl and only leaves it in the query sent to the job service (server needed).
    /// </summary>
    [Collection("Rules")]
    public class HistoryRuleTests
    {
        #region FilterControl

        [Fact]
        public void DateColumnIsFilteredByADateAndOffersBetween()
        {
            FilterControl filter = NewFilter("started");

            // A date column makes the filter's value a DateTime.
            Assert.IsType<DateTime>(filter.FilterValue);
            filter.FilterLogicComboEditorValue = FilterControl.IsBetweenOp;
            // Between is offered for a date column and can be chosen.
            Assert.Equal(FilterControl.IsBetweenOp, filter.FilterLogicComboEditorValue);
        }

        [Fact]
        public void TextColumnIsFilteredByTextAndDropsBetween()
        {
            FilterControl filter = NewFilter("started");
            filter.FilterLogicComboEditorValue = FilterControl.IsBetweenOp;

            filter.ColumnComboSelectedItem = "Name";
            filter.FilterControlText = "nightly";

            // Switching to a text column makes the typed text the value.
            Assert.Equal("nightly", filter.FilterValue);
            // The between operator is taken away, which puts the operator back to "=".
            Assert.Equal(FilterControl.EqualOp, filter.FilterLogicComboEditorValue);
            // With between gone, there is no second operand.
            Assert.Null(filter.GetSecondOperand());
        }

        [Fact]
        public void OnlyBetweenGivesASecondOperandEndingAtTomorrow()
        {
            FilterControl filter = NewFilter("started");
            filter.FilterLogicComboEditorValue = FilterControl.GreaterThanOp;
            // Any operator but between gives no second operand.
            Assert.Null(filter.GetSecondOperand());

            filter.FilterLogicComboEditorValue = FilterControl.IsBetweenOp;
            MapEntry operand = filter.GetSecondOperand();

            // The second operand goes out under the key "value2".
            Assert.Equal("value2", operand.key);
            DateTime end = Assert.IsType<DateTime>(operand.value);
            Assert.Equal(DateTimeKind.Local, end.Kind);
            // Its default end is local midnight at the start of tomorrow.
            Assert.Equal(DateTime.Today.AddDays(1), end);
        }

        [Fact]
        public void UpToADateIncludesItsWholeSecond()
        {
            FilterControl filter = NewFilter("started");
            filter.FilterDateTimeControlText = "2026-03-04 10:00:00";

            filter.FilterLogicComboEditorValue = FilterControl.GreaterThanOp;
            // Greater-than keeps the typed time as it stands.
            Assert.Equal(new DateTime(2026, 3, 4, 10, 0, 0), filter.FilterValue);
            filter.FilterLogicComboEditorValue = FilterControl.LessOrEqulaOp;
            // Less-or-equal moves the bound one second on, from 10:00:00 to 10:00:01, so the whole
            // typed second is included.
            Assert.Equal(new DateTime(2026, 3, 4, 10, 0, 1), filter.FilterValue);
        }

        [Fact]
        public void BetweenStartAfterItsEndIsRefused()
        {
            FilterControl filter = NewFilter("started");
            filter.FilterDateTimeControlText = "2026-03-04 10:00:00";
            filter.FilterLogicComboEditorValue = FilterControl.IsBetweenOp;
            // The end is set before the start is moved past it.
            filter.FilterValue2 = new DateTime(2026, 3, 10);

            // The one box shown is the refusal, and the start keeps its earlier value.
            List<string> shown = RuleTestDialogs.Answer(() => filter.FilterValue = new DateTime(2026, 3, 20));

            Assert.Single(shown);
            Assert.Equal(new DateTime(2026, 3, 4, 10, 0, 0), filter.FilterValue);
        }

        [Fact]
        public void BetweenPickedAfterALaterStartWarnsAndKeepsItsEndAtTomorrow()
        {
            FilterControl filter = NewFilter("started");
            filter.FilterLogicComboEditorValue = FilterControl.GreaterThanOp;
            // A start five days ahead already lies after tomorrow, the end between picks.
            filter.FilterDateTimeControlText = DateTime.Today.AddDays(5).ToString("yyyy-MM-dd HH:mm:ss");

            // Choosing between warns once and still puts the end at tomorrow.
            List<string> shown = RuleTestDialogs.Answer(() => filter.FilterLogicComboEditorValue = FilterControl.IsBetweenOp);

            Assert.Single(shown);
            Assert.Equal(DateTime.Today.AddDays(1), filter.FilterValue2);
        }

        private static FilterControl NewFilter(string column)
        {
            // Started and Finished are the date columns; Name and Status are text.
            FilterControl filter = new FilterControl { DateTimeColumnKeys = new StringCollection { "Started", "Finished" } };
            StringCollection columns = new StringCollection { "Name", "Started", "Finished", "Status" };
            // The column given is the one selected first.
            filter.PopulateColumnComboEditor(columns, column);
            return filter;
        }

        #endregion

        #region PageNavigator

        [Fact]
        public void PageCountCountsAPartLastPage()
        {
            PageNavigator navigator = new PageNavigator { TotalItems = 51 };

            // 51 items need a third page for the rows left over.
            Assert.Equal(3, navigator.TotalPages);
        }

        [Fact]
        public void FewerItemsMoveTheActivePageBackToTheLastPage()
        {
            PageNavigator navigator = new PageNavigator { TotalItems = 100, ActivePage = 4 };

            // Thirty items give only two pages, so the active page drops from 4 to the last one.
            navigator.TotalItems = 30;

            Assert.Equal(2, navigator.ActivePage);
        }

        [Fact]
        public void NextMovesOnePageAndAsksForARefresh()
        {
            PageNavigator navigator = new PageNavigator { TotalItems = 60 };
            List<string> raised = Listen(navigator);

            Button(navigator, "bindingNavigatorMoveNextItem").PerformClick();

            Assert.Equal(2, navigator.ActivePage);
            // One click raises update, next and refresh, in that order.
            Assert.Equal(new[] { "update", "next", "refresh" }, raised);
        }

        [Fact]
        public void LastPageAllowsOnlyMovingBack()
        {
            PageNavigator navigator = new PageNavigator { TotalItems = 60 };

            // Moving to the last page of 60 items leaves only the backward moves enabled.
            Button(navigator, "bindingNavigatorMoveLastItem").PerformClick();

            Assert.Equal(3, navigator.ActivePage);
            Assert.False(Button(navigator, "bindingNavigatorMoveNextItem").Enabled);
            Assert.False(Button(navigator, "bindingNavigatorMoveLastItem").Enabled);
            Assert.True(Button(navigator, "bindingNavigatorMovePreviousItem").Enabled);
        }

        [Fact]
        public void OtherRowsPerPageRepagesAndAsksForARefresh()
        {
            PageNavigator navigator = new PageNavigator { TotalItems = 60 };
            List<string> raised = Listen(navigator);

            ((ToolStripComboBox)Item(navigator, "toolStripComboBoxRowsPerPage")).SelectedItem = 10;

            Assert.Equal(10, navigator.ItemsPerPage);
            Assert.Equal(6, navigator.TotalPages);
            // A new page size raises update and refresh but not next; 60 items at 10 a page make 6
            // pages.
            Assert.Equal(new[] { "update", "refresh" }, raised);
        }

        private static List<string> Listen(PageNavigator navigator)
        {
            List<string> raised = new List<string>();
            // The handlers write into one list, so the order of the events is kept.
            navigator.PageUpdateEvent += (s, e) => raised.Add("update");
            navigator.PageNextEvent += (s, e) => raised.Add("next");
            navigator.RefreshEvent += (s, e) => raised.Add("refresh");
            return raised;
        }

        private static ToolStripItem Button(PageNavigator navigator, string name)
        {
            return Item(navigator, name);
        }

        private static ToolStripItem Item(PageNavigator navigator, string name)
        {
            // Single throws if no item, or more than one, has the name.
            return navigator.Controls.OfType<ToolStrip>().SelectMany(s => s.Items.Cast<ToolStripItem>()).Single(i => i.Name == name);
        }

        #endregion
    }
}
