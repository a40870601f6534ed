/*
 * Creates or opens the SQLite file named by the first argument, falling back to example.db, then
 * makes a city table, inserts three rows through named parameters and prints them in id order with
 * each image as hex. Every statement on the one manager follows the same order: init, bind values,
 * execute or read, then Close before the next init.
 */
using System;

namespace SQLiteManager
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            SQLiteManager db = new SQLiteManager(args.Length > 0 ? args[0] : "example.db", "3");
            db.SqInsertInit("CREATE TABLE IF NOT EXISTS city (id INTEGER, name TEXT, image BLOB)");
            db.sqInsertExecute();
            db.Close();

            string[] names = { "Oslo", "Rome", "Lima" };
            // Rome gets a null image, which tests expect to read back as a single zero byte, so it
            // prints as 00.
            byte[][] images = { new byte[] { 1, 2, 3 }, null, new byte[] { 255 } };
            for (int i = 0; i < names.Length; i++)
            {
                db.SqInsertInit("INSERT INTO city (id, name, image) VALUES (@id, @name, @image)");
                db.sqInsertInt("id", i + 1);
                db.sqInsertString("name", names[i]);
                db.sqInsertImage("image", images[i]);
                db.sqInsertExecute();
                db.Close();
            }

            db.SqReaderInit("SELECT id, name, image FROM city ORDER BY id");
            // ReadNextLine moves to the next row and returns false once all three rows are read.
            while (db.ReadNextLine())
            {
                Console.WriteLine(db.ReadInt("id") + " " + db.ReadString("name") + " image: "
                    + BitConverter.ToString(db.ReadByte("image")));
            }
            db.Close();
        }
    }
}
