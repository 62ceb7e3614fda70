/*
 * Defines the typed ADO.NET schema for job history: a Job table with one row per run, holding its
 * counts and times, and a ResourceBundles table whose JobID holds the ID of a job. Each table
 * creates its columns once in its constructor and keeps the DataColumn objects in readonly fields.
 * Each table also overrides NewRowFromBuilder, so every row it creates is one of the typed row
 * classes. Those rows reach each cell through their owning table's column objects and cast the
 * stored object. String cells read DBNull as null, a null Finished throws StrongTypingException,
 * and other null value cells fail the cast. The data set links both tables with a relation used
 * only for navigation.
 */
using System;
using System.Data;

namespace Elvizo.ESD.Common.Applications.Execution.History
{
    /// <summary>
    /// Typed data set behind the job history grid: the Job table and, as its child rows, the
    /// ResourceBundles table, joined on Job.ID = ResourceBundles.JobID.
    /// </summary>
    /// <remarks>
    /// The relation carries no foreign key constraint: JobData adds a job's bundle rows before
    /// the job row itself and removes obsolete bundles on its own.
    /// </remarks>
    [System.ComponentModel.DesignerCategory("code")]
    public class JobDataSet : DataSet
    {
        /// <summary>
        /// Kept in fields so the Job and ResourceBundles properties return the same instances that
        /// were added to Tables and that the relation is built on.
        /// </summary>
        private readonly JobDataTable tableJob;
        private readonly ResourceBundlesDataTable tableResourceBundles;

        /// <summary>
        /// Creates the data set with its two tables and the relation between them.
        /// </summary>
        public JobDataSet()
        {
            this.DataSetName = "JobDataSet";
            this.tableJob = new JobDataTable();
            this.tableResourceBundles = new ResourceBundlesDataTable();
            // Both tables go into Tables before the relation is added, because a DataRelation
            // added to this data set needs its parent and child columns to sit in tables of the
            // same data set.
            this.Tables.Add(this.tableJob);
            this.Tables.Add(this.tableResourceBundles);
            // createConstraints is false, so Job.ID gets no unique constraint and JobID gets no
            // foreign key. Duplicate job IDs are accepted, and a bundle whose JobID matches no job
            // can still be added. GetChildRows on a job row returns every bundle with an equal
            // JobID.
            this.Relations.Add(new DataRelation("Job_ResourceBundles",
                new DataColumn[] { this.tableJob.IDColumn },
                new DataColumn[] { this.tableResourceBundles.JobIDColumn },
                false));
        }

        /// <summary>
        /// Gets the job table.
        /// </summary>
        public JobDataTable Job
        {
            get { return this.tableJob; }
        }

        /// <summary>
        /// Gets the resource bundle table.
        /// </summary>
        public ResourceBundlesDataTable ResourceBundles
        {
            get { return this.tableResourceBundles; }
        }

        /// <summary>
        /// One row per job run.
        /// </summary>
        public class JobDataTable : DataTable
        {
            /// <summary>
            /// Each field is assigned once by the constructor, and JobRow reads and writes every
            /// cell through these column objects rather than by column name.
            /// </summary>
            private readonly DataColumn columnID;
            private readonly DataColumn columnNum;
            private readonly DataColumn columnName;
            private readonly DataColumn columnUser;
            private readonly DataColumn columnStarted;
            private readonly DataColumn columnFinished;
            private readonly DataColumn columnStatus;
            private readonly DataColumn columnProcessed;
            private readonly DataColumn columnSucceeded;
            private readonly DataColumn columnFailed;
            private readonly DataColumn columnMalformed;
            private readonly DataColumn columnReport;
            private readonly DataColumn columnComment;

            /// <summary>
            /// Creates the table with its columns, in grid order.
            /// </summary>
            public JobDataTable()
            {
                this.TableName = "Job";
                // Columns.Add(name, type) returns the new column, which is kept for typed access.
                // Every column allows DBNull and has no default, so a fresh row starts with all
                // cells DBNull until they are set.
                this.columnID = this.Columns.Add("ID", typeof(string));
                // Num and the count columns are int, and their JobRow getters unbox directly. For
                // example, reading Failed on a row where it was never set throws
                // InvalidCastException.
                this.columnNum = this.Columns.Add("Num", typeof(int));
                this.columnName = this.Columns.Add("Name", typeof(string));
                this.columnUser = this.Columns.Add("User", typeof(string));
                // Of the two DateTime columns, only Finished has a null-aware getter and
                // SetFinishedNull. A DBNull Started makes its getter throw InvalidCastException.
                this.columnStarted = this.Columns.Add("Started", typeof(DateTime));
                this.columnFinished = this.Columns.Add("Finished", typeof(DateTime));
                this.columnStatus = this.Columns.Add("Status", typeof(string));
                this.columnProcessed = this.Columns.Add("Processed", typeof(int));
                this.columnSucceeded = this.Columns.Add("Succeeded", typeof(int));
                this.columnFailed = this.Columns.Add("Failed", typeof(int));
                this.columnMalformed = this.Columns.Add("Malformed", typeof(int));
                this.columnReport = this.Columns.Add("Report", typeof(int));
                this.columnComment = this.Columns.Add("Comment", typeof(string));
            }

