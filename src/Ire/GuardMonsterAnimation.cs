namespace Ire
{
	/// <summary>
	/// Animation of a monster that fights in stances; the AI reads its "Stance" parameter.
	/// </summary>
	public class GuardMonsterAnimation : MonsterAnimation
	{
		public GuardMonsterAnimation() : base()
		{
		}
	}
}
