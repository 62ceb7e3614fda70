/*
 * Backs the overwrite prompt that ImportHelper shows for each conflicting flow. The label shows
 * the conflict message, and the checkbox, hidden when no conflicts remain, lets the user apply the
 * same choice to the rest. Each property reads and writes its control directly.
 */
using System;
using System.Windows.Forms;

namespace Elvizo.ESD.Common.Applications.Dataflows.Editing
{
	public partial class ImportMultipleControl : UserControl
	{
		public ImportMultipleControl()
		{
			InitializeComponent();
		}

		private void ImportMulitpleControl_Load(object sender, EventArgs e)
		{
		}

		#region Properties

		public string Message
		{
			get { return label1.Text; }
			set { label1.Text = value; }
		}

		public bool OverrideAll
		{
			get { return checkBox1.Checked; }
			set { checkBox1.Checked = value; }
		}

		public string OverrideMessage
		{
			get { return checkBox1.Text; }
			set { checkBox1.Text = value; }
		}

		public bool OverrideVisible
		{
			get { return checkBox1.Visible; }
			set { checkBox1.Visible = value; }
		}

		#endregion
	}
}
