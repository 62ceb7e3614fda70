/*
 * Pairs a CanOperate check with an Operate action; both receive the process flow controller and an
 * application event, and each returns a bool.
 */
using Elvizo.ESD.Controls.Canvas;
using Elvizo.ESD.Controls.Canvas.Objects;
using Elvizo.ESD.ApplicationShell.Events.Framework;

namespace Elvizo.ESD.Common.Applications.ProcessFlows.Editing.Operators
{
    public interface IProcessFlowOperator
    {
        bool CanOperate(
            ProcessFlowController controller,
            IApplicationEvent applicationEvent);

        bool Operate(
            ProcessFlowController controller,
            IApplicationEvent applicationEvent);
    }
}
