/*
 * Spawns pickable newspapers for earlier Mondays whose newspaper is not yet collected, keeping
 * collection as a saved string of '0'/'1' flags, one per Monday. Awake starts a coroutine that
 * waits for the save manager and a non-negative Monday number, then StartObjects calls Spawn for
 * each uncollected earlier Monday.
 */
using UnityEngine;
using System.Collections;

public class NewspaperSpawn : MonoBehaviour {
	
	public float mStartZ;
	public Vector3[] mPositions;
	public int[] mObjectIndices;
	
	public static char[] GetNewspapersArray()
    {
		// Eight '0' flags are used when the key is missing (and then saved) or the stored string
		// is shorter than eight.
		string saveData = "00000000";
		if (SaveGameManager.ContainsKey("Newspapers"))
		{
			saveData = SaveGameManager.GetString("Newspapers");
			if (saveData.Length < 8)
				saveData = "00000000";
		}
        else
            SaveGameManager.SetString("Newspapers", saveData);

		return saveData.ToCharArray();
	}
	
	public static void AddNewspaper( int monday ){
		char[] data = GetNewspapersArray();
		// The Monday is 1-based, so Monday 3 sets data[2]; out-of-range values change no flag, but
		// the string is still saved.
		if( monday-1 >= 0 && monday-1 < data.Length )
			data[monday-1] = '1';
		
		SaveGameManager.SetString("Newspapers", new string( data ));
	}
	
	public static int GetNewspapersQuantity(){
		char[] data = GetNewspapersArray();
		int quant = 0;
		for( int i = 0; i < data.Length; i++ )
			if( data[i] == '1' )
				quant++;
		
		return quant;
	}
	
	void Awake () {
		StartCoroutine( "WaitForSaveGameManager");
	}
	
	IEnumerator WaitForSaveGameManager() {
		while( SaveGameManager.GetInstance() == null )
			yield return null;
		
		while( GameData.GetMondayNumber() < 0 )
			yield return null;
		
		StartObjects();
	}
	
	public void StartObjects(){
		int number = GameData.GetMondayNumber ();
		char[] data = GetNewspapersArray();
		// The walk runs from the previous Monday backwards, so with number 4 the calls are
		// Spawn(3,0), Spawn(2,1) and Spawn(1,2), each only if its flag is '0'.
		for( int i = number-2, j=0 ; i >= 0 && j < number; i--, j++ )
		{	if( data[i] == '0')
				Spawn( i+1, j);
		}
	}
	
	public void Spawn( int monday, int positionIndex ){ 
		if( positionIndex >= mPositions.Length )
			return;
		
		Vector3 position = mPositions[positionIndex];
		// Each later slot sits 0.5 further in z: slot 0 gets mStartZ+0.5.
		position.z = mStartZ + 0.5f*( positionIndex + 1);
		// The z of each configured position is used as a rotation angle in degrees.
		GameObject go = (GameObject)Instantiate( Resources.Load( "Periodico" ), position , Quaternion.Euler(0,0, mPositions[positionIndex].z));
		NewspaperPickable pickable = go.GetComponent<NewspaperPickable>();

		pickable.mID += "_d" + monday;
		
		pickable.mMonday = monday;
		
		position.z = 60;
		pickable.mObjectCenter = pickable.mTalkPosition = pickable.mGoToPickPosition = pickable.mGoToLookPosition = position;
		
		pickable.mEventsID = new int[2];
		// Both event IDs and the hover phrase come from the entry for this Monday, at index
		// monday-1.
		pickable.mEventsID[0] = 901000 + mObjectIndices[monday-1];
		pickable.mEventsID[1] = 903000 + mObjectIndices[monday-1];
		pickable.mHoverPhrase = mObjectIndices[monday-1];
		
		pickable.Startup();
		IZonesManager.GetIZonesManager().RegisterZone ( pickable );
	}
	
	void OnDrawGizmosSelected(){
		if( mPositions == null )
			return;
		
		Vector3 p2 = Vector3.zero;
		Color gColor = Color.white;
		float delta = 1.0f/mPositions.Length;
		for( int i = 0; i < mPositions.Length; i++ )
		{	Gizmos.color = gColor;
			
			Gizmos.DrawWireSphere( mPositions[i], 20.0f );
			
			// The gizmo line points 40 units along the stored angle.
			p2 = mPositions[i] + new Vector3( Mathf.Cos( Mathf.Deg2Rad * mPositions[i].z) * 40, Mathf.Sin( Mathf.Deg2Rad * mPositions[i].z ) * 40.0f, 0 );
			Gizmos.DrawLine( mPositions[i], p2 );
			
			gColor.b -= delta;
		}
	}
	
}
