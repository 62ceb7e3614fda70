using System;

namespace Elvizo.ESD.SAL.DataTypes
{
    /// <summary>
    /// Stands for a stage descriptor the server no longer has, so that a flow holding such a stage still opens.
    /// </summary>
    [Serializable]
    public class EmptyStageDescriptor : StageDescriptor
    {
        /// <summary>
        /// Creates an empty descriptor.
        /// </summary>
        public EmptyStageDescriptor()
        {
            stageInterface = new StageInterface
            {
                inputPorts = new PortSpecificationCollection(),
                outputPorts = new PortSpecificationCollection(),
                options = new OptionCollection()
            };
            optionValues = new DefinitionPropertyCollection();
        }

        /// <summary>
        /// Creates an empty descriptor with the name and type of the given one.
        /// </summary>
        public EmptyStageDescriptor(StageDescriptor descriptor)
            : this()
        {
            if (descriptor != null)
            {
                name = descriptor.name;
                typeName = descriptor.typeName;
                version = descriptor.version;
            }
        }

        /// <summary>
        /// Creates an empty descriptor for a stage of a stored dataflow whose descriptor is missing.
        /// </summary>
        public EmptyStageDescriptor(string stageName, StageDefinition stageDefinition)
            : this()
        {
            name = stageName;
            typeName = stageName;
            if (stageDefinition != null && stageDefinition.stageVersion != null)
            {
                version = new StageVersion { version = stageDefinition.stageVersion };
            }
        }
    }
}
