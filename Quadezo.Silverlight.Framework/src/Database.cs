/*
 * Stores table rows as XML fragments in isolated storage, one file per table under a root folder.
 * Database opens the application's user store once, in a static property that every table and row
 * shares. It creates the root folder and hands out tables through a case-insensitive collection,
 * which opens each table file on first access. A Table keeps one stream open and appends each Row
 * as a row element holding one element per column. Reading parses the file again and records each
 * row's byte offset and length, so Delete can blank those bytes with spaces in place. Column
 * values of 1024 characters or more are moved to separate files and replaced by a link.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using System.IO;
using System.IO.IsolatedStorage;

namespace Quadezo.Silverlight.Framework
{
    public class Database
    {
        public TableCollection Tables { get; set; }

        public string RootFolder { get; private set; }
        
        /// <summary>
        /// Shared by every Database, Table and Row. Initialize sets it, so it is null until a
        /// Database is constructed or Initialize is called, and a Table or long column value
        /// created before then gets a NullReferenceException.
        /// </summary>
        public static IsolatedStorageFile IsoFileSystem { get; private set; }

        public Database(string root_folder)
        {
            RootFolder = root_folder;
            // Must run before DirectoryExists, which needs the store.
            Initialize();
            if (IsoFileSystem.DirectoryExists(RootFolder) == false)
            {
                IsoFileSystem.CreateDirectory(RootFolder);
            }
            Tables = new TableCollection(RootFolder);
        }

        public void DeleteTable(string table_name)
        {
            var path = Path.Combine(RootFolder, table_name + ".xml");
            // The indexer lowercases the name itself. The Table opened its stream at construction
            // and still holds it, so the stream is closed before the file is deleted.
            if (Tables.ContainsKey(table_name.ToLower())) Tables[table_name]._fs.Close();
            IsoFileSystem.DeleteFile(path);
            // With the entry gone, a later access by this name creates a new, empty file.
            Tables.Remove(table_name.ToLower());
        }

        public static void Initialize()
        {
            // Sets the store only once; later calls keep the same one.
            if (IsoFileSystem == null)
            {
                IsoFileSystem = IsolatedStorageFile.GetUserStoreForApplication();
            }
        }


        /// <summary>
        /// Keys are lowercased names, so 'Orders' and 'orders' share one Table, whose TableName and
        /// file name keep the casing of the first access.
        /// </summary>
        public class TableCollection : Dictionary<string, Table>
        {
            public string RootFolder { get; private set; }

            public TableCollection(string root_folder)
            {
                RootFolder = root_folder;
            }

            /// <summary>
            /// Hides the base indexer with a getter only. An unknown name opens or creates its file
            /// and registers it, instead of throwing KeyNotFoundException.
            /// </summary>
            public new Table this[string name]
            {
                get
                {
                    if (this.ContainsKey(name.ToLower()) == false)
                    {
                        this.Add(name.ToLower(), new Table(name, RootFolder));
                    }
                    return base[name.ToLower()];
                }
            }

            public void CreateTable(string table_name)
            {
                // Only creates and closes an empty file; the table isn't added to the collection
                // until the indexer first reads it.
                var fs = IsoFileSystem.CreateFile(Path.Combine(RootFolder, table_name + ".xml"));
                fs.Close();
            }

        }



        /// <summary>
        /// Wraps one open stream over the table file. Every read and write seeks that same stream,
        /// and Truncate and ClearEmptyTable replace it with a new one.
        /// </summary>
        public class Table
        {
            public string TableName { get; private set; }

            internal IsolatedStorageFileStream _fs;
            private string _file_name;

            public Table(string table_name, string root_folder = "./")
            {
                TableName = table_name;
                _file_name = Path.Combine(root_folder, table_name + ".xml");
                // OpenOrCreate keeps existing rows; IsoFileSystem must already be set by
                // Database.Initialize.
                _fs = IsoFileSystem.OpenFile(_file_name, FileMode.OpenOrCreate);
                // A file holding only spaces or NUL characters, such as one whose rows were all
                // deleted, is reset to zero length.
                ClearEmptyTable();
            }

            // Useful for debugging.
            public string FileContents
            {
                get
                {
                    _fs.Seek(0, SeekOrigin.Begin);
                    byte[] bits = new byte[_fs.Length];
                    _fs.Read(bits, 0, bits.Length);
                    string contents = System.Text.Encoding.UTF8.GetString(bits, 0, bits.Length);
                    // Trims NULs and whitespace at both ends, so a file of blanked-out rows reads
                    // as empty.
                    contents = contents.Trim(new char[] { '\0' }).Trim();
                    return contents;
                }
            }


            public void Truncate()
            {
                // Closing first releases the file so it can be deleted. The reopened stream starts
                // at length zero, and offsets saved in rows read earlier no longer apply.
                _fs.Close();
                IsoFileSystem.DeleteFile(_file_name);
                _fs = IsoFileSystem.OpenFile(_file_name, FileMode.OpenOrCreate);
            }

            public void Insert(Row row)
            {
                // The writer is left undisposed, because disposing a StreamWriter also closes _fs,
                // which the table keeps for later calls.
                StreamWriter writer = new StreamWriter(_fs);
                string row_string = row.ToString();
                // Seeking the underlying stream before the writer's first write appends after the
                // last byte, past any blanked rows.
                _fs.Seek(0, SeekOrigin.End);
                writer.Write(row_string.Trim());
                // Pushes the buffered text into _fs; without it nothing reaches the file before
                // the writer is dropped.
                writer.Flush();
            }

            public void Insert(List<Row> rows)
            {
                foreach (var row in rows)
                {
                    // Rows are appended one at a time in list order, each flushed separately.
                    Insert(row);
                }
            }

            // Note: Row information in the row parameter should be the same as 
            // the row information pulled from the table, in regards to length.
            public void Update(Row row)
            {
                // Blanks the old bytes, then appends the new text, so the row moves to the end of
                // the file and its Index is stale afterwards. Delete may reopen _fs through
                // ClearEmptyTable, so the seek must come after it. For a Row built in code, Index
                // and Length are 0, so Delete writes nothing and Update only appends.
                Delete(row);
                byte[] bits = System.Text.Encoding.UTF8.GetBytes(row.ToString());
                _fs.Seek(0, SeekOrigin.End);
                _fs.Write(bits, 0, bits.Length);
            }

            public void Delete(Row row)
            {
                _fs.Seek(row.Index, SeekOrigin.Begin);
                // A space is one UTF-8 byte, so the spaces cover the old row exactly and every
                // other row keeps its offset; the scans then read the gap as whitespace.
                string spaces = new string(' ', row.Length);
                byte[] bits = System.Text.Encoding.UTF8.GetBytes(spaces);
                _fs.Write(bits, 0, bits.Length);
                // If that was the last row, the file is reset to empty.
                ClearEmptyTable();
            }

            public void ClearEmptyTable()
            {
                string contents = FileContents.Trim().Trim(new char[] { '\0' });
                if (string.IsNullOrEmpty(contents))
                {
                    // The old file is deleted and a new one opened at length zero, so later
                    // appends start at offset 0.
                    _fs.Close();
                    IsoFileSystem.DeleteFile(_file_name);
                    _fs = IsoFileSystem.OpenFile(_file_name, FileMode.OpenOrCreate);
                }
            }


            /// <summary>
            /// An iterator that reads nothing until enumeration starts, then reads the shared
            /// stream as it goes. It rebuilds each row's starting byte offset and byte length from
            /// node sizes. For '&lt;row&gt;&lt;a&gt;x&lt;/a&gt;&lt;/row&gt;' the row tag adds 5,
            /// '&lt;a&gt;' 3, 'x' 1, '&lt;/a&gt;' 4 and '&lt;/row&gt;' 6, giving Index 0 and Length
            /// 19.
            /// </summary>
            public IEnumerable<Row> Rows
            {
                get
                {
                    var settings = new XmlReaderSettings();
                    settings.IgnoreComments = true;
                    // Whitespace must be reported so the spaces left by Delete are counted in
                    // offset.
                    settings.IgnoreWhitespace = false;
                    settings.IgnoreProcessingInstructions = true;
                    settings.CheckCharacters = false;
                    // Fragment allows a file made of sibling row elements with no single root.
                    settings.ConformanceLevel = ConformanceLevel.Fragment;
                    _fs.Seek(0, SeekOrigin.Begin);
                    XmlReader reader = XmlReader.Create(_fs, settings);

                    Row row = null;
                    string column_name = string.Empty;

                    var offset = 0;
                    var row_offset = 0;
                    var row_length = 0;

                    while (reader.Read())
                    {
                        switch (reader.NodeType)
                        {
                            case XmlNodeType.Element:
                                column_name = reader.Name.ToLower();
                                // A row start records where it begins. Any other element is a
                                // column, set to empty first so that a column with no text still
                                // exists.
                                if (reader.Name.ToLower() == "row") { row = new Row(); row_offset = offset; row_length = 0; }
                                else { row[column_name] = ""; }
                                // The name plus one byte each for '<' and '>'.
                                offset += column_name.Length + 2;
                                row_length += column_name.Length + 2;
                                break;

                            case XmlNodeType.Text:
                                // Text before any row element ends the enumeration.
                                if (row == null) yield break;
                                row[column_name] = reader.Value;
                                // The reader returns unescaped text, so it is escaped again with
                                // the Escape that ToString used, giving the byte count as written:
                                // 'a&b' counts as 7.
                                var text_length = Encoding.UTF8.GetByteCount(Row.Escape(reader.Value));
                                offset += text_length;
                                row_length += text_length;
                                break;

                            case XmlNodeType.EndElement:
                                // The name plus '</' and '>'.
                                offset += reader.Name.Length + 3;
                                row_length += reader.Name.Length + 3;
                                if (reader.Name.ToLower() == "row")
                                {
                                    row.Index = row_offset;
                                    row.Length = row_length;
                                    // Yielded after the closing tag is counted, so Length includes
                                    // it.
                                    yield return row;
                                }
                                break;

                            case XmlNodeType.Whitespace:
                                // Counted in characters, which equals bytes for the spaces Delete
                                // writes.
                                offset += reader.Value.Length;
                                break;
                            case XmlNodeType.Attribute:
                            case XmlNodeType.SignificantWhitespace:
                                break;
                        }
                    }
                }
            }

            /// <summary>
            /// Scans and counts offsets like Rows, but yields a row only when condition returns
            /// true for at least one column. Condition gets the lowercased column name and the
            /// value as the Row indexer returns it, with linked values read from their files. A row
            /// with no columns is not yielded.
            /// </summary>
            public IEnumerable<Row> FindRows(Func<string, object, bool> condition)
            {
                var settings = new XmlReaderSettings();
                settings.IgnoreComments = true;
                settings.IgnoreWhitespace = false;
                settings.IgnoreProcessingInstructions = true;
                settings.CheckCharacters = false;
                settings.ConformanceLevel = ConformanceLevel.Fragment;
                _fs.Seek(0, SeekOrigin.Begin);
                XmlReader reader = XmlReader.Create(_fs, settings);

                Row row = null;
                string column_name = string.Empty;

                var offset = 0;
                var row_offset = 0;
                var row_length = 0;

                while (reader.Read())
                {
                    switch (reader.NodeType)
                    {
                        case XmlNodeType.Element:
                            column_name = reader.Name.ToLower();
                            if (reader.Name.ToLower() == "row") { row = new Row(); row_offset = offset; row_length = 0; }
                            else { row[column_name] = ""; }
                            offset += column_name.Length + 2;
                            row_length += column_name.Length + 2;
                            break;

                        case XmlNodeType.Text:
                            row[column_name] = reader.Value;
                            var text_length = Encoding.UTF8.GetByteCount(Row.Escape(reader.Value));
                            offset += text_length;
                            row_length += text_length;
                            break;

                        case XmlNodeType.EndElement:
                            offset += reader.Name.Length + 3;
                            row_length += reader.Name.Length + 3;
                            if (reader.Name.ToLower() == "row")
                            {
                                row.Index = row_offset;
                                row.Length = row_length;
                                if (row.ColumnNames.Any(c => condition(c, row[c])))
                                    yield return row;
                            }
                            break;

                        case XmlNodeType.Whitespace:
                            offset += reader.Value.Length;
                            break;
                        case XmlNodeType.Attribute:
                        case XmlNodeType.SignificantWhitespace:
                            break;
                    }
                }
            }
        }



        /// <summary>
        /// Column values keyed by lowercased name, plus the byte position and length a table scan
        /// found.
        /// </summary>
        public class Row
        {
            private Dictionary<string, object> Columns { get; set; }
            /// <summary>
            /// Set only by the table scans; 0 for a row built in code.
            /// </summary>
            internal int Index { get; set; }
            internal int Length { get; set; }

            public Row()
            {
                Columns = new Dictionary<string, object>();
            }

            public object this[string property_name]
            {
                get
                {
                    string lower_name = property_name.ToLower();
                    if (Columns.ContainsKey(lower_name) == true)
                    {
                        string colValue = Columns[lower_name].ToString();
                        // A stored link is resolved by reading the whole linked file, so the
                        // caller gets the long string rather than the link text.
                        if(colValue.StartsWith("link:"))
                        {
                           // Replace strips 'link:', leaving the GUID. The file is opened at the
                           // store root, not the table's folder, which is where the setter writes
                           // it.
                           string indexName = colValue.Replace("link:","");
                           indexName += ".index";
                           var fs = IsoFileSystem.OpenFile(indexName, FileMode.Open);
                           StreamReader reader = new StreamReader(fs);
                           string fileContent = reader.ReadToEnd();
                           reader.Close();
                           return fileContent;
                        }
                        return Columns[lower_name];
                    }
                    return null;
                }
                set
                {
                    // Null is stored as an empty string, which ToString writes as an empty
                    // element.
                    if (value != null)
                    {
                        string valueStr = value.ToString();
                        // Values under 1024 characters stay inline. Longer ones go to a new file
                        // named by a GUID plus '.index', and the column keeps 'link:' plus the
                        // 36-character GUID. A 2000-character value therefore takes 41 characters
                        // in the table.
                        if (valueStr.Length < 1024)
                        {
                            AddProperty(property_name, value);
                        }
                        else
                        {
                            // Each long assignment creates a new file, even when it replaces an
                            // earlier long value in the same column.
                            string indexName = Guid.NewGuid().ToString();
                            var fs = IsoFileSystem.CreateFile(indexName + ".index");
                            byte[] bits = System.Text.Encoding.UTF8.GetBytes(valueStr);
                            fs.Write(bits, 0, bits.Length);
                            fs.Close();
                            AddProperty(property_name, "link:" + indexName);
                        }
                    }
                    else
                    {
                        AddProperty(property_name, "");
                    }
                }
            }

            public List<string> ColumnNames
            {
                get
                {
                    // A copy of the lowercased keys, in the order ToString writes them.
                    return Columns.Keys.ToList();
                }
            }

            // Convenience methods to read and write data in a column.
            public void CreateColumn<T>(string column_name, T value)
            {
                this[column_name] = value;
            }

            public T GetColumn<T>(string column_name)
            {
                // A plain cast. Values read from a table file are strings, so GetColumn<int> on
                // them throws InvalidCastException. Short values set in code keep their type until
                // written and read back.
                return (T)this[column_name];
            }

            public void SetColumn<T>(string column_name, T value)
            {
                this[column_name] = value;
            }


            // Add or replace property.
            private void AddProperty(string property_name, object value)
            {
                // Lowercasing makes 'Name' and 'NAME' the same column.
                string lower_name = property_name.ToLower();
                if (Columns.ContainsKey(lower_name) == false)
                {
                    Columns.Add(lower_name, null);
                }
                Columns[lower_name] = value;
            }

            public override string ToString()
            {
                StringBuilder xml = new StringBuilder("<row>");
                foreach (var col_name in ColumnNames)
                {
                    // Column names are written as they are; only values go through Escape. A long
                    // value is written as its link text.
                    xml.AppendFormat("<{0}>{1}</{0}>", col_name, Escape(Columns[col_name].ToString()));
                }
                xml.Append("</row>");
                return xml.ToString();
            }

            // The characters that XML text cannot hold as they are.
            internal static string Escape(string value)
            {
                // Ampersands must be replaced first, or the '&' in '&lt;' would become '&amp;lt;'.
                // 'a<b&c' becomes 'a&lt;b&amp;c'. The table scans use the same method to size text
                // as it was written.
                return value.Replace("&", "&amp;").Replace("<", "&lt;");
            }
        }
    }
}
