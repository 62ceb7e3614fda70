/*
 * Converts nested DataMap records to and from an ADO.NET DataSet that a grid can edit. Field
 * definitions become columns of a top table. Each schema or list field also gets a child table,
 * joined to its parent through Int32 index columns and a DataRelation named after them.
 * SetInputGridSchema builds or updates that structure from fields, and SetInputData builds it from
 * data and fills it through PopulateData. GetInputData walks the tables back into DataMaps by
 * matching index values. InputDataSet is the state all public methods share: GetInputData returns
 * an empty array and CopyInputDataSet returns null until SetInputGridSchema, SaveChanges or
 * SetInputData has stored a set.
 */
namespace Elvizo.ESD.Dataflows.BuiltIns.Inspection
{
    using Elvizo.ESD.Dataflows.Fields;
    using Elvizo.ESD.EnterpriseServer.PlugInSDK.Base;
    using Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces;
    using Elvizo.ESD.SAL.DataTypes;
    using Elvizo.ESD.WebServiceProxies.Dataflow;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using System.Text;

    /// <summary>
    /// Apart from Index, the only state the methods read or write is InputDataSet. SetInputData
    /// stores a copy there, while SetInputGridSchema stores the caller's own instance.
    /// </summary>
    public class DataflowInterfaceInspectionModel
    {
        // Settings
        private const int maxRows = 50;

        /// <summary>
        /// Every index column name starts with this text. IsIndexColumn and SetIndex test only the
        /// prefix, so child index names built from it, such as this key followed by Address, count
        /// as index columns too.
        /// </summary>
        private const string indexKey = "InternalIndexKey";
        /// <summary>
        /// Name of the top table. A table nested directly under it is named after the field alone,
        /// and deeper tables get their parent table name and a hyphen in front.
        /// </summary>
        private const string defaultTable = "Inspection Input Table";
        /// <summary>
        /// A relation name is this prefix plus the child index name with the index key stripped.
        /// For example, a top-level schema field Address gives RelationAddress.
        /// </summary>
        private const string relationPrefix = "Relation";
        private const string topLevelFieldDefaultKey = "default";

        /// <summary>
        /// Appended to the child table name of a list whose items are schemas, while SIMPLE_LIST
        /// marks a list of plain values. GetInputItem and PopulateDataEntry tell the list kinds
        /// apart only by these suffixes.
        /// </summary>
        public const string SCHEMA_LIST = "-SchemaList";
        public const string SIMPLE_LIST = "-SimpleList";

        public DataflowInterfaceInspectionModel()
        {
            this.InputDataSet = null;
        }

        #region Properties

        public DataSet InputDataSet { get; set; }

        public int Index { get; set; }

        public string DefaultTable => defaultTable;

        public string IndexKey => indexKey;

        public string RelationPrefix => relationPrefix;

        public int MaxRows => maxRows;

        #endregion Properties

        /// <summary>
        /// Brings the grid DataSet in line with fields. allFields should hold every field the set
        /// may already contain: each current field is removed from that collection, so what remains
        /// names stale fields whose columns and child tables are then dropped. The caller's
        /// collection is changed. When fieldsModified is true or dataSet1 is null, a new set is
        /// built; through ref the caller receives that instance.
        /// </summary>
        public void SetInputGridSchema(ref DataSet dataSet1, FieldCollection fields, FieldCollection allFields, bool fieldsModified)
        {
            if (fieldsModified)
            {
                // Field count changed, data set must be recreated.
                dataSet1 = null;
            }

            if (dataSet1 == null)
            {
                dataSet1 = new DataSet("Inspection Input Dataset");
                dataSet1.Tables.Add(new DataTable(defaultTable));
            }

            // Tables[0] is always the top table, because it is added first and child tables are
            // only appended after it.
            var table1 = dataSet1.Tables[0];

            // Maps each field name to its column key. Names that differ only in letter case get a
            // suffixed key, as CreateColumnKeyMap describes.
            var uniqueColumnNames = CreateColumnKeyMap(fields);

            // The top table's index list starts with the bare index key, and CreateChildSchema
            // extends a copy of it by one name per nesting level.
            var indexList = new List<string> { indexKey };
            var columns = table1.Columns;
            foreach (IField field in fields)
            {
                string key = uniqueColumnNames[field.Name];
                // An existing column keeps its data and only its caption is refreshed. The caption
                // carries the field name, while ColumnName stays the unique key.
                if (!columns.Contains(key))
                {
                    this.CreateNewDataColumn(dataSet1, table1, field, key, indexList, string.Empty);
                }
                else
                {
                    columns[key].Caption = field.Name;
                }

                allFields.Remove(field);
            }

            // remove fields in the child tables and relations.
            foreach (IField field in allFields)
            {
                // The relation name uses the pattern CreateChildSchema gives a top-level schema
                // field, prefix plus field name, and the child table is looked up under the bare
                // field name.
                this.RemoveFieldName(dataSet1, table1, field.Name, field.Name, relationPrefix + field.Name);
            }

            // Stored by reference, not copied, so later changes to dataSet1 show in InputDataSet
            // until SaveChanges or SetInputData replaces it.
            this.InputDataSet = dataSet1;
        }

