using System;
using System.Collections;

using log4net;

using Elvizo.ESD.ClientInterfaces;
using Elvizo.ESD.Options;
using Elvizo.ESD.SAL.DataTypes;

namespace Elvizo.ESD.Dataflows.Stages.Models
{
    /// <summary>
    /// The model of a stage the server describes by its options alone (console item model
    /// "DefaultStageModel"): it holds the option values and runtime settings, and its ports carry
    /// the fields their specifications declare.
    /// </summary>
    [Serializable]
    public class DefaultStageModel : IStageOptionsModel, IOptionModel
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(DefaultStageModel));

        private readonly string id = Guid.NewGuid().ToString();

        public DefaultStageModel()
        {
            OptionValues = new Hashtable();
            InitialOptionValues = new Hashtable();
            OptionMetadata = new FieldDefinitionCollection();
        }

        public string ID
        {
            get { return id; }
        }

        public IDataflowNode DataflowNode { get; set; }

        public Hashtable OptionValues { get; set; }

        public Hashtable InitialOptionValues { get; set; }

        public FieldDefinitionCollection OptionMetadata { get; set; }

        public bool IsGlobalOptionsOverriden { get; set; }

        public int NumberOfRuntimeInstances { get; set; }

        public int BatchSize { get; set; }

        public bool Distributed { get; set; }

        public string GroupFieldName { get; set; }

        public bool IsDistributable { get; set; }

        public void Initialize()
        {
            log.DebugFormat("Initialized model {0}", id);
        }

        public void Shutdown()
        {
            DataflowNode = null;
        }

        /// <summary>
        /// The port keeps the fields its specification declares.
        /// </summary>
        public IList GetInputMetadata(string portID, IList currentFields)
        {
            return currentFields;
        }

        /// <summary>
        /// The port keeps the fields its specification declares.
        /// </summary>
        public IList GetOutputMetadata(string portID, IList currentFields)
        {
            return currentFields;
        }

        public void OnChannelConnected(bool isInput, int portIndex)
        {
        }

        public void OnChannelDisconnected(bool isInput, int portIndex)
        {
        }

        public void OnFieldChanged(FieldChangedEventArgs e)
        {
        }
    }
}
