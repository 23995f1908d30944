/*
 * Stores and reloads 1099-DIV records in the Forms2026 schema. Each batch of objects goes to SQL
 * Server as one table-valued parameter, @rows, of type Forms2026.1099-DIV_tbl. Select, Insert,
 * Update and Delete each check that SetConnection ran, filter the input to I_1099_DIV, build a
 * statement, turn the objects into a DataTable and run it; Select then copies the returned columns
 * back onto the same objects, matched by Id. Statements and mappings use only the columns the
 * table type declares, which are read once from the system catalog and shared by every instance.
 * Payer and recipient TINs can be written through an encrypt delegate and read back through a
 * decrypt delegate.
 */
using FireFormInterfaces;
using FireFormInterfaces.Forms2026;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

namespace FireFormData.Forms2026
{
    /// <summary>
    /// Labels the class with the 1099-DIV form type and the year 2026. The same year is fixed into
    /// the Forms2026 schema and the Forms2026.1099-DIV_tbl table type named in every SQL string
    /// below, so a copy for another year must change both.
    /// </summary>
    [FormType("1099-DIV")]
    [FormYear(2026)]
    [DataOperations]
    public class _1099_DIV_DatabaseOperations : IDatabaseOperations
    {
        /// <summary>
        /// Maps each record Id to the object that carries it, so rows returned by a Select are
        /// written back onto the caller's own instances. FillDictionary replaces it on every
        /// Select, Update and Delete, and only FindDataObjectUsingDataRow reads it.
        /// </summary>
        Dictionary<long, I_1099_DIV> _IdDataObjectDict = new Dictionary<long, I_1099_DIV>();
        Dictionary<Guid, I_1099_DIV> _ObjectIdDataObjectDict = new Dictionary<Guid, I_1099_DIV>();
        /// <summary>
        /// Both references are copied from the IDatabaseConnection in SetConnection and used for
        /// every command and for the column lookup. The connection is opened here when found closed
        /// but never closed or disposed. The transaction, when not null, is attached to each
        /// command, so it must belong to this same connection.
        /// </summary>
        private SqlConnection _connection;
        private SqlTransaction _transaction;
        /// <summary>
        /// Optional delegates that apply to the two TIN fields only. When _encrypt is null, TINs
        /// are stored as plain text in their own columns; when _decrypt is null, they are read back
        /// from the plain column only.
        /// </summary>
        private Func<string, string> _encrypt = null;
        private Func<string, string> _decrypt = null;
        private delegate void SetSqlParameters(SqlParameterCollection parameters, I_1099_DIV data);
        /// <summary>
        /// Either argument may be null, and the two work independently. _encrypt shapes the
        /// table-valued rows built for Insert, Update, Delete and Select, while _decrypt only
        /// matters when Select maps results back. Rows written before encryption was set still read
        /// correctly, because a non-blank plain TIN is used as is.
        /// </summary>
        public void SetEncryptionMethods(Func<string, string> encrypt, Func<string, string> decrypt)
        {
            _encrypt = encrypt;
            _decrypt = decrypt;
        }
        /// <summary>
        /// Must be called before any other operation, since CheckConnection rejects a null
        /// connection. Only the current Connection and Transaction values are copied, so a
        /// transaction begun later on the same IDatabaseConnection is not seen until this is called
        /// again.
        /// </summary>
        public void SetConnection(IDatabaseConnection connection)
        {
            _connection = connection.Connection;
            _transaction = connection.Transaction;
        }

        /// <summary>
        /// Refreshes the given objects from the database: each stored row whose Id matches an
        /// object's Id overwrites that object's properties. Objects with no stored row are left
        /// unchanged. An input holding no 1099-DIV objects sends an empty parameter and returns
        /// success.
        /// </summary>
        public DatabaseOperationResult Select(List<object> dataItems)
        {
            CheckConnection();

            // Building the SQL first also loads the column list when it is not yet cached, which
            // may open the connection.
            string sql = GetSelectSql();

            // The Id map must be filled before ExecuteData runs, since each returned row is
            // matched against it. Two objects with the same Id make ToDictionary throw an
            // ArgumentException here, before any SQL runs, and that exception is not turned into a
            // failed result.
            FillDictionary(ChangeListType(dataItems));

            // ChangeListType runs again and yields a new list over the same object instances that
            // were put in the map, so the updates land on the caller's objects.
            return ExecuteData(ChangeListType(dataItems), sql);
        }
        /// <summary>
        /// Inserts the objects as new rows, sending each object's own Id rather than letting the
        /// database assign one. Large inputs are sent as several commands on the same connection
        /// and transaction instead of one.
        /// </summary>
        public DatabaseOperationResult Insert(List<object> dataItems)
        {
            CheckConnection();

            // The statement text is built once and reused for every chunk, since it depends only
            // on the cached column list.
            string sql = GetInsertSql();

            //If only a small number of entries can be handled all at once then do
            //the normal insert
            if (dataItems.Count < 1000)
            {
                // The threshold counts the raw list before filtering, so non-1099-DIV objects
                // count too. For example, 600 form objects mixed with 500 others make 1,100 and
                // take the chunked path, while 999 items of any kind are sent in one command.
                return ExecuteSql(ChangeListType(dataItems), sql, _connection, _transaction);
            }

            //Create ConcurrentBag for all the returned results from Partition calls
            ConcurrentBag<DatabaseOperationResult> chunkResults = new ConcurrentBag<DatabaseOperationResult>();

            // SplitItemsByFormtype.ChunkBy gets the unfiltered list and a size of 500, and each
            // set it yields is filtered separately and inserted by its own command. The commands
            // run one after another, and a failed set does not stop the sets after it.
            foreach (List<object> dataItemsSet in SplitItemsByFormtype.ChunkBy(dataItems, 500))
            {
                // Every chunk uses the same _transaction, so when one exists the caller's commit
                // or rollback applies to all chunks together.
                var chunkResult = ExecuteSql(ChangeListType(dataItemsSet), sql, _connection, _transaction);
                chunkResults.Add(chunkResult);
            }

            // Returns the result of a failed chunk if there is one. With several failures, which
            // one comes back depends on the bag's enumeration order, not on the chunk order.
            foreach (var chunkResult in chunkResults)
            {
                if (!chunkResult.Success)
                {
                    return chunkResult;
                }
            }

            // Every chunk succeeded by this point, so any one of their results stands for the
            // whole insert.
            chunkResults.TryTake(out DatabaseOperationResult result);

            return result;
        }
        /// <summary>
        /// Overwrites the stored columns of every row whose Id matches an object in the list.
        /// Objects whose Id is not in the table change nothing and still report success. Id is used
        /// only to match and is never set.
        /// </summary>
        public DatabaseOperationResult Update(List<object> dataItems)
        {
            CheckConnection();

            string sql = GetUpdateSql();

            // The map is rebuilt as in Select, so duplicate Ids also throw here before the update
            // is sent.
            FillDictionary(ChangeListType(dataItems));

            return ExecuteSql(ChangeListType(dataItems), sql, _connection, _transaction);
        }
        /// <summary>
        /// Removes the table rows whose Ids match the objects and leaves the objects themselves
        /// unaltered. The full parameter table is still built, so the TIN columns pass through
        /// _encrypt even though the statement reads only Id.
        /// </summary>
        public DatabaseOperationResult Delete(List<object> dataItems)
        {
            CheckConnection();

            string sql = GetDeleteSql();

            FillDictionary(ChangeListType(dataItems));

            return ExecuteSql(ChangeListType(dataItems), sql, _connection, _transaction);
        }

        /// <summary>
        /// Keeps only the elements whose runtime type implements I_1099_DIV and casts them,
        /// preserving order; other objects are dropped without error. A null element makes GetType
        /// throw a NullReferenceException.
        /// </summary>
        private List<I_1099_DIV> ChangeListType(List<object> objects)
        {
            var type = typeof(I_1099_DIV);
            var data = (from q in objects
                        where type.IsAssignableFrom(q.GetType())
                        select (I_1099_DIV)q).ToList();

            return data;
        }

        /// <summary>
        /// Applies the same I_1099_DIV filter as ChangeListType but returns the elements typed as
        /// object, in their original order. A null element throws the same way.
        /// </summary>
        public List<object> ExtractOperableItems(List<object> objects)
        {
            var type = typeof(I_1099_DIV);
            var data = (from q in objects
                        where type.IsAssignableFrom(q.GetType())
                        select q).ToList();

            return data;
        }

        /// <summary>
        /// Guards only the connection; the transaction may be null, and commands then run without
        /// one. GetTableParameterColumnNames is public and does not call this check, so calling it
        /// before SetConnection while the cache is empty throws a NullReferenceException.
        /// </summary>
        private void CheckConnection()
        {
            if (_connection == null)
            {
                throw new Exception("SetConnection must be called before other methods");
            }
        }

