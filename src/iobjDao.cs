/*
 * Holds one SQLite4Unity3d connection to the given file, creates tables for mapped types on
 * request, and disposes that connection; jsonFiles pairs an update time with strings.
 */
using System;
using System.Collections.Generic;
using SQLite4Unity3d;
using UnityEngine;



public class iobjDao:IDisposable
{
    public SQLiteConnection Conn { get; }

    public iobjDao(string dbFile)
    {
       
        Conn = new SQLiteConnection(dbFile, false);
        
    }

    public void AddTable<T>()
    {
        Conn.CreateTable<T>();
    }

    #region InterFase methods


    public void Dispose()
    {
       
        Conn?.Dispose();
        
    }


    #endregion

}

public class jsonFiles
{
    public DateTime UpdateTime { get; set; }
    public List<string> Jsons { get; set; }
}
