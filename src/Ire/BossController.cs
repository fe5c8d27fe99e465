namespace Ire
{
	/// <summary>
	/// A boss monster: it gets a boss gauge with stability and name, and the position of a key
	/// boss marks where the quest ends.
	/// </summary>
	public class BossController : MonsterController
	{
	}
}
