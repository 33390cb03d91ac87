using UnityEngine;

// Script de salida
// Lo usamos en el boton de salir del menu. 

public class ExitGameScript : MonoBehaviour 
{
	/// <summary>
	/// Ends the game through GameData.
	/// </summary>
	private void ExitGame()
	{
		GameData.Quit();
	}
}
