/*
 * Keeps a dataflow node's input and output ports in two lists. It finds ports by ID, links each
 * added port back to this node, and reads the field lists of ports derived from Port. A field
 * change is passed on to the stage model, and a flag drops any change that loops back while one is
 * still being handled. ShowView fires an event through the mediator and does nothing when no
 * mediator is set. Subclasses supply the view, model, painter, mediator and ID.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Elvizo.ESD.ApplicationShell.Events.Framework;
using Elvizo.ESD.Common.Applications.Editing.Events;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces;
using Elvizo.ESD.Dataflows.Stages.Models;
using Elvizo.ESD.Managers.Models;
using Elvizo.ESD.Managers.Painters;
using Elvizo.ESD.Managers.Views;
using log4net;
using Elvizo.ESD.ClientInterfaces;

namespace Elvizo.ESD.Dataflows
{
	public abstract class AbstractDataflowNode : IDataflowNode, IDataflowIDObject, IViewable
	{
		/// <summary>
		/// Shared by every node instance; only GetPortFields, GetInputFields and ShowView write
		/// debug messages through it.
		/// </summary>
		private static readonly ILog log = LogManager.GetLogger(typeof(AbstractDataflowNode));
		public delegate void AddPortMethod(IDataflowPort port);

		public abstract IView View { get; }
		public abstract IModel Model { get; }
		public abstract IPainter StagePainter { get; }
		public abstract IEventMediator EventMediator { get; set; }
		public abstract string ID { get; }
		public abstract void RegenerateID();

		protected string name = string.Empty;
		public virtual string Name
		{
			get { return name; }
			set { name = value; }
		}

		protected DataflowInfo dataflowInfo;
		public virtual DataflowInfo DataflowInfo
		{
			get { return dataflowInfo; }
			set { dataflowInfo = value; }
		}

		public DataflowNodeVisualCue VisualCue { get; private set; }

		/// <summary>
		/// Both port lists start empty, so InputPorts and OutputPorts return zero-length arrays
		/// until ports are added.
		/// </summary>
		public AbstractDataflowNode()
		{
			inputPorts = new ArrayList();
			outputPorts = new ArrayList();
			VisualCue = new DataflowNodeVisualCue();
		}

		protected ArrayList inputPorts;
		protected ArrayList outputPorts;

		public virtual IDataflowPort[] InputPorts
		{
			get
			{
				return ConvertListToPorts(inputPorts);
			}
		}

		public virtual IDataflowPort[] OutputPorts
		{
			get
			{
				return ConvertListToPorts(outputPorts);
			}
		}

		/// <summary>
		/// Builds a new array on each call, so changing the returned array does not change the
		/// node's lists. An entry that is not an IDataflowPort becomes null through the as cast.
		/// </summary>
		private IDataflowPort[] ConvertListToPorts(ArrayList ports)
		{
			var portsArray = new IDataflowPort[ports.Count];
			for (int i = 0; i < portsArray.Length; i++)
			{
				portsArray[i] = ports[i] as IDataflowPort;
			}
			return portsArray;
		}

		/// <summary>
		/// Linear scan that returns the first port whose ID equals portID. It returns null when
		/// nothing matches, which includes an empty list.
		/// </summary>
		private IDataflowPort GetPort(ArrayList ports, string portID)
		{
			IDataflowPort p = null;

			foreach (IDataflowPort port in ports)
			{
				if (port.ID == portID)
				{
					p = port;
					break;
				}
			}
			return p;
		}

		public virtual IDataflowPort GetInputPort(string portID)
		{
			return GetPort(inputPorts, portID);
		}

		public virtual IDataflowPort GetOutputPort(string portID)
		{
			return GetPort(outputPorts, portID);
		}

		/// <summary>
		/// Yields null when the port is null or not a Port. GetInputFields and GetOutputFields
		/// therefore return null for an unknown port ID.
		/// </summary>
		protected IList GetPortFields(IDataflowPort dataflowPort)
		{
			log.Debug("GetPortFields");
			IList fields = null;
			if (dataflowPort is Port)
			{
				fields = ((Port)dataflowPort).PortFields;
			}
			return fields;
		}

		public virtual IList GetInputFields(string portID)
		{
			log.Debug(string.Format("GetInputFields: id = {0}", portID));
			
			IDataflowPort p = GetInputPort(portID);

			return GetPortFields(p);
		}

		public virtual IList GetOutputFields(string portID)
		{
			IDataflowPort p = GetOutputPort(portID);

			return GetPortFields(p);
		}

		bool processingFieldChange = false; // to prevent propagating in circles
		/// <summary>
		/// If the stage model's handling raises OnFieldChanged on this node again, the nested call
		/// returns at once. The finally block clears the flag even when the stage throws, so later
		/// changes still get through.
		/// </summary>
		public void OnFieldChanged(FieldChangedEventArgs e)
		{
			if (processingFieldChange)
				return;

			try
			{
				processingFieldChange = true;

				NotifyStage(e);
			}
			finally
			{
				processingFieldChange = false;
			}
		}

		/// <summary>
		/// Models that do not implement IStageModel never see the change.
		/// </summary>
		private void NotifyStage(FieldChangedEventArgs e)
		{
			IStageModel stageModel = Model as IStageModel;
			if (stageModel != null)
				stageModel.OnFieldChanged(e);
		}

		private void NotifyChannels(FieldChangedEventArgs e)
		{
			//dispatch to all of the channels on our output ports

			IEnumerable<IDataflowPort> outputPorts = from p in InputPorts
													 where p.ID != e.PortId
													 select p;

			IEnumerable<IField> currentOutputFields = new List<IField>();

			currentOutputFields = outputPorts.Aggregate(currentOutputFields,
										(current, inputPort) =>
											current.Concat(inputPort.GetAllFields().Cast<IField>()));

			IList<ChangeInfo<IField>> finalfieldsToSend = new List<ChangeInfo<IField>>();

			foreach (ChangeInfo<IField> change in e.Fields)
			{
				string fieldName = change.Updated == null ? change.Original.Name : change.Updated.Name;

				IField field = currentOutputFields.FirstOrDefault(f => f.Name == fieldName);

				if (field == null)
				{
					finalfieldsToSend.Add(change);
				}
			}

			if (finalfieldsToSend.Count > 0)
			{
				foreach (IDataflowPort port in OutputPorts)
				{
					//skip ports with no channel
					//these would be null ports
					if (port.Channel != null)
					{
						e.PortId = port.ID;
						e.PortName = port.Name;
						e.Fields = finalfieldsToSend;
						port.Channel.OnFieldChanged(e);
					}
				}
			}

		}

		/// <summary>
		/// Ports that do not implement IDataflowIDObject keep their current IDs.
		/// </summary>
		protected virtual void RegeneratePortIDs()
		{
			foreach (IDataflowPort port in this.InputPorts)
			{
				if (port is IDataflowIDObject)
				{
					(port as IDataflowIDObject).RegenerateID();
				}
			}
			foreach (IDataflowPort port in this.OutputPorts)
			{
				if (port is IDataflowIDObject)
				{
					(port as IDataflowIDObject).RegenerateID();
				}
			}
		}

		/// <summary>
		/// Null is rejected here because AddPort dereferences the port. Duplicates are not checked,
		/// so adding the same port twice lists it twice.
		/// </summary>
		public virtual void AddInputPort(IDataflowPort port)
		{
			if (port == null)
				throw new ArgumentNullException("port");

			AddPort(port, true);
		}

		public virtual void AddOutputPort(IDataflowPort port)
		{
			if (port == null)
				throw new ArgumentNullException("port");

			AddPort(port, false);
		}

		public virtual void RemoveInputPort(IDataflowPort port)
		{
			if (port == null)
				throw new ArgumentNullException("port");

			RemovePort(port, true);
		}

		public virtual void RemoveOutputPort(IDataflowPort port)
		{
			if (port == null)
				throw new ArgumentNullException("port");

			RemovePort(port, false);
		}

		protected void AddPort(IDataflowPort port, bool input)
		{
			if (input)
				inputPorts.Add(port);
			else
				outputPorts.Add(port);

			// The back-reference is set after the port goes into the list, so every added port
			// knows its owning node.
			port.DataflowNode = this;
		}

		/// <summary>
		/// Only the list picked by the input flag is searched. A port held in the other list throws
		/// InvalidOperationException. ArrayList.Remove removes only the first occurrence.
		/// </summary>
		protected void RemovePort(IDataflowPort port, bool input)
		{
			ArrayList ports = (input ? inputPorts : outputPorts);
			if (ports.Contains(port))
				ports.Remove(port);
			else
				throw new InvalidOperationException("Can't remove a port that isn't on this node!");
		}

		/// <summary>
		/// Without a mediator the event is silently dropped.
		/// </summary>
		protected virtual void FireEvent(IApplicationEvent applicationEvent)
		{
			if (EventMediator != null)
				EventMediator.FireEvent(applicationEvent);
		}

		public void ShowView()
		{
			log.Debug("ShowView");
			FireEvent(new ShowNodeViewEvent(this));
		}
	}
}
