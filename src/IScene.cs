/*
 * Scene base class: Open sets the available flag, and Close does nothing unless it is overridden.
 */
using UnityEngine;

public class IScene : MonoBehaviour {

	protected bool m_IsAvailable = false;
	public virtual void Open()
	{
		m_IsAvailable = true;
	}
	public virtual void Close()
	{
		
	}
}
