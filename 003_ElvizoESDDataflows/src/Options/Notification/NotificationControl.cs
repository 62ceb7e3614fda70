using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Text.RegularExpressions;

using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinTree;

using Elvizo.ESD.Common.Applications.Editing.Flows.Notifications;
using Elvizo.ESD.CM;
using Elvizo.ESD.SAL.DataTypes;

namespace Elvizo.ESD.Dataflows.Options.Notification
{
    public partial class NotificationControl : UserControl
    {
        NotificationDefinition notificationDefinition;
        INotificationUIListProvider listProvider;

        bool subjectGotFocus = true;
        int selectionStart;

        public NotificationControl()
        {            
            InitializeComponent();
        }

        /// <summary>
        /// The notification definition to work with
        /// </summary>
        public NotificationDefinition NotificationDefinition
        {
            get
            {
                // Reading the property copies the UI back into the definition and normalises the
                // To box. A definition must have been assigned first, because SaveData writes into
                // it.
                SaveData();

                return notificationDefinition;
            }

            set
            {
                notificationDefinition = value;

                LoadData();
            }
        }

        /// <summary>
        /// The list provider that supplies events, filters, fields and operators for notifications
        /// </summary>
        public INotificationUIListProvider ListProvider
        {
            // Set this before NotificationDefinition. LoadLists rebuilds the event tree, which
            // clears any checks that LoadData has already applied.
            get
            {
                return listProvider;
            }

            set
            {
                listProvider = value;

                LoadLists();
            }
        }

