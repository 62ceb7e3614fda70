/*
 * Describes the built-in input or output node as a canvas node spec; the flag passed at
 * construction picks which one, and Name reads the matching resource string.
 */
using Elvizo.ESD.Common.Applications.Dataflows.Properties;
using Elvizo.ESD.Common.Applications.Editing.NodeSpecs;
using log4net;

namespace Elvizo.ESD.Common.Applications.Dataflows.NodeSpecs 
{
    /// <summary>
    /// Information about the Input/Output that appear on the BinaryCanvas
    /// </summary>
    public class BuiltInSpec : ICanvasNodeSpec
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(BuiltInSpec));

        public string Name
        {
            get
            {
                // Any false flag means output, so only true yields the input name.
                if (!isInput)
                {
                    return Resources.OutputName;
                }

                return Resources.InputName;
            }
        }

        private bool isInput;

        public BuiltInSpec(bool input)
        {
            log.Debug("Constructed");
            isInput = input;
        }
    }
}
