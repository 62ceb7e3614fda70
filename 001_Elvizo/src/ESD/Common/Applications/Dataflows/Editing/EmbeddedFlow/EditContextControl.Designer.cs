namespace Elvizo.ESD.Common.Applications.Dataflows.Editing.EmbeddedFlow
{
    partial class EditContextControl
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EditContextControl));
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.ultraNavigationBar1 = new Infragistics.Win.Misc.UltraNavigationBar();
            this.tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ultraNavigationBar1)).BeginInit();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.ultraNavigationBar1, 0, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(550, 200);
            this.tableLayoutPanel1.TabIndex = 1;
            // 
            // ultraNavigationBar1
            // 
            this.ultraNavigationBar1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ultraNavigationBar1.Location = new System.Drawing.Point(3, 3);
            appearance1.Image = resources.GetObject("appearance1.Image");
            this.ultraNavigationBar1.LocationSettings.Appearance = appearance1;
            this.ultraNavigationBar1.Name = "ultraNavigationBar1";
            this.ultraNavigationBar1.NonAutoSizeHeight = 24;
            appearance2.Image = resources.GetObject("appearance2.Image");
            this.ultraNavigationBar1.RootLocation.Settings.Appearance = appearance2;
            this.ultraNavigationBar1.Size = new System.Drawing.Size(544, 24);
            this.ultraNavigationBar1.TabIndex = 0;
            this.ultraNavigationBar1.Text = "ultraNavigationBar1";
            this.ultraNavigationBar1.InitializeLocations += new Infragistics.Win.Misc.UltraWinNavigationBar.InitializeLocationsHandler(this.OnNavigationBarInitializeLocations);
            this.ultraNavigationBar1.SelectedLocationChanged += new Infragistics.Win.Misc.UltraWinNavigationBar.SelectedLocationChangedHandler(this.OnNavigationBarSelectedLocationChanged);
            // 
            // EditContextControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "EditContextControl";
            this.Size = new System.Drawing.Size(550, 200);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ultraNavigationBar1)).EndInit();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private Infragistics.Win.Misc.UltraNavigationBar ultraNavigationBar1;
    }
}
