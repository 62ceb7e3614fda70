/*
 * Defines the typed ADO.NET schema for process flow history: a ProcessFlowStatus table with one
 * row per run and an ActivityStatus table whose rows belong to a run through a shared ProcessID.
 * The data set constructor adds both tables first. It then adds a foreign key constraint on the
 * child table with cascading delete and update, and then a relation over the same columns for
 * navigation. Each table keeps its DataColumn objects in readonly fields and overrides
 * NewRowFromBuilder so that its rows are typed. The typed rows read cells through those columns,
 * return null for DBNull strings, and let the unboxing cast fail for null numbers and times.
 */
using System;
using System.Data;

namespace Elvizo.ESD.Common.Applications.Execution.History
{
    /// <summary>
    /// Typed data set behind the process flow history grid: the ProcessFlowStatus table and, as
    /// its child rows, the ActivityStatus table, joined on ProcessID.
    /// </summary>
    /// <remarks>
    /// A foreign key constraint with cascading rules backs the relation, so removing a process
    /// flow row removes its activity rows too (ProcessFlowData relies on it).
    /// </remarks>
    [System.ComponentModel.DesignerCategory("code")]
    public class ProcessFlowDataSet : DataSet
    {
        /// <summary>
        /// Kept so the ProcessFlowStatus and ActivityStatus properties return the very tables the
        /// constraint and relation are built on.
        /// </summary>
        private readonly ProcessFlowStatusDataTable tableProcessFlowStatus;
        private readonly ActivityStatusDataTable tableActivityStatus;

        /// <summary>
        /// Creates the data set with its two tables, the relation between them and its constraint.
        /// </summary>
        public ProcessFlowDataSet()
        {
            this.DataSetName = "ProcessFlowDataSet";
            this.tableProcessFlowStatus = new ProcessFlowStatusDataTable();
            this.tableActivityStatus = new ActivityStatusDataTable();
            // Both tables are added before the constraint and the relation, which need their
            // columns to sit in tables of this data set.
            this.Tables.Add(this.tableProcessFlowStatus);
            this.Tables.Add(this.tableActivityStatus);

            // Parent columns come first: ProcessFlowStatus.ProcessID is the key and
            // ActivityStatus.ProcessID the reference. With EnforceConstraints at its default of
            // true, adding an activity row whose non-null ProcessID has no matching run throws
            // InvalidConstraintException.
            ForeignKeyConstraint constraint = new ForeignKeyConstraint("FK_ProcessFlowStatus_ActivityStatus",
                new DataColumn[] { this.tableProcessFlowStatus.ProcessIDColumn },
                new DataColumn[] { this.tableActivityStatus.ProcessIDColumn });
            // With None, AcceptChanges and RejectChanges on a process flow row are not passed on
            // to its activity rows.
            constraint.AcceptRejectRule = AcceptRejectRule.None;
            // Deleting a process flow row also deletes every activity row that has the same
            // ProcessID.
            constraint.DeleteRule = Rule.Cascade;
            // Changing a run's ProcessID rewrites the ProcessID of its activity rows. For example,
            // renaming P1 to P2 moves all P1 activities to P2, so the link survives the change.
            constraint.UpdateRule = Rule.Cascade;
            // The constraint goes into the child table's collection. ADO.NET also adds a unique
            // constraint on the parent key when none exists, so two process flow rows with the
            // same ProcessID throw ConstraintException.
            this.tableActivityStatus.Constraints.Add(constraint);

            // createConstraints is false because the constraint above already covers these
            // columns. The relation only adds GetChildRows and GetParentRow navigation between a
            // run and its activities.
            this.Relations.Add(new DataRelation("ProcessFlowStatus_ActivityStatus",
                new DataColumn[] { this.tableProcessFlowStatus.ProcessIDColumn },
                new DataColumn[] { this.tableActivityStatus.ProcessIDColumn },
                false));
        }

        /// <summary>
        /// Gets the process flow table.
        /// </summary>
        public ProcessFlowStatusDataTable ProcessFlowStatus
        {
            get { return this.tableProcessFlowStatus; }
        }

        /// <summary>
        /// Gets the activity/step table.
        /// </summary>
        public ActivityStatusDataTable ActivityStatus
        {
            get { return this.tableActivityStatus; }
        }

        /// <summary>
        /// One row per process flow run.
        /// </summary>
        public class ProcessFlowStatusDataTable : DataTable
        {
            /// <summary>
            /// Each field is set once by the constructor; ProcessFlowStatusRow reads and writes
            /// every cell through these column objects.
            /// </summary>
            private readonly DataColumn columnProcessID;
            private readonly DataColumn columnProcessNum;
            private readonly DataColumn columnProcessFlowID;
            private readonly DataColumn columnStartedBy;
            private readonly DataColumn columnStarted;
            private readonly DataColumn columnFinished;
            private readonly DataColumn columnState;
            private readonly DataColumn columnComments;

