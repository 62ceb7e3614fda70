using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using Elvizo.ESD.ClientInterfaces;
using Elvizo.ESD.Dataflows.BuiltIns;
using Elvizo.ESD.Dataflows.BuiltIns.Views;
using Elvizo.ESD.Dataflows.Channels;
using Elvizo.ESD.Dataflows.Stages;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Base;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces;

using Elvizo.ESD.Dataflows.Properties;
using Elvizo.ESD.SAL;
using Elvizo.ESD.SAL.DataTypes;
using Elvizo.ESD.WebServiceProxies.TypeManagerService;
using Field = Elvizo.ESD.EnterpriseServer.PlugInSDK.Base.Field;

namespace Elvizo.ESD.Dataflows.Fields
{
	/// <summary>
	/// Summary description for FieldHelper.
	/// </summary>
	public class FieldHelper
	{
		/// <summary>
		/// type color
		/// </summary>
		private static readonly Color typeColor = Color.Blue;

		/// <summary>
		/// specified the format for namelist
		/// </summary>
		private const string SCHEMA_LIST_TEMPLATE = "{0}, {1}";

		/// <summary>
		/// specified the format for schema of row
		/// </summary>
		private const string SCHEMA_TEMPLATE = "{{ {0} }}";
		/// <summary>
		/// specified the format for other schema such as payload etc, this is parent node give the schema a name.
		/// </summary>
		private const string SCHEMA_TEMPLATE_WITH_NAME = "{1} {{ {0} }}";

		/// <summary>
		/// name of the string type.
		/// </summary>
		private const string STRING_TYPE_NAME = "string";
		private static TypeListInfo stringListInfo;

		#region Members

		/// <summary>
		/// Find all fields that can be output from this port.
		/// </summary>
		/// <param name="previousOutputPort"></param>
		/// <param name="isInternalChannel"></param>
		/// <exception cref="System.ArgumentNullException">Thrown when port is null.</exception>
		/// <returns>IList of IField.</returns>
		public static IList FindOutputFields(IDataflowPort previousOutputPort, bool isInternalChannel)
		{
			// Both public entry points validate here because FindFieldsInternal casts the port to
			// Port and reads DataflowNode without checking for null.
			if (previousOutputPort == null)
			{
				throw new ArgumentNullException("previousOutputPort");
			}

			// The visited set is created per call, so ports seen during one search never leak into
			// the next search.
			Hashtable visitedPorts = new Hashtable();
			// Stages on the error port never consume incoming metadata. Elsewhere the stage model
			// decides, and it defaults to false when the model does not implement
			// IConsumableMetadata.
			bool consumeIncomingMetadata = ConsumeIncomingMetadata(previousOutputPort);
			return FindFieldsInternal(previousOutputPort, false, visitedPorts, consumeIncomingMetadata, false, isInternalChannel);
		}

		private static bool ConsumeIncomingMetadata(IDataflowPort port)
		{
			bool consumeMetadata = false;
			// The literal port name is compared exactly, so a differently cased or renamed error
			// port is treated like any other port.
			if (port.Name != "error_port")
			{
                Stage stage = port.DataflowNode as Stage;
                if (stage != null)
                {
                    IConsumableMetadata model = stage.Model as IConsumableMetadata;
                    if (model != null)
                    {
                        consumeMetadata = model.ConsumeInput;
                    }
                }
			}

			return consumeMetadata;
		}

		/// <summary>
		/// Find all fields that can be output from this port.
		/// </summary>
		/// <param name="previousOutputPort"></param>
		/// <exception cref="System.ArgumentNullException">Thrown when port is null.</exception>
		/// <returns>IList of IField.</returns>
		public static IList FindOutputFields(IDataflowPort previousOutputPort)
		{
			return FindOutputFields(previousOutputPort, false);
		}

        /// <summary>
        /// Find all fields that can be output from this port.
        /// </summary>
        /// <param name="previousOutputPort"></param>
        /// <exception cref="System.ArgumentNullException">Thrown when port is null.</exception>
        /// <returns>IList of IField.</returns>
        public static IList FindOutputFieldsThisPortOnly(IDataflowPort previousOutputPort)
        {
            if (previousOutputPort == null)
            {
                throw new ArgumentNullException("previousOutputPort");
            }

            Hashtable visitedPorts = new Hashtable();
            Channel channel = previousOutputPort.Channel as Channel;
            bool isInternalChannel = false;
            if (channel != null)
            {
                isInternalChannel = channel.IsInternalChannel;
            }
            // A search limited to this port passes ignoreInputOutput as false, so a
            // DataflowInterface node still contributes its own fields.
            return FindFieldsInternal(previousOutputPort, false, visitedPorts, true, false, isInternalChannel);
        }

