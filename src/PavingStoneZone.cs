
/// <summary>
/// Paving stone that can hold a pan, a pot or a wok for the spitting contest.
/// </summary>
public class PavingStoneZone : InteractiveZone
{
	public enum ContainedObjects
	{
		Nothing,
		Pan,
		Pot,
		Wok
	}

	public ContainedObjects mContainsObject = ContainedObjects.Nothing;

	/// <summary>
	/// The arrangement of the stones as a case number: when every stone holds something and no
	/// two hold the same thing, the position of that order among all orders of those objects,
	/// sorted Pan before Pot before Wok (three stones give 0 for Pan, Pot, Wok up to 5 for Wok, Pot,
	/// Pan); otherwise -1.
	/// </summary>
	public static int GetCase(PavingStoneZone[] stones)
	{
		int count = stones.Length;
		int[] values = new int[count];

		for (int i = 0; i < count; i++)
		{
			values[i] = (int)stones[i].mContainsObject;
			if (values[i] == (int)ContainedObjects.Nothing)
			{
				return -1;
			}

			for (int j = 0; j < i; j++)
			{
				if (values[j] == values[i])
				{
					return -1;
				}
			}
		}

		int result = 0;
		for (int i = 0; i < count; i++)
		{
			int smallerAfter = 0;
			for (int j = i + 1; j < count; j++)
			{
				if (values[j] < values[i])
				{
					smallerAfter++;
				}
			}
			result = result * (count - i) + smallerAfter;
		}

		return result;
	}
}