            /// <summary>
            /// Creates the table with its columns, in grid order. ProcessID comes before
            /// ProcessNum, whose header shows the ProcessID caption.
            /// </summary>
            public ProcessFlowStatusDataTable()
            {
                this.TableName = "ProcessFlowStatus";
                // ProcessID is the string key used by the constraint and relation. ProcessNum is a
                // separate long that takes no part in either.
                this.columnProcessID = this.Columns.Add("ProcessID", typeof(string));
                this.columnProcessNum = this.Columns.Add("ProcessNum", typeof(long));
                this.columnProcessFlowID = this.Columns.Add("ProcessFlowID", typeof(string));
                this.columnStartedBy = this.Columns.Add("StartedBy", typeof(string));
                this.columnStarted = this.Columns.Add("Started", typeof(DateTime));
                // Finished stays DBNull until set, and ProcessFlowStatusRow.Finished has no null
                // check. Test IsNull(FinishedColumn) before reading it, or the read throws
                // InvalidCastException.
                this.columnFinished = this.Columns.Add("Finished", typeof(DateTime));
                this.columnState = this.Columns.Add("State", typeof(string));
                this.columnComments = this.Columns.Add("Comments", typeof(string));
            }

            public DataColumn ProcessIDColumn { get { return this.columnProcessID; } }

            public DataColumn ProcessNumColumn { get { return this.columnProcessNum; } }

            public DataColumn ProcessFlowIDColumn { get { return this.columnProcessFlowID; } }

            public DataColumn StartedByColumn { get { return this.columnStartedBy; } }

            public DataColumn StartedColumn { get { return this.columnStarted; } }

            public DataColumn FinishedColumn { get { return this.columnFinished; } }

            public DataColumn StateColumn { get { return this.columnState; } }

            public DataColumn CommentsColumn { get { return this.columnComments; } }

            /// <summary>
            /// Gets the number of rows in the table.
            /// </summary>
            [System.ComponentModel.Browsable(false)]
            public int Count
            {
                // Browsable(false) hides Count from property grids. It equals Rows.Count, which
                // still includes rows marked Deleted whose deletion has not been accepted yet.
                get { return this.Rows.Count; }
            }

            /// <summary>
            /// Creates a detached process flow row with this table's schema.
            /// </summary>
            public ProcessFlowStatusRow NewProcessFlowStatusRow()
            {
                // NewRow goes through NewRowFromBuilder, so the cast holds. The row is detached
                // until it is added to Rows.
                return (ProcessFlowStatusRow)this.NewRow();
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                // DataTable calls this for every row it builds, which keeps the cast in
                // NewProcessFlowStatusRow and in the row constructor valid.
                return new ProcessFlowStatusRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(ProcessFlowStatusRow);
            }
        }

        /// <summary>
        /// One row per activity or step, child of the process flow row with the same ProcessID.
        /// </summary>
        public class ActivityStatusDataTable : DataTable
        {
            private readonly DataColumn columnProcessID;
            private readonly DataColumn columnActivityName;
            private readonly DataColumn columnState;
            private readonly DataColumn columnReturnCode;
            private readonly DataColumn columnStarted;
            private readonly DataColumn columnFinished;
            private readonly DataColumn columnComment;

            /// <summary>
            /// Creates the table with its columns, in grid order.
            /// </summary>
            public ActivityStatusDataTable()
            {
                this.TableName = "ActivityStatus";
                // The child key of the constraint. A null ProcessID passes the foreign key check
                // and links the activity to no run.
                this.columnProcessID = this.Columns.Add("ProcessID", typeof(string));
                this.columnActivityName = this.Columns.Add("ActivityName", typeof(string));
                this.columnState = this.Columns.Add("State", typeof(string));
                // ReturnCode is stored as a string, so a code is kept exactly as given and read
                // back through GetString.
                this.columnReturnCode = this.Columns.Add("ReturnCode", typeof(string));
                this.columnStarted = this.Columns.Add("Started", typeof(DateTime));
                this.columnFinished = this.Columns.Add("Finished", typeof(DateTime));
                this.columnComment = this.Columns.Add("Comment", typeof(string));
            }

            public DataColumn ProcessIDColumn { get { return this.columnProcessID; } }

            public DataColumn ActivityNameColumn { get { return this.columnActivityName; } }

            public DataColumn StateColumn { get { return this.columnState; } }

            public DataColumn ReturnCodeColumn { get { return this.columnReturnCode; } }

            public DataColumn StartedColumn { get { return this.columnStarted; } }

            public DataColumn FinishedColumn { get { return this.columnFinished; } }

            public DataColumn CommentColumn { get { return this.columnComment; } }

            /// <summary>
            /// Creates a detached activity row with this table's schema.
            /// </summary>
            public ActivityStatusRow NewActivityStatusRow()
            {
                // Before adding the row to Rows, set ProcessID to an existing run or leave it
                // null; otherwise the foreign key rejects the row.
                return (ActivityStatusRow)this.NewRow();
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                // Makes every row of this table an ActivityStatusRow, matching GetRowType below.
                return new ActivityStatusRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(ActivityStatusRow);
            }
        }