		/// <summary>
		/// Find all fields that can be input to this port.
		/// </summary>
		/// <param name="nextInputPort"></param>
		/// <param name="isInternalChannel"></param>
		/// <exception cref="System.ArgumentNullException">Thrown when port is null.</exception>
		/// <returns>IList of IField.</returns>
		public static IList FindInputFields(IDataflowPort nextInputPort, bool isInternalChannel)
		{
			if (nextInputPort == null)
			{
				throw new ArgumentNullException("nextInputPort");
			}

			Hashtable visitedPorts = new Hashtable();
			// Input searches always walk every connected port, and ignoreInputOutput is true.
			// Interface nodes reached upstream therefore add nothing beyond their port and stage
			// fields.
			return FindFieldsInternal(nextInputPort, true, visitedPorts, false, true, isInternalChannel);
		}

		/// <summary>
		/// Find all fields that can be input to this port.
		/// </summary>
		/// <param name="nextInputPort"></param>
		/// <exception cref="System.ArgumentNullException">Thrown when port is null.</exception>
		/// <returns>IList of IField.</returns>
		public static IList FindInputFields(IDataflowPort nextInputPort)
		{
			return FindInputFields(nextInputPort, false);
		}

        /// <summary>
        /// Find all fields that can be input to this port.
        /// </summary>
        /// <param name="nextInputPort"></param>
        /// <exception cref="System.ArgumentNullException">Thrown when port is null.</exception>
        /// <returns>IList of IField.</returns>
        public static IList FindInputFieldsThisPortOnly(IDataflowPort nextInputPort)
        {
            if (nextInputPort == null)
            {
                throw new ArgumentNullException("nextInputPort");
            }

            Hashtable visitedPorts = new Hashtable();
            Channel channel = nextInputPort.Channel as Channel;
            bool isInternalChannel = false;
            if (channel != null)
            {
                isInternalChannel = channel.IsInternalChannel;
            }
            return FindFieldsInternal(nextInputPort, true, visitedPorts, true, false, isInternalChannel);
        }

		public static IField FindFieldInList(string name, List<IField> fields)
		{
			// Returns the first field with an exactly equal name, or null when none matches.
			return fields.Find(delegate(IField f) { return f.Name == name; });
		}

		#endregion
		#region Private methods

		/// <summary>
		/// Find the IField Arguments needed for this particular port.  This
		/// method uses the recursion to find all of the fields that a particular
		/// port should be aware of.
		/// </summary>
		/// <param name="dataflowPort">The port to search for IField Arguments.</param>
		/// <param name="isInput">If it is an input.</param>
		/// <param name="visitedPorts"></param>
		/// <param name="thisPortOnly">Whether to search this port only or recursively search all connected ports.</param>
		/// <param name="ignoreInputOutput"></param>
		/// <param name="isInternalChannel"></param>
		/// <returns>An IList of IField objects.</returns>
		private static IList FindFieldsInternal(IDataflowPort dataflowPort, bool isInput, Hashtable visitedPorts,
			bool thisPortOnly, bool ignoreInputOutput, bool isInternalChannel)
		{
			// This cast assumes every IDataflowPort passed in is a Port. Any other implementation
			// yields null, and the next line throws.
			Port port = dataflowPort as Port;
			IDataflowNode node = port.DataflowNode;
			FieldCollection dynamicFields = new FieldCollection();

			// The visited set stops infinite recursion through cyclic channel graphs. A port
			// reached a second time contributes an empty collection, so its fields are only
			// gathered along the first path that reaches it.
			if (!visitedPorts.Contains(port))
			{
				visitedPorts.Add(port, null);
				dynamicFields = GetDynamicMetadataFields(isInput, port);

				if (node is DataflowInterface)
				{
					if (!ignoreInputOutput)
					{
						FindFieldsInternalDataflowInterface(node, dynamicFields);
					}
				}
				else
				{
					if (thisPortOnly)
					{
						FindFieldsInternalStageThisPortOnly(isInput, port, dynamicFields, visitedPorts, ignoreInputOutput, isInternalChannel);
					}
					else
					{
						FindFieldsInternalStage(isInput, node, dynamicFields, visitedPorts, ignoreInputOutput, isInternalChannel);
					}
				}
			}

            FieldCollection finalMetadata = new FieldCollection();

			// Each name appears at most once, and the first occurrence wins. A renamed or retyped
			// replacement takes the slot of the original field.
			foreach (IField field in dynamicFields)
			{
				if (field != null)
				{
					// On an internal channel, the child fields of a list of schemas are added
					// ahead of the list field itself. They are deduplicated by instance, not by
					// name.
					if (isInternalChannel && field.FieldType is ListFieldType)
					{
						AddChildFields(field.FieldType as ListFieldType, finalMetadata);
					}
					// Check what the stage is doing to the field
					IField changeField = null;
					// Fields the stage itself outputs on this port are taken as they are. Only
					// pass-through fields are checked for renames or type changes on the node's
					// input channels.
					if (! IsOutputFromStage(dataflowPort, field))
					{
						changeField = IsFieldChanged(dataflowPort.DataflowNode, field);
					}
					if (changeField != null)
					{
						// The name of the replacement is deduplicated, not the old name. Two
						// fields renamed to the same name therefore produce a single entry.
						if (finalMetadata.FindByName(changeField.Name) == null)
						{
							finalMetadata.Add(changeField);
						}
					}
					else if (finalMetadata.FindByName(field.Name) == null)
					{
						finalMetadata.Add(field);
					}
				}
			}

			return finalMetadata;
		}