        /// <summary>
        /// Empties the current map instance before FillDictionary points the field at a new
        /// dictionary, so an object from an earlier call can never match a later result row.
        /// </summary>
        private void ClearDictionaries()
        {
            _IdDataObjectDict.Clear();
        }
        private void FillDictionary(List<I_1099_DIV> dataItems)
        {
            ClearDictionaries();

            // An empty list leaves an empty map, and duplicate Ids throw from ToDictionary.
            _IdDataObjectDict = dataItems.ToDictionary(x => x.Id, x => x);
        }
        private DatabaseOperationResult ExecuteData(List<I_1099_DIV> dataItems, string sql)
        {
            // Only a connection in the Closed state is opened, and it stays open afterwards for
            // later commands and for the caller.
            if (_connection.State == ConnectionState.Closed)
            {
                _connection.Open();
            }

            DatabaseOperationResult result;
            using (var cmd = new SqlCommand())
            {
                // The transaction must be attached when the caller opened one, because SqlClient
                // rejects a command on a connection with a pending local transaction unless the
                // command is enlisted in it.
                if (_transaction != null)
                {
                    cmd.Transaction = _transaction;
                }
                cmd.Connection = _connection;
                cmd.CommandType = CommandType.Text;
                cmd.CommandText = sql;

                // The table is built outside the try, so an exception from it propagates to the
                // caller instead of becoming a failed result. Examples are an exception from the
                // _encrypt delegate or a table type with no Id column.
                var dataTable = GetDataIntoTableValue(dataItems);

                // The structured parameter's TypeName must match the user-defined table type
                // exactly. The DataTable columns are sent to that type by position, which is why
                // the column list is ordered by column_id.
                SqlParameter sqlParam = new SqlParameter("@rows", SqlDbType.Structured) { Value = dataTable, TypeName = "Forms2026.1099-DIV_tbl" };

                cmd.Parameters.Add(sqlParam);

                try
                {
                    using (var sda = new SqlDataAdapter(cmd))
                    {
                        var ds = new DataSet();
                        // Fill reads the whole result into memory before any mapping starts. Its
                        // first table holds one row per stored record whose Id appeared in @rows.
                        sda.Fill(ds);
                        var table = ds.Tables[0];
                        // Rows are mapped in result order, and each updates exactly one object
                        // because the map's keys are unique.
                        foreach (DataRow row in table.Rows)
                        {
                            // Each returned Id came from @rows, which was built from the same
                            // objects as the map, so the lookup normally finds it. The throw below
                            // turns a miss into a failed result.
                            var dataObject = FindDataObjectUsingDataRow(row);
                            if (dataObject == null)
                            {
                                throw new Exception("Value not found when mapping results");
                            }
                            FillObjectFromDataRow(row, dataObject);
                        }
                    }

                    // A success result carries no exception and an empty SQL string, while the
                    // failure result below keeps the statement text.
                    result = new DatabaseOperationResult(true, null, "");
                }
                catch (Exception ex)
                {
                    result = new DatabaseOperationResult(false, ex, sql);
                }

            }

            return result;
        }
        /// <summary>
        /// Returns the mapped object for the row's Id, or null when that Id was not among the
        /// objects sent.
        /// </summary>
        private I_1099_DIV FindDataObjectUsingDataRow(DataRow row)
        {
            // The unboxing cast requires the Id column to come back as a 64-bit integer. Any other
            // numeric type, such as int, throws InvalidCastException, which ExecuteData reports as
            // a failed result.
            var Id = (long)row["Id"];
            if (_IdDataObjectDict.ContainsKey(Id))
            {
                return _IdDataObjectDict[Id];
            }
            return null;
        }

