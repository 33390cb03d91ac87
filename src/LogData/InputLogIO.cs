/*
 * Records mouse input as text and reads it back. Each LoggedStep is one line of nine
 * space-separated fields: seconds, mouse x and y, three left-button flags, the right button, and
 * skip-phrase and skip-scene flags as 1/0. A file is a header line of screen width, height and
 * fullscreen flag, followed by one line per step. ReadFile applies the header's resolution to the
 * screen before parsing the steps. Files live under kLogFolder inside
 * Application.persistentDataPath.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;

using UnityEngine;

namespace LogData
{
	public struct LoggedStep
	{
		public float mSeconds;
		public Vector3 mMousePosition;
		public bool[] mLeftButtonStates;
		public bool mRightButtonState;
		public bool mSkipPhrase;
		public bool mSkipScene;
		
		public LoggedStep(float seconds, Vector3 position, bool[] lButton, bool rButton, bool skipPhrase, bool skipScene)
		{
			mSeconds = seconds;
			mMousePosition = position;
			mLeftButtonStates = lButton;
			mRightButtonState = rButton;
			mSkipPhrase = skipPhrase;
			mSkipScene = skipScene;
		}
		
		/// <summary>
		/// A line with fewer than nine fields yields a zeroed step with all flags false. Only x and
		/// y are read, so z is always 0. Any field other than exactly "1" reads as false.
		/// </summary>
		public LoggedStep(string data)
		{
			string[] args = data.Split(' ');
			
			mMousePosition = Vector3.zero;
			if (args.Length < 9)
			{	
				mSeconds = 0;			
				mLeftButtonStates = new bool[3];
				mLeftButtonStates[0] = mLeftButtonStates[1] = mLeftButtonStates[2] = false;
				mRightButtonState = mSkipPhrase = mSkipScene = false;
				return;
			}
			
			mSeconds = float.Parse(args[0]);
			mMousePosition.x = float.Parse(args[1]);
			mMousePosition.y = float.Parse(args[2]);
			mLeftButtonStates = new bool[3];
			mLeftButtonStates[0] = (args[3] == "1")? true:false;
			mLeftButtonStates[1] = (args[4] == "1")? true:false;
			mLeftButtonStates[2] = (args[5] == "1")? true:false;
			mRightButtonState = (args[6] == "1")? true:false;
			mSkipPhrase = (args[7] == "1")? true:false;
			mSkipScene = (args[8] == "1")? true:false;
		}
		
		/// <summary>
		/// Inverse of the parsing constructor; mouse z is not written.
		/// </summary>
		public string GetString()
		{
			return mSeconds.ToString() + " " +
					mMousePosition.x.ToString() + " " +
					mMousePosition.y.ToString() + " " +
				   (mLeftButtonStates[0]? "1":"0") + " " +
				   (mLeftButtonStates[1]? "1":"0") + " " +
				   (mLeftButtonStates[2]? "1":"0") + " " +
			   	   (mRightButtonState? "1":"0") + " " +
			   	   (mSkipPhrase? "1":"0") + " " +
			   	   (mSkipScene? "1":"0");
		}
	}
	
	public class InputLogIO
	{	
		static public string kLogName = "InputLog_";
		static public string kLogFolder = "inputLog/";

		public static string GetFilePath(string filename)
		{
			string path = kLogFolder;
			path = Application.persistentDataPath + "/" + path;
			return path + filename;
		}

		/// <summary>
		/// When auto is set, the fixed name "InputLog__auto.log" is used and overwritten each time;
		/// otherwise the name carries the current Unix timestamp. The folder is not created here,
		/// and any I/O failure is only logged.
		/// </summary>
		public static void WriteDown(List<LoggedStep> steps, bool auto)
		{
			try
			{
				string file = kLogName + GetUnixTimeStamp();
				if (auto) file = kLogName + "_auto";
				file += ".log";
				string path = GetFilePath(file);
				
				string[] tData = new string[steps.Count + 1];
				tData[0] = Screen.width + " " + Screen.height + " " + (Screen.fullScreen? "1":"0");				
				for (int i = 0; i < steps.Count; i++)
					tData[i + 1] = steps[i].GetString();

				Debug.Log("Saving steps: " + path);
				File.WriteAllLines(path, tData);
			}
			catch(Exception e)
			{
				Debug.LogError("Exception in InputLogIO:WriteDown");
			}
		}

		/// <summary>
		/// Uses the same layout as WriteDown joined with "\n", but a null or empty list gives an
		/// empty string with no header line.
		/// </summary>
		public static string GetDataString(List<LoggedStep> steps)
		{
			string data = string.Empty;
			if (steps == null || steps.Count == 0) return data;

			data = Screen.width + " " + Screen.height + " " + (Screen.fullScreen? "1":"0");
			for (int i = 0; i < steps.Count; i++)
				data += "\n" + steps[i].GetString();

			return data;
		}
		
		/// <summary>
		/// Produces fractional seconds, so the text may contain a decimal separator.
		/// </summary>
		public static string GetUnixTimeStamp()
		{
			System.DateTime utc = System.DateTime.UtcNow;
			double timeStamp = (utc - new System.DateTime(1970, 1, 1)).TotalSeconds;
			return timeStamp.ToString();
		}

		public static List<LoggedStep> ReadFile(string file)
		{
			List<LoggedStep> steps;
			try
			{
				string path = GetFilePath(file);
				if (!File.Exists(path))
				{
					Debug.Log("File not found: " + path);
					return new List<LoggedStep>();
				}

				// An empty file makes tData[0] throw, and the catch turns that into an empty list.
				string[] tData = File.ReadAllLines(path);
				string[] args = tData[0].Split(' ');
				if (args.Length == 3)
					Screen.SetResolution(int.Parse(args[0]), int.Parse(args[1]), args[2] == "1");

				steps = new List<LoggedStep>();
				for (int i = 1; i < tData.Length; i++)
					steps.Add(new LoggedStep(tData[i]));
			}
			catch(System.Exception e)
			{
				steps = new List<LoggedStep>();
				Debug.Log("Exception in InputLogIO:ReadFile");
			}
			return steps;
		}
	}
}