        /// <summary>
        /// Removes one field's column from table1, then its relation, then its child table,
        /// clearing grandchild tables first. It does nothing unless table1 has a column named
        /// fieldName whose caption also equals fieldName.
        /// </summary>
        private void RemoveFieldName(DataSet dataSet1, DataTable table1, string fieldName, string tableName, string relationName)
        {
            var columns = table1.Columns;
            if (!columns.Contains(fieldName))
            {
                return;
            }

            // Only a column whose caption still equals the name is treated as this field's column.
            if (columns[fieldName].Caption.CompareTo(fieldName) != 0)
            {
                return;
            }

            // Remove child schema column.
            table1.Columns.Remove(fieldName);

            // Remove relatuons between parent and child table .
            if (dataSet1.Relations.Contains(relationName))
            {
                // The relation is removed before the child table, so the table no longer takes
                // part in a relation when Tables.Remove runs.
                dataSet1.Relations.Remove(relationName);
            }

            var tables = dataSet1.Tables;
            if (tables.Contains(tableName))
            {
                var childColumns = tables[tableName].Columns;
                if (childColumns != null && childColumns.Count > 0)
                {
                    // Grandchild tables are named from this child table's name and columns, so
                    // they are cleared while the child still exists.
                    this.RemoveChildField(dataSet1, tables[tableName], childColumns, relationName);
                }

                // Rows and constraints of the child table are cleared before the table leaves the
                // set.
                tables[tableName].Clear();
                tables[tableName].Constraints.Clear();
                tables.Remove(tableName);

                // Once only the top table remains, no relation needs the top index column. Its
                // constraints are cleared first, because ADO.NET refuses to remove a column that a
                // constraint still uses.
                if (tables.Count == 1 && columns.Contains(indexKey))
                {
                    table1.Constraints.Clear();
                    columns.Remove(indexKey);
                }
            }
        }

        /// <summary>
        /// Finds the columns of a child table that own a table of their own, named child table
        /// name, hyphen, column name. Each is removed through RemoveFieldName with the relation
        /// name extended by the column name. For example, RelationAddress plus Geo gives
        /// RelationAddressGeo, the name CreateChildSchema gives a schema Geo nested in Address.
        /// </summary>
        private void RemoveChildField(DataSet dataSet1, DataTable table1, DataColumnCollection childColumns, string relationName)
        {
            // Names are gathered first because RemoveFieldName removes columns, and changing
            // childColumns while enumerating it would throw.
            var childFieldsToRemove = new List<string>();
            var tables = dataSet1.Tables;
            string parentTableName = table1.TableName;
            foreach (DataColumn column in childColumns)
            {
                string columnName = column.ColumnName;
                string childTableName = parentTableName + "-" + columnName;
                if (tables.Contains(childTableName))
                {
                    childFieldsToRemove.Add(columnName);
                }
            }

            if (childFieldsToRemove.Count > 0)
            {
                foreach (string childField in childFieldsToRemove)
                {
                    string childfieldRelationName = relationName + childField;
                    string childTableName = parentTableName + "-" + childField;
                    this.RemoveFieldName(dataSet1, table1, childField, childTableName, childfieldRelationName);
                }
            }
        }

        /// <summary>
        /// Stores a copy of dataSet1 in InputDataSet, so later edits to the caller's set no longer
        /// reach it. A null set changes nothing. When the set holds only the top table, columns
        /// whose names are not keys of requiredFields are dropped from the copy; with child tables
        /// present, the copy is kept whole.
        /// </summary>
        public void SaveChanges(DataSet dataSet1, FieldCollection requiredFields)
        {
            if (dataSet1 != null)
            {
                var dataSetCopy = dataSet1.Copy();

                // Remove unlinked fields
                if (dataSet1.Tables.Count == 1)
                {
                    // Keys are compared rather than raw names, because columns are named by key
                    // when names clash in letter case.
                    var validColumnNames = new HashSet<string>(CreateColumnKeyMap(requiredFields).Values);
                    var i = 0;
                    // i advances only when a column is kept, because a removal shifts the next
                    // column into position i.
                    while (i < dataSetCopy.Tables[0].Columns.Count)
                    {
                        DataColumn column = dataSetCopy.Tables[0].Columns[i];
                        if (!validColumnNames.Contains(column.ColumnName))
                        {
                            dataSetCopy.Tables[0].Columns.Remove(column);
                        }
                        else
                        {
                            i++;
                        }
                    }
                }

                this.InputDataSet = dataSetCopy;
            }
        }

        /// <summary>
        /// Returns an independent copy of InputDataSet, or null when none is stored.
        /// </summary>
        public DataSet CopyInputDataSet()
        {
            DataSet dataSet = null;
            if (this.InputDataSet != null)
            {
                dataSet = this.InputDataSet.Copy();
            }
            return dataSet;
        }

        /// <summary>
        /// Turns up to MaxRows rows of the top table into DataMaps in row order, leaving out rows
        /// for which GetInputItem yields null.
        /// </summary>
        public DataMap[] GetInputData()
        {
            var inputDataList = new List<DataMap>();
            if (this.InputDataSet != null)
            {
                var rows = this.InputDataSet.Tables[0].Rows;
                var columns = this.InputDataSet.Tables[0].Columns;
                for (int i = 0; i < maxRows && i < rows.Count; i++)
                {
                    DataRow row = rows[i];
                    DataMap item = this.GetInputItem(row, columns);

                    // Only return valid items.
                    if (item != null)
                    {
                        inputDataList.Add(item);
                    }
                }
            }

            return inputDataList.ToArray();
        }

