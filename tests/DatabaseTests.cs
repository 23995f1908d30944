/*
 * Exercises _1099_DIV_DatabaseOperations against a TestDatabase. Each test wires the operations
 * object to the database with SetConnection, writes forms with Insert, Update or Delete, and
 * checks the outcome through Select or by reading the raw table with StoredRows. Every operation
 * takes a List<object> and returns a result whose Success, Exception and Sql the tests inspect.
 * Calling the operations object before SetConnection throws. A transaction placed on the database
 * is the one the writes join.
 */
namespace FireForms.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using FireFormData.Forms2026;
    using Xunit;

    public class DatabaseTests
    {
        /// <summary>
        /// Boxes forms into the List&lt;object&gt; shape that every operations method takes.
        /// </summary>
        private static List<object> Forms(params _1099_DIV[] forms)
        {
            return forms.Cast<object>().ToList();
        }

        /// <summary>
        /// Starts from TestSupport.CompleteForm and adds values to many optional fields, fractional
        /// amounts and both checkbox states, so a round trip through the table covers more than the
        /// required columns.
        /// </summary>
        private static _1099_DIV FullForm(long id)
        {
            var form = TestSupport.CompleteForm(id);
            form.PAYERS_firstname_ = "Pat";
            form.PAYERS_lastname_ = "Lee";
            form.PAYERS_street_address_2_ = "Suite 5";
            form.Payer_email_ = "pay@acme.com";
            form.PAYERS_contact_name_ = "Pat Lee";
            form.RECIPIENTS_middle_ = "Q";
            form.RECIPIENTS_suffix_ = "Jr";
            form.RECIPIENTS_businessname_ = "Doe LLC";
            form.RECIPIENTS_street_address_2_ = "Apt 3";
            form.Recipient_phone_ = "(512) 555-0101";
            form.Recipient_email_ = "jane@doe.com";
            form.capital_gain_distr_ = 500.25m;
            form.Urecap_Sec_1250_ = 1m;
            form.Section_1202_gain_ = 2m;
            form.Collectibles_gain_ = 3m;
            form.Section_897_ordinary_dividends_ = 4m;
            form.Section_897_capital_gain_ = 5m;
            form.Nondividend_distributions_ = 6m;
            form.Federal_tax_withheld_ = 7m;
            form.Section_199A_dividends_ = 8m;
            form.Investment_expenses_ = 9m;
            form.Foreign_tax_paid_ = 10m;
            form.Foreign_country_USPossession_ = "CA";
            form.Cash_liquidation_distributions_ = 11m;
            form.Noncash_liquidation_distributions_ = 12m;
            form.Exempt_Interest_dividends_ = 13m;
            form.bond_Interest_dividends_ = 14m;
            form.StatePayers_state_a1_ = "TX";
            form.StatePayers_state_no_A_ = "A-1";
            form.State_tax_withheld_A_ = 15m;
            form.StatePayers_state_b1_ = "IL";
            form.StatePayers_state_no_B_ = "B-2";
            form.State_tax_withheld_B_ = 16.5m;
            form.FATCA_filiing_requirement_ = true;
            form._2nd_TIN_not_ = false;
            form.CORRECTED_ = true;
            form.VOID_ = false;
            return form;
        }

        /// <summary>
        /// SetConnection has to come first: MixedListsOnlyActOnTheirFormsAndFailuresAreReported
        /// shows Insert throwing when it is skipped.
        /// </summary>
        private static _1099_DIV_DatabaseOperations Operations(TestDatabase database)
        {
            var operations = new _1099_DIV_DatabaseOperations();
            operations.SetConnection(database);
            return operations;
        }

        [Fact]
        public void InsertThenSelectBringsBackEveryField()
        {
            using (var database = new TestDatabase())
            {
                var operations = Operations(database);
                var stored = new[] { FullForm(1), FullForm(2) };
                Assert.True(operations.Insert(Forms(stored)).Success);

                // Only the Id is set on these targets; Select fills each object in place from the
                // row with that Id.
                var loaded = new[] { new _1099_DIV { Id = 1 }, new _1099_DIV { Id = 2 } };
                var result = operations.Select(Forms(loaded));

                Assert.True(result.Success, result.Exception?.ToString());
                // Walks the I_1099_DIV interface properties, so a column that Insert or Select
                // drops would make the values differ; only the second pair is compared.
                foreach (var property in typeof(FireFormInterfaces.Forms2026.I_1099_DIV).GetProperties())
                {
                    Assert.Equal(property.GetValue(stored[1]), property.GetValue(loaded[1]));
                }
            }
        }

        [Fact]
        public void UpdateChangesTheStoredValues()
        {
            using (var database = new TestDatabase())
            {
                var operations = Operations(database);
                // Two rows are stored so the test can show that Update touches only the row whose
                // Id it is given.
                operations.Insert(Forms(FullForm(1), FullForm(2)));
                var changed = FullForm(2);
                changed.RECIPIENTS_name_2_ = "Roe";
                changed.Total_ordinary_dividends_ = 2500.5m;
                changed.CORRECTED_ = false;

                Assert.True(operations.Update(Forms(changed)).Success);

                var rows = database.StoredRows();
                // Row 0 keeps the value it was inserted with, so Update matched on Id instead of
                // rewriting every row.
                Assert.Equal("Doe", rows.Rows[0]["RECIPIENTS_name_2_"]);
                Assert.Equal("Roe", rows.Rows[1]["RECIPIENTS_name_2_"]);
                // Assert.Equal compares these as objects, so the expected values must be decimal
                // and bool to match the types the table returns; a double or int literal would not
                // be equal.
                Assert.Equal(2500.5m, rows.Rows[1]["Total_ordinary_dividends_"]);
                Assert.Equal(false, rows.Rows[1]["CORRECTED_"]);
            }
        }

        [Fact]
        public void DeleteRemovesTheStoredRows()
        {
            using (var database = new TestDatabase())
            {
                var operations = Operations(database);
                operations.Insert(Forms(FullForm(1), FullForm(2), FullForm(3)));

                Assert.True(operations.Delete(Forms(new _1099_DIV { Id = 1 }, new _1099_DIV { Id = 3 })).Success);

                var rows = database.StoredRows();
                Assert.Single(rows.Rows);
                // 2L, not 2: the Id column comes back as long, and a boxed int would not equal it.
                Assert.Equal(2L, rows.Rows[0]["Id"]);
            }
        }

        [Fact]
        public void EncryptedTinsAreStoredOnlyEncryptedAndReadBackPlain()
        {
            using (var database = new TestDatabase())
            {
                var operations = Operations(database);
                // Select sends the TINs of the objects to fill too, which are still empty.
                operations.SetEncryptionMethods(q => q == null ? null : "enc:" + new string(q.Reverse().ToArray()), q => new string(q.Substring(4).Reverse().ToArray()));
                operations.Insert(Forms(FullForm(1)));

                var row = database.StoredRows().Rows[0];
                // The plain TIN columns hold empty strings; the values exist only in the _enc
                // columns.
                Assert.Equal("", row["PAYERS_TIN_"]);
                // Worked trace: the payer TIN 12-3456789 reversed is 9876543-21, so the encrypt
                // lambda stores enc:9876543-21; decrypting drops the four characters of enc: and
                // reverses the rest back.
                Assert.Equal("enc:9876543-21", row["PAYERS_TIN__enc"]);
                Assert.Equal("", row["RECIPIENTS_TIN_"]);
                Assert.Equal("enc:1234-56-789", row["RECIPIENTS_TIN__enc"]);

                var loaded = new _1099_DIV { Id = 1 };
                Assert.True(operations.Select(Forms(loaded)).Success);
                // Select runs the _enc columns through the decrypt lambda, so the plain properties
                // come back even though their own columns are empty.
                Assert.Equal("12-3456789", loaded.PAYERS_TIN_);
                Assert.Equal("987-65-4321", loaded.RECIPIENTS_TIN_);
            }
        }

        [Fact]
        public void AThousandFormsOrMoreAreInsertedInChunks()
        {
            using (var database = new TestDatabase())
            {
                var forms = Enumerable.Range(1, 1001).Select(q => (object)TestSupport.CompleteForm(q)).ToList();

                // 1001 forms make Insert split the work into chunks; the last row at index 1000
                // shows that no form is lost at a chunk boundary.
                Assert.True(Operations(database).Insert(forms).Success);

                var rows = database.StoredRows();
                Assert.Equal(1001, rows.Rows.Count);
                Assert.Equal("ACCT-1001", rows.Rows[1000]["Account_number_"]);

                // Each chunk is its own statement: when the last one fails, the call fails and the
                // chunks before it stay stored.
                var more = Enumerable.Range(1002, 1000).Select(q => (object)TestSupport.CompleteForm(q)).ToList();
                // Id 1 is already stored by the first call, so this form, placed after the 1000
                // new ones, is the one expected to make the call fail.
                more.Add(TestSupport.CompleteForm(1));
                Assert.False(Operations(database).Insert(more).Success);
                // 2001 is the 1001 earlier rows plus the 1000 new ones: only the duplicate is
                // missing, because the statements for the chunks before it have already run.
                Assert.Equal(2001, database.StoredRows().Rows.Count);
            }
        }

        [Fact]
        public void MixedListsOnlyActOnTheirFormsAndFailuresAreReported()
        {
            var operations = new _1099_DIV_DatabaseOperations();
            var mixed = new List<object> { "not a form", FullForm(1), 42, FullForm(2) };
            // ExtractOperableItems keeps only the _1099_DIV items, in list order, and drops the
            // string and the integer.
            Assert.Equal(new[] { 1L, 2L }, operations.ExtractOperableItems(mixed).Select(q => ((_1099_DIV)q).Id));

            // With no connection set, Insert throws instead of returning a failed result.
            var early = Assert.Throws<Exception>(() => operations.Insert(mixed));
            Assert.Equal("SetConnection must be called before other methods", early.Message);

            using (var database = new TestDatabase())
            {
                operations.SetConnection(database);
                Assert.True(operations.Insert(mixed).Success);
                Assert.Equal(2, database.StoredRows().Rows.Count);

                // Id 2 is already stored, so this insert fails; the failure is returned in the
                // result, with the exception and the statement text, instead of being thrown.
                var failed = operations.Insert(Forms(FullForm(2)));
                Assert.False(failed.Success);
                Assert.NotNull(failed.Exception);
                Assert.StartsWith("INSERT INTO [Forms2026].[1099-DIV]", failed.Sql);
            }
        }

        [Fact]
        public void OperationsRunInTheTransactionTheCallerHandsIn()
        {
            using (var database = new TestDatabase())
            {
                // The caller begins the transaction on the shared connection; the insert has to
                // join it instead of committing on its own.
                database.Transaction = database.Connection.BeginTransaction();
                var operations = Operations(database);
                Assert.True(operations.Insert(Forms(FullForm(1))).Success);
                Assert.Single(database.StoredRows().Rows);

                // The row disappearing after the rollback holds only if Insert ran inside this
                // transaction.
                database.Transaction.Rollback();
                database.Transaction = null;
                Assert.Empty(database.StoredRows().Rows);
            }
        }
    }
}