		private static void AddChildFields(ListFieldType listFieldType, FieldCollection fields)
		{
			IFieldType itemType = listFieldType.Item;
			if (itemType is SchemaFieldType)
			{
				IField[] childFields = (itemType as SchemaFieldType).Fields;
				// A null or empty schema adds nothing.
				if (childFields != null && childFields.Length > 0)
				{
					foreach (IField childField in childFields)
					{
						if (!fields.Contains(childField))
						{
							fields.Add(childField);
						}
					}
				}
			}
		}

		private static FieldCollection GetDynamicMetadataFields(bool isInput, Port port)
		{
			// The port's declared fields are the fallback. The stage's own list replaces them only
			// when it is non-empty, so a stage that reports nothing keeps the port fields.
			FieldCollection dynamicFields = new FieldCollection(port.PortFields);

			// check for dynamic metadata
            if (port.DataflowNode is Stage)
            {
                // This will add PortFields and any other (internal) fields the Stage has
				Stage stage = port.DataflowNode as Stage;
                FieldCollection tempFields = isInput ? new FieldCollection(stage.GetInputFields(port.ID)) : new FieldCollection(stage.GetOutputFields(port.ID));

				if (tempFields.Count > 0)
				{
					dynamicFields = tempFields;
				}
            }

			return dynamicFields;
		}

		private static void FindFieldsInternalDataflowInterface(IDataflowNode node, FieldCollection result)
        {
			DataflowInterface dataflowInterface = node as DataflowInterface;
        	if (dataflowInterface != null && dataflowInterface.Fields != null)
			{
				// Interface fields are appended only when no field of the same name is already
				// present, so existing entries keep priority.
				foreach (IField field in dataflowInterface.Fields.Cast<IField>().Where(field => result.FindByName(field.Name) == null))
				{
					result.Add(field);
				}
			}
        }

		private static void FindFieldsInternalStage(bool isInput, IDataflowNode node, FieldCollection result,
			Hashtable visitedPorts, bool ignoreInputOutput, bool isInternalChannel)
		{
			// An input search goes upstream through the node's output ports. An output search goes
			// through its input ports.
			IDataflowPort[] ports = isInput ? node.OutputPorts : node.InputPorts;
			foreach (IDataflowPort port in ports)
			{
                FindFieldsInternalStageThisPortOnly(isInput, port, result, visitedPorts, ignoreInputOutput, isInternalChannel);
			}
		}

        private static void FindFieldsInternalStageThisPortOnly(bool isInput, IDataflowPort dataflowPort, FieldCollection result, Hashtable visitedPorts,
            bool ignoreInputOutput, bool isInternalChannel)
        {
            Channel channel = dataflowPort.Channel as Channel;
            if (channel != null)
            {
                IList tmpFields = null;

                // get the fields from this .model if it has them--not all channel conn's will have them
                ChannelNodeModel cm = channel.Model as ChannelNodeModel;
                if (cm != null)
                {
                    // Fields cached on the channel model cut the recursion short. Output searches
                    // read the upstream cache, and input searches read the downstream cache.
                    tmpFields = !isInput ? cm.UpStreamFields : cm.DownStreamFields;
                }

                // Without a cache, the search continues from the far end of the channel. That
                // far-end search always walks every connected port, even when the caller asked for
                // this port only.
                if (tmpFields == null)
                {
                    tmpFields = FindFieldsInternal(channel.GetOtherPort(dataflowPort), isInput, visitedPorts, false, ignoreInputOutput, isInternalChannel);
                }

				foreach (object obj in tmpFields)
				{
					// Entries that are not IField are skipped silently. Duplicate names keep their
					// first occurrence.
					if (obj is IField)
					{
						IField field = obj as IField;

						if (result.FindByName(field.Name) == null)
						{
							result.Add(field);
						}
					}
				}
			}
		}