        /// <summary>
        /// Copies each column the table type declares from a result row onto the object and leaves
        /// properties for undeclared columns untouched. Field turns DBNull into null for the
        /// string, decimal? and bool? properties. The row must hold every checked column, which
        /// GetSelectSql ensures by selecting from the same column list.
        /// </summary>
        private void FillObjectFromDataRow(DataRow row, I_1099_DIV dataObject)
        {
            // After the first lookup the list comes from the shared cache, but the HashSet is
            // rebuilt for every row.
            var dataColumns = GetTableParameterColumnNames("Forms2026", "1099-DIV_tbl");
            var columnNames = new HashSet<string>();
            foreach (var column in dataColumns)
            {
                columnNames.Add(column);
            }
            // Id is written back even though it was the lookup key, so the object matches the
            // stored row.
            dataObject.Id = (long)row["Id"];
            // TIN reading mirrors the writing in GetDataIntoTableValue. With _decrypt set, a
            // non-blank plain column is used, and a blank or null one falls back to decrypting
            // PAYERS_TIN__enc. For example, a row written with encryption holds an empty string in
            // PAYERS_TIN_ and the cipher text in PAYERS_TIN__enc, so it is decrypted. A row
            // written without encryption holds the TIN itself and is used as is. With _decrypt
            // null, the first row would yield the empty string.
            if (columnNames.Contains("PAYERS_TIN_"))
            {
                if (_decrypt != null)
                {
                    if (!string.IsNullOrWhiteSpace(row.Field<string>("PAYERS_TIN_")))
                    {
                        dataObject.PAYERS_TIN_ = row.Field<string>("PAYERS_TIN_");
                    }
                    else
                    {
                        // Null and whitespace both count as blank, so a TIN stored in neither
                        // column reaches _decrypt as whatever the encrypted column holds, possibly
                        // null.
                        dataObject.PAYERS_TIN_ = _decrypt(row.Field<string>("PAYERS_TIN__enc"));
                    }
                }
                else
                {
                    // Without a decrypt delegate only the plain column is read, and the encrypted
                    // column is ignored even when it holds a value.
                    dataObject.PAYERS_TIN_ = row.Field<string>("PAYERS_TIN_");
                }
            };
            if (columnNames.Contains("PAYERS_firstname_"))
            {
                dataObject.PAYERS_firstname_ = row.Field<string>("PAYERS_firstname_");
            };
            if (columnNames.Contains("PAYERS_lastname_"))
            {
                dataObject.PAYERS_lastname_ = row.Field<string>("PAYERS_lastname_");
            };
            if (columnNames.Contains("PAYERS_name_1_"))
            {
                dataObject.PAYERS_name_1_ = row.Field<string>("PAYERS_name_1_");
            };
            if (columnNames.Contains("PAYERS_street_address_1_"))
            {
                dataObject.PAYERS_street_address_1_ = row.Field<string>("PAYERS_street_address_1_");
            };
            if (columnNames.Contains("PAYERS_street_address_2_"))
            {
                dataObject.PAYERS_street_address_2_ = row.Field<string>("PAYERS_street_address_2_");
            };
            if (columnNames.Contains("PAYERS_city_"))
            {
                dataObject.PAYERS_city_ = row.Field<string>("PAYERS_city_");
            };
            if (columnNames.Contains("PAYERS_state_"))
            {
                dataObject.PAYERS_state_ = row.Field<string>("PAYERS_state_");
            };
            if (columnNames.Contains("PAYERS_postal_code_"))
            {
                dataObject.PAYERS_postal_code_ = row.Field<string>("PAYERS_postal_code_");
            };
            if (columnNames.Contains("PAYERS_country_"))
            {
                dataObject.PAYERS_country_ = row.Field<string>("PAYERS_country_");
            };
            if (columnNames.Contains("PAYERS_telephone_no_"))
            {
                dataObject.PAYERS_telephone_no_ = row.Field<string>("PAYERS_telephone_no_");
            };
            if (columnNames.Contains("Payer_email_"))
            {
                dataObject.Payer_email_ = row.Field<string>("Payer_email_");
            };
            if (columnNames.Contains("PAYERS_contact_name_"))
            {
                dataObject.PAYERS_contact_name_ = row.Field<string>("PAYERS_contact_name_");
            };
            // The same rules apply as for the payer TIN, with RECIPIENTS_TIN__enc as the fallback
            // column.
            if (columnNames.Contains("RECIPIENTS_TIN_"))
            {
                if (_decrypt != null)
                {
                    if (!string.IsNullOrWhiteSpace(row.Field<string>("RECIPIENTS_TIN_")))
                    {
                        dataObject.RECIPIENTS_TIN_ = row.Field<string>("RECIPIENTS_TIN_");
                    }
                    else
                    {
                        dataObject.RECIPIENTS_TIN_ = _decrypt(row.Field<string>("RECIPIENTS_TIN__enc"));
                    }
                }
                else
                {
                    dataObject.RECIPIENTS_TIN_ = row.Field<string>("RECIPIENTS_TIN_");
                }
            };
            if (columnNames.Contains("RECIPIENTS_name_1_"))
            {
                dataObject.RECIPIENTS_name_1_ = row.Field<string>("RECIPIENTS_name_1_");
            };
            if (columnNames.Contains("RECIPIENTS_middle_"))
            {
                dataObject.RECIPIENTS_middle_ = row.Field<string>("RECIPIENTS_middle_");
            };
            if (columnNames.Contains("RECIPIENTS_name_2_"))
            {
                dataObject.RECIPIENTS_name_2_ = row.Field<string>("RECIPIENTS_name_2_");
            };
            if (columnNames.Contains("RECIPIENTS_suffix_"))
            {
                dataObject.RECIPIENTS_suffix_ = row.Field<string>("RECIPIENTS_suffix_");
            };
            if (columnNames.Contains("RECIPIENTS_businessname_"))
            {
                dataObject.RECIPIENTS_businessname_ = row.Field<string>("RECIPIENTS_businessname_");
            };
            if (columnNames.Contains("RECIPIENTS_street_address_1_"))
            {
                dataObject.RECIPIENTS_street_address_1_ = row.Field<string>("RECIPIENTS_street_address_1_");
            };
            if (columnNames.Contains("RECIPIENTS_street_address_2_"))
            {
                dataObject.RECIPIENTS_street_address_2_ = row.Field<string>("RECIPIENTS_street_address_2_");
            };
            if (columnNames.Contains("RECIPIENTS_city_"))
            {
                dataObject.RECIPIENTS_city_ = row.Field<string>("RECIPIENTS_city_");
            };
            if (columnNames.Contains("RECIPIENTS_state_"))
            {
                dataObject.RECIPIENTS_state_ = row.Field<string>("RECIPIENTS_state_");
            };
            if (columnNames.Contains("RECIPIENTS_country_"))
            {
                dataObject.RECIPIENTS_country_ = row.Field<string>("RECIPIENTS_country_");
            };
            if (columnNames.Contains("RECIPIENTS_postal_code_"))
            {
                dataObject.RECIPIENTS_postal_code_ = row.Field<string>("RECIPIENTS_postal_code_");
            };
            if (columnNames.Contains("Recipient_phone_"))
            {
                dataObject.Recipient_phone_ = row.Field<string>("Recipient_phone_");
            };
            if (columnNames.Contains("Recipient_email_"))
            {
                dataObject.Recipient_email_ = row.Field<string>("Recipient_email_");
            };
            // Amounts are read as decimal?, so a NULL column clears the property, and a column of
            // a SQL type that does not map to decimal fails the Field cast.
            if (columnNames.Contains("Total_ordinary_dividends_"))
            {
                dataObject.Total_ordinary_dividends_ = row.Field<decimal?>("Total_ordinary_dividends_");
            };
            if (columnNames.Contains("Qualified_dividends_"))
            {
                dataObject.Qualified_dividends_ = row.Field<decimal?>("Qualified_dividends_");
            };
            if (columnNames.Contains("capital_gain_distr_"))
            {
                dataObject.capital_gain_distr_ = row.Field<decimal?>("capital_gain_distr_");
            };
            if (columnNames.Contains("Urecap_Sec_1250_"))
            {
                dataObject.Urecap_Sec_1250_ = row.Field<decimal?>("Urecap_Sec_1250_");
            };
            if (columnNames.Contains("Section_1202_gain_"))
            {
                dataObject.Section_1202_gain_ = row.Field<decimal?>("Section_1202_gain_");
            };
            if (columnNames.Contains("Collectibles_gain_"))
            {
                dataObject.Collectibles_gain_ = row.Field<decimal?>("Collectibles_gain_");
            };
            if (columnNames.Contains("Section_897_ordinary_dividends_"))
            {
                dataObject.Section_897_ordinary_dividends_ = row.Field<decimal?>("Section_897_ordinary_dividends_");
            };
            if (columnNames.Contains("Section_897_capital_gain_"))
            {
                dataObject.Section_897_capital_gain_ = row.Field<decimal?>("Section_897_capital_gain_");
            };
            if (columnNames.Contains("Nondividend_distributions_"))
            {
                dataObject.Nondividend_distributions_ = row.Field<decimal?>("Nondividend_distributions_");
            };
            if (columnNames.Contains("Federal_tax_withheld_"))
            {
                dataObject.Federal_tax_withheld_ = row.Field<decimal?>("Federal_tax_withheld_");
            };
            if (columnNames.Contains("Section_199A_dividends_"))
            {
                dataObject.Section_199A_dividends_ = row.Field<decimal?>("Section_199A_dividends_");
            };
            if (columnNames.Contains("Investment_expenses_"))
            {
                dataObject.Investment_expenses_ = row.Field<decimal?>("Investment_expenses_");
            };
            if (columnNames.Contains("Foreign_tax_paid_"))
            {
                dataObject.Foreign_tax_paid_ = row.Field<decimal?>("Foreign_tax_paid_");
            };
            if (columnNames.Contains("Foreign_country_USPossession_"))
            {
                dataObject.Foreign_country_USPossession_ = row.Field<string>("Foreign_country_USPossession_");
            };
            if (columnNames.Contains("Cash_liquidation_distributions_"))
            {
                dataObject.Cash_liquidation_distributions_ = row.Field<decimal?>("Cash_liquidation_distributions_");
            };
            if (columnNames.Contains("Noncash_liquidation_distributions_"))
            {
                dataObject.Noncash_liquidation_distributions_ = row.Field<decimal?>("Noncash_liquidation_distributions_");
            };
            // Flag columns are read as bool?, which requires a bit column in the result.
            if (columnNames.Contains("FATCA_filiing_requirement_"))
            {
                dataObject.FATCA_filiing_requirement_ = row.Field<bool?>("FATCA_filiing_requirement_");
            };
            if (columnNames.Contains("Exempt_Interest_dividends_"))
            {
                dataObject.Exempt_Interest_dividends_ = row.Field<decimal?>("Exempt_Interest_dividends_");
            };
            if (columnNames.Contains("bond_Interest_dividends_"))
            {
                dataObject.bond_Interest_dividends_ = row.Field<decimal?>("bond_Interest_dividends_");
            };
            if (columnNames.Contains("StatePayers_state_a1_"))
            {
                dataObject.StatePayers_state_a1_ = row.Field<string>("StatePayers_state_a1_");
            };
            if (columnNames.Contains("StatePayers_state_no_A_"))
            {
                dataObject.StatePayers_state_no_A_ = row.Field<string>("StatePayers_state_no_A_");
            };
            if (columnNames.Contains("State_tax_withheld_A_"))
            {
                dataObject.State_tax_withheld_A_ = row.Field<decimal?>("State_tax_withheld_A_");
            };
            if (columnNames.Contains("StatePayers_state_b1_"))
            {
                dataObject.StatePayers_state_b1_ = row.Field<string>("StatePayers_state_b1_");
            };
            if (columnNames.Contains("StatePayers_state_no_B_"))
            {
                dataObject.StatePayers_state_no_B_ = row.Field<string>("StatePayers_state_no_B_");
            };
            if (columnNames.Contains("State_tax_withheld_B_"))
            {
                dataObject.State_tax_withheld_B_ = row.Field<decimal?>("State_tax_withheld_B_");
            };
            if (columnNames.Contains("Account_number_"))
            {
                dataObject.Account_number_ = row.Field<string>("Account_number_");
            };
            if (columnNames.Contains("_2nd_TIN_not_"))
            {
                dataObject._2nd_TIN_not_ = row.Field<bool?>("_2nd_TIN_not_");
            };
            if (columnNames.Contains("CORRECTED_"))
            {
                dataObject.CORRECTED_ = row.Field<bool?>("CORRECTED_");
            };
            if (columnNames.Contains("VOID_"))
            {
                dataObject.VOID_ = row.Field<bool?>("VOID_");
            };
            if (columnNames.Contains("Calendar_year_"))
            {
                dataObject.Calendar_year_ = row.Field<string>("Calendar_year_");
            };
        }

        private DatabaseOperationResult ExecuteSql(List<I_1099_DIV> dataItems, string sql, SqlConnection connection, SqlTransaction transaction)
        {
            if (connection.State == ConnectionState.Closed)
            {
                connection.Open();
            }

            DatabaseOperationResult result;
            using (var cmd = new SqlCommand())
            {
                if (transaction != null)
                {
                    cmd.Transaction = transaction;
                }
                cmd.Connection = connection;
                cmd.CommandType = CommandType.Text;
                cmd.CommandText = sql;

                var dataTable = GetDataIntoTableValue(dataItems);
                SqlParameter sqlParam = new SqlParameter("@rows", SqlDbType.Structured) { Value = dataTable, TypeName = "Forms2026.1099-DIV_tbl" };
                cmd.Parameters.Add(sqlParam);

                try
                {
                    // The row count from ExecuteNonQuery is discarded, so an Update or Delete that
                    // matches zero rows still returns success.
                    cmd.ExecuteNonQuery();
                    result = new DatabaseOperationResult(true, null, "");
                }
                catch (Exception ex)
                {
                    // Any exception from the statement, such as a constraint or conversion error
                    // on one row, is returned with the SQL text rather than thrown, and nothing is
                    // retried.
                    result = new DatabaseOperationResult(false, ex, sql);
                }
            }

            return result;
        }

