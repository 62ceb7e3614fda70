using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

using Xunit;

using Elvizo.ESD.ApplicationShell;
using Elvizo.ESD.ApplicationShell.Events.Framework;
using Elvizo.ESD.ClientInterfaces;
using Elvizo.ESD.Common.Applications.Dataflows.Canvas.Serialization;
using Elvizo.ESD.Common.Applications.Dataflows.Editing;
using Elvizo.ESD.Common.Applications.Dataflows.Events;
using Elvizo.ESD.Common.Applications.Dataflows.NodeSpecs;
using Elvizo.ESD.Controls.Canvas;
using Elvizo.ESD.Controls.Canvas.DragDrop;
using Elvizo.ESD.Controls.Canvas.Events;
using Elvizo.ESD.Controls.Canvas.Objects;
using Elvizo.ESD.Controls.Canvas.Objects.Descriptors;
using Elvizo.ESD.Dataflows;
using Elvizo.ESD.Dataflows.BuiltIns;
using Elvizo.ESD.Dataflows.Events;
using Elvizo.ESD.Dataflows.Stages;
using Elvizo.ESD.Managers.Views;

namespace Elvizo.Tests
{
    /// <summary>
    /// Rules of part 001 the dataflow editing jobs rest on (DE1-DE4): the controller's operator
    /// chain for drops, links and renames, the cycle check, the link status and the canvas layout
    /// round trip. The controller comes from the program's composition, with its operators, canvas,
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
            controller = composition.Get<DataflowControllerFactory>("DataflowControllerFactory").CreateDataflowController();
            dataflow = controller.Dataflow;
        }

        #region Drops (DE2)

        [Fact]
        public void DroppedStageJoinsTheFlowUnderAUniqueLabel()
        {
            CanvasNode first = Drop(controller, new StageSpec("Read From File"));
            CanvasNode second = Drop(controller, new StageSpec("Read From File"));

            Stage stage = Assert.IsType<Stage>(controller.ModelViewAssociation.GetAssociatedModelObject(first));
            Assert.Same(stage.OutputPorts[0], controller.ModelViewAssociation.GetAssociatedModelObject(first.OutputCanvasPorts[0]));
            Assert.Equal(2, dataflow.Structure.Nodes.Cast<object>().Count());
            Assert.Equal(stage.Name, first.Text);
            Assert.NotEqual(first.Text, second.Text);
            Assert.True(controller.NamingManager.IsNameExisting(second.Text));
        }

        [Fact]
        public void DroppedBuiltInJoinsTheFlow()
        {
            CanvasNode node = Drop(controller, new BuiltInSpec(true));

            Input input = Assert.IsType<Input>(controller.ModelViewAssociation.GetAssociatedModelObject(node));
            Assert.Contains(input, dataflow.Structure.Nodes.Cast<object>());
            Assert.Equal(input.Name, node.Text);
        }

        [Fact]
        public void DropOnAnotherCanvasIsLeftToThatCanvasController()
        {
            CanvasNode node = (CanvasNode)controller.Canvas.CreateNode(OneOutputDescriptor());

            composition.EventMediator.FireEvent(new BuiltInSpecDroppedEvent(Guid.NewGuid().ToString(), new BuiltInSpec(true), node));

            Assert.Empty(dataflow.Structure.Nodes.Cast<object>());
            Assert.False(controller.ModelViewAssociation.IsAssociatedCanvasObject(node));
        }

        [Fact]
        public void StageThatCannotBeBuiltIsTakenOffTheCanvas()
        {
            ICanvasNode node = controller.Canvas.CreateNode(OneOutputDescriptor());
            controller.Canvas.Add(node);

            composition.EventMediator.FireEvent(new StageSpecDroppedEvent(new StageSpec("No Such Stage"), (CanvasNode)node, controller.Canvas.ID, 0));

            Assert.False(controller.Canvas.Contains(node));
            Assert.Empty(dataflow.Structure.Nodes.Cast<object>());
        }

        #endregion

        #region Links (DE3)

        [Fact]
        public void LinkBetweenTwoPortsBecomesAChannelOfTheFlow()
        {
            ICanvasLink link = Link(Drop(controller, new BuiltInSpec(true)), Drop(controller, new BuiltInSpec(false)));

            IDataflowChannel channel = Assert.Single(dataflow.Structure.Channels.Cast<IDataflowChannel>());
            Assert.Same(channel, controller.ModelViewAssociation.GetAssociatedModelObject(link));
            Assert.Same(controller.ModelViewAssociation.GetAssociatedModelObject(link.FromCanvasPort), channel.FromPort);
            Assert.Same(controller.ModelViewAssociation.GetAssociatedModelObject(link.ToCanvasPort), channel.ToPort);
        }

        [Fact]
        public void CanvasFindsTheLinkThatClosesALoop()
        {
            CanvasControl canvas = controller.Canvas;
            ICanvasNode a = AddNode(canvas), b = AddNode(canvas), c = AddNode(canvas);
            canvas.CreateLink(a.OutputCanvasPorts[0], b.InputCanvasPorts[0]);
            canvas.CreateLink(b.OutputCanvasPorts[0], c.InputCanvasPorts[0]);

            ICanvasLink back = canvas.CreateLink(c.OutputCanvasPorts[0], a.InputCanvasPorts[0]);
            Assert.True(canvas.HasCycle(back));
            canvas.Delete(back);
            Assert.False(canvas.HasCycle(canvas.CreateLink(a.OutputCanvasPorts[0], c.InputCanvasPorts[0])));
        }

        [Fact]
        public void LinkThatClosesALoopIsRefusedAndRemoved()
        {
            ICanvasNode a = AddNode(controller.Canvas), b = AddNode(controller.Canvas);
            controller.Canvas.CreateLink(a.OutputCanvasPorts[0], b.InputCanvasPorts[0]);
            ICanvasLink back = controller.Canvas.CreateLink(b.OutputCanvasPorts[0], a.InputCanvasPorts[0]);

            List<string> shown = RuleTestDialogs.Answer(() => composition.EventMediator.FireEvent(new LinkCreatedEvent(controller.Canvas.ID, back)));

            Assert.Single(shown);
            Assert.False(controller.Canvas.Contains(back));
            Assert.Empty(dataflow.Structure.Channels.Cast<object>());
        }

        [Fact]
        public void ChannelStatusIsShownOnItsLink()
        {
            CanvasLink link = (CanvasLink)Link(Drop(controller, new BuiltInSpec(true)), Drop(controller, new BuiltInSpec(false)));
            Channel channel = (Channel)dataflow.Structure.Channels.Cast<IDataflowChannel>().Single();

            channel.SetStatus(hasError: true, hasMapping: true);

            Assert.True(link.HasError);
            Assert.True(link.HasMapping);
            Assert.False(link.HasWarning);
            Assert.False(link.HasConversion);
        }

        #endregion

        #region Renames (DE4)

        [Theory]
        [InlineData("  ")]        // blank
        [InlineData(" {0} ")]     // unchanged once trimmed
        public void BlankOrUnchangedNameIsRefused(string newName)
        {
            CanvasNode node = Drop(controller, new BuiltInSpec(true));
            string oldName = node.Text;
            ObjectRenamedEvent rename = new ObjectRenamedEvent(controller.Canvas.ID, node, oldName, string.Format(newName, oldName));

            composition.EventMediator.FireEvent(rename);

            Assert.True(rename.Cancel);
            Assert.Equal(oldName, NameOf(node));
        }

        [Fact]
        public void NameOfAnotherNodeIsRefused()
        {
            CanvasNode reader = Drop(controller, new BuiltInSpec(true));
            CanvasNode writer = Drop(controller, new BuiltInSpec(false));
            string writerName = writer.Text;
            ObjectRenamedEvent rename = new ObjectRenamedEvent(controller.Canvas.ID, writer, writerName, " " + reader.Text);

            List<string> shown = RuleTestDialogs.Answer(() => composition.EventMediator.FireEvent(rename));

            Assert.True(rename.Cancel);
            Assert.Single(shown);
            Assert.Equal(writerName, NameOf(writer));
        }

        [Fact]
        public void NewUniqueNameRenamesTheNodeAndItsLabel()
        {
            CanvasNode node = Drop(controller, new BuiltInSpec(true));
            string oldName = node.Text;
            List<DataflowNodeRenamedEvent> renamed = new List<DataflowNodeRenamedEvent>();
            composition.EventMediator.Subscribe(new EventSubscription(typeof(DataflowNodeRenamedEvent), e => renamed.Add((DataflowNodeRenamedEvent)e)));
            ObjectRenamedEvent rename = new ObjectRenamedEvent(controller.Canvas.ID, node, oldName, "Customers");

            composition.EventMediator.FireEvent(rename);

            Assert.False(rename.Cancel);
            Assert.Equal("Customers", NameOf(node));
            Assert.True(controller.NamingManager.IsNameExisting("Customers"));
            Assert.False(controller.NamingManager.IsNameExisting(oldName));
            Assert.Equal("Customers", Assert.Single(renamed).NewName);
        }

        #endregion

        #region Canvas layout (DE1, DE12)

        [Fact]
        public void SavedLayoutRedrawsTheSameNodesAndLinks()
        {
            CanvasNode reader = Drop(controller, new BuiltInSpec(true));
            CanvasNode output = Drop(controller, new BuiltInSpec(false));
            reader.Location = new PointF(40.5f, 60);
            output.Location = new PointF(300, 80.25f);
            Link(reader, output);
            ViewSerializer serializer = composition.Get<ViewSerializer>("DataflowViewSerializer");

            string viewData = serializer.Serialize(controller);
            DataflowController opened = composition.Get<DataflowControllerFactory>("DataflowControllerFactory").CreateDataflowController(
                dataflow, composition.Get<CanvasControl>("NewCanvas"), new ModelViewAssociation());
            serializer.Deserialize(viewData, opened);

            foreach (CanvasNode before in new[] { reader, output })
            {
                object node = controller.ModelViewAssociation.GetAssociatedModelObject(before);
                CanvasNode after = Assert.IsType<CanvasNode>(opened.ModelViewAssociation.GetAssociatedCanvasObject(node));
                Assert.True(opened.Canvas.Contains(after));
                Assert.Equal(before.Location, after.Location);
                Assert.Equal(before.Text, after.Text);
            }
            ICanvasLink link = Assert.Single(opened.Canvas.CanvasObjects.OfType<ICanvasLink>());
            IDataflowChannel channel = dataflow.Structure.Channels.Cast<IDataflowChannel>().Single();
            Assert.Same(channel, opened.ModelViewAssociation.GetAssociatedModelObject(link));
            Assert.Same(channel.FromPort, opened.ModelViewAssociation.GetAssociatedModelObject(link.FromCanvasPort));
        }

        #endregion

        /// <summary>
        /// Drops a toolbox item onto the controller's canvas the way the canvas hands a drop to the
        /// first of its strategies that takes it.
        /// </summary>
        private static CanvasNode Drop(DataflowController controller, object spec)
        {
            DiagramView view = controller.Canvas.Controls.OfType<DiagramView>().Single();
            DragEventArgs drag = new DragEventArgs(new DataObject(spec), 0, 10, 10, DragDropEffects.Copy, DragDropEffects.Copy);
            IDropStrategy strategy = controller.Canvas.DropStrategies.First(s => s.CanDrop(view, drag));
            ICanvasObject[] dropped = strategy.Drop(view, drag);
            Assert.True(dropped != null, "The drop was refused: nothing was added for it.");
            return (CanvasNode)dropped.Single();
        }

        private ICanvasLink Link(CanvasNode from, CanvasNode to)
        {
            ICanvasLink link = controller.Canvas.CreateLink(from.OutputCanvasPorts[0], to.InputCanvasPorts[0]);
            composition.EventMediator.FireEvent(new LinkCreatedEvent(controller.Canvas.ID, link));
            return link;
        }

        private string NameOf(CanvasNode node)
        {
            return ((IViewable)controller.ModelViewAssociation.GetAssociatedModelObject(node)).Name;
        }

        private static ICanvasNode AddNode(CanvasControl canvas)
        {
            ICanvasNode node = canvas.CreateNode(new CanvasNodeDescriptor
            {
                Name = "node",
                InputPortSpecifications = new[] { new CanvasPortDescriptor { Label = "in" } },
                OutputPortSpecifications = new[] { new CanvasPortDescriptor { Label = "out" } }
            });
            canvas.Add(node);
            return node;
        }

        private static CanvasNodeDescriptor OneOutputDescriptor()
        {
            return new CanvasNodeDescriptor
            {
                Name = "node",
                InputPortSpecifications = new CanvasPortDescriptor[0],
                OutputPortSpecifications = new[] { new CanvasPortDescriptor { Label = "port" } }
            };
        }
    }
}