        /// <summary>
        /// Typed access to a row of the ProcessFlowStatus table. String columns read DBNull as null.
        /// </summary>
        public class ProcessFlowStatusRow : DataRow
        {
            private readonly ProcessFlowStatusDataTable tableProcessFlowStatus;

            internal ProcessFlowStatusRow(DataRowBuilder builder) : base(builder)
            {
                // The row is built by ProcessFlowStatusDataTable.NewRowFromBuilder, so Table is
                // that typed table.
                this.tableProcessFlowStatus = (ProcessFlowStatusDataTable)this.Table;
            }

            public string ProcessID
            {
                get { return this.GetString(this.tableProcessFlowStatus.ProcessIDColumn); }
                set { this[this.tableProcessFlowStatus.ProcessIDColumn] = value; }
            }

            public long ProcessNum
            {
                // Unboxes to long with no null check, so a ProcessNum never set throws
                // InvalidCastException when read.
                get { return (long)this[this.tableProcessFlowStatus.ProcessNumColumn]; }
                set { this[this.tableProcessFlowStatus.ProcessNumColumn] = value; }
            }

            public string ProcessFlowID
            {
                get { return this.GetString(this.tableProcessFlowStatus.ProcessFlowIDColumn); }
                set { this[this.tableProcessFlowStatus.ProcessFlowIDColumn] = value; }
            }

            public string StartedBy
            {
                get { return this.GetString(this.tableProcessFlowStatus.StartedByColumn); }
                set { this[this.tableProcessFlowStatus.StartedByColumn] = value; }
            }

            public DateTime Started
            {
                get { return (DateTime)this[this.tableProcessFlowStatus.StartedColumn]; }
                set { this[this.tableProcessFlowStatus.StartedColumn] = value; }
            }

            public DateTime Finished
            {
                get { return (DateTime)this[this.tableProcessFlowStatus.FinishedColumn]; }
                set { this[this.tableProcessFlowStatus.FinishedColumn] = value; }
            }

            public string State
            {
                get { return this.GetString(this.tableProcessFlowStatus.StateColumn); }
                set { this[this.tableProcessFlowStatus.StateColumn] = value; }
            }

            public string Comments
            {
                get { return this.GetString(this.tableProcessFlowStatus.CommentsColumn); }
                set { this[this.tableProcessFlowStatus.CommentsColumn] = value; }
            }

            private string GetString(DataColumn column)
            {
                // IsNull covers DBNull, and any other value in a string column is a string, so
                // unset State or Comments read as null.
                return this.IsNull(column) ? null : (string)this[column];
            }
        }

        /// <summary>
        /// Typed access to a row of the ActivityStatus table. String columns read DBNull as null.
        /// </summary>
        public class ActivityStatusRow : DataRow
        {
            private readonly ActivityStatusDataTable tableActivityStatus;

            internal ActivityStatusRow(DataRowBuilder builder) : base(builder)
            {
                // The row is built by ActivityStatusDataTable.NewRowFromBuilder, so this cast
                // holds for every row of the table.
                this.tableActivityStatus = (ActivityStatusDataTable)this.Table;
            }

            public string ProcessID
            {
                get { return this.GetString(this.tableActivityStatus.ProcessIDColumn); }
                set { this[this.tableActivityStatus.ProcessIDColumn] = value; }
            }

            public string ActivityName
            {
                get { return this.GetString(this.tableActivityStatus.ActivityNameColumn); }
                set { this[this.tableActivityStatus.ActivityNameColumn] = value; }
            }

            public string State
            {
                get { return this.GetString(this.tableActivityStatus.StateColumn); }
                set { this[this.tableActivityStatus.StateColumn] = value; }
            }

            public string ReturnCode
            {
                get { return this.GetString(this.tableActivityStatus.ReturnCodeColumn); }
                set { this[this.tableActivityStatus.ReturnCodeColumn] = value; }
            }

            public DateTime Started
            {
                // Started and Finished unbox directly, so an activity that never ran to either
                // point throws InvalidCastException here rather than returning a default time.
                get { return (DateTime)this[this.tableActivityStatus.StartedColumn]; }
                set { this[this.tableActivityStatus.StartedColumn] = value; }
            }

            public DateTime Finished
            {
                get { return (DateTime)this[this.tableActivityStatus.FinishedColumn]; }
                set { this[this.tableActivityStatus.FinishedColumn] = value; }
            }

            public string Comment
            {
                get { return this.GetString(this.tableActivityStatus.CommentColumn); }
                set { this[this.tableActivityStatus.CommentColumn] = value; }
            }

            private string GetString(DataColumn column)
            {
                return this.IsNull(column) ? null : (string)this[column];
            }
        }
    }
}