        /// <summary>
        /// Converts the objects into a DataTable shaped like the Forms2026.1099-DIV_tbl type, with
        /// one column per declared type column in column_id order and one row per object.
        /// Properties whose column the type lacks are skipped. Type columns with no matching
        /// property stay at their new-row default.
        /// </summary>
        private DataTable GetDataIntoTableValue(List<I_1099_DIV> dataItems)
        {
            //Create our return table
            var dataTable = new DataTable();

            //Get all the columns that the procedure wants
            var dataColumns = GetTableParameterColumnNames("Forms2026", "1099-DIV_tbl");
            var columnNames = new HashSet<string>();
            foreach (var column in dataColumns)
            {
                // Columns are added by name only, which gives each the default string data type.
                // They are added in catalog order so that their positions match the table type.
                dataTable.Columns.Add(column);
                columnNames.Add(column);
            }

            //iterate each item
            foreach (var dataItem in dataItems)
            {
                //Create a new row and set the internal Id
                var newRow = dataTable.NewRow();
                // The table type must declare an Id column, because this assignment throws
                // ArgumentException otherwise.
                newRow["Id"] = dataItem.Id;

                //Only set values if there is a matching column in the procedure
                if (columnNames.Contains("VOID_")) { if (dataItem.VOID_ != null) { newRow["VOID_"] = dataItem.VOID_; } else { newRow["VOID_"] = DBNull.Value; } };
                // A null nullable value is stored as DBNull.Value explicitly; some properties on
                // the lines below are assigned directly without this check.
                if (columnNames.Contains("CORRECTED_")) { if (dataItem.CORRECTED_ != null) { newRow["CORRECTED_"] = dataItem.CORRECTED_; } else { newRow["CORRECTED_"] = DBNull.Value; } };
                if (columnNames.Contains("Total_ordinary_dividends_")) { newRow["Total_ordinary_dividends_"] = dataItem.Total_ordinary_dividends_; };
                if (columnNames.Contains("Qualified_dividends_")) { if (dataItem.Qualified_dividends_ != null) { newRow["Qualified_dividends_"] = dataItem.Qualified_dividends_; } else { newRow["Qualified_dividends_"] = DBNull.Value; } };
                if (columnNames.Contains("capital_gain_distr_")) { newRow["capital_gain_distr_"] = dataItem.capital_gain_distr_; };
                // With _encrypt set, the plain column is written as an empty string and only the
                // encrypted column holds the TIN; without it, the plain column holds the TIN and
                // the encrypted one is empty. Both columns are written whenever PAYERS_TIN_ is
                // declared, so the table type must then also declare PAYERS_TIN__enc or this line
                // throws.
                if (columnNames.Contains("PAYERS_TIN_")) { if (_encrypt != null) { newRow["PAYERS_TIN_"] = String.Empty; newRow["PAYERS_TIN__enc"] = _encrypt(dataItem.PAYERS_TIN_); } else { newRow["PAYERS_TIN_"] = dataItem.PAYERS_TIN_; newRow["PAYERS_TIN__enc"] = String.Empty; } };
                // The recipient TIN uses the same scheme with RECIPIENTS_TIN__enc.
                // FillObjectFromDataRow relies on the empty plain value to know when to decrypt.
                if (columnNames.Contains("RECIPIENTS_TIN_")) { if (_encrypt != null) { newRow["RECIPIENTS_TIN_"] = String.Empty; newRow["RECIPIENTS_TIN__enc"] = _encrypt(dataItem.RECIPIENTS_TIN_); } else { newRow["RECIPIENTS_TIN_"] = dataItem.RECIPIENTS_TIN_; newRow["RECIPIENTS_TIN__enc"] = String.Empty; } };
                if (columnNames.Contains("Section_1202_gain_")) { if (dataItem.Section_1202_gain_ != null) { newRow["Section_1202_gain_"] = dataItem.Section_1202_gain_; } else { newRow["Section_1202_gain_"] = DBNull.Value; } };
                if (columnNames.Contains("Collectibles_gain_")) { if (dataItem.Collectibles_gain_ != null) { newRow["Collectibles_gain_"] = dataItem.Collectibles_gain_; } else { newRow["Collectibles_gain_"] = DBNull.Value; } };
                if (columnNames.Contains("Nondividend_distributions_")) { newRow["Nondividend_distributions_"] = dataItem.Nondividend_distributions_; };
                if (columnNames.Contains("Federal_tax_withheld_")) { if (dataItem.Federal_tax_withheld_ != null) { newRow["Federal_tax_withheld_"] = dataItem.Federal_tax_withheld_; } else { newRow["Federal_tax_withheld_"] = DBNull.Value; } };
                if (columnNames.Contains("RECIPIENTS_street_address_1_")) { newRow["RECIPIENTS_street_address_1_"] = dataItem.RECIPIENTS_street_address_1_; };
                if (columnNames.Contains("RECIPIENTS_street_address_2_")) { newRow["RECIPIENTS_street_address_2_"] = dataItem.RECIPIENTS_street_address_2_; };
                if (columnNames.Contains("Foreign_tax_paid_")) { if (dataItem.Foreign_tax_paid_ != null) { newRow["Foreign_tax_paid_"] = dataItem.Foreign_tax_paid_; } else { newRow["Foreign_tax_paid_"] = DBNull.Value; } };
                if (columnNames.Contains("Investment_expenses_")) { if (dataItem.Investment_expenses_ != null) { newRow["Investment_expenses_"] = dataItem.Investment_expenses_; } else { newRow["Investment_expenses_"] = DBNull.Value; } };
                if (columnNames.Contains("Cash_liquidation_distributions_")) { newRow["Cash_liquidation_distributions_"] = dataItem.Cash_liquidation_distributions_; };
                if (columnNames.Contains("Noncash_liquidation_distributions_")) { newRow["Noncash_liquidation_distributions_"] = dataItem.Noncash_liquidation_distributions_; };
                if (columnNames.Contains("FATCA_filiing_requirement_")) { if (dataItem.FATCA_filiing_requirement_ != null) { newRow["FATCA_filiing_requirement_"] = dataItem.FATCA_filiing_requirement_; } else { newRow["FATCA_filiing_requirement_"] = DBNull.Value; } };
                if (columnNames.Contains("Exempt_Interest_dividends_")) { newRow["Exempt_Interest_dividends_"] = dataItem.Exempt_Interest_dividends_; };
                if (columnNames.Contains("bond_Interest_dividends_")) { if (dataItem.bond_Interest_dividends_ != null) { newRow["bond_Interest_dividends_"] = dataItem.bond_Interest_dividends_; } else { newRow["bond_Interest_dividends_"] = DBNull.Value; } };
                if (columnNames.Contains("Account_number_")) { newRow["Account_number_"] = dataItem.Account_number_; };
                if (columnNames.Contains("Urecap_Sec_1250_")) { if (dataItem.Urecap_Sec_1250_ != null) { newRow["Urecap_Sec_1250_"] = dataItem.Urecap_Sec_1250_; } else { newRow["Urecap_Sec_1250_"] = DBNull.Value; } };
                if (columnNames.Contains("Section_199A_dividends_")) { if (dataItem.Section_199A_dividends_ != null) { newRow["Section_199A_dividends_"] = dataItem.Section_199A_dividends_; } else { newRow["Section_199A_dividends_"] = DBNull.Value; } };
                if (columnNames.Contains("Foreign_country_USPossession_")) { newRow["Foreign_country_USPossession_"] = dataItem.Foreign_country_USPossession_; };
                if (columnNames.Contains("PAYERS_name_1_")) { newRow["PAYERS_name_1_"] = dataItem.PAYERS_name_1_; };
                if (columnNames.Contains("PAYERS_street_address_1_")) { newRow["PAYERS_street_address_1_"] = dataItem.PAYERS_street_address_1_; };
                if (columnNames.Contains("PAYERS_street_address_2_")) { newRow["PAYERS_street_address_2_"] = dataItem.PAYERS_street_address_2_; };
                if (columnNames.Contains("PAYERS_telephone_no_")) { newRow["PAYERS_telephone_no_"] = dataItem.PAYERS_telephone_no_; };
                if (columnNames.Contains("_2nd_TIN_not_")) { if (dataItem._2nd_TIN_not_ != null) { newRow["_2nd_TIN_not_"] = dataItem._2nd_TIN_not_; } else { newRow["_2nd_TIN_not_"] = DBNull.Value; } };
                if (columnNames.Contains("PAYERS_city_")) { newRow["PAYERS_city_"] = dataItem.PAYERS_city_; };
                if (columnNames.Contains("PAYERS_state_")) { newRow["PAYERS_state_"] = dataItem.PAYERS_state_; };
                if (columnNames.Contains("PAYERS_postal_code_")) { newRow["PAYERS_postal_code_"] = dataItem.PAYERS_postal_code_; };
                if (columnNames.Contains("RECIPIENTS_city_")) { newRow["RECIPIENTS_city_"] = dataItem.RECIPIENTS_city_; };
                if (columnNames.Contains("RECIPIENTS_state_")) { newRow["RECIPIENTS_state_"] = dataItem.RECIPIENTS_state_; };
                if (columnNames.Contains("RECIPIENTS_country_")) { newRow["RECIPIENTS_country_"] = dataItem.RECIPIENTS_country_; };
                if (columnNames.Contains("RECIPIENTS_postal_code_")) { newRow["RECIPIENTS_postal_code_"] = dataItem.RECIPIENTS_postal_code_; };
                if (columnNames.Contains("Recipient_email_")) { newRow["Recipient_email_"] = dataItem.Recipient_email_; };
                if (columnNames.Contains("Recipient_phone_")) { newRow["Recipient_phone_"] = dataItem.Recipient_phone_; };
                if (columnNames.Contains("PAYERS_country_")) { newRow["PAYERS_country_"] = dataItem.PAYERS_country_; };
                if (columnNames.Contains("StatePayers_state_no_B_")) { newRow["StatePayers_state_no_B_"] = dataItem.StatePayers_state_no_B_; };
                if (columnNames.Contains("StatePayers_state_no_A_")) { newRow["StatePayers_state_no_A_"] = dataItem.StatePayers_state_no_A_; };
                if (columnNames.Contains("State_tax_withheld_B_")) { if (dataItem.State_tax_withheld_B_ != null) { newRow["State_tax_withheld_B_"] = dataItem.State_tax_withheld_B_; } else { newRow["State_tax_withheld_B_"] = DBNull.Value; } };
                if (columnNames.Contains("State_tax_withheld_A_")) { if (dataItem.State_tax_withheld_A_ != null) { newRow["State_tax_withheld_A_"] = dataItem.State_tax_withheld_A_; } else { newRow["State_tax_withheld_A_"] = DBNull.Value; } };
                if (columnNames.Contains("StatePayers_state_b1_")) { newRow["StatePayers_state_b1_"] = dataItem.StatePayers_state_b1_; };
                if (columnNames.Contains("StatePayers_state_a1_")) { newRow["StatePayers_state_a1_"] = dataItem.StatePayers_state_a1_; };
                if (columnNames.Contains("RECIPIENTS_name_2_")) { newRow["RECIPIENTS_name_2_"] = dataItem.RECIPIENTS_name_2_; };
                if (columnNames.Contains("RECIPIENTS_name_1_")) { newRow["RECIPIENTS_name_1_"] = dataItem.RECIPIENTS_name_1_; };
                if (columnNames.Contains("Payer_email_")) { newRow["Payer_email_"] = dataItem.Payer_email_; };
                if (columnNames.Contains("Section_897_capital_gain_")) { if (dataItem.Section_897_capital_gain_ != null) { newRow["Section_897_capital_gain_"] = dataItem.Section_897_capital_gain_; } else { newRow["Section_897_capital_gain_"] = DBNull.Value; } };
                if (columnNames.Contains("Section_897_ordinary_dividends_")) { if (dataItem.Section_897_ordinary_dividends_ != null) { newRow["Section_897_ordinary_dividends_"] = dataItem.Section_897_ordinary_dividends_; } else { newRow["Section_897_ordinary_dividends_"] = DBNull.Value; } };
                if (columnNames.Contains("RECIPIENTS_businessname_")) { newRow["RECIPIENTS_businessname_"] = dataItem.RECIPIENTS_businessname_; };
                if (columnNames.Contains("PAYERS_firstname_")) { newRow["PAYERS_firstname_"] = dataItem.PAYERS_firstname_; };
                if (columnNames.Contains("RECIPIENTS_middle_")) { newRow["RECIPIENTS_middle_"] = dataItem.RECIPIENTS_middle_; };
                if (columnNames.Contains("RECIPIENTS_suffix_")) { newRow["RECIPIENTS_suffix_"] = dataItem.RECIPIENTS_suffix_; };
                if (columnNames.Contains("Calendar_year_")) { newRow["Calendar_year_"] = dataItem.Calendar_year_; };
                if (columnNames.Contains("PAYERS_lastname_")) { newRow["PAYERS_lastname_"] = dataItem.PAYERS_lastname_; };
                if (columnNames.Contains("PAYERS_contact_name_")) { newRow["PAYERS_contact_name_"] = dataItem.PAYERS_contact_name_; };
                //Add the completed row to the data table
                dataTable.Rows.Add(newRow);

            }

            // An empty input list yields a table with all the columns and no rows, which every
            // statement treats as an empty @rows.
            return dataTable;
        }
        private string GetInsertSql()
        {
            var dataColumns = GetTableParameterColumnNames("Forms2026", "1099-DIV_tbl");
            var columnNames = new HashSet<string>();
            foreach (var column in dataColumns)
            {
                columnNames.Add(column);
            }

            //start of generated code
            var part1 = "INSERT INTO [Forms2026].[1099-DIV] (";
            // part1 collects the target column list and part2 the matching SELECT list from @rows,
            // and the two grow in lockstep.
            var part2 = ") SELECT ";

            // Id is always included, so both lists end in a separator and the trim below always
            // has one to remove.
            part1 += "[Id], "; part2 += "[Id], ";
            if (columnNames.Contains("VOID_")) { part1 += "[VOID_], "; part2 += "[VOID_], "; };
            if (columnNames.Contains("CORRECTED_")) { part1 += "[CORRECTED_], "; part2 += "[CORRECTED_], "; };
            if (columnNames.Contains("Total_ordinary_dividends_")) { part1 += "[Total_ordinary_dividends_], "; part2 += "[Total_ordinary_dividends_], "; };
            if (columnNames.Contains("Qualified_dividends_")) { part1 += "[Qualified_dividends_], "; part2 += "[Qualified_dividends_], "; };
            if (columnNames.Contains("capital_gain_distr_")) { part1 += "[capital_gain_distr_], "; part2 += "[capital_gain_distr_], "; };
            // The condition is tested twice so that the plain and encrypted TIN columns are added
            // as a pair, keyed on the plain column alone.
            if (columnNames.Contains("PAYERS_TIN_")) { part1 += "[PAYERS_TIN_], "; part2 += "[PAYERS_TIN_], "; }; if (columnNames.Contains("PAYERS_TIN_")) { part1 += "[PAYERS_TIN__enc], "; part2 += "[PAYERS_TIN__enc], "; };
            if (columnNames.Contains("RECIPIENTS_TIN_")) { part1 += "[RECIPIENTS_TIN_], "; part2 += "[RECIPIENTS_TIN_], "; }; if (columnNames.Contains("RECIPIENTS_TIN_")) { part1 += "[RECIPIENTS_TIN__enc], "; part2 += "[RECIPIENTS_TIN__enc], "; };
            if (columnNames.Contains("Section_1202_gain_")) { part1 += "[Section_1202_gain_], "; part2 += "[Section_1202_gain_], "; };
            if (columnNames.Contains("Collectibles_gain_")) { part1 += "[Collectibles_gain_], "; part2 += "[Collectibles_gain_], "; };
            if (columnNames.Contains("Nondividend_distributions_")) { part1 += "[Nondividend_distributions_], "; part2 += "[Nondividend_distributions_], "; };
            if (columnNames.Contains("Federal_tax_withheld_")) { part1 += "[Federal_tax_withheld_], "; part2 += "[Federal_tax_withheld_], "; };
            if (columnNames.Contains("RECIPIENTS_street_address_1_")) { part1 += "[RECIPIENTS_street_address_1_], "; part2 += "[RECIPIENTS_street_address_1_], "; };
            if (columnNames.Contains("RECIPIENTS_street_address_2_")) { part1 += "[RECIPIENTS_street_address_2_], "; part2 += "[RECIPIENTS_street_address_2_], "; };
            if (columnNames.Contains("Foreign_tax_paid_")) { part1 += "[Foreign_tax_paid_], "; part2 += "[Foreign_tax_paid_], "; };
            if (columnNames.Contains("Investment_expenses_")) { part1 += "[Investment_expenses_], "; part2 += "[Investment_expenses_], "; };
            if (columnNames.Contains("Cash_liquidation_distributions_")) { part1 += "[Cash_liquidation_distributions_], "; part2 += "[Cash_liquidation_distributions_], "; };
            if (columnNames.Contains("Noncash_liquidation_distributions_")) { part1 += "[Noncash_liquidation_distributions_], "; part2 += "[Noncash_liquidation_distributions_], "; };
            if (columnNames.Contains("FATCA_filiing_requirement_")) { part1 += "[FATCA_filiing_requirement_], "; part2 += "[FATCA_filiing_requirement_], "; };
            if (columnNames.Contains("Exempt_Interest_dividends_")) { part1 += "[Exempt_Interest_dividends_], "; part2 += "[Exempt_Interest_dividends_], "; };
            if (columnNames.Contains("bond_Interest_dividends_")) { part1 += "[bond_Interest_dividends_], "; part2 += "[bond_Interest_dividends_], "; };
            if (columnNames.Contains("Account_number_")) { part1 += "[Account_number_], "; part2 += "[Account_number_], "; };
            if (columnNames.Contains("Urecap_Sec_1250_")) { part1 += "[Urecap_Sec_1250_], "; part2 += "[Urecap_Sec_1250_], "; };
            if (columnNames.Contains("Section_199A_dividends_")) { part1 += "[Section_199A_dividends_], "; part2 += "[Section_199A_dividends_], "; };
            if (columnNames.Contains("Foreign_country_USPossession_")) { part1 += "[Foreign_country_USPossession_], "; part2 += "[Foreign_country_USPossession_], "; };
            if (columnNames.Contains("PAYERS_name_1_")) { part1 += "[PAYERS_name_1_], "; part2 += "[PAYERS_name_1_], "; };
            if (columnNames.Contains("PAYERS_street_address_1_")) { part1 += "[PAYERS_street_address_1_], "; part2 += "[PAYERS_street_address_1_], "; };
            if (columnNames.Contains("PAYERS_street_address_2_")) { part1 += "[PAYERS_street_address_2_], "; part2 += "[PAYERS_street_address_2_], "; };
            if (columnNames.Contains("PAYERS_telephone_no_")) { part1 += "[PAYERS_telephone_no_], "; part2 += "[PAYERS_telephone_no_], "; };
            if (columnNames.Contains("_2nd_TIN_not_")) { part1 += "[_2nd_TIN_not_], "; part2 += "[_2nd_TIN_not_], "; };
            if (columnNames.Contains("PAYERS_city_")) { part1 += "[PAYERS_city_], "; part2 += "[PAYERS_city_], "; };
            if (columnNames.Contains("PAYERS_state_")) { part1 += "[PAYERS_state_], "; part2 += "[PAYERS_state_], "; };
            if (columnNames.Contains("PAYERS_postal_code_")) { part1 += "[PAYERS_postal_code_], "; part2 += "[PAYERS_postal_code_], "; };
            if (columnNames.Contains("RECIPIENTS_city_")) { part1 += "[RECIPIENTS_city_], "; part2 += "[RECIPIENTS_city_], "; };
            if (columnNames.Contains("RECIPIENTS_state_")) { part1 += "[RECIPIENTS_state_], "; part2 += "[RECIPIENTS_state_], "; };
            if (columnNames.Contains("RECIPIENTS_country_")) { part1 += "[RECIPIENTS_country_], "; part2 += "[RECIPIENTS_country_], "; };
            if (columnNames.Contains("RECIPIENTS_postal_code_")) { part1 += "[RECIPIENTS_postal_code_], "; part2 += "[RECIPIENTS_postal_code_], "; };
            if (columnNames.Contains("Recipient_email_")) { part1 += "[Recipient_email_], "; part2 += "[Recipient_email_], "; };
            if (columnNames.Contains("Recipient_phone_")) { part1 += "[Recipient_phone_], "; part2 += "[Recipient_phone_], "; };
            if (columnNames.Contains("PAYERS_country_")) { part1 += "[PAYERS_country_], "; part2 += "[PAYERS_country_], "; };
            if (columnNames.Contains("StatePayers_state_no_B_")) { part1 += "[StatePayers_state_no_B_], "; part2 += "[StatePayers_state_no_B_], "; };
            if (columnNames.Contains("StatePayers_state_no_A_")) { part1 += "[StatePayers_state_no_A_], "; part2 += "[StatePayers_state_no_A_], "; };
            if (columnNames.Contains("State_tax_withheld_B_")) { part1 += "[State_tax_withheld_B_], "; part2 += "[State_tax_withheld_B_], "; };
            if (columnNames.Contains("State_tax_withheld_A_")) { part1 += "[State_tax_withheld_A_], "; part2 += "[State_tax_withheld_A_], "; };
            if (columnNames.Contains("StatePayers_state_b1_")) { part1 += "[StatePayers_state_b1_], "; part2 += "[StatePayers_state_b1_], "; };
            if (columnNames.Contains("StatePayers_state_a1_")) { part1 += "[StatePayers_state_a1_], "; part2 += "[StatePayers_state_a1_], "; };
            if (columnNames.Contains("RECIPIENTS_name_2_")) { part1 += "[RECIPIENTS_name_2_], "; part2 += "[RECIPIENTS_name_2_], "; };
            if (columnNames.Contains("RECIPIENTS_name_1_")) { part1 += "[RECIPIENTS_name_1_], "; part2 += "[RECIPIENTS_name_1_], "; };
            if (columnNames.Contains("Payer_email_")) { part1 += "[Payer_email_], "; part2 += "[Payer_email_], "; };
            if (columnNames.Contains("Section_897_capital_gain_")) { part1 += "[Section_897_capital_gain_], "; part2 += "[Section_897_capital_gain_], "; };
            if (columnNames.Contains("Section_897_ordinary_dividends_")) { part1 += "[Section_897_ordinary_dividends_], "; part2 += "[Section_897_ordinary_dividends_], "; };
            if (columnNames.Contains("RECIPIENTS_businessname_")) { part1 += "[RECIPIENTS_businessname_], "; part2 += "[RECIPIENTS_businessname_], "; };
            if (columnNames.Contains("PAYERS_firstname_")) { part1 += "[PAYERS_firstname_], "; part2 += "[PAYERS_firstname_], "; };
            if (columnNames.Contains("RECIPIENTS_middle_")) { part1 += "[RECIPIENTS_middle_], "; part2 += "[RECIPIENTS_middle_], "; };
            if (columnNames.Contains("RECIPIENTS_suffix_")) { part1 += "[RECIPIENTS_suffix_], "; part2 += "[RECIPIENTS_suffix_], "; };
            if (columnNames.Contains("Calendar_year_")) { part1 += "[Calendar_year_], "; part2 += "[Calendar_year_], "; };
            if (columnNames.Contains("PAYERS_lastname_")) { part1 += "[PAYERS_lastname_], "; part2 += "[PAYERS_lastname_], "; };
            if (columnNames.Contains("PAYERS_contact_name_")) { part1 += "[PAYERS_contact_name_], "; part2 += "[PAYERS_contact_name_], "; };


            //end of generated code
            part1 = part1.Substring(0, part1.Length - 2);
            // Dropping the last two characters removes the final comma and space from each list.
            part2 = part2.Substring(0, part2.Length - 2);
            // Example: for a table type declaring only Id and VOID_, the result is INSERT INTO
            // [Forms2026].[1099-DIV] ([Id], [VOID_]) SELECT [Id], [VOID_] FROM @rows.
            var sql = part1 + part2 + " FROM @rows";
            return sql;
        }
        private string GetUpdateSql()
        {
            var dataColumns = GetTableParameterColumnNames("Forms2026", "1099-DIV_tbl");
            var columnNames = new HashSet<string>();
            foreach (var column in dataColumns)
            {
                columnNames.Add(column);
            }

            // part1 gathers the SET assignments, part2 names the target alias and the parameter,
            // and part3 holds the join condition.
            var part1 = "UPDATE a SET ";
            var part2 = " FROM [Forms2026].[1099-DIV] a INNER JOIN @rows b ";
            // The join on Id is the only match condition, so every table row sharing an Id with a
            // parameter row is overwritten, and parameter rows with no match are ignored.
            var part3 = "ON a.[Id] = b.Id";

            if (columnNames.Contains("VOID_")) { part1 += "a.[VOID_] = b.[VOID_], "; }
            if (columnNames.Contains("CORRECTED_")) { part1 += "a.[CORRECTED_] = b.[CORRECTED_], "; }
            if (columnNames.Contains("Total_ordinary_dividends_")) { part1 += "a.[Total_ordinary_dividends_] = b.[Total_ordinary_dividends_], "; }
            if (columnNames.Contains("Qualified_dividends_")) { part1 += "a.[Qualified_dividends_] = b.[Qualified_dividends_], "; }
            if (columnNames.Contains("capital_gain_distr_")) { part1 += "a.[capital_gain_distr_] = b.[capital_gain_distr_], "; }
            // Both TIN columns are always assigned together, so switching encryption on or off
            // shows up in a stored row the next time it is updated.
            if (columnNames.Contains("PAYERS_TIN_")) { part1 += "a.[PAYERS_TIN_] = b.[PAYERS_TIN_], "; part1 += "a.[PAYERS_TIN__enc] = b.[PAYERS_TIN__enc], "; }
            if (columnNames.Contains("RECIPIENTS_TIN_")) { part1 += "a.[RECIPIENTS_TIN_] = b.[RECIPIENTS_TIN_], "; part1 += "a.[RECIPIENTS_TIN__enc] = b.[RECIPIENTS_TIN__enc], "; }
            if (columnNames.Contains("Section_1202_gain_")) { part1 += "a.[Section_1202_gain_] = b.[Section_1202_gain_], "; }
            if (columnNames.Contains("Collectibles_gain_")) { part1 += "a.[Collectibles_gain_] = b.[Collectibles_gain_], "; }
            if (columnNames.Contains("Nondividend_distributions_")) { part1 += "a.[Nondividend_distributions_] = b.[Nondividend_distributions_], "; }
            if (columnNames.Contains("Federal_tax_withheld_")) { part1 += "a.[Federal_tax_withheld_] = b.[Federal_tax_withheld_], "; }
            if (columnNames.Contains("RECIPIENTS_street_address_1_")) { part1 += "a.[RECIPIENTS_street_address_1_] = b.[RECIPIENTS_street_address_1_], "; }
            if (columnNames.Contains("RECIPIENTS_street_address_2_")) { part1 += "a.[RECIPIENTS_street_address_2_] = b.[RECIPIENTS_street_address_2_], "; }
            if (columnNames.Contains("Foreign_tax_paid_")) { part1 += "a.[Foreign_tax_paid_] = b.[Foreign_tax_paid_], "; }
            if (columnNames.Contains("Investment_expenses_")) { part1 += "a.[Investment_expenses_] = b.[Investment_expenses_], "; }
            if (columnNames.Contains("Cash_liquidation_distributions_")) { part1 += "a.[Cash_liquidation_distributions_] = b.[Cash_liquidation_distributions_], "; }
            if (columnNames.Contains("Noncash_liquidation_distributions_")) { part1 += "a.[Noncash_liquidation_distributions_] = b.[Noncash_liquidation_distributions_], "; }
            if (columnNames.Contains("FATCA_filiing_requirement_")) { part1 += "a.[FATCA_filiing_requirement_] = b.[FATCA_filiing_requirement_], "; }
            if (columnNames.Contains("Exempt_Interest_dividends_")) { part1 += "a.[Exempt_Interest_dividends_] = b.[Exempt_Interest_dividends_], "; }
            if (columnNames.Contains("bond_Interest_dividends_")) { part1 += "a.[bond_Interest_dividends_] = b.[bond_Interest_dividends_], "; }
            if (columnNames.Contains("Account_number_")) { part1 += "a.[Account_number_] = b.[Account_number_], "; }
            if (columnNames.Contains("Urecap_Sec_1250_")) { part1 += "a.[Urecap_Sec_1250_] = b.[Urecap_Sec_1250_], "; }
            if (columnNames.Contains("Section_199A_dividends_")) { part1 += "a.[Section_199A_dividends_] = b.[Section_199A_dividends_], "; }
            if (columnNames.Contains("Foreign_country_USPossession_")) { part1 += "a.[Foreign_country_USPossession_] = b.[Foreign_country_USPossession_], "; }
            if (columnNames.Contains("PAYERS_name_1_")) { part1 += "a.[PAYERS_name_1_] = b.[PAYERS_name_1_], "; }
            if (columnNames.Contains("PAYERS_street_address_1_")) { part1 += "a.[PAYERS_street_address_1_] = b.[PAYERS_street_address_1_], "; }
            if (columnNames.Contains("PAYERS_street_address_2_")) { part1 += "a.[PAYERS_street_address_2_] = b.[PAYERS_street_address_2_], "; }
            if (columnNames.Contains("PAYERS_telephone_no_")) { part1 += "a.[PAYERS_telephone_no_] = b.[PAYERS_telephone_no_], "; }
            if (columnNames.Contains("_2nd_TIN_not_")) { part1 += "a.[_2nd_TIN_not_] = b.[_2nd_TIN_not_], "; }
            if (columnNames.Contains("PAYERS_city_")) { part1 += "a.[PAYERS_city_] = b.[PAYERS_city_], "; }
            if (columnNames.Contains("PAYERS_state_")) { part1 += "a.[PAYERS_state_] = b.[PAYERS_state_], "; }
            if (columnNames.Contains("PAYERS_postal_code_")) { part1 += "a.[PAYERS_postal_code_] = b.[PAYERS_postal_code_], "; }
            if (columnNames.Contains("RECIPIENTS_city_")) { part1 += "a.[RECIPIENTS_city_] = b.[RECIPIENTS_city_], "; }
            if (columnNames.Contains("RECIPIENTS_state_")) { part1 += "a.[RECIPIENTS_state_] = b.[RECIPIENTS_state_], "; }
            if (columnNames.Contains("RECIPIENTS_country_")) { part1 += "a.[RECIPIENTS_country_] = b.[RECIPIENTS_country_], "; }
            if (columnNames.Contains("RECIPIENTS_postal_code_")) { part1 += "a.[RECIPIENTS_postal_code_] = b.[RECIPIENTS_postal_code_], "; }
            if (columnNames.Contains("Recipient_email_")) { part1 += "a.[Recipient_email_] = b.[Recipient_email_], "; }
            if (columnNames.Contains("Recipient_phone_")) { part1 += "a.[Recipient_phone_] = b.[Recipient_phone_], "; }
            if (columnNames.Contains("PAYERS_country_")) { part1 += "a.[PAYERS_country_] = b.[PAYERS_country_], "; }
            if (columnNames.Contains("StatePayers_state_no_B_")) { part1 += "a.[StatePayers_state_no_B_] = b.[StatePayers_state_no_B_], "; }
            if (columnNames.Contains("StatePayers_state_no_A_")) { part1 += "a.[StatePayers_state_no_A_] = b.[StatePayers_state_no_A_], "; }
            if (columnNames.Contains("State_tax_withheld_B_")) { part1 += "a.[State_tax_withheld_B_] = b.[State_tax_withheld_B_], "; }
            if (columnNames.Contains("State_tax_withheld_A_")) { part1 += "a.[State_tax_withheld_A_] = b.[State_tax_withheld_A_], "; }
            if (columnNames.Contains("StatePayers_state_b1_")) { part1 += "a.[StatePayers_state_b1_] = b.[StatePayers_state_b1_], "; }
            if (columnNames.Contains("StatePayers_state_a1_")) { part1 += "a.[StatePayers_state_a1_] = b.[StatePayers_state_a1_], "; }
            if (columnNames.Contains("RECIPIENTS_name_2_")) { part1 += "a.[RECIPIENTS_name_2_] = b.[RECIPIENTS_name_2_], "; }
            if (columnNames.Contains("RECIPIENTS_name_1_")) { part1 += "a.[RECIPIENTS_name_1_] = b.[RECIPIENTS_name_1_], "; }
            if (columnNames.Contains("Payer_email_")) { part1 += "a.[Payer_email_] = b.[Payer_email_], "; }
            if (columnNames.Contains("Section_897_capital_gain_")) { part1 += "a.[Section_897_capital_gain_] = b.[Section_897_capital_gain_], "; }
            if (columnNames.Contains("Section_897_ordinary_dividends_")) { part1 += "a.[Section_897_ordinary_dividends_] = b.[Section_897_ordinary_dividends_], "; }
            if (columnNames.Contains("RECIPIENTS_businessname_")) { part1 += "a.[RECIPIENTS_businessname_] = b.[RECIPIENTS_businessname_], "; }
            if (columnNames.Contains("PAYERS_firstname_")) { part1 += "a.[PAYERS_firstname_] = b.[PAYERS_firstname_], "; }
            if (columnNames.Contains("RECIPIENTS_middle_")) { part1 += "a.[RECIPIENTS_middle_] = b.[RECIPIENTS_middle_], "; }
            if (columnNames.Contains("RECIPIENTS_suffix_")) { part1 += "a.[RECIPIENTS_suffix_] = b.[RECIPIENTS_suffix_], "; }
            if (columnNames.Contains("Calendar_year_")) { part1 += "a.[Calendar_year_] = b.[Calendar_year_], "; }
            if (columnNames.Contains("PAYERS_lastname_")) { part1 += "a.[PAYERS_lastname_] = b.[PAYERS_lastname_], "; }
            if (columnNames.Contains("PAYERS_contact_name_")) { part1 += "a.[PAYERS_contact_name_] = b.[PAYERS_contact_name_], "; }

            // Id is never in the SET list, so at least one declared column must have been appended
            // for this trim to remove a separator rather than part of SET.
            part1 = part1.Substring(0, part1.Length - 2);

            var sql = part1 + part2 + part3;
            return sql;
        }
        private string GetSelectSql()
        {
            var dataColumns = GetTableParameterColumnNames("Forms2026", "1099-DIV_tbl");
            var columnNames = new HashSet<string>();
            foreach (var column in dataColumns)
            {
                columnNames.Add(column);
            }

            // Id comes first and is always selected, because FindDataObjectUsingDataRow and
            // FillObjectFromDataRow read it from every result row.
            var part1 = "SELECT a.[Id], ";
            var part2 = " FROM [Forms2026].[1099-DIV] a INNER JOIN @rows b ";
            var part3 = "ON a.[Id] = b.Id";

            if (columnNames.Contains("VOID_")) { part1 += "a.[VOID_], "; }
            if (columnNames.Contains("CORRECTED_")) { part1 += "a.[CORRECTED_], "; }
            if (columnNames.Contains("Total_ordinary_dividends_")) { part1 += "a.[Total_ordinary_dividends_], "; }
            if (columnNames.Contains("Qualified_dividends_")) { part1 += "a.[Qualified_dividends_], "; }
            if (columnNames.Contains("capital_gain_distr_")) { part1 += "a.[capital_gain_distr_], "; }
            // The encrypted TIN column is selected alongside the plain one because
            // FillObjectFromDataRow may need to decrypt it.
            if (columnNames.Contains("PAYERS_TIN_")) { part1 += "a.[PAYERS_TIN_], "; part1 += "a.[PAYERS_TIN__enc], "; }
            if (columnNames.Contains("RECIPIENTS_TIN_")) { part1 += "a.[RECIPIENTS_TIN_], "; part1 += "a.[RECIPIENTS_TIN__enc], "; }
            if (columnNames.Contains("Section_1202_gain_")) { part1 += "a.[Section_1202_gain_], "; }
            if (columnNames.Contains("Collectibles_gain_")) { part1 += "a.[Collectibles_gain_], "; }
            if (columnNames.Contains("Nondividend_distributions_")) { part1 += "a.[Nondividend_distributions_], "; }
            if (columnNames.Contains("Federal_tax_withheld_")) { part1 += "a.[Federal_tax_withheld_], "; }
            if (columnNames.Contains("RECIPIENTS_street_address_1_")) { part1 += "a.[RECIPIENTS_street_address_1_], "; }
            if (columnNames.Contains("RECIPIENTS_street_address_2_")) { part1 += "a.[RECIPIENTS_street_address_2_], "; }
            if (columnNames.Contains("Foreign_tax_paid_")) { part1 += "a.[Foreign_tax_paid_], "; }
            if (columnNames.Contains("Investment_expenses_")) { part1 += "a.[Investment_expenses_], "; }
            if (columnNames.Contains("Cash_liquidation_distributions_")) { part1 += "a.[Cash_liquidation_distributions_], "; }
            if (columnNames.Contains("Noncash_liquidation_distributions_")) { part1 += "a.[Noncash_liquidation_distributions_], "; }
            if (columnNames.Contains("FATCA_filiing_requirement_")) { part1 += "a.[FATCA_filiing_requirement_], "; }
            if (columnNames.Contains("Exempt_Interest_dividends_")) { part1 += "a.[Exempt_Interest_dividends_], "; }
            if (columnNames.Contains("bond_Interest_dividends_")) { part1 += "a.[bond_Interest_dividends_], "; }
            if (columnNames.Contains("Account_number_")) { part1 += "a.[Account_number_], "; }
            if (columnNames.Contains("Urecap_Sec_1250_")) { part1 += "a.[Urecap_Sec_1250_], "; }
            if (columnNames.Contains("Section_199A_dividends_")) { part1 += "a.[Section_199A_dividends_], "; }
            if (columnNames.Contains("Foreign_country_USPossession_")) { part1 += "a.[Foreign_country_USPossession_], "; }
            if (columnNames.Contains("PAYERS_name_1_")) { part1 += "a.[PAYERS_name_1_], "; }
            if (columnNames.Contains("PAYERS_street_address_1_")) { part1 += "a.[PAYERS_street_address_1_], "; }
            if (columnNames.Contains("PAYERS_street_address_2_")) { part1 += "a.[PAYERS_street_address_2_], "; }
            if (columnNames.Contains("PAYERS_telephone_no_")) { part1 += "a.[PAYERS_telephone_no_], "; }
            if (columnNames.Contains("_2nd_TIN_not_")) { part1 += "a.[_2nd_TIN_not_], "; }
            if (columnNames.Contains("PAYERS_city_")) { part1 += "a.[PAYERS_city_], "; }
            if (columnNames.Contains("PAYERS_state_")) { part1 += "a.[PAYERS_state_], "; }
            if (columnNames.Contains("PAYERS_postal_code_")) { part1 += "a.[PAYERS_postal_code_], "; }
            if (columnNames.Contains("RECIPIENTS_city_")) { part1 += "a.[RECIPIENTS_city_], "; }
            if (columnNames.Contains("RECIPIENTS_state_")) { part1 += "a.[RECIPIENTS_state_], "; }
            if (columnNames.Contains("RECIPIENTS_country_")) { part1 += "a.[RECIPIENTS_country_], "; }
            if (columnNames.Contains("RECIPIENTS_postal_code_")) { part1 += "a.[RECIPIENTS_postal_code_], "; }
            if (columnNames.Contains("Recipient_email_")) { part1 += "a.[Recipient_email_], "; }
            if (columnNames.Contains("Recipient_phone_")) { part1 += "a.[Recipient_phone_], "; }
            if (columnNames.Contains("PAYERS_country_")) { part1 += "a.[PAYERS_country_], "; }
            if (columnNames.Contains("StatePayers_state_no_B_")) { part1 += "a.[StatePayers_state_no_B_], "; }
            if (columnNames.Contains("StatePayers_state_no_A_")) { part1 += "a.[StatePayers_state_no_A_], "; }
            if (columnNames.Contains("State_tax_withheld_B_")) { part1 += "a.[State_tax_withheld_B_], "; }
            if (columnNames.Contains("State_tax_withheld_A_")) { part1 += "a.[State_tax_withheld_A_], "; }
            if (columnNames.Contains("StatePayers_state_b1_")) { part1 += "a.[StatePayers_state_b1_], "; }
            if (columnNames.Contains("StatePayers_state_a1_")) { part1 += "a.[StatePayers_state_a1_], "; }
            if (columnNames.Contains("RECIPIENTS_name_2_")) { part1 += "a.[RECIPIENTS_name_2_], "; }
            if (columnNames.Contains("RECIPIENTS_name_1_")) { part1 += "a.[RECIPIENTS_name_1_], "; }
            if (columnNames.Contains("Payer_email_")) { part1 += "a.[Payer_email_], "; }
            if (columnNames.Contains("Section_897_capital_gain_")) { part1 += "a.[Section_897_capital_gain_], "; }
            if (columnNames.Contains("Section_897_ordinary_dividends_")) { part1 += "a.[Section_897_ordinary_dividends_], "; }
            if (columnNames.Contains("RECIPIENTS_businessname_")) { part1 += "a.[RECIPIENTS_businessname_], "; }
            if (columnNames.Contains("PAYERS_firstname_")) { part1 += "a.[PAYERS_firstname_], "; }
            if (columnNames.Contains("RECIPIENTS_middle_")) { part1 += "a.[RECIPIENTS_middle_], "; }
            if (columnNames.Contains("RECIPIENTS_suffix_")) { part1 += "a.[RECIPIENTS_suffix_], "; }
            if (columnNames.Contains("Calendar_year_")) { part1 += "a.[Calendar_year_], "; }
            if (columnNames.Contains("PAYERS_lastname_")) { part1 += "a.[PAYERS_lastname_], "; }
            if (columnNames.Contains("PAYERS_contact_name_")) { part1 += "a.[PAYERS_contact_name_], "; }

            part1 = part1.Substring(0, part1.Length - 2);

            // Example: with only Id and CORRECTED_ declared, the result is SELECT a.[Id],
            // a.[CORRECTED_] FROM [Forms2026].[1099-DIV] a INNER JOIN @rows b ON a.[Id] = b.Id.
            var sql = part1 + part2 + part3;
            return sql;
        }
        /// <summary>
        /// Deletes by Id alone and needs no column list, so its text never changes.
        /// </summary>
        private string GetDeleteSql()
        {
            var part1 = "DELETE a ";
            var part2 = "FROM [Forms2026].[1099-DIV] a INNER JOIN @rows b ";
            var part3 = "ON a.[Id] = b.Id";

            // The statement is always DELETE a FROM [Forms2026].[1099-DIV] a INNER JOIN @rows b ON
            // a.[Id] = b.Id.
            var sql = part1 + part2 + part3;
            return sql;
        }

