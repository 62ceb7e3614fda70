using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Elvizo.ESD.ClientInterfaces;
using Elvizo.ESD.Controls.Canvas.Objects;
using Elvizo.ESD.Dataflows.BuiltIns.Inspection;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces;
using Elvizo.ESD.SAL;
using Elvizo.ESD.WebServiceProxies.Dataflow;
using Infragistics.Win.UltraWinDock;
using log4net;
using MessageBox = Elvizo.ESD.CM.MessageBox;

namespace Elvizo.ESD.Common.Applications.Dataflows.Inspection
{
	/// <summary>
	/// The view side of the inspection of one flow: one results tab for each inspection point,
	/// filled by running the flow on the server with the inspection points as watches. The tabs
	/// are shown in the shared inspection pane (ResultsPanel) while the flow has the focus, and
	/// marked stale when the flow or its test input changes after a run.
	/// </summary>
	public class InspectionViewController
	{
		#region Fields

		private static readonly ILog log = LogManager.GetLogger(typeof(InspectionViewController));

		private const string StaleMark = " (stale)";

		private readonly List<Watch> watches = new List<Watch>();

		private readonly TabControl resultsView;

		private DockablePaneBase inspectControlPane;

		private bool stale;

		#endregion

		/// <summary>
		/// One inspection point: the channel it watches and the records the last run saw there.
		/// </summary>
		private sealed class Watch
		{
			public ICanvasObject Point;
			public IDataflowChannel Channel;
			public string Name;
			public DataMap[] Data;
			public TabPage Page;
			public DataGridView Grid;
		}

		public InspectionViewController()
		{
			resultsView = new TabControl();
			resultsView.Dock = DockStyle.Fill;
		}

		#region Properties

		/// <summary>
		/// The control of the inspection dock pane, shared by all open flows; the results of the
		/// flow that has the focus are shown in it.
		/// </summary>
		public Control ResultsPanel { get; set; }

		/// <summary>
		/// The inspection dock pane, opened and brought to the front after a run.
		/// </summary>
		public DockablePaneBase InspectControlPane
		{
			set { inspectControlPane = value; }
		}

		/// <summary>
		/// True when the last run gave data for an inspection point and nothing has made it stale
		/// since.
		/// </summary>
		public bool HasInspectionData
		{
			get { return !stale && watches.Exists(watch => watch.Data != null); }
		}

		#endregion

		#region Inspection points

		/// <summary>
		/// Adds a results tab for a new inspection point on the given channel.
		/// </summary>
		public void OnInspectionPointAdded(ICanvasObject inspectionPoint, IDataflowChannel channel)
		{
			Watch watch = new Watch();
			watch.Point = inspectionPoint;
			watch.Channel = channel;
			watch.Name = GetName(inspectionPoint);
			watch.Grid = CreateGrid();
			watch.Page = new TabPage(watch.Name);
			watch.Page.Controls.Add(watch.Grid);

			watches.Add(watch);
			resultsView.TabPages.Add(watch.Page);
			log.DebugFormat("Watching channel '{0}' as '{1}'", channel == null ? null : channel.ID, watch.Name);
		}

		/// <summary>
		/// Removes the results tab of a deleted inspection point; unknown points are ignored.
		/// </summary>
		public void OnInspectionPointDeleted(ICanvasObject inspectionPoint)
		{
			Watch watch = Find(inspectionPoint);
			if (watch != null)
			{
				watches.Remove(watch);
				resultsView.TabPages.Remove(watch.Page);
				watch.Page.Dispose();
			}
		}

		/// <summary>
		/// Renames the results tab of the inspection point called oldName.
		/// </summary>
		public void OnInspectionPointRenamed(string oldName, string newName)
		{
			Watch watch = watches.Find(w => w.Name == oldName);
			if (watch != null)
			{
				watch.Name = newName;
				ShowCaption(watch);
			}
		}

		/// <summary>
		/// A point moved to another channel (or the other end of its link) watches that channel
		/// from now on; what it showed before belongs to the old place and is dropped.
		/// </summary>
		public void OnInpsectionPointMoved(ICanvasObject inspectionPoint, IDataflowChannel channel)
		{
			Watch watch = Find(inspectionPoint);
			if (watch != null)
			{
				watch.Channel = channel;
				watch.Data = null;
				ShowData(watch);
			}
		}

		/// <summary>
		/// Removes every results tab.
		/// </summary>
		public void ClearInspectionPoints()
		{
			foreach (Watch watch in watches)
			{
				resultsView.TabPages.Remove(watch.Page);
				watch.Page.Dispose();
			}
			watches.Clear();
			stale = false;
		}

		#endregion

		#region Running

