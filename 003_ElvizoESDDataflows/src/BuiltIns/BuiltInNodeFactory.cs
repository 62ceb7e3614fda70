/*
 * Creates Input and Output nodes, each from fresh metadata built by the wrapped
 * BuiltInMetadataFactory with the matching direction flag. The id-taking overloads still build
 * metadata with a random GUID, which the node constructor then overwrites with the given id.
 */
using System;
using Elvizo.ESD.SAL.DataTypes;

namespace Elvizo.ESD.Dataflows.BuiltIns {

    public class BuiltInNodeFactory {
        private BuiltInMetadataFactory factory;

        /// <summary>
        /// A null factory is rejected at once; otherwise every create call would fail later with a
        /// NullReferenceException.
        /// </summary>
        public BuiltInNodeFactory(BuiltInMetadataFactory builtInMetadataFactory) {
            if (builtInMetadataFactory == null) {
                throw new ArgumentNullException("builtInMetadataFactory");
            }
            this.factory = builtInMetadataFactory;
        }

        public Input CreateInput() {
            return new Input(factory.CreateBuiltInMetadata(true));
        }

        public Input CreateInput(string id, string portID, PortSpecification portSpec) {
            return new Input(factory.CreateBuiltInMetadata(true), id, portID, portSpec);
        }

        public Output CreateOutput() {
            return new Output(factory.CreateBuiltInMetadata(false));
        }

        public Output CreateOutput(string id, string portID, PortSpecification portSpec) {
            return new Output(factory.CreateBuiltInMetadata(false), id, portID, portSpec);
        }
    }
}
