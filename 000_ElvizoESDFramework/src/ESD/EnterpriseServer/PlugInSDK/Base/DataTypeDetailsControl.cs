using System.Drawing;
using System.Windows.Forms;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces;

namespace Elvizo.ESD.EnterpriseServer.PlugInSDK.Base
{
    /// <summary>
    /// Shows the structure of a data type as a tree: a field node (tag: the field) holds one node
    /// for its type; a list node (tag: the list type) holds one node for its item type; a schema
    /// node (tag: the schema type) holds a field node per field; a simple type node (tag: the
    /// simple type) is a leaf. Image indexes are 0 field, 1 list, 2 schema, 3 simple type.
    /// </summary>
    public class DataTypeDetailsControl : UserControl
    {
        private const string ListText = "List";
        private const string SchemaText = "Schema";
        private const string RowSchemaName = "row";

        private static readonly Color typeColor = Color.Blue;

        private readonly TreeView dataTree;

        /// <summary>
        /// Creates an empty tree.
        /// </summary>
        public DataTypeDetailsControl()
        {
            dataTree = new TreeView
            {
                Dock = DockStyle.Fill,
                HideSelection = false,
                Name = "dataTree"
            };
            dataTree.AfterSelect += OnTreeAfterSelect;

            Name = "DataTypeDetailsControl";
            Size = new Size(306, 349);
            Controls.Add(dataTree);
        }

        /// <summary>
        /// Creates the tree of a data type.
        /// </summary>
        public DataTypeDetailsControl(IFieldType fieldType)
            : this()
        {
            AddNode(fieldType);
        }

        /// <summary>
        /// Raised after a node of the tree was selected.
        /// </summary>
        public event TreeViewEventHandler AfterSelectTreeViewEventHandler;

        /// <summary>
        /// Gets the tree.
        /// </summary>
        public TreeView DataTree
        {
            get { return dataTree; }
        }

        /// <summary>
        /// Adds the tree of a data type as a root node.
        /// </summary>
        public void AddNode(IFieldType fieldType)
        {
            TreeNode node = new TreeNode();
            FillTypeNode(node, fieldType);
            dataTree.Nodes.Add(node);
            node.ExpandAll();
        }

        /// <summary>
        /// Adds the tree of a field as a root node.
        /// </summary>
        public void AddNode(IField field)
        {
            TreeNode node = CreateFieldNode(field);
            dataTree.Nodes.Add(node);
            node.ExpandAll();
        }

        private static TreeNode CreateFieldNode(IField field)
        {
            TreeNode fieldNode = new TreeNode
            {
                Text = field.Name,
                Tag = field,
                ImageIndex = 0,
                SelectedImageIndex = 0
            };

            TreeNode typeNode = new TreeNode();
            FillTypeNode(typeNode, field.FieldType);
            fieldNode.Nodes.Add(typeNode);

            return fieldNode;
        }

        private static void FillTypeNode(TreeNode node, IFieldType fieldType)
        {
            node.ForeColor = typeColor;
            node.Tag = fieldType;

            ListFieldType list = fieldType as ListFieldType;
            SchemaFieldType schema = fieldType as SchemaFieldType;
            if (list != null)
            {
                node.Text = ListText;
                node.ImageIndex = 1;

                TreeNode itemNode = new TreeNode();
                FillTypeNode(itemNode, list.Item);
                node.Nodes.Add(itemNode);
            }
            else if (schema != null)
            {
                // A schema named "row", or one without a name, is shown as a plain schema.
                node.Text = schema.Name != null && schema.Name != RowSchemaName ? schema.Name : SchemaText;
                node.ImageIndex = 2;

                if (schema.Fields != null)
                {
                    foreach (IField field in schema.Fields)
                    {
                        node.Nodes.Add(CreateFieldNode(field));
                    }
                }
            }
            else
            {
                node.Text = fieldType == null ? string.Empty : fieldType.Name;
                node.ImageIndex = 3;
            }

            node.SelectedImageIndex = node.ImageIndex;
        }

        private void OnTreeAfterSelect(object sender, TreeViewEventArgs e)
        {
            AfterSelectTreeViewEventHandler?.Invoke(this, e);
        }
    }
}
