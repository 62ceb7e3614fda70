/*
 * Keeps a lookup table from channel id to ChannelDefinition and checks the key on every call.
 */
using System;
using System.Collections;
using Elvizo.ESD.SAL.DataTypes;

namespace Elvizo.ESD.Dataflows.Conversion.Converters
{
    public class ConverterContext
    {
        #region members

        private Hashtable channelTable;

        #endregion

        #region constructors

        public ConverterContext()
        {
            channelTable = new Hashtable();
        }

        #endregion

        #region methods

        public void ClearChannelTable()
        {
            channelTable.Clear();
        }

        /// <summary>
        /// Empty ids are rejected with ArgumentNullException just like null; an existing id is
        /// overwritten, so the last definition added wins.
        /// </summary>
        public void AddToChannelTable(string id, ChannelDefinition channelDef)
        {
            if(id == null || id == string.Empty)
            {
                throw new ArgumentNullException("id");
            }

            if(channelDef == null)
            {
                throw new ArgumentNullException("channelDef");
            }

            channelTable[id] = channelDef;
        }

        public bool IsInChannelMap(string id)
        {
            if(id == null || id == string.Empty)
            {
                throw new ArgumentNullException("id");
            }

            return channelTable.ContainsKey(id);
        }

        /// <summary>
        /// Throws InvalidOperationException when the id is absent, so callers should check
        /// IsInChannelMap first; the stored value is returned cast to ChannelDefinition.
        /// </summary>
        public ChannelDefinition GetFromChannelMap(string id)
        {
            if(id == null || id == string.Empty)
            {
                throw new ArgumentNullException("id");
            }

            if(!channelTable.Contains(id))
            {
                throw new InvalidOperationException("That ID isn't in the channel map!");
            }

            return channelTable[id] as ChannelDefinition;
        }

        #endregion
    }
}
