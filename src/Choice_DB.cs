/*
 * Creates the Choice_History table through a SimpleSQLManager on the same GameObject, which the
 * dbManger property looks up once and then caches.
 */
using UnityEngine;
using SimpleSQL;

public class Choice_DB : MonoSingleton<Choice_DB>
{
	private SimpleSQLManager db;

	public SimpleSQLManager dbManger {
		get{ 

		  
			if (db == null) {

				db = this.GetComponent<SimpleSQLManager> ();

				Debug.Log (db);
			}
			Debug.Log (db);
			return db;


		}
	}

	public void initDB ()
	{
		try {
			dbManger.CreateTable<Choice_History> ();  
		} catch (UnityException dbError) {
			Debug.Log (dbError.ToString ());

		}
	}

}
