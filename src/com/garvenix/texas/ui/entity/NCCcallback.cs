/*
 * On start, if touch is enabled and a Navigator is set, registers this object at that navigator's
 * priority so a qualifying touch runs its exit action.
 */
using UnityEngine;
using UnityEngine.UI;
using com.garvenix.texas.ui.entity;

namespace com.garvenix.texas.ui.entity
{
public class NCCcallback : MonoBehaviour {

	public Navigator m_Navigator;
	public bool m_bContain=true;

	void Start(){
		if(PublishConfig.EnableTouch)
		if (m_Navigator!=null) {
			TouchManager.addGameObject(m_Navigator.m_Priority,gameObject,()=>{
				if(m_Navigator.exitAction!=null)
				m_Navigator.exitAction();
			},m_bContain);
		}
	}

	void Update () {
	
	}
}
}
