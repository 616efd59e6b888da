/*
 * Opens a SQLite connection to RacerDB.db and reads or writes the best-time value in the Best
 * table. OpenDB chooses the path by platform. On Android it first copies the packaged database
 * into persistent storage, once, because the packaged copy is reached through a jar: URL instead
 * of a file path.
 */
using Mono.Data.Sqlite;
using System.Data;
using UnityEngine;

public class Database : MonoBehaviour
{
    public static IDbConnection OpenDB()
    {
        string filepath;

        if (Application.platform != RuntimePlatform.Android)
        {
            filepath = Application.dataPath + "/StreamingAssets/RacerDB.db";
           
        }
        else
        {
            filepath = Application.persistentDataPath + "/StreamingAssets/RacerDB.db";           

            if (!System.IO.File.Exists(filepath))
            {
                WWW loadDB = new WWW("jar:file://" + Application.dataPath + "!/assets/StreamingAssets/RacerDB.db");
                // Blocks until the download finishes, because the bytes are written on the next
                // lines.
                while (!loadDB.isDone) { }
                // Creates the folder first so that WriteAllBytes has a directory to write into.
                System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(filepath));
                System.IO.File.WriteAllBytes(filepath, loadDB.bytes);
            }
        }
        
        var dbconn = new SqliteConnection("URI=file:" + filepath);
        
        dbconn.Open();
        return dbconn;
    }

    public static void UpdateDB(float BestTime)
    {   //Updateleme
        IDbConnection dbconn = OpenDB();

        using (IDbCommand cmd = dbconn.CreateCommand())
        {
            // Only the row with ID 1 is changed. If that row is missing, nothing is written.
            cmd.CommandText = "Update Best set Score=@score where ID=1 ";
            IDbDataParameter scoreParam = cmd.CreateParameter();
            scoreParam.ParameterName = "@score";
            scoreParam.Value = BestTime;
            cmd.Parameters.Add(scoreParam);
            cmd.ExecuteNonQuery();
            dbconn.Close();
        }
    }
    public static float ReadDB()
    {
        IDbConnection dbconn = OpenDB();//açýcak
        using (IDbCommand cmd = dbconn.CreateCommand())
        {

            cmd.CommandText = "SELECT * FROM Best";
            using (IDataReader reader = cmd.ExecuteReader())
            {
                float BestTime = 0;
                // Column 1 is read for each row, so the last row wins. With no rows the result
                // stays 0.
                while (reader.Read())
                {                                                                     
                    Debug.Log(reader.GetValue(1));
                    BestTime = reader.GetFloat(1);
                }
                
                dbconn.Close();
                reader.Close();                         
                return BestTime; 
            }
        }
    }
}
