/*
 * Takes a snapshot of a dataflow node's fields, one list per input and output port, when it is
 * constructed. A later call to SendChannelNotifications reads the fields again and compares them
 * with that snapshot. For each port with a channel it raises field-changed events for removed,
 * added and modified fields, matching fields by name. The notifier must therefore be built before
 * the node is edited and called afterwards.
 */
using System.Collections.Generic;
using System.Linq;
using Elvizo.ESD.ClientInterfaces;
using Elvizo.ESD.Dataflows.Stages;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces;

namespace Elvizo.ESD.Common.Applications.Dataflows.Editing
{
    public class FieldChangedNotifier
    {
        public FieldChangedNotifier(IDataflowNode node)
        {
            // With a null node every field stays null, and SendChannelNotifications returns at
            // once.
            if (node == null)
            {
                return;
            }

            this.node = node;

            // These snapshots are the fixed baseline that every later call compares against.
            originalInputs = GetFieldsPerPort(node.InputPorts, node.GetInputFields);
            originalOutputs = GetFieldsPerPort(node.OutputPorts, node.GetOutputFields);
        }

        private void ClearStageFieldCache()
        {
            // Only Stage nodes have their field lists cleared before they are read again; other
            // node kinds are queried as they are.
            var stage = node as Stage;

            if (stage != null)
            {
                stage.ClearInputOutputFields();
            }
        }

        /// <summary>
        /// Reads the node's fields again and tells the channels of its ports what changed since
        /// construction.
        /// </summary>
        public void SendChannelNotifications()
        {
            // A notifier made for no node has nothing to compare.
            if (node == null)
            {
                return;
            }

            // The clear comes before both reads so that the updated lists are fetched after the
            // reset.
            ClearStageFieldCache();
            updatedInputs = GetFieldsPerPort(node.InputPorts, node.GetInputFields);
            updatedOutputs = GetFieldsPerPort(node.OutputPorts, node.GetOutputFields);

            SendChannelNotifications(originalInputs, updatedInputs);
            SendChannelNotifications(originalOutputs, updatedOutputs);
        }

        private static void SendChannelNotifications(IDictionary<IDataflowPort, IList<IField>> original, IDictionary<IDataflowPort, IList<IField>> updated)
        {
            foreach (var port in updated.Keys)
            {
                // A port with no channel has nothing to notify and is skipped.
                if (port.Channel == null)
                {
                    continue;
                }

                // A null list is treated as empty so the set operations below can enumerate it.
                var originalFields = original[port] ?? new IField[] { };
                var updatedFields = updated[port] ?? new IField[] { };

                // Events go out in the order removed, added, modified. The removed and added
                // events are raised even when their lists are empty, so each channel gets at least
                // two events per port per call.
                SendFieldDeletedNotifications(originalFields, updatedFields, port);
                SendFieldAddedNotifications(originalFields, updatedFields, port);
                SendFieldModifiedNotifications(originalFields, updatedFields, port);
            }
        }


        public static void SendFieldDeletedNotifications(IList<IField> originalFields, IList<IField> updatedFields, IDataflowPort port)
        {
            // Fields named in the original list but not in the updated one count as removed. Each
            // ChangeInfo carries only Original.
            var removedFields = originalFields.Except(updatedFields, fieldNameComparer)
                .Select(f => new ChangeInfo<IField> { Original = f }).ToList();

            port.Channel.OnFieldChanged(new FieldChangedEventArgs
                {
                    PortId = port.ID,
                    PortName = port.Name,
                    ChangeType = FieldChangeType.Removed,
                    Fields = removedFields
                });
        }

        public static void SendFieldAddedNotifications(IList<IField> originalFields, IList<IField> updatedFields, IDataflowPort port)
        {
            // Fields named only in the updated list count as added. Each ChangeInfo carries only
            // Updated.
            var addedFields = updatedFields.Except(originalFields, fieldNameComparer)
                .Select(f => new ChangeInfo<IField> { Updated = f }).ToList();

            port.Channel.OnFieldChanged(new FieldChangedEventArgs
                {
                    PortId = port.ID,
                    PortName = port.Name,
                    ChangeType = FieldChangeType.Added,
                    Fields = addedFields
                });
        }

        public static void SendFieldModifiedNotifications(IList<IField> originalFields, IList<IField> updatedFields, IDataflowPort port)
        {
            // Which original fields count as modified depends on fieldChangedComparer. Each one is
            // paired with the updated field of the same name.
            var sameFieldsButDifferentProperties = originalFields.Intersect(updatedFields, fieldChangedComparer);

            foreach (var originalField in sameFieldsButDifferentProperties)
            {
                var fieldName = originalField.Name;
                // Exactly one updated field must have this name, otherwise Single throws
                // InvalidOperationException.
                var updatedField = updatedFields.Single(f => f.Name == fieldName);

                // One event is raised per modified field, with flags from
                // FieldChangeTypeFactory.Create. For example, a pair that differs only in Type
                // gets just the Type flag.
                port.Channel.OnFieldChanged(new FieldChangedEventArgs
                {
                    PortId = port.ID,
                    PortName = port.Name,
                    ChangeType = FieldChangeTypeFactory.Create(originalField, updatedField),
                    Fields = new[] { new ChangeInfo<IField> { Original = originalField, Updated = updatedField } }
                });
            }
        }

        private static readonly FieldNameComparer fieldNameComparer = new FieldNameComparer();
        private static readonly FieldChangedComparer fieldChangedComparer = new FieldChangedComparer();
        private readonly IDataflowNode node;
        private readonly IDictionary<IDataflowPort, IList<IField>> originalInputs;
        private readonly IDictionary<IDataflowPort, IList<IField>> originalOutputs;
        /// <summary>
        /// Unlike the originals, these are replaced on every call to SendChannelNotifications.
        /// </summary>
        private IDictionary<IDataflowPort, IList<IField>> updatedInputs;
        private IDictionary<IDataflowPort, IList<IField>> updatedOutputs;

        /// <summary>
        /// Calls the node's getter with each port's ID and copies the result into a list. Cast
        /// throws if an element is not an IField, and Add throws if a port appears twice.
        /// </summary>
        private IDictionary<IDataflowPort, IList<IField>> GetFieldsPerPort(IEnumerable<IDataflowPort> ports,
            System.Func<string, System.Collections.IList> fieldRetreivalFunc)
        {
            var portFields = new Dictionary<IDataflowPort, IList<IField>>();

            foreach (var port in ports)
            {
                var fields = fieldRetreivalFunc(port.ID);
                portFields.Add(port, fields.Cast<IField>().ToList());
            }

            return portFields;
        }
    }
}
