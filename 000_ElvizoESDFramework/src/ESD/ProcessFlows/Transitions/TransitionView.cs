/*
 * Edits a transition model's condition with two radio buttons and an expression box. Initialize
 * takes the model and calls Revert, which sets the buttons and text from the condition; edits only
 * set the dirty flag and toggle the box. Save and revert requests arrive as events naming this
 * view's ID. SaveChanges builds a new condition from the controls, stores it only when its type or
 * expression differs, and then fires a change event.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Elvizo.ESD.ApplicationShell.Events.Framework;
using Elvizo.ESD.Managers.Models;
using Elvizo.ESD.Managers.Views;
using Elvizo.ESD.Managers.Views.Events;
using Elvizo.ESD.ProcessFlows.Transitions.Conditions;

namespace Elvizo.ESD.ProcessFlows.Transitions
{
    /// <summary>
    /// The settings dialog's page of a transition: it is taken either when its expression holds or
    /// otherwise (when no other transition of the activity is taken). It saves when the dialog's OK
    /// sends <see cref="SaveViewEvent"/> with its ID and reports a change with
    /// <see cref="ViewChangedEvent"/>.
    /// </summary>
    public class TransitionView : UserControl, IView
    {
        /// <summary>
        /// A fresh GUID per instance; save and revert events naming another ID are ignored.
        /// </summary>
        private readonly string id = Guid.NewGuid().ToString();
        private readonly RadioButton expressionButton;
        private readonly RadioButton otherwiseButton;
        private readonly TextBox expressionBox;
        private readonly EventHelper eventHelper;
        private TransitionModel model;
        private bool dirty;
        private bool isReadOnly;

        public TransitionView()
        {
            expressionButton = new RadioButton { Text = "Take this transition when:", Location = new Point(12, 12), AutoSize = true };
            expressionBox = new TextBox
                {
                    Location = new Point(32, 38),
                    Width = 330,
                    Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top
                };
            otherwiseButton = new RadioButton { Text = "Otherwise (when no other transition is taken)", Location = new Point(12, 72), AutoSize = true };
            // A change to either button enables the box only while the expression choice is
            // checked, and marks the view dirty.
            expressionButton.CheckedChanged += (sender, e) => OnEdited();
            otherwiseButton.CheckedChanged += (sender, e) => OnEdited();
            expressionBox.TextChanged += (sender, e) => dirty = true;
            Controls.Add(expressionButton);
            Controls.Add(expressionBox);
            Controls.Add(otherwiseButton);
            Size = new Size(380, 110);
            MinimumSize = new Size(300, 110);
            Name = "TransitionView";
            eventHelper = new EventHelper(new IEventSubscription[]
                {
                    new EventSubscription(typeof(SaveViewEvent), OnSaveViewEvent),
                    new EventSubscription(typeof(RevertViewEvent), OnRevertViewEvent)
                });
        }

        /// <summary>
        /// Where the view hears the dialog's save and revert and reports its changes.
        /// </summary>
        public IEventMediator EventMediator
        {
            get { return eventHelper.EventMediator; }
            set { eventHelper.EventMediator = value; }
        }

        public string ID
        {
            get { return id; }
        }

        public Control Control
        {
            get { return this; }
        }

        public bool Dirty
        {
            get { return dirty; }
        }

        public bool IsActive { get; set; }

        public bool IsShown { get; set; }

        /// <summary>
        /// Read-only disables both buttons and locks the text, and also makes SaveChanges return
        /// without touching the model.
        /// </summary>
        public bool IsReadOnly
        {
            get { return isReadOnly; }
            set
            {
                isReadOnly = value;
                expressionButton.Enabled = !value;
                otherwiseButton.Enabled = !value;
                expressionBox.ReadOnly = value;
            }
        }

        public void Initialize(IModel model)
        {
            // A model of any other type leaves the field null; Revert then shows the expression
            // choice with empty text, and SaveChanges does nothing.
            this.model = model as TransitionModel;
            Revert();
        }

        /// <summary>
        /// A transition taken on an expression needs one.
        /// </summary>
        public new bool Validate()
        {
            // Only the expression choice is checked, and text of spaces only counts as empty; the
            // otherwise choice always passes.
            if (expressionButton.Checked && expressionBox.Text.Trim().Length == 0)
            {
                CM.MessageBox.Show("Enter the condition of the transition.", "Transition", CM.MessageButtons.OK, CM.MessageIcon.Warning);
                return false;
            }
            return true;
        }

        public void Revert()
        {
            ITransitionCondition condition = model == null ? null : model.Condition;
            // Only an OtherwiseTransitionCondition selects otherwise; a null condition or any
            // other type shows the expression choice.
            bool otherwise = condition is OtherwiseTransitionCondition;
            otherwiseButton.Checked = otherwise;
            expressionButton.Checked = !otherwise;
            // The box shows the expression only for a non-otherwise, non-null condition and is
            // emptied in every other case.
            expressionBox.Text = otherwise || condition == null ? string.Empty : condition.Expression;
            expressionBox.Enabled = !otherwise;
            // Cleared last, because setting the buttons and the text above can raise the edit
            // handlers that set it.
            dirty = false;
        }

        public void SaveChanges()
        {
            if (model == null || isReadOnly)
            {
                return;
            }
            // The expression is trimmed before it is compared and stored.
            ITransitionCondition condition = otherwiseButton.Checked
                ? (ITransitionCondition)new OtherwiseTransitionCondition()
                : new ExpressionTransitionCondition(expressionBox.Text.Trim());
            // Type and expression are compared; for example, an expression "x > 1" saved unchanged
            // fires no event, while switching to otherwise replaces it and fires one.
            if (model.Condition == null || model.Condition.GetType() != condition.GetType()
                || model.Condition.Expression != condition.Expression)
            {
                model.Condition = condition;
                eventHelper.FireEvent(new ViewChangedEvent(id));
            }
            dirty = false;
        }

        public void Shutdown()
        {
            // Only the flags are reset; the event subscriptions are released in Dispose.
            IsShown = false;
            IsActive = false;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                eventHelper.Dispose();
            }
            base.Dispose(disposing);
        }

        private void OnEdited()
        {
            expressionBox.Enabled = expressionButton.Checked;
            dirty = true;
        }

        private void OnSaveViewEvent(IApplicationEvent applicationEvent)
        {
            var saveEvent = applicationEvent as SaveViewEvent;
            if (saveEvent != null && saveEvent.ViewID == id)
            {
                SaveChanges();
            }
        }

        private void OnRevertViewEvent(IApplicationEvent applicationEvent)
        {
            var revertEvent = applicationEvent as RevertViewEvent;
            if (revertEvent != null && revertEvent.ViewID == id)
            {
                Revert();
            }
        }
    }
}