            public DataColumn IDColumn { get { return this.columnID; } }

            public DataColumn NumColumn { get { return this.columnNum; } }

            public DataColumn NameColumn { get { return this.columnName; } }

            public DataColumn UserColumn { get { return this.columnUser; } }

            public DataColumn StartedColumn { get { return this.columnStarted; } }

            public DataColumn FinishedColumn { get { return this.columnFinished; } }

            public DataColumn StatusColumn { get { return this.columnStatus; } }

            public DataColumn ProcessedColumn { get { return this.columnProcessed; } }

            public DataColumn SucceededColumn { get { return this.columnSucceeded; } }

            public DataColumn FailedColumn { get { return this.columnFailed; } }

            public DataColumn MalformedColumn { get { return this.columnMalformed; } }

            /// <summary>
            /// Number of reports the job created.
            /// </summary>
            public DataColumn ReportColumn { get { return this.columnReport; } }

            public DataColumn CommentColumn { get { return this.columnComment; } }

            /// <summary>
            /// Gets the job row at the given position of Rows.
            /// </summary>
            public JobRow this[int index]
            {
                // The cast holds because NewRowFromBuilder makes every row this table builds a
                // JobRow. An index outside 0 to Rows.Count - 1 throws from the DataRowCollection
                // indexer.
                get { return (JobRow)this.Rows[index]; }
            }

            /// <summary>
            /// Creates a detached job row with this table's schema.
            /// </summary>
            public JobRow NewJobRow()
            {
                // NewRow goes through NewRowFromBuilder below, so the cast succeeds. The returned
                // row is detached and appears in the table only after it is added to Rows.
                return (JobRow)this.NewRow();
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                // DataTable calls this whenever it builds a row, which is what keeps the casts in
                // the indexer and NewJobRow valid.
                return new JobRow(builder);
            }

            protected override Type GetRowType()
            {
                // Reports the same typed class that NewRowFromBuilder creates, so the table's idea
                // of its row type agrees with the rows it holds.
                return typeof(JobRow);
            }
        }

        /// <summary>
        /// One row per resource bundle, child of the job row whose ID is its JobID.
        /// </summary>
        public class ResourceBundlesDataTable : DataTable
        {
            /// <summary>
            /// Assigned once in the constructor; ResourceBundlesRow reaches its cells only through
            /// these column objects.
            /// </summary>
            private readonly DataColumn columnID;
            private readonly DataColumn columnJobID;
            private readonly DataColumn columnSource;
            private readonly DataColumn columnType;

            /// <summary>
            /// Creates the table with its columns, in grid order.
            /// </summary>
            public ResourceBundlesDataTable()
            {
                this.TableName = "ResourceBundles";
                this.columnID = this.Columns.Add("ID", typeof(string));
                // JobID is the child column of the Job_ResourceBundles relation. A bundle belongs
                // to a job only through an equal string value, and nothing here checks that the
                // job exists.
                this.columnJobID = this.Columns.Add("JobID", typeof(string));
                this.columnSource = this.Columns.Add("Source", typeof(string));
                this.columnType = this.Columns.Add("Type", typeof(string));
            }

            public DataColumn IDColumn { get { return this.columnID; } }

            public DataColumn JobIDColumn { get { return this.columnJobID; } }

            public DataColumn SourceColumn { get { return this.columnSource; } }

            public DataColumn TypeColumn { get { return this.columnType; } }

            /// <summary>
            /// Creates a detached bundle row with this table's schema.
            /// </summary>
            public ResourceBundlesRow NewResourceBundlesRow()
            {
                // Like NewJobRow, the row is detached until passed to AddResourceBundlesRow.
                return (ResourceBundlesRow)this.NewRow();
            }

            public void AddResourceBundlesRow(ResourceBundlesRow row)
            {
                // Rows.Add throws if the row already belongs to a table. With no foreign key, the
                // JobID is not checked against the Job table.
                this.Rows.Add(row);
            }

            public void RemoveResourceBundlesRow(ResourceBundlesRow row)
            {
                // Rows.Remove takes the row out of the table at once, leaving it detached instead
                // of keeping it as a Deleted change.
                this.Rows.Remove(row);
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                // Makes every row of this table a ResourceBundlesRow, so the cast in
                // NewResourceBundlesRow and in ResourceBundlesRow's constructor holds.
                return new ResourceBundlesRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(ResourceBundlesRow);
            }
        }

        /// <summary>
        /// Typed access to a row of the Job table. String columns read DBNull as null.
        /// </summary>
        public class JobRow : DataRow
        {
            /// <summary>
            /// The owning table, cached once. A DataRow belongs to one table for its whole life, so
            /// every property can reach its column through this field.
            /// </summary>
            private readonly JobDataTable tableJob;

