/*
 * One mapping from an original field name to a new field name, stored on channels. IsRename tells
 * whether it is an actual rename.
 */
using System;

namespace Elvizo.ESD.Dataflows.Channels {
    [Serializable]
    public class FieldRename {
        private string newName = string.Empty;
        private string originalName = string.Empty;

        public FieldRename() {
        }

        public FieldRename( string originalName, string newName ) {
            this.originalName = originalName;
            this.newName = newName;
        }

        public string OriginalName {
            get { return this.originalName; }
            set { this.originalName = value; }
        }

        public string NewName {
            get { return this.newName; }
            set { this.newName = value; }
        }

        /// <summary>
        /// Example: ("Id","Key") is true, ("Id","Id") is false, and ("","Key") is false. Null is
        /// only compared with the empty string, so (null,"Key") is true.
        /// </summary>
        public bool IsRename {
            get { return (this.originalName != String.Empty && this.newName != String.Empty && this.originalName != this.newName); }
        }
    }
}
