using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's saved works (photos of finished pictures): PNG files in SavePath, their names kept
/// newest first in PlayerPrefs.
/// </summary>
public class MyWorkFile
{
    private static MyWorkFile _instance;
    private const string _myWorkKey = "MyWork";

    public static MyWorkFile Instance
    {
        get
        {
            if (_instance == null)
                _instance = new MyWorkFile();
            return _instance;
        }
    }

    public static string SavePath
    {
        get { return Application.persistentDataPath + "/MyWork"; }
    }

    public List<string> WorkList
    {
        get
        {
            string save = PlayerPrefs.GetString(_myWorkKey, string.Empty);
            if (save == string.Empty)
                return new List<string>();
            return new List<string>(save.Split('/'));
        }
    }

    public void SaveMyWork(string fileName)
    {
        List<string> works = WorkList;
        works.Insert(0, fileName);
        PlayerPrefs.SetString(_myWorkKey, string.Join("/", works));
        PlayerPrefs.Save();
    }
}
