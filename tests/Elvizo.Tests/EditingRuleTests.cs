/*
 * Tests the dataflow editing rules against a controller built from a real Composition. Toolbox
 * items are dropped through the canvas's own drop strategies, and links and renames are fired as
 * events on the composition's EventMediator. Results are read back from the controller's Dataflow
 * and its model-view association. xUnit makes a new instance per test, so each test gets a fresh
 * Composition and controller.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;

using Xunit;

using Elvizo.ESD.ApplicationShell;
using Elvizo.ESD.ClientInterfaces;
using Elvizo.ESD.Common.Applications.Dataflows.Editing;
using Elvizo.ESD.Common.Applications.Dataflows.Events;
using Elvizo.ESD.Common.Applications.Dataflows.NodeSpecs;
using Elvizo.ESD.Controls.Canvas.DragDrop;
using Elvizo.ESD.Controls.Canvas.Events;
using Elvizo.ESD.Controls.Canvas.Objects;
using Elvizo.ESD.Controls.Canvas.Objects.Descriptors;
using Elvizo.ESD.Dataflows;
using Elvizo.ESD.Dataflows.Stages;
using Elvizo.ESD.Managers.Views;

namespace Elvizo.Tests
{
    /// <summary>
    /// Rules of part 001 the dataflow editing jobs rest on (DE2-DE4): the controller's operator
    /// chain for drops and renames, and the link status. The controller comes from the program's composition, with its operators, canvas,
    /// stage catalog and server.
    /// </summary>
    [Collection("Rules")]
    public class EditingRuleTests
    {
        private readonly Composition composition = new Composition(Path.Combine(Path.GetTempPath(), "elvizo-rules"));
        private readonly DataflowController controller;
        private readonly Dataflow dataflow;

        public EditingRuleTests()
        {
            // The factory is looked up by its registration name, and the dataflow is read once for
            // all assertions.
            controller = composition.Get<DataflowControllerFactory>("DataflowControllerFactory").CreateDataflowController();
            dataflow = controller.Dataflow;
        }

        #region Drops (DE2)

        [Fact]
        public void DroppedStageJoinsTheFlowUnderAUniqueLabel()
        {
            CanvasNode first = Drop(controller, new StageSpec("Read From File"));
            // Dropping the same stage twice gives two nodes. The first node's label is its stage's
            // name, and its first canvas port maps to the stage's first output port. The second
            // node gets a different label that the naming manager already knows.
            CanvasNode second = Drop(controller, new StageSpec("Read From File"));

            Stage stage = Assert.IsType<Stage>(controller.ModelViewAssociation.GetAssociatedModelObject(first));
            Assert.Same(stage.OutputPorts[0], controller.ModelViewAssociation.GetAssociatedModelObject(first.OutputCanvasPorts[0]));
            Assert.Equal(2, dataflow.Structure.Nodes.Cast<object>().Count());
            Assert.Equal(stage.Name, first.Text);
            Assert.NotEqual(first.Text, second.Text);
            Assert.True(controller.NamingManager.IsNameExisting(second.Text));
        }

        [Fact]
        public void DropOnAnotherCanvasIsLeftToThatCanvasController()
        {
            CanvasNode node = (CanvasNode)controller.Canvas.CreateNode(OneOutputDescriptor());

            // The node is created but never added, and the event carries a fresh canvas ID. So
            // this controller must leave it alone: no model node and no association.
            composition.EventMediator.FireEvent(new BuiltInSpecDroppedEvent(Guid.NewGuid().ToString(), new BuiltInSpec(true), node));

            Assert.Empty(dataflow.Structure.Nodes.Cast<object>());
            Assert.False(controller.ModelViewAssociation.IsAssociatedCanvasObject(node));
        }

        [Fact]
        public void StageThatCannotBeBuiltIsTakenOffTheCanvas()
        {
            ICanvasNode node = controller.Canvas.CreateNode(OneOutputDescriptor());
            // The node is added first so the test can see it taken off again when the unknown
            // stage name cannot be built.
            controller.Canvas.Add(node);

            composition.EventMediator.FireEvent(new StageSpecDroppedEvent(new StageSpec("No Such Stage"), (CanvasNode)node, controller.Canvas.ID, 0));

            Assert.False(controller.Canvas.Contains(node));
            Assert.Empty(dataflow.Structure.Nodes.Cast<object>());
        }

        #endregion

        #region Links (DE3)

        [Fact]
        public void ChannelStatusIsShownOnItsLink()
        {
            // Link fires LinkCreatedEvent, after which the controller's dataflow must hold exactly
            // one channel.
            CanvasLink link = (CanvasLink)Link(Drop(controller, new BuiltInSpec(true)), Drop(controller, new BuiltInSpec(false)));
            Channel channel = (Channel)dataflow.Structure.Channels.Cast<IDataflowChannel>().Single();

            // Only error and mapping are set, so the link must show those two and leave warning
            // and conversion off.
            channel.SetStatus(hasError: true, hasMapping: true);

            Assert.True(link.HasError);
            Assert.True(link.HasMapping);
            Assert.False(link.HasWarning);
            Assert.False(link.HasConversion);
        }

        #endregion

        #region Renames (DE4)

        [Fact]
        public void NameUnchangedOnceTrimmedIsRefused()
        {
            CanvasNode node = Drop(controller, new BuiltInSpec(true));
            string oldName = node.Text;
            // The new name is the old one padded with spaces, so it is unchanged once trimmed. The
            // handler must cancel the event and keep the model's name.
            ObjectRenamedEvent rename = new ObjectRenamedEvent(controller.Canvas.ID, node, oldName, " " + oldName + " ");

            composition.EventMediator.FireEvent(rename);

            Assert.True(rename.Cancel);
            Assert.Equal(oldName, NameOf(node));
        }

        #endregion

        /// <summary>
        /// Drops a toolbox item onto the controller's canvas the way the canvas hands a drop to the
        /// first of its strategies that takes it.
        /// </summary>
        private static CanvasNode Drop(DataflowController controller, object spec)
        {
            DiagramView view = controller.Canvas.Controls.OfType<DiagramView>().Single();
            // The spec is wrapped in a DataObject so the strategies can read it; the drop is a
            // Copy at 10,10 with no key state.
            DragEventArgs drag = new DragEventArgs(new DataObject(spec), 0, 10, 10, DragDropEffects.Copy, DragDropEffects.Copy);
            IDropStrategy strategy = controller.Canvas.DropStrategies.First(s => s.CanDrop(view, drag));
            ICanvasObject[] dropped = strategy.Drop(view, drag);
            // A null result means the strategy took the drop but added nothing. The message names
            // that case instead of failing at Single.
            Assert.True(dropped != null, "The drop was refused: nothing was added for it.");
            return (CanvasNode)dropped.Single();
        }

        private ICanvasLink Link(CanvasNode from, CanvasNode to)
        {
            ICanvasLink link = controller.Canvas.CreateLink(from.OutputCanvasPorts[0], to.InputCanvasPorts[0]);
            // The link is announced on the composition's mediator with this canvas's ID, which is
            // how the controller learns of it here.
            composition.EventMediator.FireEvent(new LinkCreatedEvent(controller.Canvas.ID, link));
            return link;
        }

        private string NameOf(CanvasNode node)
        {
            // Reads the name from the model object behind the node, not from the node's text, so a
            // refused rename is checked on the model.
            return ((IViewable)controller.ModelViewAssociation.GetAssociatedModelObject(node)).Name;
        }

        private static CanvasNodeDescriptor OneOutputDescriptor()
        {
            // A bare descriptor with no inputs and one output port, for nodes that have no model
            // object behind them.
            return new CanvasNodeDescriptor
            {
                Name = "node",
                InputPortSpecifications = new CanvasPortDescriptor[0],
                OutputPortSpecifications = new[] { new CanvasPortDescriptor { Label = "port" } }
            };
        }
    }
}
