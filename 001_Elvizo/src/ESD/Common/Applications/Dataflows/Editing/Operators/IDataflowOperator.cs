/*
 * Pairs a CanOperate check with an Operate action; both receive the dataflow controller and an
 * application event, and each returns a bool.
 */
using Elvizo.ESD.Controls.Canvas;
using Elvizo.ESD.Controls.Canvas.Objects;
using Elvizo.ESD.ApplicationShell.Events.Framework;

namespace Elvizo.ESD.Common.Applications.Dataflows.Editing.Operators
{
    public interface IDataflowOperator
    {
        bool CanOperate(
            DataflowController controller,
            IApplicationEvent applicationEvent);

        bool Operate(
            DataflowController controller,
            IApplicationEvent applicationEvent);
    }
}
