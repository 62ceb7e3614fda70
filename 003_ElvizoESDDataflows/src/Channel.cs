/*
 * Connects an upstream port to a downstream port and keeps this connection's field renames and
 * field type conversions, reporting its status through an event mediator. Assigning FromPort or
 * ToPort detaches the previous port and attaches this channel to the new one. A sub-flow port uses
 * its InternalChannel slot when the channel is internal. OnFieldChanged routes field notifications
 * by port ID: downstream changes update the conversion list and status, and upstream changes also
 * pass the affected fields on to the downstream node. Renames map a downstream field name back to
 * the upstream field it came from, and every type comparison relies on that mapping.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Elvizo.ESD.ApplicationShell.Events.Framework;
using Elvizo.ESD.ClientInterfaces;
using Elvizo.ESD.Common.Applications.Editing.Events;
using Elvizo.ESD.Dataflows.Events;
using Elvizo.ESD.Dataflows.Fields;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces;
using Elvizo.ESD.Managers.Models;
using log4net;
using Elvizo.ESD.Dataflows.Channels;
using Elvizo.ESD.Managers.Views;
using Elvizo.ESD.Dataflows.Properties;

namespace Elvizo.ESD.Dataflows
{
    ///<summary>The Channel class represents a channel element of a Flow.</summary>
    public class Channel : IDataflowChannel, IDataflowIDObject, IViewable
    {
      
        /// <summary>
        /// Each entry maps an upstream OriginalName to a downstream NewName. Lookups use List.Find,
        /// so when names are duplicated only the first matching entry counts.
        /// </summary>
        private List<FieldRename> fieldRenames = new List<FieldRename>();
        /// <summary>
        /// SetFromPort and SetToPort read this flag both when detaching and when attaching a
        /// DataflowSubGraphPort. Changing it after a port is assigned makes the next reassignment
        /// clear a different slot than the one that was set.
        /// </summary>
        public bool IsInternalChannel { get; set; }
        /// <summary>
        /// HasTypeMismatched sets this to true for an unconvertible mismatch; within this class it
        /// is set back to false only in the constructor.
        /// </summary>
        public bool HasErrors { get; set; }
        public bool HasWarnings { get; set; }

        public List<FieldRename> FieldRenames
        {
            get { return fieldRenames; }
            set { fieldRenames = value; } 
        }

        /// <summary>
        /// Holds the conversions needed between upstream and downstream field types, keyed by
        /// downstream field name. RebuildFieldTypeChangeList replaces the whole list, and
        /// UpdateFieldTypeChangedList edits it in place.
        /// </summary>
        private List<FieldTypeChange> fieldTypeChanges = new List<FieldTypeChange>();

        public List<FieldTypeChange> FieldTypeChanges
        {
            get { return fieldTypeChanges; }
            set { fieldTypeChanges = value; }
        }

        private static readonly ILog log = LogManager.GetLogger(typeof(Channel));
        /// <summary>
        /// The model holds a ChannelFieldHelper built around this channel. NewField and
        /// HasTypeMismatched read the model's UpStreamFields and DownStreamFields, and
        /// ClearFieldCache resets them.
        /// </summary>
        private readonly ChannelNodeModel model;
        private readonly ChannelNodeView view;
        private IEventMediator eventMediator;
        private string id = string.Empty;
        /// <summary>
        /// Assigning these fields directly skips the back-reference updates on the ports that
        /// SetFromPort and SetToPort perform.
        /// </summary>
        protected IDataflowPort fromPort;
        protected IDataflowPort toPort;


        ///<summary>Initializes a new instance of the Channel class with default values.</summary>
        public Channel() : this(Guid.NewGuid().ToString())
        {
        }

        ///<summary>Initilizes a new instance of the Channel class with the ID supplied
        ///<param name="newID">Key of this channel</param></summary>
        public Channel(string newID)
        {
            HasErrors = false;
            HasWarnings = false;
            // Both a null ID and an empty ID are rejected with ArgumentNullException, so id is
            // never left empty after construction.
            if (string.IsNullOrEmpty(newID))
            {
                throw new ArgumentNullException("newID");
            }
            id = newID;
            model = new ChannelNodeModel(this) { ChannelFieldHelper = new ChannelFieldHelper(this) };
            view = new ChannelNodeView();
        }


        /// <summary>
        /// Represents the mediator that will handle any application events that need to be fired.
        /// </summary>
        public IEventMediator EventMediator
        {
            set
            {
                eventMediator = value;
                // The view's mediator is kept in step with the channel's, so any later assignment,
                // including null, replaces both.
                view.EventMediator = eventMediator;
            }
            get { return eventMediator; }
        }

        /// <summary>
        /// ID represents the unique key of the channel
        /// </summary>
        public string ID
        {
            get { return id; }
        }

        /// <summary>
        /// FromPort represents the port that this channel is originating from, aka UP Stream node
        /// </summary>
        public IDataflowPort FromPort
        {
            get { return fromPort; }
            set { SetFromPort(value); }
        }

        /// <summary>
        /// ToPort represents the end of the channel, aka the Down Stream node
        /// </summary>
        public IDataflowPort ToPort
        {
            get { return toPort; }
            set { SetToPort(value); }
        }



        /// <summary>
        /// GetOtherPort gets the port that is NOT the port supplied.
        /// This is a handy method for one to get the other end of the channel
        /// without knowing which end connect to the port.
        /// </summary>
        /// <param name="port"></param>
        /// <returns></returns>
        public IDataflowPort GetOtherPort(IDataflowPort port)
        {
            // Ends are compared by reference. Passing fromPort returns toPort, and passing toPort
            // returns fromPort. If both ends are the same port, that port comes back. A null
            // argument passes the check when either end is null.
            if (port != fromPort && port != toPort)
            {
                throw new ArgumentException(Resources.MayBeUsedWithPortChannelException, "port");
            }

            IDataflowPort other = fromPort;
            if (port == fromPort)
            {
                other = toPort;
            }

            return other;
        }

        ///<summary>Regenerates the key by creating a new GUID and using this in place of the old key</summary>
        public void RegenerateID()
        {
            string oldID = id;
            // Only the channel's key changes; the old value is kept just for the debug message.
            id = Guid.NewGuid().ToString();
            log.Debug(String.Format("Changed id from {0} to {1}", oldID, id));
        }

        ///<summary>Fires an event to the EventMediator to bring up the view of the channel</summary>
        public void ShowView()
        {
            log.Debug("ShowNodeView");
            // When no mediator is set, FireEvent drops the event without raising an error.
            FireEvent(new ShowNodeViewEvent(this));
        }

        #region IViewable Members

        /// <summary>Provides access to the model, part of the IViewable interface</summary>
        public IModel Model
        {
            get { return model; }
        }

        /// <summary>Provides access to the view, part of the IViewable interface</summary>
        public IView View
        {
            get { return view; }
        }

        /// <summary>
        /// The display name of the channel; assigning a value has no effect.
        /// </summary>
        public string Name
        {
            get
            {
                // The name is always the FieldTransform resource text, whatever was last assigned.
                return Resources.FieldTransform;
            }

            set
            {
                
            }
        }

        #endregion

        /// <summary>
        /// FireEvent broadcasts the Event to all wanting to used them
        /// </summary>
        /// <param name="applicationEvent"></param>
        private void FireEvent(IApplicationEvent applicationEvent)
        {
            if (eventMediator != null)
            {
                eventMediator.FireEvent(applicationEvent);
            }
        }

        /// <summary>
        /// SetFromPort chooses the proper way to setup the UP Stream side of the channel.
        /// This depends on whether the port being set is a sub-flow port or a normal port
        /// </summary>
        /// <param name="port"></param>
        private void SetFromPort(IDataflowPort port)
        {
            log.Debug("SetFromPort");
            // The old end is detached before the new port is stored, so a port being replaced no
            // longer points at this channel. The slot that is cleared follows the same
            // sub-flow/internal rule used when attaching.
            if (fromPort != null)
            {
                DataflowSubGraphPort subFlowPort = fromPort as DataflowSubGraphPort;
                if (subFlowPort != null && IsInternalChannel)
                {
                    subFlowPort.InternalChannel = null;
                }
                else
                {
                    fromPort.Channel = null;
                }
            }

            fromPort = port;

            if (fromPort != null)
            {
                DataflowSubGraphPort subFlowPort = port as DataflowSubGraphPort;
                if (subFlowPort != null && IsInternalChannel)
                {
                    // An internal channel on a sub-flow port sets only InternalChannel and leaves
                    // that port's Channel as it was; any other case sets Channel.
                    subFlowPort.InternalChannel = this;
                }
                else
                {
                    fromPort.Channel = this;
                }
            }
        }

        /// <summary>
        /// SetToPort chooses the proper way to setup the down stream side of the channel.
        /// This depends on whether the port being set is a sub-flow port or a normal port
        /// </summary>
        /// <param name="port"></param>
        private void SetToPort(IDataflowPort port)
        {
            log.Debug("SetToPort");
            // Mirrors SetFromPort for the downstream end. Reassigning the same port detaches it
            // and then attaches it again.
            if (toPort != null)
            {
                DataflowSubGraphPort subFlowPort = toPort as DataflowSubGraphPort;
                if (subFlowPort != null && IsInternalChannel)
                {
                    subFlowPort.InternalChannel = null;
                }
                else
                {
                    toPort.Channel = null;
                }
            }
            toPort = port;

            if (toPort != null)
            {
                DataflowSubGraphPort subFlowPort = port as DataflowSubGraphPort;
                if (subFlowPort != null && IsInternalChannel)
                {
                    subFlowPort.InternalChannel = this;
                }
                else
                {
                    toPort.Channel = this;
                }
            }
        }

        public bool IsFieldRenamed(string fieldName)
        {
            bool isRenamed = false;
            // A field counts as renamed only if it is some rename's OriginalName and no rename's
            // NewName. With renames A→B and B→C, "A" is renamed, "B" is not because it is also a
            // target, and "C" is not.
            if (fieldRenames.Find(rename => rename.OriginalName == fieldName) != null &&
                fieldRenames.Find(rename => rename.NewName == fieldName) == null)
            {
                isRenamed = true;
            }
            return isRenamed;
        }

        public string NewFieldName(string fieldName)
        {
            // An empty string means no rename exists; NewField relies on this to fall back to the
            // original name.
            string newName = string.Empty;
            FieldRename rename = fieldRenames.Find(r => r.OriginalName == fieldName);
            if (rename != null)
            {
                newName = rename.NewName;
            }
            return newName;
        }

        public bool IsFieldTypeChanged(string fieldName)
        {
            bool isTypeChanged = false;
            if (fieldTypeChanges.Find(typeChange => typeChange.FieldName == fieldName) != null)
            {
                isTypeChanged = true;
            }
            return isTypeChanged;
        }

        public IField NewField(string fieldName)
        {
            IField newField;
            List<IField> downStreamFields = model.DownStreamFields;
            // The name is resolved through renames before the downstream lookup. With rename A→B,
            // NewField("A") returns the downstream field B. A name without a rename is matched as
            // is, and null is returned when nothing matches.
            string newName = NewFieldName(fieldName);
            if (!string.IsNullOrEmpty(newName))
            {
                newField = downStreamFields.Find(downStreamField => downStreamField.Name == newName);
            }
            else
            {
                newField = downStreamFields.Find(downStreamField => downStreamField.Name == fieldName);
            }
            return newField;
        }

        /// <summary>
        /// Each downstream field is traced back to its upstream source through FindFieldRename. If
        /// the types neither match nor convert, an error is added and HasErrors is set. A rename
        /// whose original field is missing upstream adds an error but leaves HasErrors unchanged. A
        /// downstream field with no rename and no upstream counterpart is skipped.
        /// </summary>
        public List<string> HasTypeMismatched()
        {
            List<string> errors = new List<string>();
            List<IField> upStreamFields = model.UpStreamFields;
            List<IField> downStreamFields = model.DownStreamFields;
            foreach (IField downStreamField in downStreamFields)
            {
                string originalFieldName = downStreamField.Name;
                FieldRename rename = FindFieldRename(downStreamField.Name);
                if (rename != null)
                {
                    originalFieldName = rename.OriginalName;
                }
                IField originalField = upStreamFields.Find(upStreamField => upStreamField.Name == originalFieldName);
                if (originalField != null)
                {
                    if (
                        !FieldHelper.IsTypeMatched(originalField.FieldType, downStreamField.FieldType,
                            FieldHelper.GetTypeName(downStreamField.FieldType)) &&
                        !FieldHelper.IsTypeConvertable(originalField.FieldType, downStreamField.FieldType))
                    {
                        HasErrors = true;
                        errors.Add(String.Format(Resources.FieldTypeMismatchError, downStreamField.Name));
                    }
                }
                else if (rename != null)
                {
                    errors.Add(String.Format(Resources.FieldRenameInvalidError, rename.OriginalName));
                }
            }

            // This check also rebuilds FieldTypeChanges, so each call refreshes the conversion
            // list as a side effect.
            RebuildFieldTypeChangeList(upStreamFields, downStreamFields);

            return errors;
        }

        private void RebuildFieldTypeChangeList(List<IField> upStreamFields, List<IField> downStreamFields)
        {
            // Only fields whose types differ but can be converted get an entry; matched and
            // unconvertible fields drop out. An existing entry with the same name, FromType and
            // ToType is reused rather than recreated.
            List<FieldTypeChange> newFieldTypeChanges = new List<FieldTypeChange>();

            foreach (IField field in downStreamFields)
            {
                string fieldName = GetOriginalFieldName(field);
                IField originalField = upStreamFields.Find(upStreamField => upStreamField.Name == fieldName);

                if (originalField != null && !FieldHelper.IsTypeMatched(originalField.FieldType, field.FieldType, FieldHelper.GetTypeName(field.FieldType)))
                {
                    if (FieldHelper.IsTypeConvertable(originalField.FieldType, field.FieldType))
                    {
                        var fromType = FieldHelper.GetTypeName(originalField.FieldType);
                        var toType = FieldHelper.GetTypeName(field.FieldType);
                        var fieldTypeChange = fieldTypeChanges.FirstOrDefault(t => t.FieldName == field.Name && t.FromType == fromType && t.ToType == toType) ?? new FieldTypeChange()
                        {
                            FieldName = field.Name,
                            FromType = fromType,
                            ToType = toType
                        };

                        newFieldTypeChanges.Add(fieldTypeChange);
                    }
                }
            }
            // The list reference is replaced, so a list obtained earlier from FieldTypeChanges no
            // longer reflects the channel.
            fieldTypeChanges = newFieldTypeChanges;
        }
        private string GetOriginalFieldName(IField field)
        {
            // The lookup goes by NewName, so a downstream field maps back to its upstream name; an
            // unrenamed field keeps its own name.
            var rename = FindFieldRename(field.Name);
            if (rename != null)
            {
                return rename.OriginalName;
            }
            return field.Name;
        }

        public FieldRename FindFieldRename(string newName)
        {
            return fieldRenames.Find(f => f.NewName == newName);
        }

        public void ClearFieldCache()
        {
            model.ClearFieldsCache();
        }

        public void OnFieldChanged(FieldChangedEventArgs e)
        {
            // Only an event for ToPort's ID is treated as downstream; any other port ID is handled
            // as an upstream change.
            if (e.PortId == ToPort.ID)
            {
                ToPortFieldChanged(e);
            }
            else
            {
                FromPortFieldChanged(e);
            }
        }

        /// <summary>
        /// A null argument leaves that flag unspecified in the UpdateLinkStatusEvent, so callers
        /// pass only the flags they have computed.
        /// </summary>
        public void SetStatus(bool? hasError = null, bool? hasWarning = null, bool? hasConversion = null,
            bool? hasMapping = null)
        {
            eventMediator.FireEvent(new UpdateLinkStatusEvent(this) 
                { HasMapping = hasMapping, HasConversion = hasConversion, HasError = hasError, HasWarning = hasWarning });
        }

        private void ToPortFieldChanged(FieldChangedEventArgs e)
        {
            // For an added or retyped downstream field, the upstream output is looked up by its
            // original name, so a renamed field is compared against the upstream field it came
            // from.
            var isFieldChanged = e.ChangeType.IsFieldTypeChange() || e.ChangeType.IsAdd();

            if (isFieldChanged)
            {
                foreach (var field in e.Fields)
                {
                    var upStreamOutputField = FromPort.DataflowNode.GetOutputField(FromPort.ID, GetOriginalFieldName(field.Updated));
                    UpdateFieldTypeChangedList(upStreamOutputField, field.Updated, field.Updated.Name);
                }
            }

            // For a deletion both fields are passed as null, which only removes the entry stored
            // under the original name.
            var isFieldDeleted = e.ChangeType.IsDelete();
            if (isFieldDeleted)
            {
                foreach (var field in e.Fields)
                {
                    UpdateFieldTypeChangedList(null, null, field.Original.Name);
                }
            }

            // Status is sent only when an add, type change or delete was handled and Fields is
            // non-empty. hasConversion is read before HasTypeMismatched rebuilds the list on the
            // next line.
            if ((isFieldChanged || isFieldDeleted) && e.Fields != null && e.Fields.Count > 0)
            {
                var hasConversion = FieldTypeChanges != null && FieldTypeChanges.Count > 0;
                var hasTypeMismatched = HasTypeMismatched().Count > 0;
                var hasRename = FieldRenames.Count > 0;
                SetStatus(hasError: hasTypeMismatched, hasConversion: hasConversion, hasMapping: hasRename);
            }
        }
        private void FromPortFieldChanged(FieldChangedEventArgs e)
        {
            if (e.ChangeType.IsFieldTypeChange() || e.ChangeType.IsAdd() || e.ChangeType.IsDelete())
            {
                var hasError = false;
                var hasConversion = false;
                var hasRename = false;
                var hasDelete = false;

                var newChangeInfo = new List<ChangeInfo<IField>>();
                foreach (var field in e.Fields)
                {
                    // For a deletion the name comes from Original, otherwise from Updated. The
                    // same name is used to find the downstream input field.
                    string fieldName = e.ChangeType.IsDelete() ? field.Original.Name : field.Updated.Name;
                    var downStreamField = ToPort.DataflowNode.GetInputField(ToPort.ID, fieldName);

                    // If either field is null, the existing entry for fieldName is only removed
                    // and nothing is added.
                    UpdateFieldTypeChangedList(field.Updated, downStreamField, fieldName);

                    // A field is forwarded when the downstream node has no matching input, or when
                    // the change is an add or delete. A type change on a field that already exists
                    // downstream is kept on this channel and not forwarded.
                    if (downStreamField == null)
                    {
                        newChangeInfo.Add(field);
                    }
                    else if (e.ChangeType.IsAdd() || e.ChangeType.IsDelete())
                    {
                        newChangeInfo.Add(field);
                    }

                    // A warning is raised only when a deleted upstream field still has a
                    // downstream input field.
                    if (!hasDelete && downStreamField != null && e.ChangeType.IsDelete())
                    {
                        hasDelete = true;
                    }

                    if (!hasConversion && FieldTypeChanges != null && FieldTypeChanges.Count > 0)
                    {
                        hasConversion = true;
                    }

                    // HasTypeMismatched runs on each iteration until an error is found, and every
                    // run rebuilds FieldTypeChanges.
                    if (!hasError && HasTypeMismatched().Count > 0)
                    {
                        hasError = true;
                    }

                    if (!hasRename && FieldRenames.Count > 0)
                    {
                        hasRename = true;
                    }
                }

                if (e.Fields.Count > 0)
                {
                    SetStatus(hasError: hasError, hasWarning: hasDelete, hasConversion: hasConversion, hasMapping: hasRename);
                }

                if (newChangeInfo.Count > 0)
                {
                    // The same event args object is retargeted to ToPort and its Fields list is
                    // replaced, so the caller sees these changes after this method returns.
                    e.PortId = ToPort.ID;
                    e.PortName = ToPort.Name;
                    e.Fields = newChangeInfo;
                    ToPort.DataflowNode.OnFieldChanged(e);
                }
            }
        }

        private void UpdateFieldTypeChangedList(IField fromField, IField toField, string fieldName)
        {
            // Every entry for fieldName is removed first, so each call leaves at most one entry
            // for the field.
            fieldTypeChanges.RemoveAll(f =>  f.FieldName == fieldName);

            if (fromField == null || toField == null)
            {
                return;
            }

            if (!FieldHelper.IsTypeMatched(fromField.FieldType, toField.FieldType,
                FieldHelper.GetTypeName(toField.FieldType)))
            {
                if (FieldHelper.IsTypeConvertable(fromField.FieldType, toField.FieldType))
                {
                    fieldTypeChanges.Add(new FieldTypeChange()
                    {
                        FieldName = toField.Name,
                        FromType = FieldHelper.GetTypeName(fromField.FieldType),
                        ToType = FieldHelper.GetTypeName(toField.FieldType)
                    });
                }
                else
                {
                    // An unconvertible mismatch fires an error status at once and adds no
                    // conversion entry.
                    SetStatus(hasError: true);
                }
            }
        }


    }
}