		/// <summary>
		/// Check if the node changes a field's name on this channel.
		/// Returns the new field, null if the field is not renamed or retyped.
		/// </summary>
		/// <param name="node"></param>
		/// <param name="field"></param>
		/// <returns></returns>
		private static IField IsFieldChanged(IDataflowNode node, IField field)
		{
			IField renamedField = null;
			// Every input channel is checked. When several of them rename or retype the same
			// field, the one on the last port wins.
			if (node.InputPorts.Length > 0)
			{
				foreach (IDataflowPort otherPort in node.InputPorts)
				{
					// This is a hard cast, so a channel of another type throws. A port without a
					// channel is skipped.
					Channel otherChan = (Channel) otherPort.Channel;
					if (otherChan != null
						&& (otherChan.IsFieldRenamed(field.Name) || otherChan.IsFieldTypeChanged(field.Name)))
					{
						renamedField = otherChan.NewField(field.Name);
					}
				}
			}

			return renamedField;
		}

		/// <summary>
		/// Check if the field is one of the output fields of the port's stage.
		/// </summary>
		/// <param name="port"></param>
		/// <param name="field"></param>
		/// <returns></returns>
		private static bool IsOutputFromStage(IDataflowPort port, IField field)
		{
			bool isOutput = false;
			// Hack, a port could be a dbport, pq port, or dataflow port. For now just use interace
			Stage stage = port.DataflowNode as Stage;

			if (stage != null)
			{
				// get all the output fields not the IN fields
				IList outFields = stage.GetOutputFields(port.ID);
				// A typed FieldCollection is searched by name. Any other list is searched by
				// casting every element to IField, which throws if an element is not an IField.
				if (outFields != null)
				{
					FieldCollection typedFieldCollection = outFields as FieldCollection;

					if (typedFieldCollection != null)
					{
						// Does this stage keep the metadata intact
						if (typedFieldCollection.FindByName(field.Name) != null)
						{
							isOutput = true;
						}
					}
					else
					{
						if (outFields.Cast<IField>().Any(outputField => outputField.Name == field.Name))
						{
							isOutput = true;
						}
					}

				}
			}
			return isOutput;
		}

		public static string GetTypeName(IFieldType fieldType)
		{
			string typeName;
			if (fieldType is ListFieldType)
			{
				typeName = GetListFieldTypeName(fieldType as ListFieldType);
			}
			else if (fieldType is SchemaFieldType)
			{
				typeName = GetSchemaFieldTypeName(fieldType as SchemaFieldType);
			}
			else
			{
				// Any type that is neither a list nor a schema is treated as simple. A type of
				// another kind arrives as null and gives an empty name.
				typeName = GetSimpleFieldTypeName(fieldType as SimpleFieldType);
			}
			return typeName;
		}

		private static string GetListFieldTypeName(ListFieldType listType)
		{
			// Names are built recursively. For example, a list of a schema with fields a and b
			// formats ListTypeTemplate around "{ a, b }".
			return string.Format(Resources.ListTypeTemplate, GetTypeName(listType.Item));
		}

		private static string GetSchemaFieldTypeName(SchemaFieldType schemaType)
		{
			string nameList = "";
			if (schemaType.Fields != null)
			{
				// Names are joined in field order with ", ". Fields a, b and c give "a, b, c", and
				// no fields give an empty list.
				nameList = schemaType.Fields.Aggregate(nameList,
													   (current, field) => String.IsNullOrEmpty(current)
													   	? field.Name
													   	: String.Format(SCHEMA_LIST_TEMPLATE, current, field.Name));
			}

			string typeName;
			// A schema named "row", or one with no name, is shown unnamed, for example "{ a, b }".
			// Any other name is prefixed, for example "payload { a, b }".
			if (schemaType.Name != null && !(schemaType.Name.Equals("row")))
			{
				typeName = String.Format(SCHEMA_TEMPLATE_WITH_NAME, nameList, schemaType.Name);                
			}
			else
			{
				typeName = String.Format(SCHEMA_TEMPLATE, nameList);
			}

			return typeName;
		}

