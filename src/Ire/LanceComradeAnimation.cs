namespace Ire
{
	/// <summary>
	/// Animation of a lance comrade; the AI reads its "Stance" parameter to slow down in guard stance.
	/// </summary>
	public class LanceComradeAnimation : ComradeAnimation
	{
		public LanceComradeAnimation() : base()
		{
		}

		protected override void Awake()
		{
			itemType = ItemType.Lance;
			base.Awake();
		}
	}
}
