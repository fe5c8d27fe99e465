using UnityEngine;

namespace Ire
{
	/// <summary>
	///  FPS 를 화면에 디스플레이 해주는 스크립트
	/// </summary>
	[ExecuteInEditMode]
	public class FPS : MonoBehaviour {

		

#if UNITY_EDITOR || UNITY_DEBUG
		string m_strFPS = "fps: 0.0";
	
		double m_UpdationsForTOneSecond;		

		void Start()
		{
			DontDestroyOnLoad(this);
		}
	
		void OnGUI()
		{
			GUI.color = Color.green;
			GUI.Label(new Rect(10.0f, 10.0f, 200.0f, 40.0f), System.DateTime.Now.ToString() + " [" + m_strFPS + "]");
		}
	
		void Update()
		{
			if( m_UpdationsForTOneSecond >= 1 )
			{
				m_strFPS = string.Concat( "fps: ", ( 1.0f / Time.deltaTime ).ToString() );
				m_UpdationsForTOneSecond = 0;
			}
			else 
				m_UpdationsForTOneSecond += Time.deltaTime ;
		}
#endif // UNITY_EDITOR
	} 
} // namespace Ire 