		public static string GetSimpleFieldTypeName(SimpleFieldType simpleFieldType)
		{
			string typeName = string.Empty;

			if (simpleFieldType != null)
			{
				if (simpleFieldType.Name != null)
				{
					typeName = simpleFieldType.Name;

					// Every call fetches the type list from the type manager service. The result
					// is the matching descriptor name when found, otherwise the field's own name.
					foreach (typeDescriptor descriptor in SupportedTypes)
					{
						if (simpleFieldType.Name.Equals(descriptor.name))
						{
							typeName = descriptor.name;
							break;
						}
						typeDescriptor[] childDescriptors = descriptor.childDescriptors;
						if (childDescriptors != null)
						{
							foreach (typeDescriptor childDescriptor in childDescriptors)
							{
								if (simpleFieldType.Name.Equals(childDescriptor.name))
								{
									typeName = childDescriptor.name;
									// This break leaves only the child loop. The outer loop
									// carries on over the remaining descriptors.
									break;
                                }
							}
						}
					}
				}
				else
				{
					// When no name is set, this call returns an empty string, except for a
					// System.String type, which is named "string" and returns "string".
					if (simpleFieldType.Type != null && simpleFieldType.Type.FullName == "System.String")
					{
						simpleFieldType.Name = STRING_TYPE_NAME;
						typeName = STRING_TYPE_NAME;
					}
				}
			}

			return typeName;
		}

		public static TypeListInfo GetStringFieldType()
		{
			// This stays null until CreateTypeList has run with the service listing a "string"
			// descriptor.
			return stringListInfo;
		}

		 #endregion Private methods
		#region Helper Methods

        static private typeDescriptor[] SupportedTypes
        {
            get 
			{
				// This is a service call each time the property is read. Loops over it repeat the
				// request on every access.
				return ServiceFacade.Instance.TypeManagerService.ListTypes();
			}
        }

		public static List<TypeListInfo> CreateTypeList(IList<FieldWrapper> wrapperList)
		{
			List<TypeListInfo> typeList = new List<TypeListInfo>();
			foreach(typeDescriptor typeDescriptor in SupportedTypes)
			{
				// Top-level and child descriptors are both listed as simple types. Schema types
				// found in the fields are then appended, and the whole list is sorted by
				// TypeListInfo's own ordering.
				TypeListInfo info = new TypeListInfo(typeDescriptor.name, new Elvizo.ESD.EnterpriseServer.PlugInSDK.Base.SimpleFieldType(typeDescriptor.name));
				if (typeDescriptor.name.Equals(STRING_TYPE_NAME))
				{
					// Each run of CreateTypeList replaces the cached string entry.
					stringListInfo = info;
				}
				typeList.Add(info);
				typeDescriptor[] childDescriptors = typeDescriptor.childDescriptors;
				if (childDescriptors != null)
				{
					typeList.AddRange(childDescriptors.Select(childDescriptor => new TypeListInfo(childDescriptor.name, new Elvizo.ESD.EnterpriseServer.PlugInSDK.Base.SimpleFieldType(childDescriptor.name))));
				}
			}

			foreach(FieldWrapper wrapper in wrapperList)
			{
				BuildTable(typeList, wrapper.Field.FieldType);
			}

			typeList.Sort();
			return typeList;
		}

		private static bool TypeListContains(IEnumerable<TypeListInfo> typeList, string name)
		{
			return typeList.Any(typeInfo => typeInfo.Name.Equals(name));
		}

		private static void BuildTable(ICollection<TypeListInfo> typeList, IFieldType fieldType)
		{
			if (fieldType is ListFieldType)
			{
				ListFieldType list = fieldType as ListFieldType;
				// Lists add no entry of their own, only whatever schema types their item type
				// contains.
				BuildTable(typeList, list.Item);
			}
			else if (fieldType is SchemaFieldType)
			{
				SchemaFieldType schema = fieldType as SchemaFieldType;
				string nameList = "";
				// Nested types are added before the enclosing schema. A schema whose Fields is
				// null throws here.
				foreach(IField field in schema.Fields)
				{
					nameList = string.IsNullOrEmpty(nameList) ? field.Name : string.Format(SCHEMA_LIST_TEMPLATE, nameList, field.Name);
					BuildTable(typeList, field.FieldType);
				}
				string typeName;
				if (schema.Name != null && !(schema.Name.Equals("row")))
				{
					typeName = string.Format(SCHEMA_TEMPLATE_WITH_NAME, nameList, schema.Name);
				}
				else
				{
					typeName = string.Format(SCHEMA_TEMPLATE, nameList);
				}
				// Entries are deduplicated by display name, so two distinct schemas with the same
				// field names and name share one entry.
				if (!TypeListContains(typeList, typeName))
				{
					typeList.Add(new TypeListInfo(typeName, fieldType));
				}
			}
		}

		public static bool ContainsName(IList<IField> list, string name)
		{
			return list.Any(field => field.Name == name);
		}

