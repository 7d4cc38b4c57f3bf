/*
 * Points this object at a target every frame: Set records the target, and Update rotates it about
 * Z toward the target while one is set.
 */
using UnityEngine;

public class TutorialArrow : MonoBehaviour
{
	private Transform m_Start;
	private Transform m_Target;
	
	public void Set(GameObject target )
	{
		m_Start = this.transform;
		if( target != null )
		{
			m_Target = target.transform;
		}
		else
		{
			m_Target = null;
		}
	}
	
	public void Update()
	{
		if( m_Target != null )
		{
			RotateAtan();
		}
	}

	public void SetActive( bool isActive )
	{
		this.gameObject.SetActive( isActive );
	}
	
	private void RotateAtan()
	{
		// Atan2 gives the angle from this object to the target in the XY plane. A target straight
		// above gives 90 degrees, and the -90 offset below turns that into a rotation of 0, so the
		// local up axis faces the target.
		float angle = Mathf.Atan2(m_Target.transform.position.y - m_Start.transform.position.y,
		                          m_Target.transform.position.x - m_Start.transform.position.x);
		
		// ラジアンを度に変換
		float deg = angle * Mathf.Rad2Deg;
		
		transform.rotation = Quaternion.Euler(0f, 0f, deg);
		transform.eulerAngles += new Vector3(0, 0, -90);
	}
}
