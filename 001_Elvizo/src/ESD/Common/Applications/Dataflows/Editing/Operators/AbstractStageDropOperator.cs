/*
 * Base for operators that handle a stage spec dropped onto the dataflow canvas. CanOperate accepts
 * only StageSpecDroppedEvent, while Operate throws NotImplementedException, so each subclass has
 * to override Operate to do the work. Subclasses get a settable StageAnalyzer and the static IsJob
 * check.
 */
using Elvizo.ESD.ApplicationShell.Events.Framework;
using Elvizo.ESD.Common.Applications.Dataflows.Editing.Operators.Utilities;
using Elvizo.ESD.Common.Applications.Dataflows.Events;
using Elvizo.ESD.Common.Applications.Dataflows.Properties;
using Elvizo.ESD.Dataflows;
using log4net;

namespace Elvizo.ESD.Common.Applications.Dataflows.Editing.Operators
{
    public abstract class AbstractStageDropOperator : IDataflowOperator
    {
        #region -- Class Members --

        private static readonly ILog log =
            LogManager.GetLogger(typeof (AbstractStageDropOperator));

        #endregion

        #region -- Data Members --

        /// <summary>
        /// Not set here; stays null until assigned through the StageAnalyzer property.
        /// </summary>
        private StageAnalyzer stageAnalyzer;

        #endregion

        #region -- Properties --

        public StageAnalyzer StageAnalyzer
        {
            get { return stageAnalyzer; }
            set { stageAnalyzer = value; }
        }

        #endregion

        #region -- IDataflowOperator Members --

        public virtual bool CanOperate(DataflowController controller,
                                       IApplicationEvent applicationEvent)
        {
            return applicationEvent is StageSpecDroppedEvent;
        }

        public virtual bool Operate(DataflowController controller,
                                    IApplicationEvent applicationEvent)
        {
            throw new System.NotImplementedException(Resources.NotImplementedException);
        }

        #endregion

        #region -- Class Methods --

        /// <summary>
        /// Tests whether the controller's dataflow is a job. Its metadata must be a
        /// DataflowMetadata, because the as-cast yields null otherwise and reading DataflowType
        /// then throws.
        /// </summary>
        protected static bool IsJob(DataflowController controller)
        {
            return (controller.Dataflow.Metadata as DataflowMetadata).DataflowType ==
                   DataflowType.Job;
        }

        #endregion
    }
}
