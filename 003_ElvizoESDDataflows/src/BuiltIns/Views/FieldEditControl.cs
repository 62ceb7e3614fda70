/*
 * A Windows Forms control for building and editing a tree of fields and schema types. The tree
 * lives in a DataTypeDetailsControl, and each node's Tag holds an IField, SchemaFieldType,
 * ListFieldType or other type object. Selecting a node decides which of the Add, Modify and Delete
 * buttons are enabled. Each button handler reads the selected node's Tag, shows a FieldControl or
 * NewDataTypeControl in a dialog from DialogFactory, and on OK rewrites that node, its children
 * and, where a schema is involved, the schema's Fields array. DialogFactory and FieldList must be
 * set before any button is used, because the dialogs' type and name lists are built from
 * FieldList.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Elvizo.ESD.Dataflows.Fields;
using Elvizo.ESD.Dataflows.Forms;
using Elvizo.ESD.Dataflows.Properties;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Base;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces;

namespace Elvizo.ESD.Dataflows.BuiltIns.Views
{
  public class FieldEditControl : UserControl
  {
      /// <summary>
      /// Hosting dialog; its OK button is enabled only while the tree holds at least one node.
      /// </summary>
      private Elvizo.ESDCommonUI.CommonEditorDialog dialog;
      private IContainer components;
      private Elvizo.ESDCommonUI.AddModifyDeleteUpDownButtonStrip buttonStrip;
      private DataTypeDetailsControl dataTypeDetailsControl;
      private TableLayoutPanel tableLayoutPanel1;

      public Elvizo.ESDCommonUI.CommonEditorDialogFactory DialogFactory { get; set; }
      /// <summary>
      /// Sibling fields outside this tree; they feed FieldHelper.CreateTypeList and supply the
      /// names a root-level field must not duplicate.
      /// </summary>
      public IList<FieldWrapper> FieldList { get; set; }

      public IField Field
      {
         get
         {
            // The first root node is the edited field; the as-cast yields null for a non-IField
            // tag, and an empty tree makes Nodes[0] throw.
            return dataTypeDetailsControl.DataTree.Nodes[0].Tag as IField;
         }
      }

      public bool EnableAdd
      {
         set
         {
            buttonStrip.AddEnabled = value;
         }
      }

      public Elvizo.ESDCommonUI.CommonEditorDialog Dialog
      {
         private get { return dialog; }
         set
         {
            dialog = value;
            // The field is assigned first because the getter used here reads it, so the OK button
            // matches the tree's state as soon as a dialog is attached.
            Dialog.EnableButton(Elvizo.ESDCommonUI.EditorButtons.OK, dataTypeDetailsControl.DataTree.Nodes.Count > 0);
         }
      }

      public FieldEditControl()
      {
         this.InitializeComponent();
         // These four subscriptions are undone in Dispose.
         buttonStrip.AddButtonClick += OnAddButtonClicked;
         buttonStrip.ModifyButtonClick += OnModifyButtonClick;
         buttonStrip.DeleteButtonClick += OnDeleteButtonClick;
         dataTypeDetailsControl.AfterSelectTreeViewEventHandler += OnAfterSelectTreeViewEventHandler;
      }

      public void AddNodes(IFieldType type)
      {
         dataTypeDetailsControl.AddNode(type);
      }

      public void AddNodes(IField field)
      {
         dataTypeDetailsControl.AddNode(field);
      }

      /// <summary>
      /// Add is allowed only on a schema node, Modify on a field or schema node, and Delete only on
      /// a field with a parent that is not a list. Any other tag, such as a ListFieldType, disables
      /// all three. A null node or tag returns early and leaves the previous button states in
      /// place.
      /// </summary>
      private void OnAfterSelectTreeViewEventHandler(object sender, TreeViewEventArgs e)
      {
         var node = dataTypeDetailsControl.DataTree.SelectedNode;
         if (null == node)
         {
            return;
         }

         var fieldType = node.Tag;
         if (null == fieldType)
         {
            return;
         }

         var isAddDataTypeEnabled = fieldType is SchemaFieldType;
         var isModifyEnabled = fieldType is IField || fieldType is SchemaFieldType;
         var isDeleteEnabled = fieldType is IField;

         if (isDeleteEnabled)
         {
            // A field with no parent is the root field, so it cannot be deleted.
            var parent = node.Parent;
            if (null != parent)
            {
               var parentFieldType = parent.Tag;

               // Can't delete a List's Type node
               if (parentFieldType is ListFieldType)
               {
                  isDeleteEnabled = false;
               }
            }
            else
            {
               isDeleteEnabled = false;
            }         
         }

         buttonStrip.DeleteEnabled = isDeleteEnabled;
         buttonStrip.ModifyEnabled = isModifyEnabled;
         buttonStrip.AddEnabled = isAddDataTypeEnabled;
      }

      /// <summary>
      /// Removes the selected node from its parent; the parent is assumed to exist, since Delete is
      /// enabled only for fields that have one.
      /// </summary>
      private void OnDeleteButtonClick(object sender, EventArgs e)
      {
         var node = dataTypeDetailsControl.DataTree.SelectedNode;
         if (null == node)
         {
            return;
         }

         var fieldType = node.Tag;
         // A field under a schema must also leave that schema's Fields array, or the schema would
         // keep a field the tree no longer shows.
         if (fieldType is IField)
         {
            var parentNode = node.Parent;
            parentNode.Nodes.Remove(node);

            // Need to keep the schema's fields in sync
            var parentFieldType = parentNode.Tag;
            if (parentFieldType is SchemaFieldType)
            {
               var schema = parentFieldType as SchemaFieldType;
               var field = fieldType as IField;
               var fields = schema.Fields;
               var fieldsList = new List<IField>();
               foreach (var schmaField in fields)
               {
                  // The filter drops the same instance and any other field with the same name.
                  // Example: fields [A, B, C] with B deleted gives [A, C].
                  if (schmaField != field && !schmaField.Name.Equals(field.Name))
                  {
                     fieldsList.Add(schmaField);
                  }
               }

               schema.Fields = fieldsList.ToArray();
            }
         }
         else if(fieldType is SchemaFieldType)
         {
            // For a schema node only the tree node is removed; no Fields array is rewritten.
            var parent = node.Parent;
            parent.Nodes.Remove(node);
         }
      }

      private void OnModifyButtonClick(object sender, EventArgs e)
      {
         var node = dataTypeDetailsControl.DataTree.SelectedNode;
         if (null == node)
         {
            return;
         }

         var fieldType = node.Tag;
         // Schemas are checked before fields, so a tag that matched both would be treated as a
         // schema.
         if (fieldType is SchemaFieldType)
         {
            ModifySchema(node, fieldType as SchemaFieldType);
         }
         else if (fieldType is IField)
         {
            ModifyField(node, fieldType as IField);
         }
      }

      /// <summary>
      /// Opens the type dialog seeded with the current schema. On OK, it copies the new name and
      /// fields into the existing schemaType object rather than replacing it, so anything else
      /// holding that object sees the change. It then rebuilds the child nodes from the new fields.
      /// </summary>
      private void ModifySchema(TreeNode node, SchemaFieldType schemaType)
      {
         // The type list excludes this schema and every schema above it, so a schema cannot be
         // given a field typed as itself or an ancestor.
         var modifyTypeControl = new NewDataTypeControl(GetTypesForModifySchema(node));
         var modifyTypeDialog = DialogFactory.CreateCommonEditorDialog(modifyTypeControl, Resources.ModifyCustomTypeTitle,
             Elvizo.ESDCommonUI.EditorButtons.OKCancel);

         modifyTypeControl.Dialog = modifyTypeDialog;
         modifyTypeControl.DataTypeInfo = new TypeListInfo(FieldHelper.GetTypeName(schemaType), schemaType, false);

         if (modifyTypeDialog.ShowDialog() == DialogResult.OK)
         {
            var newSchemaType = modifyTypeControl.DataTypeInfo.FieldType as SchemaFieldType;
            if (null != newSchemaType)
            {
               node.Text = newSchemaType.Name;
               schemaType.Name = newSchemaType.Name;

               schemaType.Fields = newSchemaType.Fields;
               node.Tag = schemaType;
               node.ImageIndex = 2;
               node.SelectedImageIndex = node.ImageIndex;
               // Old children are discarded and rebuilt: one field node per field, each with a
               // details subtree from FieldHelper.BuildDetailsTree.
               node.Nodes.Clear();
               foreach (var field in newSchemaType.Fields)
               {
                  var fieldNode = new TreeNode();
                  fieldNode.Text = field.Name;
                  fieldNode.Tag = field;
                  fieldNode.ImageIndex = 0;
                  fieldNode.SelectedImageIndex = fieldNode.ImageIndex;
                  node.Nodes.Add(fieldNode);

                  fieldNode.Nodes.Add(FieldHelper.BuildDetailsTree(field.FieldType));
               }

               node.ExpandAll();
            }
         }

      }

      /// <summary>
      /// Opens the field dialog on a wrapper of the selected field. The name list omits the field's
      /// own name, so keeping that name is not reported as a duplicate. The type list omits the
      /// parent schema.
      /// </summary>
      private void ModifyField(TreeNode node, IField originalField)
      {
         var modifyFieldControl = new FieldControl(GetExistingFieldNamesForModifyField(node), GetTypesForModifyField(node));
         var modifyFieldDialog = DialogFactory.CreateCommonEditorDialog(modifyFieldControl, Resources.ModifyFieldTitle,
             Elvizo.ESDCommonUI.EditorButtons.OKCancel);

         modifyFieldControl.Dialog = modifyFieldDialog;
         modifyFieldControl.Field = new FieldWrapper(originalField, true);

         // Need to add the original type to the available types if it's a schema
         if (originalField.FieldType is SchemaFieldType)
         {
            var existingSchemaTypeInfo = new TypeListInfo(originalField.FieldType.Name, originalField.FieldType);
            modifyFieldControl.AddNewType(existingSchemaTypeInfo);
         }

         if (modifyFieldDialog.ShowDialog() == DialogResult.OK)
         {
            var newFieldWrapper = modifyFieldControl.Field;

            node.Text = newFieldWrapper.Field.Name;
            // The original field object is updated in place. A field added through this control is
            // the same object stored in its parent schema's Fields array, so that array needs no
            // rebuild here.
            originalField.Name = newFieldWrapper.Field.Name;
            originalField.FieldType = newFieldWrapper.Field.FieldType;
            node.Tag = originalField;
            node.ImageIndex = 0;
            node.SelectedImageIndex = node.ImageIndex;

            // The old details subtree is replaced by one empty node, which CrawlDetailsTree fills
            // from the new field type.
            var newNode = new TreeNode();
            node.Nodes.Clear();
            node.Nodes.Add(newNode);

            FieldHelper.CrawlDetailsTree(newNode, newFieldWrapper.Field.FieldType);
            node.ExpandAll();
         }
      }

      /// <summary>
      /// Builds the type list for a field under a schema without that schema, so the field cannot
      /// take its own container as its type.
      /// </summary>
      private List<TypeListInfo> GetTypesForModifyField(TreeNode node)
      {
         var types = FieldHelper.CreateTypeList(FieldList);

         var parent = node.Parent;
         if (null != parent)
         {
            var parentFieldType = parent.Tag;
            if (null != parentFieldType && parentFieldType is SchemaFieldType)
            {
               RemoveSchemaType(types, parentFieldType as SchemaFieldType);
            }
         }

         return types;
      }

      /// <summary>
      /// Builds the type list for editing a schema, excluding the schema itself and each enclosing
      /// schema.
      /// </summary>
      private List<TypeListInfo> GetTypesForModifySchema(TreeNode node)
      {
         var types = FieldHelper.CreateTypeList(FieldList);

         // modify schema. The list shouldn't contain the current schema
         if (node.Tag is SchemaFieldType)
         {
            // Remove self
            RemoveSchemaType(types, node.Tag as SchemaFieldType);

            // Remove parents 
            var parent = node;
            // Walks up from schema to enclosing schema. Normally that is two levels (schema to
            // field to schema). If the step passes through a list node, it is three levels (schema
            // to list to field to schema). Example: root R, schema A, field x, schema B; modifying
            // B removes B, then A, and stops at A because A's grandparent is missing.
            while (null != parent.Parent && null != parent.Parent.Parent)
            {
               if (parent.Parent.Tag is ListFieldType && null != parent.Parent.Parent.Parent)
               {
                  parent = parent.Parent.Parent.Parent;
               }
               else
               {
                  parent = parent.Parent.Parent;
               }

               var parentFieldType = parent.Tag;
               if (parentFieldType is SchemaFieldType)
               {
                  RemoveSchemaType(types, parentFieldType as SchemaFieldType);
               }
            }
         }

         return types;
      }

      /// <summary>
      /// Removes at most one entry: the first schema entry whose name equals schemaType.Name. A
      /// null or empty list is left untouched.
      /// </summary>
      private static void RemoveSchemaType(ICollection<TypeListInfo> types, SchemaFieldType schemaType)
      {
         if (null != types && types.Count > 0)
         {
            var schemaName = schemaType.Name;
            TypeListInfo foundSchemaInfo = null;

            foreach (var info in types)
            {
               if (info.FieldType is SchemaFieldType)
               {
                  var cachedSchemaType = info.FieldType as SchemaFieldType;
                  if (null != cachedSchemaType && cachedSchemaType.Name.Equals(schemaName))
                  {
                     foundSchemaInfo = info;
                     // The loop breaks before Remove runs, since a collection cannot be changed
                     // while foreach enumerates it.
                     break;
                  }
               }
            }

            if (null != foundSchemaInfo)
            {
               types.Remove(foundSchemaInfo);
            }
         }
      }

      /// <summary>
      /// Collects the names the edited field must not reuse: its sibling fields under a parent
      /// schema, or all FieldList names for a root field, minus its own current text. A parent that
      /// is not a schema gives an empty list.
      /// </summary>
      private IList<string> GetExistingFieldNamesForModifyField(TreeNode node)
      {
         IList<string> names = new List<string>();

         if (null != node)
         {
            var fieldName = node.Text;
            var parent = node.Parent;
            if (null != parent)
            {
               var parentFieldType = parent.Tag;
               if (null != parentFieldType && parentFieldType is SchemaFieldType)
               {
                  var schemaType = parentFieldType as SchemaFieldType;
                  foreach (var schemaField in schemaType.Fields)
                  {
                     var name = schemaField.Name;
                     if (!fieldName.Equals(name))
                     {
                        names.Add(name);
                     }
                  }
               }
            }
            else
            {
               foreach (var fieldWrapper in FieldList)
               {
                  var name = fieldWrapper.Field.Name;
                  if (!fieldName.Equals(name))
                  {
                     names.Add(name);
                  }
               }
            }
         }

         return names;
      }

      /// <summary>
      /// Add works in two cases. An empty tree gets a single root field, after which Add is
      /// disabled. A selected schema gets a new child field, which is also appended to that
      /// schema's Fields array.
      /// </summary>
      private void OnAddButtonClicked(object sender, EventArgs e)
      {
         // The empty-tree check takes precedence: when the tree is empty, the new field is added
         // as a root whatever node is selected.
         var bAdd = dataTypeDetailsControl.DataTree.Nodes.Count == 0;
         var node = dataTypeDetailsControl.DataTree.SelectedNode;
         object fieldType = null;
         if (null != node)
         {
            fieldType = node.Tag;
         }

         if (bAdd || fieldType is SchemaFieldType)
         {
            var addFieldControl = new FieldControl(GetExistingFieldNamesForAddField(node), GetTypesForAddField(node));
            var addFieldDialog = DialogFactory.CreateCommonEditorDialog(addFieldControl, Resources.AddFieldTitle,
                Elvizo.ESDCommonUI.EditorButtons.OKCancel);

            addFieldControl.Dialog = addFieldDialog;

            if (addFieldDialog.ShowDialog() == DialogResult.OK)
            {
               var newFieldWrapper = addFieldControl.Field;
               var newField = new TreeNode();
               newField.Text = newFieldWrapper.Field.Name;
               newField.Tag = newFieldWrapper.Field;
               newField.ImageIndex = 0;
               newField.SelectedImageIndex = 0;
               var fieldDetails = new TreeNode();
               newField.Nodes.Add(fieldDetails);
               // The details node carries the field type as its tag before CrawlDetailsTree
               // expands it.
               fieldDetails.Tag = newFieldWrapper.Field.FieldType;
               FieldHelper.CrawlDetailsTree(fieldDetails, newFieldWrapper.Field.FieldType);

               if (bAdd)
               {
                  dataTypeDetailsControl.DataTree.Nodes.Add(newField);
                  newField.ExpandAll();
                  EnableAdd = false;
               }
               else
               {
                  node.Nodes.Add(newField);
                  node.ExpandAll();
                  
                  // Need to update the schema's fields
                  if (fieldType is SchemaFieldType)
                  {
                     var schema = fieldType as SchemaFieldType;
                     var fields = schema.Fields;
                     var fieldsList = new List<IField>();
                     // Fields is rebuilt as a new array with the new field last. Example: [A, B]
                     // plus C becomes [A, B, C].
                     fieldsList.AddRange(fields);
                     fieldsList.Add(newFieldWrapper.Field);

                     schema.Fields = fieldsList.ToArray();
                  }
               }

               // After the first root field is added the tree is non-empty, so the hosting
               // dialog's OK button becomes enabled.
               if (null != Dialog)
               {
                  Dialog.EnableButton(Elvizo.ESDCommonUI.EditorButtons.OK, dataTypeDetailsControl.DataTree.Nodes.Count > 0);
               }

               // The new field node is selected and the tree gets focus.
               dataTypeDetailsControl.DataTree.SelectedNode = newField;
               dataTypeDetailsControl.Focus();
            }
         }
      }

      /// <summary>
      /// Builds the type list for a new field, leaving out only the selected schema and not its
      /// ancestors.
      /// </summary>
      private List<TypeListInfo> GetTypesForAddField(TreeNode node)
      {
         var types = FieldHelper.CreateTypeList(FieldList);

         if (null != node)
         {
            var parentFieldType = node.Tag;
            if (parentFieldType is SchemaFieldType)
            {
               RemoveSchemaType(types, parentFieldType as SchemaFieldType);
            }
         }

         return types;
      }

      /// <summary>
      /// Collects the names a new field must not reuse: the selected schema's field names, or all
      /// FieldList names when nothing is selected. A selected node that is not a schema gives an
      /// empty list.
      /// </summary>
      private IList<string> GetExistingFieldNamesForAddField(TreeNode node)
      {
         IList<string> names = new List<string>();

         if (null != node)
         {
            var fieldType = node.Tag;
            if (fieldType is SchemaFieldType)
            {
               var schemaType = fieldType as SchemaFieldType;
               foreach (var schemaField in schemaType.Fields)
               {
                  names.Add(schemaField.Name);
               }
            }
         }
         else
         {
            foreach (var fieldWrapper in FieldList)
            {
               names.Add(fieldWrapper.Field.Name);
            }
         }

         return names;
      }

      /// <summary> 
      /// Clean up any resources being used.
      /// </summary>
      /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
      protected override void Dispose(bool disposing)
      {
         if (disposing)
         {
            // Detaches the handlers added in the constructor before the child components are
            // disposed.
            buttonStrip.AddButtonClick -= OnAddButtonClicked;
            buttonStrip.ModifyButtonClick -= OnModifyButtonClick;
            buttonStrip.DeleteButtonClick -= OnDeleteButtonClick;
            dataTypeDetailsControl.AfterSelectTreeViewEventHandler -= OnAfterSelectTreeViewEventHandler;

            if (components != null)
            {
               components.Dispose();
            }
         }
         base.Dispose(disposing);
      }

      #region Component Designer generated code

      /// <summary> 
      /// Required method for Designer support - do not modify 
      /// the contents of this method with the code editor.
      /// </summary>
      private void InitializeComponent()
      {
         this.buttonStrip = new Elvizo.ESDCommonUI.AddModifyDeleteUpDownButtonStrip();
         this.dataTypeDetailsControl = new DataTypeDetailsControl();
         this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
         ((System.ComponentModel.ISupportInitialize)(this.buttonStrip)).BeginInit();
         this.tableLayoutPanel1.SuspendLayout();
         this.SuspendLayout();
         // 
         // buttonStrip
         // 
         this.buttonStrip.AddEnabled = false;
         this.buttonStrip.AutoSize = true;
         this.buttonStrip.BackColor = System.Drawing.Color.Transparent;
         this.buttonStrip.DeleteEnabled = false;
         this.buttonStrip.Dock = System.Windows.Forms.DockStyle.Fill;
         this.buttonStrip.DownEnabled = false;
         this.buttonStrip.Font = new System.Drawing.Font("Tahoma", 8F);
         this.buttonStrip.ForeColor = System.Drawing.SystemColors.ControlText;
         this.buttonStrip.Location = new System.Drawing.Point(320, 15);
         this.buttonStrip.Margin = new System.Windows.Forms.Padding(1, 5, 1, 3);
         this.buttonStrip.MinimumSize = new System.Drawing.Size(85, 0);
         this.buttonStrip.ModifyEnabled = false;
         this.buttonStrip.Name = "buttonStrip";
         this.buttonStrip.ShowAdd = true;
         this.buttonStrip.ShowDelete = true;
         this.buttonStrip.ShowDown = false;
         this.buttonStrip.ShowModify = true;
         this.buttonStrip.ShowUp = false;
         this.buttonStrip.Size = new System.Drawing.Size(85, 342);
         this.buttonStrip.TabIndex = 7;
         this.buttonStrip.UpEnabled = false;
         // 
         // dataTypeDetailsControl
         // 
         this.dataTypeDetailsControl.AutoSize = true;
         this.dataTypeDetailsControl.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
         this.dataTypeDetailsControl.Dock = System.Windows.Forms.DockStyle.Fill;
         this.dataTypeDetailsControl.Location = new System.Drawing.Point(10, 10);
         this.dataTypeDetailsControl.Margin = new System.Windows.Forms.Padding(0, 0, 3, 1);
         this.dataTypeDetailsControl.MinimumSize = new System.Drawing.Size(150, 266);
         this.dataTypeDetailsControl.Name = "dataTypeDetailsControl";
         this.dataTypeDetailsControl.Padding = new System.Windows.Forms.Padding(10);
         this.dataTypeDetailsControl.Size = new System.Drawing.Size(306, 349);
         this.dataTypeDetailsControl.TabIndex = 8;
         // 
         // tableLayoutPanel1
         // 
         this.tableLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
         this.tableLayoutPanel1.ColumnCount = 2;
         this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
         this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
         this.tableLayoutPanel1.Controls.Add(this.dataTypeDetailsControl, 0, 0);
         this.tableLayoutPanel1.Controls.Add(this.buttonStrip, 1, 0);
         this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
         this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
         this.tableLayoutPanel1.Name = "tableLayoutPanel1";
         this.tableLayoutPanel1.Padding = new System.Windows.Forms.Padding(10);
         this.tableLayoutPanel1.RowCount = 1;
         this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
         this.tableLayoutPanel1.Size = new System.Drawing.Size(416, 370);
         this.tableLayoutPanel1.TabIndex = 9;
         // 
         // FieldEditControl
         // 
         this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
         this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
         this.Controls.Add(this.tableLayoutPanel1);
         this.MinimumSize = new System.Drawing.Size(431, 370);
         this.Name = "FieldEditControl";
         this.Padding = new System.Windows.Forms.Padding(0, 0, 15, 0);
         this.Size = new System.Drawing.Size(431, 370);
         ((System.ComponentModel.ISupportInitialize)(this.buttonStrip)).EndInit();
         this.tableLayoutPanel1.ResumeLayout(false);
         this.tableLayoutPanel1.PerformLayout();
         this.ResumeLayout(false);

      }

      #endregion
   }
}
