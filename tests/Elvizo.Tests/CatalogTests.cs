/*
 * Composes the program and checks that startup has filled the stage and report catalogs and that
 * the toolbox's stages group shows, by name, exactly the catalog stages marked for the palette.
 */
using System.Linq;
using System.Windows.Forms;

using Xunit;

using Elvizo.ESD.ApplicationShell;
using Elvizo.ESD.Dataflows.Reports;
using Elvizo.ESD.Dataflows.Stages;

namespace Elvizo.Tests
{
    /// <summary>
    /// OT4: the startup tasks fill the stage and report catalogs from the server, and the toolbox
    /// lists them.
    /// </summary>
    public class CatalogTests
    {
        [Fact]
        public void OT4_StartupFillsTheCatalogsAndTheToolboxListsTheStages()
        {
            Composition composition = Start.Compose();

            StageInfoMap stages = composition.Get<StageInfoMap>("StageInfoMap");
            Assert.Contains("Read From File", stages.Keys.Cast<string>());
            // The catalog entry's console item names the model definition used to build the
            // stage's model.
            Assert.Equal("DefaultSettingsStageModel", stages["Read From File"].ConsoleItem.ModelDefinition);
            // Besides the catalog entry, the composition holds an object registered under "Empty"
            // followed by the stage name.
            Assert.NotNull(composition.Get<object>("EmptyRead From File"));
            Assert.NotEmpty(composition.Get<ReportInfoMap>("ReportInfoMap").Keys);

            TreeNode listed = composition.Toolbox.Tree.Nodes[ToolboxControl.StagesGroup];
            // Both sides are sorted by name, so order is ignored, but a missing palette stage, a
            // listed non-palette stage or a duplicate fails.
            Assert.Equal(stages.Values.Cast<StageInfo>().Where(info => info.PaletteItem).Select(info => info.Name).OrderBy(name => name),
                listed.Nodes.Cast<TreeNode>().Select(node => node.Text).OrderBy(name => name));
        }
    }
}