        /// <summary>
        /// Builds one DataMap from a row: each non-index column becomes a DataEntry named by its
        /// caption, or by ColumnName when the caption is empty. A column with a matching child
        /// table becomes a nested schema, schema list or simple list, built from the child rows
        /// whose index values equal this row's. Other columns become scalar items through
        /// FieldValueHelper. Every branch yields one entry per non-index column, so the range check
        /// returns null only when the table has no field columns.
        /// </summary>
        private DataMap GetInputItem(DataRow dataRow, DataColumnCollection columns)
        {
            // Count of non-index columns, the upper bound for the number of entries.
            int numberOfFields = this.GetFieldColumn(columns);
            var dataEntries = new List<DataEntry>();

            foreach (DataColumn dataColumn in columns)
            {
                string columnName = string.IsNullOrEmpty(dataColumn.Caption) ? dataColumn.ColumnName : dataColumn.Caption;
                if (!this.IsIndexColumn(dataColumn))
                {
                    DataEntry dataEntry = null;
                    string tableName = dataRow.Table.TableName;
                    // Child table names mirror CreateChildSchema: a top-table column maps to its
                    // bare name, and a deeper column gets its table name and a hyphen in front.
                    // For example, column Geo in table Address looks for Address-Geo.
                    string childTableName = tableName.Equals(defaultTable) ? columnName : tableName + "-" + columnName;
                    string simpleChildTableName = childTableName + SIMPLE_LIST;
                    string schemaChildTableName = childTableName + SCHEMA_LIST;

                    // The simple-list suffix is tried first, then the schema-list suffix. The bare
                    // name, which is how a single schema's table is named, is used only if neither
                    // exists.
                    if (this.InputDataSet.Tables.Contains(simpleChildTableName))
                    {
                        // Simple List.
                        childTableName = simpleChildTableName;
                    }
                    else if (this.InputDataSet.Tables.Contains(schemaChildTableName))
                    {
                        // Schema or List<Schema>.
                        childTableName = schemaChildTableName;
                    }

                    if (this.InputDataSet.Tables.Contains(childTableName))
                    {
                        var childTable = this.InputDataSet.Tables[childTableName];
                        var childRows = childTable.Rows;

                        // CreateNewDataColumn types schema columns as SchemaFieldType, so the
                        // column type, not the table name, marks a single nested schema.
                        if (dataColumn.DataType.Name.Equals("SchemaFieldType"))
                        {
                            // Schema type
                            dataEntry = this.CreateDataEntryForSchemaType(dataRow, columns, columnName, childTable, childRows);
                        }
                        else if (childTableName.EndsWith(SCHEMA_LIST))
                        {
                            // Schema List.
                            dataEntry = this.CreateDataEntryForSchemaListType(dataRow, columns, columnName, childTable, childRows);
                        }
                        else
                        {
                            dataEntry = this.CreateDataEntryForSimpleListType(dataRow, columns, columnName, childTable, childRows);
                        }
                    }
                    else
                    {
                        // With no child table, the cell holds a plain value.
                        dataEntry = new DataEntry { name = columnName };
                        dataEntry.Item = FieldValueHelper.GetDataEntryItem(dataColumn, dataRow);
                    }

                    if (dataEntry != null)
                    {
                        dataEntries.Add(dataEntry);
                    }
                }
            }

            DataMap dataMap = null;
            if (dataEntries.Count > 0 && dataEntries.Count <= numberOfFields)
            {
                dataMap = new DataMap { data_entries = dataEntries.ToArray() };
            }
            return dataMap;
        }

        /// <summary>
        /// Each child row whose index values match the parent row becomes one DataMap item, in
        /// child-table order. When no row matches, the list has an empty array, not null.
        /// </summary>
        private DataEntry CreateDataEntryForSchemaListType(DataRow dataRow, DataColumnCollection columns, string columnName, DataTable childTable, DataRowCollection childRows)
        {
            // list type.
            var list = new List();
            var items = new List<DataMap>();

            foreach (DataRow childRow in childRows)
            {
                if (this.IsIndexMatch(dataRow, childRow, columns))
                {
                    items.Add(this.GetInputItem(childRow, childTable.Columns));
                }
            }

            list.Items = items.ToArray();
            return new DataEntry { name = columnName, Item = list };
        }

        /// <summary>
        /// A simple list's child rows hold one value column each, as
        /// CreateSimpleFieldTypeChildColumns builds them. The Item of every entry in each matching
        /// row is appended to one flat array.
        /// </summary>
        private DataEntry CreateDataEntryForSimpleListType(DataRow dataRow, DataColumnCollection columns, string columnName, DataTable childTable, DataRowCollection childRows)
        {
            // list type.
            var list = new List();
            var items = new List<object>();

            foreach (DataRow childRow in childRows)
            {
                if (this.IsIndexMatch(dataRow, childRow, columns))
                {
                    var dataMap = this.GetInputItem(childRow, childTable.Columns);
                    foreach (DataEntry entry in dataMap.data_entries)
                    {
                        items.Add(entry.Item);
                    }
                }
            }

            list.Items = items.ToArray();

            return new DataEntry { name = columnName, Item = list };
        }

        /// <summary>
        /// Uses the first child row whose index values match. When none matches, or the child table
        /// is empty, the entry's Item is null.
        /// </summary>
        private DataEntry CreateDataEntryForSchemaType(DataRow dataRow, DataColumnCollection columns, string columnName, DataTable childTable, DataRowCollection childRows)
        {
            DataMap dataMap = null;
            if (childRows.Count > 0)
            {
                foreach (DataRow childRow in childRows)
                {
                    if (this.IsIndexMatch(dataRow, childRow, columns))
                    {
                        dataMap = this.GetInputItem(childRow, childTable.Columns);
                        break;
                    }
                }
            }

            return new DataEntry { name = columnName, Item = dataMap };
        }

