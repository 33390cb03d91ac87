/*
 * Tracks uses of inventory object 284 with a game flag: the first run sets "mataratasUsado", and
 * any later run drops the object.
 */
using MessageInfo;

using MessageInfo.Send;

public class RatKillerUsedQuantityCheck : UnityEngine.MonoBehaviour 
{
	public void RunRatKillerUsedQuantityCheck(MessageParameters parameters)
	{
		if (GameData.IsSetVariable("mataratasUsado"))
		{
			Inventory.GetInstance().DropObject(284);
		}
		else
		{
			GameData.SetVariable("mataratasUsado");
		}
	}
}