		/// <summary>
		/// Runs the flow on the server with the inspection points as watches and shows what each
		/// of them saw.
		/// </summary>
		/// <param name="dataflow">The flow in web-service form.</param>
		/// <param name="inspectInputData">The test records for the flow's inputs; may be null.</param>
		public void RunInpsection(DataflowDefinition dataflow, InspectionInputData[] inspectInputData)
		{
			if (dataflow == null)
			{
				log.Warn("No dataflow definition to inspect.");
				return;
			}

			List<Watch> running = watches.FindAll(watch => watch.Channel != null);
			if (running.Count == 0)
			{
				MessageBox.Show("Add an inspection point to a channel before running an inspection.", "Inspection");
				return;
			}

			string[] channelIds = new string[running.Count];
			for (int i = 0; i < running.Count; i++)
			{
				channelIds[i] = running[i].Channel.ID;
			}

			try
			{
				DataMap[][] results = ServiceFacade.Instance.DataFlowService.InspectDataflow(dataflow, channelIds, inspectInputData);

				for (int i = 0; i < running.Count; i++)
				{
					DataMap[] data = (results != null && i < results.Length) ? results[i] : null;
					running[i].Data = data ?? new DataMap[0];
				}
				stale = false;
				foreach (Watch watch in watches)
				{
					ShowData(watch);
				}
				ShowInspectionPane();
			}
			catch (Exception e)
			{
				log.Error("Error running the inspection", e);
				MessageBox.ShowError("The inspection could not be run.", e);
			}
		}

		/// <summary>
		/// Marks the shown results as no longer matching the flow; they stay visible, greyed.
		/// </summary>
		public void MarkInspectionDataStale()
		{
			if (!stale && watches.Exists(watch => watch.Data != null))
			{
				stale = true;
				foreach (Watch watch in watches)
				{
					ShowCaption(watch);
					watch.Grid.DefaultCellStyle.ForeColor = SystemColors.GrayText;
				}
			}
		}

		/// <summary>
		/// The records the last run saw on the channel, with only the entries of the given fields
		/// (all entries when variables is null). Null when no inspection point on the channel has
		/// records.
		/// </summary>
		/// <param name="channelId">The ID of the channel.</param>
		/// <param name="variables">The fields (IField) wanted.</param>
		public DataMap[] GetInspectionData(string channelId, IList variables)
		{
			Watch watch = watches.Find(w => w.Channel != null && w.Channel.ID == channelId && w.Data != null && w.Data.Length > 0);
			if (watch == null)
			{
				return null;
			}
			if (variables == null)
			{
				return watch.Data;
			}

			List<string> names = new List<string>();
			foreach (object variable in variables)
			{
				IField field = variable as IField;
				if (field != null)
				{
					names.Add(field.Name);
				}
			}

			DataMap[] records = new DataMap[watch.Data.Length];
			for (int i = 0; i < records.Length; i++)
			{
				List<DataEntry> entries = new List<DataEntry>();
				if (watch.Data[i].data_entries != null)
				{
					foreach (DataEntry entry in watch.Data[i].data_entries)
					{
						if (names.Contains(entry.name))
						{
							entries.Add(entry);
						}
					}
				}
				records[i] = new DataMap { data_entries = entries.ToArray() };
			}
			return records;
		}

		#endregion

		#region Focus

		/// <summary>
		/// Puts this flow's results into the shared pane; a flow without inspection (a process
		/// flow) leaves the pane empty.
		/// </summary>
		public void OnGainedFocus(bool showInspection)
		{
			if (ResultsPanel != null)
			{
				ResultsPanel.Controls.Clear();
				if (showInspection)
				{
					ResultsPanel.Controls.Add(resultsView);
				}
			}
		}

		/// <summary>
		/// Takes this flow's results out of the shared pane.
		/// </summary>
		public void OnLosingFocus()
		{
			if (ResultsPanel != null && ResultsPanel.Controls.Contains(resultsView))
			{
				ResultsPanel.Controls.Remove(resultsView);
			}
		}

		/// <summary>
		/// Takes the results out of the pane and releases them; the flow is being closed.
		/// </summary>
		public void OnDispose()
		{
			OnLosingFocus();
			watches.Clear();
			resultsView.Dispose();
		}

		#endregion

		#region Helpers

		private Watch Find(ICanvasObject inspectionPoint)
		{
			return watches.Find(watch => watch.Point == inspectionPoint);
		}

		private static string GetName(ICanvasObject inspectionPoint)
		{
			CanvasInspectionPoint point = inspectionPoint as CanvasInspectionPoint;
			return point != null ? point.Text : inspectionPoint.ID;
		}

		private static DataGridView CreateGrid()
		{
			DataGridView grid = new DataGridView();
			grid.Dock = DockStyle.Fill;
			grid.ReadOnly = true;
			grid.AllowUserToAddRows = false;
			grid.AllowUserToDeleteRows = false;
			grid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.DisplayedCells;
			return grid;
		}

		private void ShowCaption(Watch watch)
		{
			watch.Page.Text = (stale && watch.Data != null) ? watch.Name + StaleMark : watch.Name;
		}

		/// <summary>
		/// The records are laid out the way the test input grid lays them out.
		/// </summary>
		private void ShowData(Watch watch)
		{
			ShowCaption(watch);
			watch.Grid.DefaultCellStyle.ForeColor = SystemColors.ControlText;
			if (watch.Data == null)
			{
				watch.Grid.DataSource = null;
				return;
			}

			DataflowInterfaceInspectionModel model = new DataflowInterfaceInspectionModel();
			DataSet dataSet = model.SetInputData(watch.Data);
			watch.Grid.DataSource = dataSet.Tables[0];
			if (watch.Grid.Columns.Contains(model.IndexKey))
			{
				watch.Grid.Columns[model.IndexKey].Visible = false;
			}
		}

		private void ShowInspectionPane()
		{
			if (inspectControlPane != null)
			{
				inspectControlPane.Closed = false;
				inspectControlPane.Show();
				inspectControlPane.Activate();
			}
		}

		#endregion
	}
}
