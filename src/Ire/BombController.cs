namespace Ire
{
	/// <summary>
	/// An explosive drum; a monster it kills is recorded as a drum kill.
	/// </summary>
	public class BombController : MonsterController
	{
	}
}
