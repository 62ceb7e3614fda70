using Elvizo.ESD.SAL.DataTypes;

namespace Elvizo.ESD.Dataflows.Stages
{
    /// <summary>
    /// Knows the stage kind that holds an embedded flow: a group of stages folded into one stage
    /// whose child dataflow is stored inside the parent.
    /// </summary>
    public static class EmbeddedFlow
    {
        /// <summary>
        /// The descriptor name of the embedded-flow stage.
        /// </summary>
        public const string STAGE_NAME = "Embedded Flow";

        public static string GetStageName()
        {
            return STAGE_NAME;
        }

        /// <summary>
        /// The stage name an embedded-flow definition is stored under.
        /// </summary>
        public static string GetStageName(StageDefinition stageDefinition)
        {
            return STAGE_NAME;
        }

        /// <summary>
        /// True for the embedded-flow descriptor name.
        /// </summary>
        public static bool Accepts(string stageName)
        {
            return STAGE_NAME.Equals(stageName);
        }

        /// <summary>
        /// True for the definition of an embedded-flow stage.
        /// </summary>
        public static bool Accepts(StageDefinition stageDefinition)
        {
            return stageDefinition != null && Accepts(stageDefinition.stageName);
        }
    }
}