		/// <summary>
		/// Build the details TreeView, Structured View, based upon the given list type field.
		/// </summary>
		/// <param name="field"></param>
		/// <returns></returns>
		public static TreeNode BuildDetailsTree(IField field)
		{
			TreeNode fieldRoot = new TreeNode
			{
				Text = field.Name,
				Tag = field,
				ImageIndex = 0
			};
			fieldRoot.SelectedImageIndex = fieldRoot.ImageIndex;
			TreeNode node = new TreeNode();
			// The field's type hangs under an empty child node, which CrawlDetailsTree fills in.
			fieldRoot.Nodes.Add(node);
			CrawlDetailsTree(node, field.FieldType);
			return fieldRoot;
		}

		public static TreeNode BuildDetailsTree(IFieldType fieldType)
		{
			TreeNode rootNode = new TreeNode();

			CrawlDetailsTree(rootNode, fieldType);

			return rootNode;
		}

		public static void CrawlDetailsTree(TreeNode node, IFieldType fieldType)
		{
			// Image indexes are 0 for a field, 1 for a list, 2 for a schema and 3 for a simple
			// type. The same index is used when the node is selected.
			if (fieldType is ListFieldType)
			{
				ListFieldType list = fieldType as ListFieldType;
				node.Text = Resources.ListTypeName;
				node.ForeColor = typeColor;
				node.ImageIndex = 1;
				node.SelectedImageIndex = node.ImageIndex;
				node.Tag = list;
				// Each level wraps its content in a new node, so a list adds one extra node per
				// nesting.
				node.Nodes.Add(BuildDetailsTree(list.Item));
			}
			else if (fieldType is SchemaFieldType)
			{
				SchemaFieldType schema = fieldType as SchemaFieldType;

				if (schema.Name != null && !(schema.Name.Equals("row")))
				{
					node.Text = schema.Name;
				}
				else
				{
					node.Text = Resources.SchemaTypeName;
				}
				node.ForeColor = typeColor;
				node.ImageIndex = 2;
				node.SelectedImageIndex = node.ImageIndex;
				node.Tag = schema;

				// A schema whose Fields is null throws here.
				foreach (IField field in schema.Fields)
				{
					TreeNode fieldNode = new TreeNode
					{
						Text = field.Name,
						Tag = field,
						ImageIndex = 0
					};
					fieldNode.SelectedImageIndex = fieldNode.ImageIndex;
					node.Nodes.Add(fieldNode);
					fieldNode.Nodes.Add(BuildDetailsTree(field.FieldType));
				}
			}
			else
			{
				SimpleFieldType simpleFieldType = fieldType as SimpleFieldType;
				node.Text = GetSimpleFieldTypeName(simpleFieldType);
				node.ForeColor = typeColor;
				node.ImageIndex = 3;
				node.SelectedImageIndex = node.ImageIndex;
				node.Tag = simpleFieldType;
			}
		}

		public static bool IsComplicatedType(IFieldType fieldType)
		{
			return !(fieldType is SimpleFieldType);
		}

		public static bool IsFormattable(IFieldType fieldType)
		{
			SimpleFieldType simpleFieldType = fieldType as SimpleFieldType;
			// Only these exact lowercase names count as formattable. Subtypes from the service do
			// not.
			return simpleFieldType != null &&
				(simpleFieldType.Name == "date" || simpleFieldType.Name == "datetime" || simpleFieldType.Name == "time"
				|| simpleFieldType.Name == "integer" || simpleFieldType.Name == "long" || simpleFieldType.Name == "float"
				|| simpleFieldType.Name == "double" || simpleFieldType.Name == "bigdecimal");
		}

		public static bool IsString(IFieldType fieldType)
		{
			SimpleFieldType simpleFieldType = fieldType as SimpleFieldType;
			return simpleFieldType != null &&
				simpleFieldType.Name == STRING_TYPE_NAME;
		}

