/*
 * Tests of the Database class on the isolated store. Each test takes the database "dbtest" from
 * NewDatabase with "people" dropped, inserts rows built by Person, and checks Rows, FindRows and
 * the stored file. Columns are set as "Name" and "Age" but read as "name" and "age", so the tests
 * expect lookups that ignore case.
 */
using System.Collections.Generic;
using System.IO.IsolatedStorage;
using System.Linq;
using Quadezo.Silverlight.Framework;
using Xunit;

namespace Tests
{
    public class DatabaseTests
    {
        /// <summary>
        /// Dropping "people" first means each test starts with no rows, whatever an earlier run
        /// left. The tests still take Tables["people"] afterwards and expect a usable, empty table.
        /// </summary>
        static Database NewDatabase()
        {
            Database.Initialize();
            var db = new Database("dbtest");
            db.DeleteTable("people");
            return db;
        }

        static Database.Row Person(string name, string age)
        {
            var row = new Database.Row();
            row["Name"] = name;
            row["Age"] = age;
            return row;
        }

        [Fact]
        public void InsertedRowsAreReadBackAndFound()
        {
            var table = NewDatabase().Tables["people"];
            table.Insert(Person("ann", "31"));
            table.Insert(Person("bob", "42"));
            Assert.Equal(new[] { "ann", "bob" }, table.Rows.Select(r => (string)r["name"]).ToArray());
            var found = table.FindRows((c, v) => c == "age" && (string)v == "42").Single();
            Assert.Equal("bob", found["Name"]);
        }

        [Fact]
        public void UpdateDeleteTruncateDeleteTableAndCreateTable()
        {
            var db = NewDatabase();
            var table = db.Tables["people"];
            // The ampersand and angle brackets check that characters XML must escape come back
            // unchanged.
            table.Insert(new List<Database.Row> { Person("zoë & <co>", "31"), Person("bob", "42"), Person("cat", "7") });
            Assert.Equal("zoë & <co>", table.Rows.First()["name"]);
            var bob = table.FindRows((c, v) => (string)v == "bob").Single();
            bob["Age"] = "43";
            table.Update(bob);
            // Rows start as zoë, bob, cat. The first row is deleted, and "cat:7" is expected
            // before "bob:43", so Update is expected to move the updated row to the end.
            table.Delete(table.Rows.First());
            Assert.Equal(new[] { "cat:7", "bob:43" }, table.Rows.Select(r => r["name"] + ":" + r["age"]).ToArray());
            table.Truncate();
            Assert.Empty(table.Rows);
            table.Insert(Person("dan", "5"));
            db.DeleteTable("people");
            Assert.False(Database.IsoFileSystem.FileExists("dbtest/people.xml"));
            Assert.Empty(db.Tables["people"].Rows);
            db.Tables.CreateTable("empty");
            Assert.True(Database.IsoFileSystem.FileExists("dbtest/empty.xml"));
            Assert.Empty(db.Tables["empty"].Rows);
        }

        [Fact]
        public void LongValueIsKeptInItsIndexFileAndReadBackWholeEachTime()
        {
            var table = NewDatabase().Tables["people"];
            // This value is 1503 characters. The file is expected to hold a "link:" entry instead
            // of the value, and reading it twice checks that the second read is still whole.
            var notes = new string('n', 1500) + "end";
            var row = Person("ann", "31");
            row["Notes"] = notes;
            table.Insert(row);
            Assert.DoesNotContain("nnnn", table.FileContents);
            Assert.Contains("<notes>link:", table.FileContents);
            var back = table.Rows.Single();
            Assert.Equal(notes, back["notes"]);
            Assert.Equal(notes, back["notes"]);
        }
    }
}
