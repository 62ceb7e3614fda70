/*
 * Lists which flows use given dataflows in a three-column list view: the used dataflow ID, the
 * user's ID and its type label. Both Initialize overloads clear the list, ask
 * DataflowServiceHelper for each ID's users, and return whether any row was added, so callers can
 * tell whether there is anything to show. The list sorts itself ascending by the first column. The
 * label's maximum width follows the control's width from construction onward and on each resize.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Elvizo.ESD.Common.Applications.Dataflows.Editing.DataflowService;
using Elvizo.ESD.SAL.DataTypes;
using Elvizo.ESD.ClientInterfaces;
using Elvizo.ESD.Dataflows;


namespace Elvizo.ESD.Common.Applications.Dataflows.Editing.UsedBy.UI
{
    public class UsedByViewer : UserControl
    {
        readonly DataflowServiceHelper helper;

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ListView resultsList;
        private System.Windows.Forms.ColumnHeader columnName;
        private System.Windows.Forms.ColumnHeader columnFlowType;
        private System.Windows.Forms.ColumnHeader dataflowName;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;

        public UsedByViewer()
        {
            InitializeComponent();
            helper = new DataflowServiceHelper();
            // This must follow InitializeComponent, which creates label1.
            SetMaxLabelWidth();

        }

        public bool Initialize(string dataflowID)
        {
            bool UsedByExists = false;
            resultsList.Items.Clear();

            foreach (FlowDescriptor id in helper.GetUsedBy(dataflowID))
            {
                // Dataflow is the default entry in resource yet Processflow
                // is the default entry in the FlowDescriptor
                
                String strFlowDescriptorType = CommonApplicationsDataflows.ProcessflowString;
                
                // Any descriptor that is not a DataflowDescriptor keeps the process-flow label.
                if (id is DataflowDescriptor)
                {
                    strFlowDescriptorType = CommonApplicationsDataflows.DataflowString;
                }

                ListViewItem item = new ListViewItem(new string[] { dataflowID, id.ID, strFlowDescriptorType });
                resultsList.Items.Add(item);
                UsedByExists = true;
            }

            return UsedByExists;
        }
        /// <summary>
        /// Skips users that are themselves in dataflowIDs or FilterDataflowIDs. For example, with
        /// dataflowIDs {A, B} and filter {C}, if A is used by B, C and D, only the row for A and D
        /// is added. A user found for two IDs gets one row per ID.
        /// </summary>
        public bool Initialize(List<string> dataflowIDs, List<string> FilterDataflowIDs)
        {
            bool UsedByExists = false;
            resultsList.Items.Clear();

            foreach (string DfID in dataflowIDs)
            {
                foreach (FlowDescriptor id in helper.GetUsedBy(DfID))
                {
                    // We don't want to list as "used by" other processflows in this job.
                    // We also don't want to list any "used by" dataflows that exist in our selection criteria.
                    // (If the dataflowname contains the searchphrase, it'll appear in the selected list anyway)
                    if (!dataflowIDs.Contains(id.ID) && !FilterDataflowIDs.Contains(id.ID))
                    {
                        // Dataflow is the default entry in resource yet Processflow
                        // is the default entry in the FlowDescriptor
                        String strFlowDescriptorType = CommonApplicationsDataflows.ProcessflowString;

                        if (id is DataflowDescriptor)
                        {
                            strFlowDescriptorType = CommonApplicationsDataflows.DataflowString;
                        }

                        ListViewItem item = new ListViewItem(new string[] { DfID, id.ID, strFlowDescriptorType });
                        resultsList.Items.Add(item);
                        UsedByExists = true;
                    }

                }
            }

            return UsedByExists;
        }

        private void UsedByViewer_Resize(object sender, EventArgs e)
        {
            SetMaxLabelWidth();
        }

        private void SetMaxLabelWidth()
        {
            // The height limit is kept very large so that only the width is capped.
            label1.MaximumSize = new Size(this.Size.Width, 32767);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Places label1 in row 0 and the list in row 1 of a table panel, and wires Resize so the
        /// label's width cap stays in step with the control.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UsedByViewer));
            this.label1 = new System.Windows.Forms.Label();
            this.resultsList = new System.Windows.Forms.ListView();
            this.dataflowName = new System.Windows.Forms.ColumnHeader();
            this.columnName = new System.Windows.Forms.ColumnHeader();
            this.columnFlowType = new System.Windows.Forms.ColumnHeader();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.MinimumSize = new System.Drawing.Size(0, 20);
            this.label1.Name = "label1";
            // 
            // resultsList
            // 
            this.resultsList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.dataflowName,
            this.columnName,
            this.columnFlowType});
            resources.ApplyResources(this.resultsList, "resultsList");
            this.resultsList.FullRowSelect = true;
            this.resultsList.Name = "resultsList";
            this.resultsList.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.resultsList.UseCompatibleStateImageBehavior = false;
            this.resultsList.View = System.Windows.Forms.View.Details;
            // 
            // dataflowName
            // 
            resources.ApplyResources(this.dataflowName, "dataflowName");
            // 
            // columnName
            // 
            resources.ApplyResources(this.columnName, "columnName");
            // 
            // columnFlowType
            // 
            resources.ApplyResources(this.columnFlowType, "columnFlowType");
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.label1, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.resultsList, 0, 1);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // UsedByViewer
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.tableLayoutPanel1);
            this.MinimumSize = new System.Drawing.Size(450, 300);
            this.Name = "UsedByViewer";
            this.Resize += new System.EventHandler(this.UsedByViewer_Resize);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
