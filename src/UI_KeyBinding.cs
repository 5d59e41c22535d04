/*
 * Calls the inspector-set event on each frame the chosen key is released, Escape by default;
 * setting the key to None turns the binding off.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

public class UI_KeyBinding : MonoBehaviour {

	[SerializeField]
    private KeyCode m_KeyCode = KeyCode.Escape;
	[SerializeField] 
	private KeyPressEvent m_OnKey = new KeyPressEvent();

	private void Update () {
	    if(m_KeyCode == KeyCode.None)
	        return;
	    if (Input.GetKeyUp(m_KeyCode))
	        m_OnKey.Invoke();
	}

	[Serializable]
	public class KeyPressEvent : UnityEvent { }

}
