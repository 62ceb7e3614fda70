/*
 * Maps between the editor's process flow objects and the server's definition record in both
 * directions. Writing copies the metadata, turns each activity into its kind name, label, join and
 * split strings and parameter list, and turns each transition with both ends set into its end IDs
 * and condition expression. Reading builds activities through the activity factory and indexes
 * them by ID. It then links each transition to its two activities by ID, skipping and logging any
 * transition that points outside the definition. Branch types travel as "AND" or "XOR", and a
 * missing expression reads back as an otherwise condition.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Elvizo.ESD.ApplicationShell.Events.Framework;
using Elvizo.ESD.ProcessFlows.Activities;
using Elvizo.ESD.ProcessFlows.Transitions;
using Elvizo.ESD.ProcessFlows.Transitions.Conditions;
using Elvizo.ESD.SAL.DataTypes;
using log4net;

namespace Elvizo.ESD.ProcessFlows.Conversion
{
    /// <summary>
    /// Converts a process flow to the definition the server stores and back: the metadata, each
    /// activity with its kind, label, branch types and parameters, and each transition with its ends
    /// and condition. The canvas layout is not part of it; it travels in the definition's "ViewData"
    /// property, which the editing context adds.
    /// </summary>
    public class ProcessFlowConverter
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(ProcessFlowConverter));

        /// <summary>
        /// The reserved property name that is never read into an activity's parameters.
        /// </summary>
        private const string ViewDataProperty = "ViewData";
        private const string XorBranch = "XOR";
        private const string AndBranch = "AND";

        private readonly ActivityFactory activityFactory;
        private readonly ITransitionMetadataFactory transitionMetadataFactory;

        /// <summary>
        /// Both factories are required; null for either one throws at construction.
        /// </summary>
        public ProcessFlowConverter(ActivityFactory activityFactory, ITransitionMetadataFactory transitionMetadataFactory)
        {
            if (activityFactory == null)
            {
                throw new ArgumentNullException("activityFactory");
            }
            if (transitionMetadataFactory == null)
            {
                throw new ArgumentNullException("transitionMetadataFactory");
            }
            this.activityFactory = activityFactory;
            this.transitionMetadataFactory = transitionMetadataFactory;
        }

        /// <summary>
        /// The application's mediator, given to the transitions read from a definition.
        /// </summary>
        public IEventMediator EventMediator { get; set; }

        /// <summary>
        /// Fills the definition from the flow.
        /// </summary>
        public void ConvertToDefinition(ProcessFlow processFlow, ProcessFlowDefinition definition)
        {
            if (processFlow == null)
            {
                throw new ArgumentNullException("processFlow");
            }
            if (definition == null)
            {
                throw new ArgumentNullException("definition");
            }
            // The cast expects ProcessFlowMetadata; metadata of any other type throws
            // InvalidCastException.
            var metadata = (ProcessFlowMetadata)processFlow.Metadata;
            definition.ID = metadata.ID;
            definition.Exposed = metadata.Exposed;
            definition.Notifications = metadata.Notifications;
            definition.CreatedBy = metadata.CreatedBy;
            definition.CreatedDate = metadata.CreatedDate;
            definition.LastModifiedBy = metadata.LastModifiedBy;
            definition.LastModifiedDate = metadata.LastModifiedDate;
            definition.CheckedOutUser = metadata.CheckedOutUser;
            // Any properties the definition already had are dropped.
            definition.Properties = new DefinitionProperty[0];

            definition.Activities = processFlow.Structure.Activities.Select(ToDefinition).ToArray();
            // A transition missing either end is left out without a log entry, so a half-drawn
            // connection never reaches the definition.
            definition.Transitions = processFlow.Structure.Transitions
                                                .Where(t => t.FromActivity != null && t.ToActivity != null)
                                                .Select(ToDefinition)
                                                .ToArray();
        }

        /// <summary>
        /// Fills the (empty) flow from the definition.
        /// </summary>
        public void ConvertToProcessFlow(ProcessFlow processFlow, ProcessFlowDefinition definition)
        {
            if (processFlow == null)
            {
                throw new ArgumentNullException("processFlow");
            }
            if (definition == null)
            {
                throw new ArgumentNullException("definition");
            }
            var metadata = (ProcessFlowMetadata)processFlow.Metadata;
            // A null ID or checked-out user becomes an empty string; the other fields are copied
            // as they are, nulls included.
            metadata.ID = definition.ID ?? string.Empty;
            metadata.Exposed = definition.Exposed;
            metadata.Notifications = definition.Notifications;
            metadata.CreatedBy = definition.CreatedBy;
            metadata.CreatedDate = definition.CreatedDate;
            metadata.LastModifiedBy = definition.LastModifiedBy;
            metadata.LastModifiedDate = definition.LastModifiedDate;
            metadata.CheckedOutUser = definition.CheckedOutUser ?? string.Empty;

            // Keyed by the ID each activity ends up with; a later activity with the same ID
            // replaces the earlier one in the index, though both are added to the structure.
            var activities = new Dictionary<string, Activity>();
            // A null activity or transition array is read as empty.
            foreach (ActivityDefinition activityDefinition in definition.Activities ?? new ActivityDefinition[0])
            {
                Activity activity = ToActivity(activityDefinition);
                activities[activity.ID] = activity;
                processFlow.Structure.Add(activity);
            }

            foreach (TransitionDefinition transitionDefinition in definition.Transitions ?? new TransitionDefinition[0])
            {
                Activity from;
                Activity to;
                // A transition is skipped when either end ID is null or names no activity read
                // above; for example, ends "a1" and "zz" with only "a1" known are skipped with an
                // error log.
                if (transitionDefinition.FromActivityID == null || transitionDefinition.ToActivityID == null
                    || !activities.TryGetValue(transitionDefinition.FromActivityID, out from)
                    || !activities.TryGetValue(transitionDefinition.ToActivityID, out to))
                {
                    log.ErrorFormat("Transition {0} of process flow {1} does not join two of its activities",
                        transitionDefinition.ID, definition.ID);
                    continue;
                }
                Transition transition = ToTransition(transitionDefinition, from, to);
                // The transition is added to both activities' lists and to the structure, so each
                // end sees it.
                from.OutputTransitions.Add(transition);
                to.InputTransitions.Add(transition);
                processFlow.Structure.Add(transition);
            }
        }

        private static ActivityDefinition ToDefinition(Activity activity)
        {
            // ActivityName is the kind name from ActivityInfo, which ToActivity passes back to the
            // factory when reading.
            return new ActivityDefinition
                {
                    ID = activity.ID,
                    ActivityName = activity.Metadata.ActivityInfo.Name,
                    Label = activity.Metadata.Label,
                    JoinType = ToDefinition(activity.JoinType),
                    SplitType = ToDefinition(activity.SplitType),
                    Properties = activity.Metadata.ActivityWrapperModel.Properties
                                         .Select(p => new DefinitionProperty { Name = p.Key, Value = p.Value })
                                         .ToArray()
                };
        }

        private static TransitionDefinition ToDefinition(Transition transition)
        {
            ITransitionCondition condition = transition.Metadata.TransitionModel.Condition;
            return new TransitionDefinition
                {
                    ID = transition.ID,
                    FromActivityID = transition.FromActivity.ID,
                    ToActivityID = transition.ToActivity.ID,
                    Condition = condition == null ? null : condition.Expression
                };
        }

        private Activity ToActivity(ActivityDefinition definition)
        {
            // The factory's activity keeps its own ID and label unless the definition supplies
            // non-empty ones.
            Activity activity = activityFactory.Create(definition.ActivityName);
            if (!string.IsNullOrEmpty(definition.ID))
            {
                activity.Metadata.ID = definition.ID;
            }
            if (!string.IsNullOrEmpty(definition.Label))
            {
                activity.Metadata.Label = definition.Label;
            }
            activity.JoinType = ToBranchType(definition.JoinType);
            activity.SplitType = ToBranchType(definition.SplitType);
            foreach (DefinitionProperty property in definition.Properties ?? new DefinitionProperty[0])
            {
                // Null entries, unnamed ones and the ViewData entry are skipped; a repeated name
                // keeps the last value.
                if (property != null && !string.IsNullOrEmpty(property.Name) && property.Name != ViewDataProperty)
                {
                    activity.Metadata.ActivityWrapperModel.Properties[property.Name] = property.Value;
                }
            }
            // The painter is initialized after the parameters are in, so it sees the filled model.
            activity.Metadata.ActivityPainter.Initialize(activity.Metadata.ActivityWrapperModel);
            return activity;
        }

        private Transition ToTransition(TransitionDefinition definition, Activity from, Activity to)
        {
            TransitionMetadata metadata = transitionMetadataFactory.Create();
            if (!string.IsNullOrEmpty(definition.ID))
            {
                metadata.ID = definition.ID;
            }
            metadata.TransitionModel.Condition = ToCondition(definition.Condition);
            // The transition receives the converter's current mediator, so EventMediator has to be
            // set before reading for transitions to get one.
            return new Transition(metadata)
                {
                    EventMediator = EventMediator,
                    FromActivity = from,
                    ToActivity = to
                };
        }

        private static ITransitionCondition ToCondition(string expression)
        {
            // Null, empty, or the otherwise keyword in any letter case gives an otherwise
            // condition; any other text, even spaces only, becomes an expression condition.
            if (string.IsNullOrEmpty(expression)
                || string.Equals(expression, OtherwiseTransitionCondition.OtherwiseExpression, StringComparison.OrdinalIgnoreCase))
            {
                return new OtherwiseTransitionCondition();
            }
            return new ExpressionTransitionCondition(expression);
        }

        private static string ToDefinition(BranchType branchType)
        {
            // Every branch type other than And is written as XOR.
            return branchType == BranchType.And ? AndBranch : XorBranch;
        }

        private static BranchType ToBranchType(string branchType)
        {
            // Only "AND" in any letter case reads as And; for example, "and" gives And, while
            // "OR", null or unknown text gives Xor.
            return string.Equals(branchType, AndBranch, StringComparison.OrdinalIgnoreCase) ? BranchType.And : BranchType.Xor;
        }
    }
}
