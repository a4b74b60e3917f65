/*
 * Keeps an SQLite database file in a data folder under Main.DocumentsPath and offers string-based
 * insert, select, update, delete and raw-statement helpers over it. Every public method first
 * calls checkPersistence, which rebuilds the path, creates the folder when absent and runs
 * createDB, so the tables exist before any statement runs. Each method then opens its own
 * connection and disposes it at the end. Values go in as @-named parameters through addParameter
 * and bindComparison, while table and column names are placed into the SQL text as passed. Rows
 * come back as lists of strings, one inner list per row, in column order.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Mono.Data.Sqlite;
using System.Data;
using System.IO;

public class SQLManager : MonoBehaviour {
    #region DB_CONFIG
    /// <summary>
    /// Filled in by checkPersistence and read by every query method; both stay null until it has
    /// run once.
    /// </summary>
    string connectionString;
    string directory;

    // Use this for initialization
    void Start () {

        checkPersistence();
    }

    /// <summary>
    /// Rebuilds the folder path and the "URI=file:" connection string each time it is called, then
    /// makes sure the folder and tables exist, so callers never need their own setup step.
    /// </summary>
    void checkPersistence(){
        directory = Main.DocumentsPath + @"/TelmeNo Research/data";
        connectionString = "URI=file:" + directory + @"/data.sqlite";

        // Directory.CreateDirectory also creates any missing intermediate folder, so one call
        // covers the whole path.
        if (!Directory.Exists(directory))
        {
            Directory.CreateDirectory(directory);
        }

        createDB();
    }

    //Verify if any of the tables are missing, then create them
    void createDB(){
        // Every statement uses CREATE TABLE IF NOT EXISTS, so running this on each query call
        // leaves existing tables and their rows untouched.
        using (IDbConnection dbconnection = new SqliteConnection(connectionString))
        {
            dbconnection.Open(); //Open connection to the database.

            using (IDbCommand checker = dbconnection.CreateCommand())
            {
                //TIPO
                string checkerTipo = "CREATE TABLE IF NOT EXISTS tipo(" +
                                      "id_tipo TEXT, tipo TEXT, PRIMARY KEY(id_tipo))";
                checker.CommandText = checkerTipo;
                // ExecuteScalar runs the statement and returns the first column of any result; for
                // CREATE it only runs the statement. This CREATE sits outside any try, so a
                // failure here propagates to the caller.
                checker.ExecuteScalar();
                // Seeds the single tipo row. On a later run id_tipo '0' already exists, the
                // primary key rejects the insert, and the catch below logs it, so the row is
                // stored only once.
                string checkerTipoData = "INSERT INTO tipo values('0', 'REGULAR')";
                checker.CommandText = checkerTipoData;
                try
                {
                    checker.ExecuteScalar();
                }
                catch (SqliteException e)
                {
                    print(e.StackTrace);
                }
            }
            // Each remaining table gets its own command and try block, so one table failing to
            // create is logged and the others are still attempted.
            using (IDbCommand checker = dbconnection.CreateCommand())
            {
                //USUARIO
                string checkerLogin = "CREATE TABLE IF NOT EXISTS usuario(correo TEXT PRIMARY KEY, " +
                                      "nombres TEXT, apellidos TEXT, contrasena TEXT, id_tipo TEXT, FOREIGN KEY (id_tipo) REFERENCES tipo(id_tipo))";
                checker.CommandText = checkerLogin;
                try
                {
                    checker.ExecuteScalar();
                }
                catch (SqliteException e)
                {
                    print(e.StackTrace);
                }
            }
            using (IDbCommand checker = dbconnection.CreateCommand())
            {
                //GRUPO
                string checkerCourses = "CREATE TABLE IF NOT EXISTS grupo(id_grupo TEXT PRIMARY KEY, nombre TEXT)";
                checker.CommandText = checkerCourses;
                try
                {
                    checker.ExecuteScalar();
                }
                catch (SqliteException e)
                {
                    print(e.StackTrace);
                }
            }
            using (IDbCommand checker = dbconnection.CreateCommand())
            {
                //USUARIO_X_GRUPO
                string checkerGXU = "CREATE TABLE IF NOT EXISTS usuariosxgrupo(id_uxg TEXT PRIMARY KEY, correo TEXT, id_grupo TEXT, FOREIGN KEY(correo) REFERENCES usuario(correo), FOREIGN KEY(id_grupo) REFERENCES grupo(id_grupo))";
                checker.CommandText = checkerGXU;
                try
                {
                    checker.ExecuteScalar();
                }
                catch (SqliteException e)
                {
                    print(e.StackTrace);
                }
            }

            using (IDbCommand checker = dbconnection.CreateCommand())
            {
                //CUSTOMDEPTH
                string checkerDepthCustom = "CREATE TABLE IF NOT EXISTS customexpdepth(unique_id TEXT PRIMARY KEY, " +
                    "custName TEXT, depth_value TEXT, time_value TEXT)";
                checker.CommandText = checkerDepthCustom;
                try
                {
                    checker.ExecuteScalar();
                }
                catch (SqliteException e)
                {
                    print(e.StackTrace);
                }
            }
            using (IDbCommand checker = dbconnection.CreateCommand())
            {
                //setupDepth
                string checkerSetup = "CREATE TABLE IF NOT EXISTS setupdepth(id TEXT PRIMARY KEY, frecuencia TEXT, minVal TEXT, maxVal TEXT, auto0 TEXT, auto1 TEXT, auto2 TEXT, auto3 TEXT, auto4 TEXT, auto5 TEXT, auto6 TEXT, auto7 TEXT, auto8 TEXT, auto9 TEXT)";
                checker.CommandText = checkerSetup;
                try
                {
                    checker.ExecuteScalar();
                }
                catch (SqliteException e)
                {
                    print(e.StackTrace);
                }
            }
            using (IDbCommand checker = dbconnection.CreateCommand())
            {
                //setuplight
                string checkerSetupL = "CREATE TABLE IF NOT EXISTS setuplight(step TEXT PRIMARY KEY, left TEXT, right TEXT)";
                checker.CommandText = checkerSetupL;
                try
                {
                    checker.ExecuteScalar();
                }
                catch (SqliteException e)
                {
                    print(e.StackTrace);
                }
            }
            using (IDbCommand checker = dbconnection.CreateCommand())
            {
                //CUSTOMLIGHT
                string checkerLightCustom = "CREATE TABLE IF NOT EXISTS customexplight(unique_id TEXT PRIMARY KEY, " +
                    "custName TEXT, time_light TEXT, left_value TEXT, right_value TEXT)";
                checker.CommandText = checkerLightCustom;
                try
                {
                    checker.ExecuteScalar();
                }
                catch (SqliteException e)
                {
                    print(e.StackTrace);
                }
            }
            dbconnection.Close(); //Close connection to the database.
        }

    }

    /// <summary>
    /// A null value is bound as an empty string, so callers that pass null store '' rather than SQL
    /// NULL.
    /// </summary>
    void addParameter(IDbCommand dbcmd, string name, string value)
    {
        IDbDataParameter parameter = dbcmd.CreateParameter();
        parameter.ParameterName = name;
        parameter.Value = value ?? string.Empty;
        dbcmd.Parameters.Add(parameter);
    }

    string bindComparison(IDbCommand dbcmd, string name, string condition, string value, string endCondition)
    {
        string op = condition ?? string.Empty;
        string tail = endCondition ?? string.Empty;
        string bound = value ?? string.Empty;
        // Quotes come off the fragments only when both sides carry one, and the value between
        // them has its doubled quotes collapsed. Otherwise a value wrapped in its own quotes is
        // unwrapped and doubled quotes collapsed, so "'O''Brien'" binds O'Brien.
        if (op.EndsWith("'") && tail.StartsWith("'"))
        {
            op = op.Substring(0, op.Length - 1);
            tail = tail.Substring(1);
            bound = bound.Replace("''", "'");
        }
        else if (bound.Length >= 2 && bound.StartsWith("'") && bound.EndsWith("'"))
        {
            bound = bound.Substring(1, bound.Length - 2).Replace("''", "'");
        }
        addParameter(dbcmd, name, bound);
        return op + name + tail;
    }
    #endregion

    #region METODOS
    //Acciones a la base de datos---------------------------------------
    public void insertOn(string table, string[] values)
    {
        // The statement lists no columns, so values must hold exactly one entry per table column,
        // in table order, and at least one entry.
        checkPersistence();
        using (IDbConnection dbconnection = new SqliteConnection(connectionString))
        {
            dbconnection.Open();

            using (IDbCommand dbcmd = dbconnection.CreateCommand())
            {

                // Three values give "INSERT INTO t values(@p0,@p1,@p2);", each bound by
                // addParameter.
                string sqlQuery = "INSERT INTO " + table + " values(";

                // The loop stops one short so that the last placeholder is added after it with ")"
                // instead of a trailing comma.
                for (int i = 0; i < values.Length-1;i++){
                    sqlQuery = sqlQuery + "@p" + i + ",";
                    addParameter(dbcmd, "@p" + i, values[i]);
                }
                sqlQuery = sqlQuery + "@p" + (values.Length - 1) + ");";
                addParameter(dbcmd, "@p" + (values.Length - 1), values[values.Length - 1]);

                try
                {
                    
                    // Assigns the command text and logs it in one expression.
                    print(dbcmd.CommandText = sqlQuery);
                    dbcmd.ExecuteScalar();
                }
                catch (SqliteException e)
                {
                    // Only SqliteException is caught here; any other failure reaches the caller.
                    Debug.Log("Issue inserting. " + e);
                }
            }
        }
    }
    /// <summary>
    /// Returns every row of the table. There is no try here, so a missing table or failed read
    /// throws to the caller.
    /// </summary>
    public List<List<string>> selectFrom(string table)
    {
        checkPersistence();
        List<List<string>> result = new List<List<string>>();
        using (IDbConnection dbconnection = new SqliteConnection(connectionString))
        {
            dbconnection.Open();
            using (IDbCommand dbcmd = dbconnection.CreateCommand())
            {
                string sqlQuery = "select * from " + table;
                dbcmd.CommandText = sqlQuery;

                using (IDataReader reader = dbcmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        List<string> row = new List<string>();
                        for (int i = 0; i < reader.FieldCount; i++)
                        {
                            // Each column is read with GetString and added in column order.
                            row.Add(reader.GetString(i));
                        }
                        result.Add(row);
                    }
                    dbconnection.Close();
                    reader.Close();
                }
            }
        }
        return result;
    }

    public List<List<string>> selectFromWhere(string table,string field, string condition, string value, string endCondition)
    {
        checkPersistence();
        List<List<string>> result = new List<List<string>>();

        try
        {
            using (IDbConnection dbconnection = new SqliteConnection(connectionString))
            {

                print(connectionString);
                dbconnection.Open();
                using (IDbCommand dbcmd = dbconnection.CreateCommand())
                {
                    string sqlQuery = "select * from " + table + " where " + field + bindComparison(dbcmd, "@value", condition, value, endCondition);
                    print("COMMAND:  " + sqlQuery);
                    dbcmd.CommandText = sqlQuery;

                    using (IDataReader reader = dbcmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            List<string> row = new List<string>();
                            for (int i = 0; i < reader.FieldCount; i++)
                            {
                                row.Add(reader.GetString(i));
                            }
                            result.Add(row);
                        }
                        dbconnection.Close();
                        reader.Close();
                    }
                }
            }
        }
        catch (SqliteException e)
        {
            // On an SqliteException the error is logged and the rows collected so far are
            // returned. That is an empty list when the failure comes before any row is read.
            print(e + e.StackTrace);
        }
        
        return result;
    }

    //*************************************************************************************//

    public bool update(string table, string[] fieldsToEdit, string[] set, string id, string comparison, string key)
    {
        // fieldsToEdit[i] is paired with set[i]. The loop handles all but the last pair, which is
        // written after it together with the where clause. Example: fields {a,b}, set {1,2}, id
        // "correo", comparison "=" and key "x" give "UPDATE t set a = @set0, b = @set1 where
        // correo=@key".
        checkPersistence();
        //Cambio valor de variable -----------------------
        bool result = false;
        using (IDbConnection dbconnection = new SqliteConnection(connectionString))
        {
            dbconnection.Open();
            using (IDbCommand dbcmd = dbconnection.CreateCommand())
            {
                string sqlQuery = "UPDATE " + table + " set ";
                for (int i = 0; i < set.Length - 1; i++)
                {
                    sqlQuery += fieldsToEdit[i] + " = @set" + i + ", ";
                    addParameter(dbcmd, "@set" + i, set[i]);
                }
                // The key comparison gets an empty tail, so quotes only come off the key through
                // bindComparison's second branch, when the key is wrapped in its own quotes.
                sqlQuery += fieldsToEdit[fieldsToEdit.Length - 1] + " = @set" + (set.Length - 1) + " where " + id + bindComparison(dbcmd, "@key", comparison, key, string.Empty);
                addParameter(dbcmd, "@set" + (set.Length - 1), set[set.Length - 1]);
                try
                {
                    dbcmd.CommandText = sqlQuery;
                    print(sqlQuery);
                    dbcmd.ExecuteScalar();
                    // True means the statement ran without an SqliteException; it does not mean
                    // any row matched.
                    result = true;
                }
                catch (SqliteException e)
                {
                    Debug.Log("Issue updating. " + e);
                }
                dbconnection.Close();
            }
        }
        return result;
    }

    //*************************************************************************************//

    public bool delete(string table, string id, string key)
    {
        // Deletes by equality on one column only. It returns true whenever the statement ran
        // without error, including when no row matched.
        checkPersistence();
        bool result = false;
        using (IDbConnection dbconnection = new SqliteConnection(connectionString))
        {
            dbconnection.Open();
            using (IDbCommand dbcmd = dbconnection.CreateCommand())
            {
                string sqlQuery = "delete from " + table + " where " + id + "=@key";
                addParameter(dbcmd, "@key", key);
                try
                {
                    print(dbcmd.CommandText = sqlQuery);
                    dbcmd.ExecuteScalar();
                    result = true;
                }
                catch (SqliteException e)
                {
                    Debug.Log("Issue Deleting. " + e);
                }
                dbconnection.Close();
            }
        }   
        return result;
    }

    //*************************************************************************************//

    public bool freeQuery(string sqlSintax)
    {
        // Runs caller-supplied SQL text with no parameters and reads no result set. The result is
        // false only when an SqliteException was caught.
        checkPersistence();
        bool result = false;
        using (IDbConnection dbconnection = new SqliteConnection(connectionString))
        {
            dbconnection.Open();
            using (IDbCommand dbcmd = dbconnection.CreateCommand())
            {
                string sqlQuery = sqlSintax;
                try
                {
                    dbcmd.CommandText = sqlQuery;

                    if (!sqlQuery.Contains("select") || !sqlQuery.Contains("SELECT")){
                        dbcmd.ExecuteScalar();
                    }
                    result = true;
                }
                catch (SqliteException e)
                {
                    print("Issue commiting transaction " + e);
                }
                dbconnection.Close();
            }
        }
        return result;
    }
    #endregion
    // Update is called once per frame
    void Update () {
		
	}
}