        /// <summary>
        /// Compares, as int, every index column in the parent's column set between the two rows.
        /// The child table has those columns because CreateChildSchema adds the same index columns
        /// to parent and child. With no index column the result is true, so every child row
        /// matches.
        /// </summary>
        private bool IsIndexMatch(DataRow dataRow, DataRow childRow, DataColumnCollection columns)
        {
            bool isMatch = true;
            foreach (DataColumn column in columns)
            {
                if (this.IsIndexColumn(column))
                {
                    string columnName = column.ColumnName;
                    if ((int)childRow[columnName] != (int)dataRow[columnName])
                    {
                        isMatch = false;
                    }
                }
            }

            return isMatch;
        }

        /// <summary>
        /// Counts the columns that are not index columns.
        /// </summary>
        private int GetFieldColumn(DataColumnCollection columns)
        {
            var numberOfFields = columns.Count;
            foreach (DataColumn column in columns)
            {
                if (this.IsIndexColumn(column))
                {
                    numberOfFields--;
                }
            }

            return numberOfFields;
        }

        /// <summary>
        /// Prefix test, ordinal and case-sensitive: InternalIndexKeyAddress counts as an index
        /// column, but internalindexkey does not.
        /// </summary>
        private bool IsIndexColumn(DataColumn dataColumn)
        {
            bool isIndexColumn = false;
            string name = dataColumn.ColumnName;
            if (name.Length >= indexKey.Length
                && indexKey.Equals(name.Substring(0, indexKey.Length)))
            {
                isIndexColumn = true;
            }

            return isIndexColumn;
        }

        /// <summary>
        /// Rebuilds the whole grid set from data. The schema is inferred from the entries by
        /// GetAllFields, columns and child tables are created for it, and then rows are filled. The
        /// returned set and InputDataSet are separate objects with the same content.
        /// </summary>
        public DataSet SetInputData(DataMap[] inputData)
        {
            var dataSet1 = new DataSet(defaultTable);
            var tables = dataSet1.Tables;
            dataSet1.Tables.Add(new DataTable(defaultTable));
            var table1 = tables[0];

            var allFieldNames = this.GetAllFields(inputData);
            var indexList = new List<string> { indexKey };
            var columns = table1.Columns;
            var uniqueColumnNames = CreateColumnKeyMap(allFieldNames);

            foreach (IField field in allFieldNames)
            {
                string key = uniqueColumnNames[field.Name];
                if (!columns.Contains(key))
                {
                    this.CreateNewDataColumn(dataSet1, table1, field, key, indexList, string.Empty);
                }
                else
                {
                    columns[key].Caption = field.Name;
                }
            }

            // Columns and child tables must exist before filling, because PopulateDataEntry writes
            // only entries whose name is already a column and whose child table it can find.
            this.PopulateData(dataSet1, inputData);

            if (this.InputDataSet != null)
            {
                // Rows of the previous set are discarded, so any other holder of that instance
                // sees it empty.
                this.InputDataSet.Clear();
            }

            this.InputDataSet = dataSet1.Copy();

            return dataSet1;
        }

        /// <summary>
        /// Collects one field per distinct entry name across all DataMaps, matching names
        /// case-sensitively. The type comes from the first entry seen with that name, and later
        /// entries of that name are not checked. The result is sorted with string.CompareTo, so
        /// column order follows names, not input order.
        /// </summary>
        private List<IField> GetAllFields(DataMap[] inputData)
        {
            var fields = new List<IField>();
            foreach (DataMap dataMap in inputData)
            {
                foreach (DataEntry entry in dataMap.data_entries)
                {
                    string entryName = entry.name;
                    if (!fields.Exists((IField field) => field.Name == entryName))
                    {
                        IField newField = this.GetField(entry);
                        fields.Add(newField);
                    }
                }
            }

            if (fields.Count > 1)
            {
                fields.Sort((x, y) => x.Name.CompareTo(y.Name));
            }

            return fields;
        }

        private IField GetField(DataEntry entry)
        {
            IFieldType fieldType = this.GetFieldType(entry);
            return new Field(entry.name, fieldType);
        }

        /// <summary>
        /// A List whose first item is a DataMap becomes a list of a schema inferred from that first
        /// item only. An empty List, or a List of other items, keeps the simple type from the
        /// overload below, which is string. A DataMap becomes a schema named after the entry.
        /// </summary>
        private IFieldType GetFieldType(DataEntry entry)
        {
            IFieldType fieldType = this.GetFieldType(entry.Item);
            string entryName = entry.name;
            object item = entry.Item;
            if (item is List)
            {
                object[] items = (item as List).Items;
                if (items.Length != 0)
                {
                    object dataItem = items[0];
                    if (dataItem is DataMap)
                    {
                        IFieldType type = this.GetSchemaFieldType(dataItem as DataMap, entryName);
                        fieldType = new ListFieldType { Item = type };
                    }
                }
            }
            else if (item is DataMap)
            {
                fieldType = this.GetSchemaFieldType(item as DataMap, entryName);
            }
            return fieldType;
        }

