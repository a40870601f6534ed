/*
 * xUnit tests for the manager. Each test builds a fresh two-row database in its own temporary
 * folder. The tests check typed reads in order, reuse of the manager after Close, the values
 * returned for NULL and for unknown columns, and where SQL failures surface as SQLiteException.
 */
using System;
using System.Data.SQLite;
using System.IO;
using Xunit;

namespace SQLiteManager.Tests
{
    public class SQLiteManagerTests
    {
        // Each test gets a new database file with a table "city" holding two rows, written
        // through the manager's own parameter calls.
        private static SQLiteManager NewDatabase()
        {
            // A new temporary subdirectory per call keeps tests from sharing one database file.
            string path = Path.Combine(Directory.CreateTempSubdirectory().FullName, "test.db");
            SQLiteManager db = new SQLiteManager(path, "3");
            db.SqInsertInit("CREATE TABLE city (id INTEGER, name TEXT, image BLOB, big INTEGER)");
            db.sqInsertExecute();
            db.Close();
            // big holds 1 for Oslo and 0 for Rome, so ReadBoolean is checked for both true and
            // false.
            Insert(db, 1, "Oslo", new byte[] { 1, 2, 3 }, 1);
            Insert(db, 2, "Rome", new byte[] { 4 }, 0);
            return db;
        }

        private static void Insert(SQLiteManager db, int id, string name, byte[] image, int big)
        {
            db.SqInsertInit("INSERT INTO city (id, name, image, big) VALUES (@id, @name, @image, @big)");
            db.sqInsertInt("id", id);
            db.sqInsertString("name", name);
            db.sqInsertImage("image", image);
            db.sqInsertInt("big", big);
            db.sqInsertExecute();
            db.Close();
        }

        [Fact]
        public void WrittenRowsAreReadBackInOrder()
        {
            SQLiteManager db = NewDatabase();
            db.SqReaderInit("SELECT id, name, image, big FROM city ORDER BY id");
            Assert.True(db.ReadNextLine());
            Assert.Equal(1, db.ReadInt("id"));
            Assert.Equal("Oslo", db.ReadString("name"));
            Assert.Equal(new byte[] { 1, 2, 3 }, db.ReadByte("image"));
            Assert.True(db.ReadBoolean("big"));
            Assert.True(db.ReadNextLine());
            Assert.Equal(2, db.ReadInt("id"));
            Assert.False(db.ReadBoolean("big"));
            // Only two rows exist, so the third ReadNextLine call returns false.
            Assert.False(db.ReadNextLine());
            db.Close();
        }

        [Fact]
        public void ClosedManagerRunsTheNextStatement()
        {
            SQLiteManager db = NewDatabase();
            db.SqReaderInit("SELECT name FROM city");
            Assert.True(db.ReadNextLine());
            // Closing while the reader is still on its first row must still let the following
            // delete run.
            db.Close();
            db.SqInsertInit("DELETE FROM city WHERE id = @id");
            db.sqInsertInt("id", 1);
            db.sqInsertExecute();
            db.Close();
            db.SqReaderInit("SELECT id FROM city");
            Assert.True(db.ReadNextLine());
            Assert.Equal(2, db.ReadInt("id"));
            Assert.False(db.ReadNextLine());
            db.Close();
        }

        [Fact]
        public void OddValuesReadAsTheCommentsPromise()
        {
            SQLiteManager db = NewDatabase();
            // Row 3 stores NULL for both name and image.
            Insert(db, 3, null, null, 0);
            db.SqReaderInit("SELECT id, name, image, NULL AS missing FROM city WHERE id = 3");
            Assert.True(db.ReadNextLine());
            // A NULL blob column is expected to read as one zero byte, not as null.
            Assert.Equal(new byte[] { 0 }, db.ReadByte("image"));
            Assert.Equal("", db.ReadString("name"));
            // A column name that is not in the query reads as an empty string, the same as NULL
            // text.
            Assert.Equal("", db.ReadString("unknown"));
            // The NULL literal column reads as null bytes, unlike the stored NULL image above, and
            // ReadInt on it throws.
            Assert.Null(db.ReadByte("missing"));
            Assert.ThrowsAny<Exception>(() => db.ReadInt("missing"));
            db.Close();
        }

        [Fact]
        public void FailingSqlThrowsTheProvidersException()
        {
            SQLiteManager db = NewDatabase();
            // For a read, a bad table already fails in SqReaderInit.
            Assert.Throws<SQLiteException>(() => db.SqReaderInit("SELECT id FROM nowhere"));
            db.SqInsertInit("DELETE FROM nowhere");
            // For a write, init succeeds and the failure only appears at execute.
            Assert.Throws<SQLiteException>(() => db.sqInsertExecute());
            string noFolder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString(), "test.db");
            // The constructor does not fail for a missing folder; the error comes with the first
            // statement.
            Assert.Throws<SQLiteException>(() => new SQLiteManager(noFolder, "3").SqInsertInit("DELETE FROM city"));
        }
    }
}
