using System;
using System.Collections;

using log4net;

using Elvizo.ESD.SAL.DataTypes;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces;
using Elvizo.ESD.ClientInterfaces;

namespace Elvizo.ESD.Dataflows
{
	/// <summary>
	/// Gathers a dataflow's stage fields and user-added custom fields; the dataflow must be set
	/// before any field query.
	/// </summary>
	public class DataflowInfo
	{
		public DataflowInfo(Dataflow newDataflow)
		{
			if(newDataflow == null)
			{
				throw new ArgumentNullException("newDataflow");
			}

			dataflow = newDataflow;
			customInputFields = new FieldCollection();
			customOutputFields = new FieldCollection();
		}

		/// <summary>
		/// Returns a list of unique fields among all the input fields defined by all
		/// the stages in this dataflow, including any custom fields.
		/// </summary>
		public FieldCollection GetAllInputFields()
		{
			// Stage fields come first, so on a name clash the stage field wins over the custom
			// field.
			return GetAllFields(GetAllStageFields(true), customInputFields);
		}

		/// <summary>
		/// Returns a list of unique fields among all the output fields defined by all
		/// the stages in this dataflow, including any custom fields.
		/// </summary>
		public FieldCollection GetAllOutputFields()
		{
			return GetAllFields(GetAllStageFields(false), customOutputFields);
		}

		private FieldCollection GetAllFields(FieldCollection stageFields,
																				FieldCollection customFields)
		{
			// Copy of the stage fields, so appending custom fields leaves the stage list
			// untouched.
			FieldCollection allFields = new FieldCollection(stageFields);

			foreach(IField field in customFields)
			{
				allFields.Add(field);
			}

			return RemoveDuplicates(allFields);
		}

		/// <summary>
		/// Returns all the input or output fields defined by the stages in this dataflow
		/// not including any custom fields.
		/// </summary>
		private FieldCollection GetAllStageFields(bool input)
		{
			log.Debug("GetAllStageFields");

			// The constructor rejects null, but the Dataflow setter can still clear it afterwards.
			if(dataflow == null)
			{
				throw new InvalidOperationException(Properties.Resources.DataflowInfoInvalidOperationException);
			}

			FieldCollection stageFields = new FieldCollection();

			foreach(IDataflowNode node in dataflow.Structure.Nodes)
			{
				// Input ports and GetInputFields go together, as do output ports and
				// GetOutputFields; mixing them would ask a node for fields on a port of the other
				// kind.
				foreach(IDataflowPort port in (input) ? node.InputPorts : node.OutputPorts)
				{
					IList fields = (input) ? node.GetInputFields(port.ID) : 
																		node.GetOutputFields(port.ID);

					if(fields != null)
					{
						foreach(object obj in fields)
						{
							// Only IField items are kept; a null list or other objects are
							// skipped.
							if(obj is IField)
							{
								stageFields.Add(obj as IField);
							}
						}
					}
				}
			}

			return stageFields;
		}

		/// <summary>
		/// Removes the duplicate fields (fields whose names appear more than once).
		/// </summary>
		private FieldCollection RemoveDuplicates(FieldCollection fields)
		{
			// Keyed by field name; the first field with a given name is kept and later ones are
			// dropped. Example: a, b, a gives a, b.
			Hashtable shortList = new Hashtable();
			FieldCollection newFieldCollection = new FieldCollection();

			foreach(object obj in fields)
			{
				if(obj is IField)
				{
					IField field = obj as IField;

					if(!shortList.ContainsKey(field.Name))
					{
						shortList.Add(field.Name, field);
						newFieldCollection.Add(field);
					}
				}
			}

			return newFieldCollection;
		}

		public FieldCollection CustomInputFields
		{
			get
			{
				return customInputFields;
			}
		}

		public void AddCustomInputFields(FieldCollection fields)
		{
			AddCustomFields(fields, customInputFields);
		}

		public FieldCollection CustomOutputFields
		{
			get
			{
				return customOutputFields;
			}
		}

		public Dataflow Dataflow
		{
			get
			{
				return dataflow;
			}
			set
			{
				dataflow = value;
			}
		}

		public void AddCustomOutputFields(FieldCollection fields)
		{
			AddCustomFields(fields, customOutputFields);
		}

		private void AddCustomFields(FieldCollection fields, FieldCollection customFields)
		{
			log.Debug("AddCustomFields");

			// A field whose name is already in the custom list is ignored, so custom lists never
			// hold two fields with one name. A null collection throws.
			foreach(IField field in fields)
			{
				if(customFields.FindByName(field.Name) == null)
				{
					customFields.Add(field);
				}
			}
		}

		private static readonly ILog log = LogManager.GetLogger(typeof(DataflowInfo));
		private Dataflow dataflow = null;
		private FieldCollection customInputFields = null;
		private FieldCollection customOutputFields = null;
	}
}