        /// <summary>
        /// Maps each value wrapper type to a simple type name. Anything else, including
        /// StringValue, null and List, falls through to string.
        /// </summary>
        private FieldType GetFieldType(object item)
        {
            FieldType fieldType;
            if (item is BooleanValue)
            {
                fieldType = new SimpleFieldType
                {
                    Name = "boolean"
                };
            }
            else if (item is DoubleValue)
            {
                fieldType = new SimpleFieldType
                {
                    Name = "double"
                };
            }
            else if (item is FloatValue)
            {
                fieldType = new SimpleFieldType
                {
                    Name = "float"
                };
            }
            else if (item is IntegerValue)
            {
                fieldType = new SimpleFieldType
                {
                    Name = "integer"
                };
            }
            else if (item is LongValue)
            {
                fieldType = new SimpleFieldType
                {
                    Name = "long"
                };
            }
            else if (item is BigDecimalValue)
            {
                fieldType = new SimpleFieldType
                {
                    Name = "bigdecimal"
                };
            }
            else if (item is DateValue)
            {
                fieldType = new SimpleFieldType
                {
                    Name = "date"
                };
            }
            else if (item is DateTimeValue)
            {
                fieldType = new SimpleFieldType
                {
                    Name = "datetime"
                };
            }
            else if (item is TimeValue)
            {
                fieldType = new SimpleFieldType
                {
                    Name = "time"
                };
            }
            else
            {
                fieldType = new SimpleFieldType
                {
                    Name = "string"
                };
            }
            return fieldType;
        }

        /// <summary>
        /// Builds a schema from a DataMap's entries, recursing through GetField so nested DataMaps
        /// and lists become nested types. Fields are sorted by name, as at the top level.
        /// </summary>
        private IFieldType GetSchemaFieldType(DataMap entryDataMap, string schemaName)
        {
            var entries = entryDataMap.data_entries;
            var fields = new List<IField>();
            foreach (DataEntry entry in entries)
            {
                IField field = this.GetField(entry);
                fields.Add(field);
            }

            if (fields.Count > 1)
            {
                fields.Sort((x, y) => x.Name.CompareTo(y.Name));
            }

            return new SchemaFieldType
            {
                Name = schemaName,
                Fields = fields.ToArray()
            };
        }

        /// <summary>
        /// Adds one top-table row per DataMap, in input order. The index key column exists only
        /// when some field has a child table; in that case the rows get 0, 1, 2 and so on, the
        /// values SetIndex copies into child rows.
        /// </summary>
        private void PopulateData(DataSet dataSet1, DataMap[] inputData)
        {
            var table1 = dataSet1.Tables[0];
            table1.Clear();
            var columns = table1.Columns;
            int i = -1;
            foreach (DataMap dataMap in inputData)
            {
                var row = table1.NewRow();

                if (columns.Contains(indexKey))
                {
                    row[indexKey] = ++i;
                }

                // The parent row is added before its child rows, so the relation's foreign key
                // finds the parent index value when children are added.
                table1.Rows.Add(row);

                this.PopulateDataEntry(dataSet1, table1, dataMap.data_entries, row, null);
            }
        }