		// This method returns true when field types are 'matched'. 
		// The string version is for the imported fields that are set with the Type Table button. 
		// Because only TypeName is set we must pass it in and cannot access String toTypeName.Name.
		public static bool IsTypeMatched(IFieldType fromFieldType, IFieldType toFieldType, string toTypeName)
		{
			bool isMatched = false;

			// A pair of different kinds never matches, except when the from type is simple. In
			// that case only the target name is compared, whatever kind the target is.
			if (fromFieldType is ListFieldType && toFieldType is ListFieldType)
			{
				// both lists
				isMatched = IsListFieldTypeMatched(fromFieldType as ListFieldType, toFieldType as ListFieldType);
			}
			else if (fromFieldType is SchemaFieldType && toFieldType is SchemaFieldType)
			{
				// both schemas
				isMatched = IsSchemaFieldTypeMatched(fromFieldType as SchemaFieldType, toFieldType as SchemaFieldType);
			}
			else if (fromFieldType is SimpleFieldType)
			{
				// defer to fromFieldType is SimpleFieldType
				// because deeper in the recursion the field type can be from a Schema or List which have a 
				// simple here - e.g. the Name field is a SimpleFieldType of type string in the Employee schema
				isMatched = IsSimpleFieldTypeMatched(fromFieldType as SimpleFieldType, toTypeName);
			}
			// else the field types are of different kinds - so they are not matched

			return isMatched;
		}

		// This implementation does a depth first comparison of schema field types.
		// 'matched' means all fields with the same name in from and to have compatible types,
		// checked recursively. This is used for example to comapre the decoder output (from schema)
		// to the nested merge input (to schema).
		// If >1 field with the same names in either object, then it is unknown which is compared to which - comparison results may not be 
		// symmetrical. Best to avoid this in the external schema layout.
		public static bool IsSchemaFieldTypeMatched(SchemaFieldType fromFieldType, SchemaFieldType toFieldType)
		{
			// fromSchema can have the same or MORE fields. Order can be different.
			bool isMatched = true;

			// Only names present on both sides are compared. Extra fields on either side, and
			// unnamed fields, are ignored.
			IField[] fromFields = fromFieldType.Fields;
			IField[] toFields = toFieldType.Fields;

			// iterate through fields of fromSchema to find match in toSchema
			if (fromFields != null)
			{
				foreach (IField fromField in fromFields)
				{
					IField toField = null;

					// could modify to only iterate over external fields here but don't since some PlugIns use a non-external
					// child field in a nested merge (e.g. nvt Type field). 
					if (toFields != null)
					{
						foreach (IField toF in toFields)
						{
							// When several target fields share a name, the last one is used.
							if (!String.IsNullOrEmpty(fromField.Name) && !String.IsNullOrEmpty(toF.Name) && fromField.Name.Equals(toF.Name))
							{
								toField = toF;
							}
						}
					}
					// Each recursive result replaces the running flag, and the first false stops
					// the loop.
					if (toField != null)
					{
						if (!IsCompatibleType(fromField.FieldType, toField.FieldType))
						{
							isMatched = false;
						}
						else if (fromField.FieldType is SchemaFieldType)
						{
							// continue the depth first search
							isMatched = IsSchemaFieldTypeMatched(fromField.FieldType as SchemaFieldType, toField.FieldType as SchemaFieldType);
						}
						else if (fromField.FieldType is ListFieldType)
						{
							// continue the depth first search
							isMatched = IsListFieldTypeMatched(fromField.FieldType as ListFieldType, toField.FieldType as ListFieldType);
						}
						if (!isMatched)
						{
							break;
						}
					}
				}
			}

			return isMatched;
		}

		// simple, schema, list can all be the differ on either side - as long as they can be converted
		private static bool IsCompatibleType(IFieldType fromType, IFieldType toType)
		{
			bool isMatched = false;

			// Any two schemas count as compatible, and any two lists do as well. The deeper match
			// is left to the recursive calls.
			if (fromType is SchemaFieldType && toType is SchemaFieldType)
			{
				// This is on the basis that we will prompt the user when subsequent validation fails.
				// Essentially we want to eventually allow comparison of same schemas with different names.
				isMatched = true;
			}
			else if (fromType is ListFieldType && toType is ListFieldType)
			{
				// don't support vector of mixed types but otherwise are hopefully compatible
				isMatched = true;
			}
			else if (fromType is SimpleFieldType && toType is SimpleFieldType)
			{
				// simple field types match when the names are equal or the from type is a sub-type of the to type.
				String toTypeName = GetSimpleFieldTypeName(toType as SimpleFieldType);
				isMatched = IsSimpleFieldTypeMatched(fromType as SimpleFieldType, toTypeName);
			}
			// else left as not matched

			return isMatched;
		}

		/// <summary>
		/// Only simple-to-simple pairs are asked of the service. Every pair involving a list or a
		/// schema is reported as not convertable.
		/// </summary>
		public static bool IsTypeConvertable(IFieldType fromFieldType, IFieldType toFieldType)
		{ 
			bool isConvertable = false;

			if (fromFieldType is SimpleFieldType && toFieldType is SimpleFieldType)
			{
				// check if type converter ok
				isConvertable = ServiceFacade.Instance.TypeManagerService.CanConvert(GetTypeName(fromFieldType), GetTypeName(toFieldType));
			}

			return isConvertable;
		}

