using System.Collections;

using Elvizo.ESD.ClientInterfaces;
using Elvizo.ESD.Managers.Models;

namespace Elvizo.ESD.Dataflows.Stages.Models
{
    /// <summary>
    /// The model behind a stage or built-in node: it knows its node and answers for the fields
    /// of the node's ports.
    /// </summary>
    public interface IStageModel : IModel
    {
        /// <summary>
        /// The node this model belongs to.
        /// </summary>
        IDataflowNode DataflowNode { get; set; }

        /// <summary>
        /// The fields of an input port, given the fields the port has now.
        /// </summary>
        IList GetInputMetadata(string portID, IList currentFields);

        /// <summary>
        /// The fields of an output port, given the fields the port has now.
        /// </summary>
        IList GetOutputMetadata(string portID, IList currentFields);

        void OnChannelConnected(bool isInput, int portIndex);

        void OnChannelDisconnected(bool isInput, int portIndex);

        /// <summary>
        /// Called when fields upstream of the node were renamed, retyped, added or removed.
        /// </summary>
        void OnFieldChanged(FieldChangedEventArgs e);
    }
}
