using System.IO.IsolatedStorage;
using System.Linq;
using Quadezo.Silverlight.Framework;
using Xunit;

namespace Tests
{
    public class DatabaseTests
    {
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
    }
}
