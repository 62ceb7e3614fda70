/*
 * Serializable record of a type change for a named field: source and target type names, a pattern
 * and a locale.
 */
using System;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Base;

namespace Elvizo.ESD.Dataflows.Channels {

    [Serializable]
    public class FieldTypeChange {
        public string FieldName { get; set; }

        public string FromType { get; set; }

        public string ToType { get; set; }

        public string Pattern { get; set; }

        public Locale Locale { get; set; }
    }
}