        /// <summary>
        /// Static, so the first lookup's column list is shared by every instance of this class in
        /// the process and reused from then on.
        /// </summary>
        private static List<string> _tableColumnNames = new List<string>();
        /// <summary>
        /// Returns the column names of the given user-defined table type in declaration order. Once
        /// the cache holds any names, they are returned whatever schema and type names are passed,
        /// so a later call with other names still receives the first lookup's columns.
        /// </summary>
        public List<string> GetTableParameterColumnNames(string schemaName, string tableTypeName)
        {
            //Not sure if this type of caching will cause issues long term
            //but for now it increases insert performance
            if (_tableColumnNames.Count > 0)
            {
                // The same List instance is returned each time, so a caller that changes it
                // changes the cache for every user.
                return _tableColumnNames;
            }

            // Requires SetConnection to have run, since _connection is used here without the null
            // check.
            if (_connection.State == ConnectionState.Closed)
            {
                _connection.Open();
            }

            var tableColumnNames = new List<string>();

            // Joins sys.table_types to its columns through type_table_object_id and to its schema,
            // filtering by both names. Ordering by column_id gives the order in which the columns
            // were declared in the type.
            var sql = @"SELECT c.name AS ColumnName
                FROM sys.table_types tt
                	INNER JOIN sys.columns c ON c.object_id = tt.type_table_object_id
                	INNER JOIN sys.schemas s ON tt.schema_id=s.schema_id
                WHERE tt.name=@tableTypeName
                	AND s.name=@schemaName
                	ORDER BY tt.name, c.column_id";

            using (var cmd = new SqlCommand())
            {
                if (_transaction != null)
                {
                    cmd.Transaction = _transaction;
                }
                cmd.Connection = _connection;
                cmd.CommandType = CommandType.Text;
                cmd.CommandText = sql;

                // The names are passed as parameters rather than spliced into the text, so each is
                // matched as a literal value.
                cmd.Parameters.AddWithValue("tableTypeName", tableTypeName);
                cmd.Parameters.AddWithValue("schemaName", schemaName);

                using (var sda = new SqlDataAdapter(cmd))
                {
                    var ds = new DataSet();
                    sda.Fill(ds);
                    var table = ds.Tables[0];
                    foreach (DataRow row in table.Rows)
                    {
                        tableColumnNames.Add(row["ColumnName"].ToString());
                    }
                }
            }
            // An empty result, as when the type does not exist, leaves the cache empty, so the
            // query runs again on the next call.
            _tableColumnNames = tableColumnNames;
            return tableColumnNames;
        }
    }
}
