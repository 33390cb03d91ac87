/* 
비디오 추출(압축) 및 로드
*/
using UnityEngine;
using System.Collections;

public class MedaiPlayerSampleGUIObb : MonoBehaviour {
	public MediaPlayerCtrl scrMedia;


	void Start(){
	}
	
	void Update(){
	}
	
	void OnGUI()
	{
		// Load builds a jar URL to intro.mp4 inside the main OBB under the expansion path and
		// hands it to the download coroutine.
		if(GUI.Button(new Rect(50, 50, 100, 100), "Load"))
		{
			// 파일 추출
			string externalPath = GooglePlayDownloader.GetExpansionFilePath();
			string mainPath = GooglePlayDownloader.GetMainOBBPath(externalPath);
			string strVideoFile = string.Empty;
			strVideoFile = "jar:file://" + mainPath + "!/assets/" + "intro.mp4";
			StartCoroutine(DownloadStreamingVideoAndLoad(strVideoFile));

			Debug.Log(strVideoFile);
		}
		
		if(GUI.Button(new Rect(50, 200, 100, 100), "Play"))
		{
			scrMedia.Play();
		}
		
		if(GUI.Button(new Rect(50, 350, 100, 100), "stop"))
		{
			scrMedia.Stop();
		}
		
		if(GUI.Button(new Rect(50, 500, 100, 100), "pause"))
		{
			scrMedia.Pause();
		}
		
		if(GUI.Button(new Rect(50, 650, 100, 100), "Unload"))
		{
			scrMedia.UnLoad();
		}
		
	}
	
	IEnumerator DownloadStreamingVideoAndLoad(string strURL)
	{
		strURL = strURL.Trim();
		Debug.Log("DownloadStreamingVideo : " + strURL);
		
		// 로드
		WWW www = new WWW(strURL);
		yield return www;
		
		// A null or empty error string counts as success.
		if(string.IsNullOrEmpty(www.error) == true)
		{
			// 저장 위치
			string write_path = Application.persistentDataPath + "/download.mp4";
			// 존재 여부 확인
			if(System.IO.File.Exists(write_path) == true)
			{
				Debug.Log("Delete : " + write_path);
				System.IO.File.Delete(write_path);
			}
			// 파일 쓰기
			System.IO.File.WriteAllBytes(write_path, www.bytes);

            Debug.LogError("This is currently disabled!!!!!!");
            
		}
		else
		{
			Debug.Log(www.error);
		}

        www.Dispose();
        www = null;
		
		Resources.UnloadUnusedAssets();
	}
}
