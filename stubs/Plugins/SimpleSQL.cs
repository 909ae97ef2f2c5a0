// Stand-in for the SimpleSQL asset's SimpleSQLManager, handing on to the NuGet package sqlite-net-pcl
// (namespace SQLite). The database file is databaseFile: game.db in Application.persistentDataPath (the
// save folder). A connection is opened for each call and closed after it.
using System.IO;
using SQLite;
using UnityEngine;

namespace SimpleSQL
{
	public class SimpleSQLManager : MonoBehaviour
	{
		public string databaseFile = Path.Combine (Application.persistentDataPath, "game.db");

		/// <summary>
		/// sqlite-net's CreateTable&lt;T&gt;, returning its result as an int (0 created, 1 migrated).
		/// sqlite-net's exceptions pass through unchanged (a type without public properties makes it
		/// throw System.Exception "Cannot create a table without columns").
		/// </summary>
		public int CreateTable<T> ()
		{
			string folder = Path.GetDirectoryName (Path.GetFullPath (databaseFile));
			Directory.CreateDirectory (folder);
			using (SQLiteConnection db = new SQLiteConnection (databaseFile)) {
				return (int)db.CreateTable<T> ();
			}
		}
	}
}