		// compare simple field types with the lists
		public static bool IsListFieldTypeMatched(ListFieldType fromFieldType, ListFieldType toFieldType)
		{
			bool isMatched = false;
			IFieldType fromItemType = fromFieldType.Item;
			IFieldType toItemType = toFieldType.Item;

			// An item type of null on either side never matches.
			if (fromItemType != null && toItemType != null)
			{
				if (fromItemType is SchemaFieldType && toItemType is SchemaFieldType)
				{
					// one level indirection
					isMatched = IsSchemaFieldTypeMatched(fromItemType as SchemaFieldType, toItemType as SchemaFieldType);
				}
				else if (fromItemType is SimpleFieldType && toItemType is SimpleFieldType)
				{
					// one level indirection
					String toTypeName = GetSimpleFieldTypeName(toItemType as SimpleFieldType);
					isMatched = IsSimpleFieldTypeMatched(fromItemType as SimpleFieldType, toTypeName);
				}
				else if (fromItemType is ListFieldType && toItemType is ListFieldType)
				{
					// multiple level indirection - either can be mixed with schema, simple or list
					// not sure this is meaningful so will convert both to most common undelying simple or schema type.
					// verified that they are the same depth as well; otherwise equal types with different depths match wrongly
					int fromDepth = 2;
					IFieldType fromItem = GetListDepth(fromItemType as ListFieldType, ref fromDepth);
					int toDepth = 2;
					IFieldType toItem = GetListDepth(toItemType as ListFieldType, ref toDepth);

					// Lists of equal depth whose innermost types are compatible are matched on
					// those innermost types. An innermost list of schemas is matched as schemas.
					if (fromDepth == toDepth && IsCompatibleType(fromItem, toItem))
					{
						if (fromItem is SimpleFieldType)
						{
							String toTypeName = GetSimpleFieldTypeName(toItem as SimpleFieldType);
							isMatched = IsSimpleFieldTypeMatched(fromItem as SimpleFieldType, toTypeName);
						}
						else
						{
							isMatched = IsSchemaFieldTypeMatched(fromItem as SchemaFieldType, toItem as SchemaFieldType);
						}
					}
				}
			}
			// else not matched and return false;

			return isMatched;
		}

		private static IFieldType GetListDepth(ListFieldType fieldType, ref int depth)
		{
			IFieldType listItem;
			if (fieldType.Item is ListFieldType)
			{
				depth++;
				listItem = GetListDepth(fieldType.Item as ListFieldType, ref depth);
			}
			else
			{
				listItem = fieldType.Item;
			}

			return listItem;
		}

		public static bool IsSimpleFieldTypeMatched(SimpleFieldType fieldType, String toTypeName)
		{
			bool isMatched = false;

			String fromTypeName = GetSimpleFieldTypeName(fieldType);
			// Equal names match. Otherwise the from name must be a child of the target's
			// descriptor. For example, a child of "integer" matches a target of "integer", but the
			// reverse does not match.
			if (toTypeName.Equals(fromTypeName))
			{
				isMatched = true;
			}
			else
			{
				// primitive types can have sub-types e.g. int can be czip type
				// not comprehensive for sub-types - if a typename is found in the list then no matter the 
				// sub-type no match will be made.
				foreach (typeDescriptor childTypes in SupportedTypes)
				{
					if (toTypeName.Equals(childTypes.name))
					{
						typeDescriptor[] descriptors = childTypes.childDescriptors;
						if (descriptors == null || descriptors.Length == 0)
						{
							// The first descriptor with the target name decides the result. A
							// target type with no children matches only its own name.
							break;
						}
						if (!descriptors.Any(childDescriptor => fromTypeName.Equals(childDescriptor.name)))
						{
							break;
						}
						isMatched = true;
						break;
					}
				}
			}

			return isMatched;
		}

		// deep copy
		public static IField CopyField(IField field)
		{
			// can expand to copy properties as we add custom properties, but this allows the object to create the copy instead.
			return new Field(field);
		}

		public static bool IsSupportedType(IFieldType fieldType)
		{
			bool supported = true;
			// we have to rely on runtime checks for non standard simple types that plugins may introduce
			// supported types may not be equal on both client and server - but we can't include the type service stuff on the client
			if (fieldType is SimpleFieldType)
			{
				// Only top-level descriptor names count, so child subtypes are reported as
				// unsupported. Every type that is not simple is always reported as supported.
				supported = SupportedTypes.Any(descriptor => fieldType.Name.Equals(descriptor.name));
			}
			return supported;
		}

		#endregion
	}
}