            internal JobRow(DataRowBuilder builder) : base(builder)
            {
                // JobRow is built by JobDataTable.NewRowFromBuilder, so Table is a JobDataTable
                // here.
                this.tableJob = (JobDataTable)this.Table;
            }

            public string ID
            {
                // Strings go through GetString, so a DBNull ID reads as null instead of failing
                // the cast.
                get { return this.GetString(this.tableJob.IDColumn); }
                set { this[this.tableJob.IDColumn] = value; }
            }

            public int Num
            {
                // Value-type getters unbox with no null check, so Num must be set before it is
                // read.
                get { return (int)this[this.tableJob.NumColumn]; }
                set { this[this.tableJob.NumColumn] = value; }
            }

            public string Name
            {
                get { return this.GetString(this.tableJob.NameColumn); }
                set { this[this.tableJob.NameColumn] = value; }
            }

            public string User
            {
                get { return this.GetString(this.tableJob.UserColumn); }
                set { this[this.tableJob.UserColumn] = value; }
            }

            public DateTime Started
            {
                get { return (DateTime)this[this.tableJob.StartedColumn]; }
                set { this[this.tableJob.StartedColumn] = value; }
            }

            /// <summary>
            /// Gets or sets the finish time; reading it throws while the value is null (see
            /// SetFinishedNull).
            /// </summary>
            public DateTime Finished
            {
                get
                {
                    // Checked first so that a null finish time raises StrongTypingException,
                    // naming the column and the table, instead of the InvalidCastException that
                    // Started gives.
                    if (this.IsNull(this.tableJob.FinishedColumn))
                    {
                        throw new StrongTypingException("The value for column 'Finished' in table 'Job' is DBNull.", null);
                    }
                    return (DateTime)this[this.tableJob.FinishedColumn];
                }
                set { this[this.tableJob.FinishedColumn] = value; }
            }

            public string Status
            {
                get { return this.GetString(this.tableJob.StatusColumn); }
                set { this[this.tableJob.StatusColumn] = value; }
            }

            public int Processed
            {
                get { return (int)this[this.tableJob.ProcessedColumn]; }
                set { this[this.tableJob.ProcessedColumn] = value; }
            }

            public int Succeeded
            {
                get { return (int)this[this.tableJob.SucceededColumn]; }
                set { this[this.tableJob.SucceededColumn] = value; }
            }

            public int Failed
            {
                get { return (int)this[this.tableJob.FailedColumn]; }
                set { this[this.tableJob.FailedColumn] = value; }
            }

            public int Malformed
            {
                get { return (int)this[this.tableJob.MalformedColumn]; }
                set { this[this.tableJob.MalformedColumn] = value; }
            }

            public int Report
            {
                get { return (int)this[this.tableJob.ReportColumn]; }
                set { this[this.tableJob.ReportColumn] = value; }
            }

            public string Comment
            {
                get { return this.GetString(this.tableJob.CommentColumn); }
                set { this[this.tableJob.CommentColumn] = value; }
            }

            /// <summary>
            /// Marks the job as not finished.
            /// </summary>
            public void SetFinishedNull()
            {
                // IsNull tests for DBNull.Value, so after this call the Finished getter throws
                // until a new time is assigned.
                this[this.tableJob.FinishedColumn] = DBNull.Value;
            }

            private string GetString(DataColumn column)
            {
                // IsNull covers DBNull, and any other value in these string-typed columns is a
                // string, so the cast holds. For example, a row whose Comment was never set
                // returns null.
                return this.IsNull(column) ? null : (string)this[column];
            }
        }

        /// <summary>
        /// Typed access to a row of the ResourceBundles table. Columns read DBNull as null.
        /// </summary>
        public class ResourceBundlesRow : DataRow
        {
            private readonly ResourceBundlesDataTable tableResourceBundles;

            internal ResourceBundlesRow(DataRowBuilder builder) : base(builder)
            {
                // The row is built by ResourceBundlesDataTable.NewRowFromBuilder, so Table is that
                // typed table.
                this.tableResourceBundles = (ResourceBundlesDataTable)this.Table;
            }

            public string ID
            {
                get { return this.GetString(this.tableResourceBundles.IDColumn); }
                set { this[this.tableResourceBundles.IDColumn] = value; }
            }

            public string JobID
            {
                // Read through GetString, so a bundle with no job link returns null here rather
                // than throwing.
                get { return this.GetString(this.tableResourceBundles.JobIDColumn); }
                set { this[this.tableResourceBundles.JobIDColumn] = value; }
            }

            public string Source
            {
                get { return this.GetString(this.tableResourceBundles.SourceColumn); }
                set { this[this.tableResourceBundles.SourceColumn] = value; }
            }

            public string Type
            {
                get { return this.GetString(this.tableResourceBundles.TypeColumn); }
                set { this[this.tableResourceBundles.TypeColumn] = value; }
            }

            private string GetString(DataColumn column)
            {
                // Every column of this table is a string, so every getter on this row returns null
                // for DBNull and none of them throws.
                return this.IsNull(column) ? null : (string)this[column];
            }
        }
    }
}