        /// <summary>
        /// Validates user's data before getting saved
        /// </summary>
        /// <returns>True if user data is valid</returns>
        public bool ValidateData()
        {            
            // Destinations are checked first, so at most one message box is shown per call.
            if (!ValidateDestinations())
            {
                return false;
            }

            if (!ValidateEvents())
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Checks for if at least one event or filter is chosen
        /// </summary>
        /// <returns>True if an event or filter is selected correctly</returns>
        bool ValidateEvents()
        {
            bool isValid = false;

            foreach (UltraTreeNode node in eventTree.Nodes)
            {
                // Only root nodes are inspected. eventTree_AfterCheck keeps a root Indeterminate
                // when some of its filters are checked.
                if (node.CheckedState == CheckState.Checked || node.CheckedState == CheckState.Indeterminate)
                {
                    isValid = true;
                }
            }

            if (!isValid)
            {
                Elvizo.ESD.CM.MessageBox.Show(Properties.Resources.InvallidEvents, Properties.Resources.Notification);
            }

            return isValid;
        }

        /// <summary>
        /// Validates the email addresses in To textBox to ensure they are valid email format.
        /// </summary>
        /// <returns>True if email addresses in To textBox have correct format</returns>
        bool ValidateDestinations()
        {
            // CleanUpDestination also rewrites the To box as the addresses joined by "; ", so the
            // offsets below match the text on screen.
            List<string> destinationList = CleanUpDestination();

            Regex emailValid = new Regex("^(([^<>()[\\]\\\\.,;:\\s@\\\"]+(\\.[^<>()[\\]\\\\.,;:\\s@\\\"]+)*)|(\\\".+\\\"))@((\\[[­0-9]{1,3}\\.[0-9]{1,3}\\.[0-9]{1,3}\\.[0-9]{1,3}\\])|(([a-zA-Z\\-0-9]+\\.)+[a-zA-­Z]{2,}))$");

            int emailPosition = 0;

            if (destinationList.Count == 0)
            {
                Elvizo.ESD.CM.MessageBox.Show(Properties.Resources.InvalidEmail, Properties.Resources.Notification);
                toTextBox.Focus();
                return false;
            }

            foreach (string emailAddress in destinationList)
            {
                // Highlight the email address in the text box which does not match the email pattern.
                if (!emailValid.IsMatch(emailAddress))
                {
                    Elvizo.ESD.CM.MessageBox.Show(Properties.Resources.InvalidEmailFormat, Properties.Resources.Notification);
                    toTextBox.Focus();
                    // Selecting the address that failed points the user at it in the text box.
                    toTextBox.Select(emailPosition, emailAddress.Length);
                    return false;
                }

                // Move the curser position to the start of the next email address.
                emailPosition += emailAddress.Length + 2;
            }

            return true;
        }

        /// <summary>
        /// Loads the list of events and fields into their relevant UI components.
        /// </summary>
        void LoadLists()
        {
            // load the event tree
            LoadEventTree();

            // load the fields list
            foreach (KeyValuePair<string, string> eventField in listProvider.NotificationFields)
            {
                // Items are added without clearing, so each assignment of ListProvider appends the
                // fields again.
                fieldsListBox.Items.Add(eventField.Value);
            }
        }

        /// <summary>
        /// Takes list of events and filters that were acquired from the plugin manager and populates an event/filter tree.
        /// </summary>
        void LoadEventTree()
        {
            // Clearing prevents duplicate nodes on repeated loads and discards all existing
            // checks.
            eventTree.Nodes.Clear();

            foreach (NotificationEvent eventType in listProvider.NotificationEvents)
            {
                // The node key is the event Name, which LoadData uses to find the node again.
                UltraTreeNode eventNode = new UltraTreeNode(eventType.Name, eventType.Label);
                eventNode.Tag = eventType;
                eventTree.Nodes.Add(eventNode);

                foreach (NotificationEventFilter eventFilter in eventType.Filters)
                {
                    UltraTreeNode filterNode = new UltraTreeNode(eventFilter.Name, eventFilter.Label);
                    filterNode.Tag = eventFilter;
                    eventNode.Nodes.Add(filterNode);
                }
            }

            // Together with eventTree_BeforeCollapse, this keeps every filter visible.
            eventTree.ExpandAll();
        }

        /// <summary>
        /// Loads notification definition data from the notification provider and populates it into the UI
        /// </summary>
        void LoadData()
        {
            // load the events
            LoadEventTree();

            // The tree is reset even when the definition is null, so every event is unchecked. The
            // To, subject and message boxes keep their previous text whenever the definition or
            // that member is null.
            try
            {
                // exit if no notification data chosen
                if (notificationDefinition == null)
                {
                    return;
                }

                // populate destinations            
                if (notificationDefinition.destinations != null)
                {
                    toTextBox.Text = String.Join("; ", notificationDefinition.destinations);
                }

                // populate events and filters
                foreach (EventType eventType in notificationDefinition.eventTypes)
                {
                    // An event saved without filters is restored by checking the event node
                    // itself.
                    if (eventType.filters.Length > 0)
                    {
                        foreach (Filter filter in eventType.filters)
                        {
                            // Nodes are looked up by the keys given in LoadEventTree, so
                            // filter.GetName() must equal the filter's Name. A missing key fails
                            // here and is reported as InvalidNotification.
                            eventTree.Nodes[eventType.name].Nodes[filter.GetName()].CheckedState = CheckState.Checked;
                        }
                    }
                    else
                    {
                        eventTree.Nodes[eventType.name].CheckedState = CheckState.Checked;
                    }
                }

                // populate subject
                if (notificationDefinition.subjectTemplate != null)
                {
                    subjectTextBox.Text = notificationDefinition.subjectTemplate;
                }

                // populate the message
                if (notificationDefinition.messageTemplate != null)
                {
                    // Line breaks are first collapsed to "\n" so the second replace cannot produce
                    // "\r\r\n". For example, "a\r\nb\nc" becomes "a\nb\nc" and then "a\r\nb\r\nc".
                    string messageString = notificationDefinition.messageTemplate.Replace("\r\n", "\n");
                    messageTextBox.Text = messageString.Replace("\n", "\r\n");
                }
            }
            catch (Exception)
            {
                // The original exception is dropped, and callers only see the resource message.
                throw new Exception(Properties.Resources.InvalidNotification);
            }
        }

        /// <summary>
        /// Saves the user data for later processing.
        /// </summary>
        void SaveData()
        {
            // save destinations
            List<string> destinationList = CleanUpDestination();
            // Saving goes through CleanUpDestination, which also rewrites the To box text.
            notificationDefinition.destinations = destinationList.ToArray();

            // save events
            List<EventType> eventTypeList = new List<EventType>();

            foreach (UltraTreeNode node in eventTree.Nodes)
            {
                // Indeterminate means only some filters are checked. Only fully checked children
                // become filters, and an event without child nodes saves an empty filter array.
                if (node.CheckedState == System.Windows.Forms.CheckState.Checked || node.CheckedState == System.Windows.Forms.CheckState.Indeterminate)
                {
                    EventType eventType = new EventType();
                    eventType.name = ((NotificationEvent)node.Tag).Name;

                    List<Filter> filterList = new List<Filter>();
                    foreach (UltraTreeNode childNode in node.Nodes)
                    {
                        if (childNode.CheckedState == CheckState.Checked)
                        {
                            Filter filter = new Filter();
                            filter.filterExpression = ((NotificationEventFilter)childNode.Tag).GetExpression();

                            filterList.Add(filter);
                        }
                    }

                    eventType.filters = filterList.ToArray();

                    eventTypeList.Add(eventType);
                }
            }

            notificationDefinition.eventTypes = eventTypeList.ToArray();

            // save subject
            notificationDefinition.subjectTemplate = subjectTextBox.Text;

            // save message
            notificationDefinition.messageTemplate = messageTextBox.Text;
        }

        /// <summary>
        /// Inserts selected field drop down text in the provided textBox's cursor selection
        /// </summary>
        void InsertText(UltraTextEditor textEditor)
        { 
            // selectionStart is the caret from whichever editor last left edit mode. Opening the
            // drop-down takes the caret away, so the live SelectionStart cannot be used. For
            // example, inserting a 3-character key at 3 into "Hi " leaves the caret at 6.
            int position = selectionStart;

            StringBuilder textEditorText = new StringBuilder(textEditor.Text);
            string selectedFieldValue = string.Empty;

            // The list box shows only Values, so the key is found by matching the label. With
            // duplicate labels the first key wins. With no selection nothing is inserted.
            foreach (KeyValuePair<string, string> eventField in listProvider.NotificationFields)
            {
                if (fieldsListBox.SelectedItem != null && eventField.Value == fieldsListBox.SelectedItem.ToString())
                {                
                    selectedFieldValue = eventField.Key;
                    break;
                }
            }

            textEditorText.Insert(position, selectedFieldValue);            
            textEditor.Text = textEditorText.ToString();

            textEditor.SelectionStart = position + selectedFieldValue.Length;
        }

        /// <summary>
        /// Splits the strings in the To textBox into individual strings for email addresses and removes empty space in-between each string.
        /// The method returns the list of destinations as strings in a list.
        /// </summary>
        /// <returns>List of destinations</returns>
        List<string> CleanUpDestination()
        {
            string[] destinationArray = toTextBox.Text.Split(new char[] { ',', ' ', ';'});

            List<string> destinationList = new List<string>();

            foreach (string emailAddress in destinationArray)
            {
                if (emailAddress != string.Empty)
                {
                    foreach (char addressChar in emailAddress)
                    {
                        if (addressChar != ' ')
                        {
                            destinationList.Add(emailAddress);
                            break;
                        }
                    }
                }
            }

            // Rewriting the text moves the caret, which is why this runs on Leave and not while
            // typing.
            toTextBox.Text = String.Join("; ", destinationList.ToArray());

            return destinationList;
        }

        /// <summary>
        /// When the events combo gets focus, field drop down button is disabled as it does not support inert text functionality for drop down text in events combo box.        
        /// </summary>
        void eventsCombo_Enter(object sender, EventArgs e)
        {
            // Field insertion only targets the subject or message box, so the button is disabled
            // while any other control has focus.
            fieldDropDownButton.Enabled = false;
        }

        /// <summary>
        /// When subject textbox gets focus, fieldDropDownButton is enabled and subjectGotFocus is set to true
        /// </summary>
        void subjectTextBox_Enter(object sender, EventArgs e)
        {
            fieldDropDownButton.Enabled = true;
            subjectGotFocus = true;
        }

        /// <summary>
        /// When message box gets focus, fieldDropDownButton is enabled and subjectGotFocus is set to false
        /// </summary>
        void messageTextBox_Enter(object sender, EventArgs e)
        {
            fieldDropDownButton.Enabled = true;
            subjectGotFocus = false;
        }
        
        /// <summary>
        /// When events checkbox drop down gets focus, field drop down button is disabled as it does not support inert text functionality for drop down text in events combo box.        
        /// </summary>
        void eventsComboCheckBox_Enter(object sender, EventArgs e)
        {
            fieldDropDownButton.Enabled = false;
        }

        /// <summary>
        /// When events tree view gets focus, field drop down button is disabled as it does not support inert text functionality for drop down text in events combo box.        
        /// </summary>
        void eventTree_Enter(object sender, EventArgs e)
        {
            fieldDropDownButton.Enabled = false;
        }

        /// <summary>
        /// When the To textBox gets focus, field drop down button is disabled as it does not support inert text functionality for drop down text in events combo box.        
        /// </summary>
        void toTextBox_Enter(object sender, EventArgs e)
        {
            fieldDropDownButton.Enabled = false;
        }

        void fieldsListBox_Click(object sender, EventArgs e)
        {
            // Close the popup control container and call insert text code when user clicks on the fields listBox from fieldDropDownButton.

            fieldsListBoxPopupControlContainer.Close();

            // fieldDropDownButton does not accept focus, so the editor being typed in normally
            // still has it.
            if (subjectTextBox.ContainsFocus)
            {
                InsertText(subjectTextBox);
            }

            else if (messageTextBox.ContainsFocus)
            {
                InsertText(messageTextBox);
            }

            // this case arises when user has selected the combobox and wants to select a field from field drop down to perform inert text in subject or message box.
            else if (subjectGotFocus)
            {
                // Focus comes first so the caret set by InsertText lands in the editor that
                // receives the text.
                subjectTextBox.Focus();
                InsertText(subjectTextBox);
            }

            else
            {                
                messageTextBox.Focus();
                InsertText(messageTextBox);
            }

        }

        /// <summary>
        /// Cleans up the To textBox by taking out unnecessary spaces and commas from the email addresses.
        /// </summary>
        private void toTextBox_Leave(object sender, EventArgs e)
        {
            CleanUpDestination();
        }

        /// <summary>
        /// Disable collapsing in the event tree, because we always want the whole tree shown.
        /// </summary>
        private void eventTree_BeforeCollapse(object sender, CancelableNodeEventArgs e)
        {
            e.Cancel = true;
        }

        /// <summary>
        /// Checks or clears node(s). When checking or clearing a parent (or root) node, all of its child nodes must be checked/cleared
        /// too. When checking or clearing one child node, we must also check/clear its parent node if all child nodes are checked/cleared.
        /// </summary>
        private void eventTree_AfterCheck(object sender, NodeEventArgs e)
        {
            // Disable eventTree_AfterCheck event handler;
            eventTree.AfterCheck -= new AfterNodeChangedEventHandler(eventTree_AfterCheck);

            // Checks/clears all child nodes.
            if (e.TreeNode.HasNodes)
            {
                foreach (UltraTreeNode node in e.TreeNode.Nodes)
                {
                    node.CheckedState = e.TreeNode.CheckedState;
                }
            }
            // Checks/clears its parent node if the node is a child node.
            else if (e.TreeNode.Parent != null)
            {
                // This counts only fully checked siblings. For example, 2 of 3 makes the parent
                // Indeterminate, 3 of 3 makes it Checked, and 0 makes it Unchecked.
                int checkedChildCount = 0;

                foreach (UltraTreeNode parentNode in e.TreeNode.Parent.Nodes)
                {
                    if (parentNode.CheckedState == CheckState.Checked)
                    {
                        checkedChildCount++;
                    }
                }

                if (checkedChildCount > 0)
                {
                    if (checkedChildCount == e.TreeNode.Parent.Nodes.Count)
                    {
                        e.TreeNode.Parent.CheckedState = CheckState.Checked;
                    }
                    else
                    {
                        e.TreeNode.Parent.CheckedState = CheckState.Indeterminate;
                    }
                }
                else
                {
                    e.TreeNode.Parent.CheckedState = CheckState.Unchecked;
                }
            }

            // Enable eventTree_AfterCheck event handler.
            eventTree.AfterCheck += new AfterNodeChangedEventHandler(eventTree_AfterCheck);
        }

        /// <summary>
        /// Gets the cursor location in subject textBox before exiting edit mode and enqueues into selectionStart member variable.
        /// </summary>
        void subjectTextBox_BeforeExitEditMode(object sender, Infragistics.Win.BeforeExitEditModeEventArgs e)
        {
            // The caret is captured here because the editor has left edit mode by the time the
            // drop-down is used.
            selectionStart = subjectTextBox.SelectionStart;
        }

        /// <summary>
        /// Gets the cursor location in message textBox before exiting edit mode and enqueues into selectionStart member variable.
        /// </summary>
        void messageTextBox_BeforeExitEditMode(object sender, Infragistics.Win.BeforeExitEditModeEventArgs e)
        {
            selectionStart = messageTextBox.SelectionStart;
        }        
    }
}
