/*
 * Editing model for one channel. It reads upstream and downstream fields through a
 * ChannelFieldHelper and builds editable rename and type-change lists from them and the channel's
 * stored settings. Initialize fills those lists, so the helper should be set before it runs;
 * without a helper both field lists are empty. Save writes the renames, type changes and status
 * flags back to the channel. Shutdown clears the lists and drops the channel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Base;
using Elvizo.ESD.Managers.Models;

namespace Elvizo.ESD.Dataflows.Channels {

    [Serializable()]
    public class ChannelNodeModel : IModel {
        private readonly string id = string.Empty;
        private Channel channel;
        private ChannelFieldHelper channelFieldHelper;
        private List<IField> upStreamFieldsList;
        private List<IField> downStreamFieldsList;
        /// <summary>
        /// Guards UpStreamFields against re-entry while the helper is computing fields. A nested
        /// read gets the list under construction instead of recursing.
        /// </summary>
        private bool gettingUpstreamsFields;

        #region IModel Members
        public bool HasErrors { get; set; }
        public bool HasWarnings { get; set; }

        public string ID {
            get { return id; }
        }

        public void Initialize() {
            LoadRenames();
            LoadTypeChanges();
        }

        public void Shutdown() {
            if (RenameList != null) {
                RenameList.Clear();
            }
            if (TypeChangeList != null) {
                TypeChangeList.Clear();
            }
            ClearFieldsCache();
            channel = null;
        }
        #endregion

        /// <summary>
        /// Error and warning flags are copied from the channel, which is dereferenced here and must
        /// not be null.
        /// </summary>
        public ChannelNodeModel( Channel channel ) {
            id = Guid.NewGuid().ToString();
            this.channel = channel;

            HasErrors = channel.HasErrors;
            HasWarnings = channel.HasWarnings;
        }

        public ChannelFieldHelper ChannelFieldHelper { set { channelFieldHelper = value; } }

        /// <summary>
        /// The list is rebuilt on every read. The stored list is handed out only to a re-entrant
        /// call during that rebuild.
        /// </summary>
        public List<IField> UpStreamFields {
            get {
                if (gettingUpstreamsFields) {
                    return upStreamFieldsList;
                }

                gettingUpstreamsFields = true;
                upStreamFieldsList = new List<IField>();
                if (channelFieldHelper != null) {
                    IField[] fields = channelFieldHelper.GetUpStreamFields();
                    if (fields != null) {
                        upStreamFieldsList.AddRange(fields);
                    }
                }
                gettingUpstreamsFields = false;
                return upStreamFieldsList;
            }
        }

        /// <summary>
        /// Also rebuilt on every read, but without a re-entry guard.
        /// </summary>
        public List<IField> DownStreamFields {
            get {
                downStreamFieldsList = new List<IField>();
                if (channelFieldHelper != null) {
                    IField[] fields = channelFieldHelper.GetDownStreamFields();
                    if (fields != null) {
                        downStreamFieldsList.AddRange(fields);
                    }
                }
                return downStreamFieldsList;
            }
        }

        public List<FieldRename> RenameList { get; private set; }

        public List<FieldTypeChange> TypeChangeList { get; private set; }

        public void ClearFieldsCache() {
            upStreamFieldsList = null;
            downStreamFieldsList = null;
        }

        /// <summary>
        /// Passes all four optional flags to the channel, so it needs channel set, as it is until
        /// Shutdown.
        /// </summary>
        public void SetStatus(bool? hasError = null, bool? hasWarning = null, bool? hasConversion = null, bool? hasMapping = null) {

            channel.SetStatus(hasError, hasWarning, hasConversion, hasMapping);
        }

        /// <summary>
        /// Example: upstream {Id,Name}, downstream {Id,Title}. The first pass gives (Id,Id) and
        /// (null,Title), since field?.Name is null without a match. A stored rename (Name,Title)
        /// then sets the Title entry to (Name,Title). If a stored rename (Id,Key) exists, the final
        /// pass sets (Id,Id) to (null,Id) because Id is already mapped elsewhere.
        /// </summary>
        private void LoadRenames() {
            List<IField> upStreamFields = UpStreamFields;
            List<IField> downStreamFields = DownStreamFields;
            RenameList = new List<FieldRename>();
            foreach (IField downStreamField in downStreamFields) {
                IField field = upStreamFields.Find(originalField => originalField.Name == downStreamField.Name);
                RenameList.Add(new FieldRename( field?.Name, downStreamField.Name));
            }
            if (channel.FieldRenames != null) {
                foreach (FieldRename renameItem in channel.FieldRenames) {
                    FieldRename item = RenameList.Find(renameListItem => renameListItem.NewName == renameItem.NewName);
                    if (item != null) {
                        item.OriginalName = renameItem.OriginalName;
                    }
                }
                //One last pass to remove duplicate mappings
                foreach (FieldRename fieldRename in RenameList) {
                    if (fieldRename.OriginalName == fieldRename.NewName) {
                        if (channel.FieldRenames.Find(rename => rename.OriginalName == fieldRename.NewName) != null) {
                            //This is a duplicate entry, get rid of it.
                            fieldRename.OriginalName = null;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Starts from the channel's stored type changes, copied into a new list so edits stay
        /// local until Save.
        /// </summary>
        private void LoadTypeChanges() {
            TypeChangeList = new List<FieldTypeChange>( channel.FieldTypeChanges );
        }

        /// <summary>
        /// Only entries whose IsRename is true are kept, so identity entries such as (Id,Id) are
        /// dropped. The flags are derived from the counts: one rename and no type changes give
        /// hasMapping true and hasConversion false.
        /// </summary>
        public void Save() {
            channel.FieldRenames = new List<FieldRename>(RenameList.Where( f => f.IsRename ));
            channel.FieldTypeChanges = new List<FieldTypeChange>(TypeChangeList);
            channel.HasErrors = HasErrors;
            channel.HasWarnings = HasWarnings;
            this.SetStatus(hasError: HasErrors, hasWarning: HasWarnings, hasConversion: channel.FieldTypeChanges.Count > 0, hasMapping: channel.FieldRenames.Count > 0);
        }
    }

}
