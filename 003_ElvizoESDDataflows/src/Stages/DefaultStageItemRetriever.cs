using System;

using log4net;

using Elvizo.ESD.SAL.DataTypes;

namespace Elvizo.ESD.Dataflows.Stages
{
    /// <summary>
    /// Makes one console item for each stage descriptor the server offers: the default stage
    /// model (with settings where the stage kind has them), the generic options view and a painter
    /// of its own, as <see cref="StageInfoHelper"/> makes them.
    /// </summary>
    public class DefaultStageItemRetriever : IStageItemRetriever
    {
        /// <summary>
        /// One logger shared by all instances of this retriever.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(typeof(DefaultStageItemRetriever));

        private readonly IStageDescriptorRetriever descriptorRetriever;

        public DefaultStageItemRetriever(IStageDescriptorRetriever descriptorRetriever)
        {
            if (descriptorRetriever == null)
            {
                throw new ArgumentNullException("descriptorRetriever");
            }
            this.descriptorRetriever = descriptorRetriever;
        }

        /// <summary>
        /// Makes the console items and registers their painter definitions.
        /// </summary>
        public StageInfoHelper StageInfoHelper { get; set; }

        public StageConsoleItemCollection GetStageItems()
        {
            log.Debug("Building stage console items from the stage descriptors");
            StageConsoleItemCollection items = new StageConsoleItemCollection();
            StageDescriptorCollection descriptors = descriptorRetriever.GetStageDescriptors();
            if (descriptors != null)
            {
                foreach (StageDescriptor descriptor in descriptors)
                {
                    ConsoleItem item = StageInfoHelper.CreateEmptyStageConsoleItem(descriptor.name);
                    item.DescriptorName = descriptor.name;
                    if (descriptor.hasSettings)
                    {
                        item.ModelDefinition = "DefaultSettingsStageModel";
                    }
                    items.Add(item);
                }
            }
            return items;
        }
    }
}
