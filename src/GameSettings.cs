/*
 * Keeps progress in PlayerPrefs, with the opened level stored as an int and the stars list stored
 * as a JSON string. GetGameData uses level 1 and a one-entry stars list when a key is missing.
 */
using UnityEngine;
using System.Collections;

public class GameData{
	public int openedLevel;
	public ArrayList stars;
}

public static class GameSettings  {

	public static int levelWillBeOpened = 1;
	public static int levelCount = 36;
	public static int INTERSTITIAL_OPENED;

	public static void SaveGameData(GameData data){
		string playedData = JSON.JSON.JsonEncode(data.stars);  

		PlayerPrefs.SetInt("openedLevel",data.openedLevel);
		PlayerPrefs.SetString("stars",playedData);
	}
	public static GameData GetGameData(){
		GameData data = new GameData();

		if(PlayerPrefs.HasKey("openedLevel")){
			data.openedLevel = PlayerPrefs.GetInt("openedLevel");
		}else{
			data.openedLevel = 1;
		}

		if(PlayerPrefs.HasKey("stars")){
			data.stars = (ArrayList) JSON.JSON.JsonDecode(PlayerPrefs.GetString("stars"));
		}else{
			data.stars = new ArrayList();
			// The default list holds a single 0, so index 0 exists before any level has been
			// played.
			data.stars.Add(0);
		}
		
		return data;
	}

	public static void WriteFile(string path, string data)
	{
		System.IO.StreamWriter writer = System.IO.File.CreateText (path);
		writer.WriteLine(data);
		writer.Close();
	}
	public static string ReadFile(string path)
	{
		
		// A path containing a scheme is read through WWW, polling until the download is done, so
		// the calling thread waits for the whole read.
		if(path.Contains("://"))
		{
			WWW reader = new WWW(path);
			while (!reader.isDone){}
			return reader.text;
		}
		return System.IO.File.ReadAllText (path);
	}
}