        /// <summary>
        /// Writes each entry whose name is a column of gridTable. Wrapper values go straight into
        /// the cell by type, and a List or DataMap goes into the matching child table as rows
        /// linked to newRow. Entries without a matching column are skipped.
        /// </summary>
        private void PopulateDataEntry(DataSet dataSet1, DataTable gridTable, DataEntry[] entries, DataRow newRow, DataRow parentRow)
        {
            var columns = gridTable.Columns;
            foreach (DataEntry entry in entries)
            {
                string entryName = entry.name;
                if (columns.Contains(entryName))
                {
                    var item = entry.Item;
                    if (item is BooleanValue)
                    {
                        newRow[entry.name] = (item as BooleanValue).value;
                    }
                    else if (item is DoubleValue)
                    {
                        newRow[entry.name] = (item as DoubleValue).value;
                    }
                    else if (item is FloatValue)
                    {
                        newRow[entry.name] = (item as FloatValue).value;
                    }
                    else if (item is IntegerValue)
                    {
                        newRow[entry.name] = (item as IntegerValue).value;
                    }
                    else if (item is LongValue)
                    {
                        newRow[entry.name] = (item as LongValue).value;
                    }
                    else if (item is BigDecimalValue)
                    {
                        var decimalValue = ((BigDecimalValue)item).value;
                        if (!string.IsNullOrEmpty(decimalValue))
                        {
                            // BigDecimal values arrive as text. Null or empty text becomes DBNull
                            // instead of being parsed.
                            newRow[entry.name] = BigDecimal.Parse(decimalValue);
                        }
                        else
                        {
                            newRow[entry.name] = DBNull.Value;
                        }
                    }
                    else if (item is DateValue)
                    {
                        newRow[entry.name] = (item as DateValue).value;
                    }
                    else if (item is DateTimeValue)
                    {
                        newRow[entry.name] = (item as DateTimeValue).value;
                    }
                    else if (item is TimeValue)
                    {
                        newRow[entry.name] = (item as TimeValue).value;
                    }
                    else if (item is StringValue)
                    {
                        newRow[entry.name] = (item as StringValue).value;
                    }

                    if (item is List || item is DataMap)
                    {
                        var tables = dataSet1.Tables;
                        string childTableName = null;
                        // Uses the same naming as CreateChildSchema: the bare entry name under the
                        // top table, and the parent table name plus a hyphen deeper down.
                        string tableBaseName = gridTable.TableName.Equals(defaultTable) ? entryName : gridTable.TableName + "-" + entryName;
                        // Lookup order is the bare name for a single schema, then the schema-list
                        // suffix, then the simple-list suffix. When none exists, the nested value
                        // is not written.
                        if (tables.Contains(tableBaseName))
                        {
                            // Schema
                            childTableName = tableBaseName;
                        }
                        else
                        {
                            // Schema
                            string schemaListRelationName = tableBaseName + SCHEMA_LIST;
                            if (tables.Contains(schemaListRelationName))
                            {
                                childTableName = schemaListRelationName;
                            }
                            else
                            {
                                // Simple List
                                string simpleListRelationName = tableBaseName + SIMPLE_LIST;
                                if (tables.Contains(simpleListRelationName))
                                {
                                    childTableName = simpleListRelationName;
                                }
                            }
                        }

                        if (childTableName != null)
                        {
                            DataTable childTable = tables[childTableName];
                            if (item is List)
                            {
                                this.PopulateListItem(dataSet1, childTable, item as List, newRow);
                            }
                            else
                            {
                                // A single nested schema gets exactly one child row, at position 0
                                // under its parent.
                                var childRow = childTable.NewRow();
                                this.SetIndex(childTable, childRow, newRow, 0);
                                childTable.Rows.Add(childRow);
                                this.PopulateDataEntry(dataSet1, childTable, (item as DataMap).data_entries, childRow, newRow);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds one child row per list item, numbering positions from 0, and writes each item's
        /// entries recursively, reading the item as a DataMap. A null table, or a null or empty
        /// item array, adds nothing.
        /// </summary>
        private void PopulateListItem(DataSet dataSet1, DataTable childTable, List list, DataRow parentRow)
        {
            object[] items = list.Items;
            if (childTable != null && items != null && items.Length != 0)
            {
                int i = -1;
                foreach (DataMap childDataMap in items)
                {
                    var childRow = childTable.NewRow();
                    i++;
                    this.SetIndex(childTable, childRow, parentRow, i);
                    childTable.Rows.Add(childRow);
                    this.PopulateDataEntry(dataSet1, childTable, childDataMap.data_entries, childRow, parentRow);
                }
            }
        }

        /// <summary>
        /// Fills the index columns of a new child row. Columns the parent's table also has are
        /// copied from the parent row, and any other index column gets the list position. For
        /// example, the third item of a list under top row 4 gets InternalIndexKey 4 and, if its
        /// table has an index column of its own, 2. With a null parent the index cells stay unset.
        /// </summary>
        private void SetIndex(DataTable childTable, DataRow newChildRow, DataRow parentRow, int index)
        {
            if (parentRow != null)
            {
                foreach (DataColumn childColumn in childTable.Columns)
                {
                    string columnName = childColumn.ColumnName;
                    if (columnName.Length >= indexKey.Length && indexKey.Equals(columnName.Substring(0, indexKey.Length)))
                    {
                        if (parentRow.Table.Columns.Contains(columnName))
                        {
                            newChildRow[columnName] = parentRow[columnName];
                        }
                        else
                        {
                            newChildRow[columnName] = index;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Works like the overload below but takes key last. Its child table is named after
        /// field.Name, not key, and nested schema fields come through here. A field type other than
        /// list, schema or simple adds no column.
        /// </summary>
        private void CreateNewDataColumn(DataSet dataSet1, DataTable table1, IField field, List<string> indexNames, string parent, string key)
        {
            DataColumn newDataColumn = null;
            if (field.FieldType is ListFieldType)
            {
                // The ListFieldType or SchemaFieldType column type only marks the column, and the
                // values live in the child table. GetInputItem reads SchemaFieldType back by type
                // name.
                newDataColumn = new DataColumn(key, typeof(ListFieldType));
                this.CreateChildSchema(dataSet1, table1, field, indexNames, parent);
            }
            else if (field.FieldType is SchemaFieldType)
            {
                newDataColumn = new DataColumn(key, typeof(SchemaFieldType));
                this.CreateChildSchema(dataSet1, table1, field, indexNames, parent);
            }
            else if (field.FieldType is SimpleFieldType)
            {
                newDataColumn = new DataColumn(key, this.GetDataColumnType(field));
            }

            if (newDataColumn != null)
            {
                newDataColumn.Caption = field.Name;
                table1.Columns.Add(newDataColumn);
            }
        }

        /// <summary>
        /// Adds a column named key with caption field.Name. List and schema fields also get a child
        /// table named after key, so names that clash in letter case stay apart. Top-level fields
        /// from both SetInputGridSchema and SetInputData come through here.
        /// </summary>
        private void CreateNewDataColumn(DataSet dataSet1, DataTable table1, IField field, string key, List<string> indexNames, string parent)
        {
            DataColumn newDataColumn = null;
            if (field.FieldType is ListFieldType)
            {
                newDataColumn = new DataColumn(key, typeof(ListFieldType));
                this.CreateChildSchema(dataSet1, table1, field, indexNames, parent, key);
            }
            else if (field.FieldType is SchemaFieldType)
            {
                newDataColumn = new DataColumn(key, typeof(SchemaFieldType));
                this.CreateChildSchema(dataSet1, table1, field, indexNames, parent, key);
            }
            else if (field.FieldType is SimpleFieldType)
            {
                newDataColumn = new DataColumn(key, this.GetDataColumnType(field));
            }

            if (newDataColumn != null)
            {
                newDataColumn.Caption = field.Name;
                table1.Columns.Add(newDataColumn);
            }
        }

        // Create child table for list and schema type, /n
        // Child relation and child columns.
        private void CreateChildSchema(DataSet gridDataSet, DataTable table1, IField field, IList<string> indexNames, string parent, string key = null)
        {
            // key will be null unless we are generating a unique name
            string name = key == null ? field.Name : key;
            // A list of schemas adds the schema-list suffix, a list of simple values adds the
            // simple-list suffix, and a single schema adds nothing. For example, a list field
            // Items under the top table gives the table Items-SchemaList.
            if (field.FieldType is ListFieldType listField)
            {
                // For simple List, table name is differentiated with  "-SimpleList". The parent table.
                // For List Schema, the parent table is postfixed with "-SchemaList".
                if (listField.Item is SchemaFieldType)
                {
                    name = name + SCHEMA_LIST;
                }
                else if (listField.Item is SimpleFieldType)
                {
                    name = name + SIMPLE_LIST;
                }
            }

            // Nested tables carry the whole path: schema Geo inside Address becomes Address-Geo.
            string childTableName = string.IsNullOrEmpty(parent) ? name : parent + "-" + name;
            DataTable table2;
            // An existing table is reused, so repeating the call for the same field adds no second
            // table.
            if (gridDataSet.Tables.Contains(childTableName))
            {
                table2 = gridDataSet.Tables[childTableName];
            }
            else
            {
                table2 = new DataTable(childTableName);
                gridDataSet.Tables.Add(table2);
            }

            // The list is copied so the caller's index list is not extended.
            List<string> indexListForChild = new List<string>();
            foreach (var indexName in indexNames)
            {
                indexListForChild.Add(indexName);
            }

            // The child's own index name is the last parent index name plus the table name part.
            // For example, InternalIndexKey plus Address gives InternalIndexKeyAddress, and
            // Items-SchemaList gives InternalIndexKeyItems-SchemaList. It is passed only to tables
            // nested below this one.
            string indexNameForChild = indexNames[indexNames.Count - 1] + name;
            indexListForChild.Add(indexNameForChild);
            // Nested fields are created here first. Their tables add index columns such as
            // InternalIndexKeyAddress to this child table before this level's relation is made.
            this.CreateChildColumns(gridDataSet, table2, field, indexListForChild, childTableName);

            var columns = table2.Columns;

            // Table colum indexes.
            List<DataColumn> childIndexColumns = this.CreateIndexColumns(columns, indexNames);
            // Both tables get an Int32 column for every parent index name, so parent and child
            // columns pair up one to one in the relation.
            List<DataColumn> parentIndexColumns = this.CreateIndexColumns(table1.Columns, indexNames);

            var rows = table1.Rows;
            var rowCount = rows.Count;
            // Placeholder rows are added only to an empty child table: one per existing parent
            // row, carrying the parent's index values, so each existing grid row already has a
            // nested row.
            if (table2.Rows.Count == 0)
            {
                // Place holder
                var childRows = table2.Rows;
                for (int i = 0; i < rowCount; i++)
                {
                    var parentRow = rows[i];
                    var childRow = table2.NewRow();

                    // Pass index key to chile columns.
                    foreach (DataColumn parentColumn in parentIndexColumns)
                    {
                        string columnName = parentColumn.ColumnName;
                        // An empty parent index cell gets the row position, so the child row
                        // copies a real value.
                        if (parentRow[columnName] is DBNull)
                        {
                            parentRow[columnName] = i;
                        }

                        childRow[columnName] = parentRow[columnName];
                    }

                    childRows.Add(childRow);
                }
            }

            // Relation is between the  index key of the child are relation of the parent.
            string relationName = relationPrefix + indexNameForChild.Substring(indexKey.Length);
            // The relation name drops the index key prefix: InternalIndexKeyAddress gives
            // RelationAddress and InternalIndexKeyAddressGeo gives RelationAddressGeo, the names
            // RemoveFieldName and RemoveChildField build.
            this.CreateDataRelations(gridDataSet, relationName, parentIndexColumns.ToArray(), childIndexColumns.ToArray());
        }

        // Create table index key in both parent and child columns.
        private List<DataColumn> CreateIndexColumns(DataColumnCollection columns, IEnumerable<string> indexNames)
        {
            // Returns one Int32 column per index name, in the given order. Missing columns are
            // added with the name as caption and existing ones are reused; keys go through
            // CreateColumnKeyMap like field columns.
            var listOfIndex = new List<DataColumn>();
            var uniqueColumnNames = CreateColumnKeyMap(indexNames);
            foreach (string indexName in indexNames)
            {
                string key = uniqueColumnNames[indexName];
                DataColumn newColumn;
                if (!columns.Contains(key))
                {
                    newColumn = new DataColumn(key, System.Type.GetType("System.Int32"));
                    newColumn.Caption = indexName;
                    columns.Add(newColumn);
                }
                else
                {
                    newColumn = columns[key];
                }

                if (newColumn != null)
                {
                    listOfIndex.Add(newColumn);
                }
            }

            return listOfIndex;
        }

        /// <summary>
        /// Dispatches on the field type. A simple field has no child columns.
        /// </summary>
        private void CreateChildColumns(DataSet dataSet1, DataTable table1, IField field, List<string> indexNames, string parent)
        {
            if (field.FieldType is SchemaFieldType)
            {
                this.CreateSchemaFieldTypeChildColumns(dataSet1, table1, (SchemaFieldType)field.FieldType, indexNames, parent);
            }
            else if (field.FieldType is ListFieldType)
            {
                this.CreateListFieldTypeChildColumns(dataSet1, table1, (ListFieldType)field.FieldType, indexNames, parent);
            }
        }

        /// <summary>
        /// Adds one column per schema field to the child table, recursing for nested schema and
        /// list fields. Existing columns only get their caption refreshed.
        /// </summary>
        private void CreateSchemaFieldTypeChildColumns(DataSet dataSet1, DataTable table1, SchemaFieldType schemaField, List<string> indexNames, string parent)
        {
            var schemaFields = schemaField.Fields;
            var uniqueColumnNames = CreateColumnKeyMap(schemaFields);
            var columns = table1.Columns;
            foreach (IField childField in schemaFields)
            {
                string fieldName = childField.Name;
                string key = uniqueColumnNames[fieldName];
                if (!columns.Contains(key))
                {
                    this.CreateNewDataColumn(dataSet1, table1, childField, indexNames, parent, key);
                }
                else
                {
                    columns[key].Caption = fieldName;
                }
            }
        }

        /// <summary>
        /// A list of lists is unwrapped down to its innermost item type, which fills this same
        /// table.
        /// </summary>
        private void CreateListFieldTypeChildColumns(DataSet dataSet1, DataTable table1, ListFieldType listField, List<string> indexNames, string parent)
        {
            var item = listField.Item;
            if (item is SchemaFieldType)
            {
                this.CreateSchemaFieldTypeChildColumns(dataSet1, table1, (SchemaFieldType)item, indexNames, parent);
            }
            else if (item is ListFieldType)
            {
                this.CreateListFieldTypeChildColumns(dataSet1, table1, (ListFieldType)item, indexNames, parent);
            }
            else if (item is SimpleFieldType)
            {
                this.CreateSimpleFieldTypeChildColumns(table1, (SimpleFieldType)item);
            }
        }

        /// <summary>
        /// A simple list's table holds one value column named after the simple type's Name, such as
        /// string, with its Type. GetInputItem later reads every entry of such a row as one list
        /// item.
        /// </summary>
        private void CreateSimpleFieldTypeChildColumns(DataTable table1, SimpleFieldType simpleItem)
        {
            string columnName = simpleItem.Name;
            var columns = table1.Columns;
            if (!columns.Contains(columnName))
            {
                var columnField = new DataColumn(columnName, simpleItem.Type);
                table1.Columns.Add(columnField);
            }
            else
            {
                columns[columnName].Caption = columnName;
            }
        }

        // Parent index is by index key. Child is based on index key for only one schema or all parent index columns for multiple schema.
        private void CreateDataRelations(DataSet gridDataSet, string relationName, DataColumn[] parentColumns, DataColumn[] childColumns)
        {
            var relations = gridDataSet.Relations;

            // If the name already exists nothing is added, so running SetInputGridSchema again for
            // unchanged fields keeps a single relation.
            if (relations.Contains(relationName))
            {
                return;
            }

            // This DataRelation constructor also creates constraints: a unique constraint over the
            // parent index columns and a foreign key over the child columns.
            var newRelation = new DataRelation(relationName, parentColumns, childColumns);
            relations.Add(newRelation);
        }

        /// <summary>
        /// A simple field uses its own Type, and anything else falls back to string.
        /// </summary>
        private Type GetDataColumnType(IField field)
        {
            if (field.FieldType is SimpleFieldType)
            {
                return (field.FieldType as SimpleFieldType).Type;
            }

            return string.Empty.GetType();
        }

        private Dictionary<string, string> CreateColumnKeyMap(IEnumerable<IField> fields)
        {
            IEnumerable<string> fieldNameList = fields.Select(f => f.Name);
            return CreateColumnKeyMap(fieldNameList);
        }

        private Dictionary<string, string> CreateColumnKeyMap(FieldCollection fields)
        {
            IEnumerable<IField> fieldList = fields.OfType<IField>();
            return CreateColumnKeyMap(fieldList);
        }

        /// <summary>
        /// Maps each field name to a column key. The first name of each case-insensitive group
        /// keeps itself as key, and each later one gets GetUniqueKey. For example, Name then NAME
        /// map to Name and NAME1111. Names must be distinct as given, because an exact repeat makes
        /// Dictionary.Add throw.
        /// </summary>
        private Dictionary<string, string> CreateColumnKeyMap(IEnumerable<string> fieldNameList)
        {
            // Need to map the field name to a unique column name key (this is because if we have 2 fields with the same
            // name except the capitalization of a character, this is illegal for datagrids, so it won't work).
            var dictionaryColumnNames = new Dictionary<string, string>();
            var fieldNames = new HashSet<string>();
            fieldNameList.ToList().ForEach(name =>
            {
                var lowerName = name.ToLower();
                if (fieldNames.Contains(lowerName))
                {
                    dictionaryColumnNames.Add(name, GetUniqueKey(name));
                }
                else
                {
                    fieldNames.Add(lowerName);
                    dictionaryColumnNames.Add(name, name);
                }
            });
            return dictionaryColumnNames;
        }

        /// <summary>
        /// Appends one digit per character, 1 for an uppercase letter and 0 otherwise, so names
        /// that are equal ignoring case get different keys: name gives name0000 and Name gives
        /// Name1000.
        /// </summary>
        public static string GetUniqueKey(string name)
        {
            var uniqueKey = new StringBuilder(name);
            foreach (char letter in name)
            {
                uniqueKey.Append(char.IsUpper(letter) ? '1' : '0');
            }

            return uniqueKey.ToString();
        }
    }
}
